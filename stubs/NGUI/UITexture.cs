// Stand-in for NGUI's UITexture as modified in this project (uv list, aspect-ratio helpers); NGUI is not available here.
using UnityEngine;
using System.Collections.Generic;

public class UITexture : UIWidget
{
	[SerializeField] Material mMat;

	public List<Vector2> uv = new List<Vector2>();

	public override Material material
	{
		get { return mMat; }
		set { mMat = value; }
	}

	// Keeps the width (x scale) and sets the height from the texture's aspect ratio.
	public void ChangeHeightToAspectRatio()
	{
		Texture tex = mMat != null ? mMat.mainTexture : null;
		if (tex == null || tex.width == 0) return;
		Vector3 s = transform.localScale;
		transform.localScale = new Vector3(s.x, s.x * tex.height / tex.width, s.z);
	}

	// Keeps the height (y scale) and sets the width from the texture's aspect ratio.
	public void ChangeWidthToAspectRatio()
	{
		Texture tex = mMat != null ? mMat.mainTexture : null;
		if (tex == null || tex.height == 0) return;
		Vector3 s = transform.localScale;
		transform.localScale = new Vector3(s.y * tex.width / tex.height, s.y, s.z);
	}
}
