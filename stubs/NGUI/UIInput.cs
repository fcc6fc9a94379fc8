// Stand-in for NGUI's UIInput (NGUI is not available here): keeps the typed text and the character limit.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	[SerializeField] string mText = "";

	public int maxChars;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
