// Stand-in for NGUI's UILabel as modified in this project (mFixArabic, float lineWidth); NGUI is not available here. Keeps its text and look; nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	[SerializeField] string mText = "";

	public bool mFixArabic;
	public UIFont font;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public bool password;
	public float lineWidth;
	public int maxLineCount;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
