// Stand-in for NGUI's UIWidget as modified in this project (alpha2); NGUI is not available here: the widget base keeps colour (with alpha) and pivot; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = Mathf.Clamp01(value); }
	}

	// As modified in this project: a second alpha accessor; it is kept in the colour as well.
	public float alpha2
	{
		get { return mColor.a; }
		set { mColor.a = Mathf.Clamp01(value); }
	}

	public virtual Material material { get; set; }

	// No panel redraws widgets here, so there is nothing to mark.
	public virtual void MarkAsChanged() { }
}
