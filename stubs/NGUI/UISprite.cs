// Stand-in for NGUI's UISprite (NGUI is not available here): a widget that shows the atlas sprite named spriteName; the name is kept, nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}
}
