// Stand-in for NGUI's UIInput (NGUI is not available here): keeps the typed text within the character limit; Submit (the Enter key) sends functionName with the text to eventReceiver (its own object when unset).
using UnityEngine;

public class UIInput : MonoBehaviour
{
	[SerializeField] string mText = "";

	public int maxChars;
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars); }
	}

	public void Submit()
	{
		GameObject go = eventReceiver != null ? eventReceiver : gameObject;
		go.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
	}
}
