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

	// The printed size in the label's local units (one unit a line high, a character half a unit wide, as no glyphs are kept); colour codes such as [FFF000] and [-] take no room.
	public Vector2 relativeSize
	{
		get
		{
			string plain = System.Text.RegularExpressions.Regex.Replace(mText, @"\[([0-9A-Fa-f]{6}|-)\]", "");
			string[] lines = plain.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
			return new Vector2(longest * 0.5f, lines.Length);
		}
	}
}
