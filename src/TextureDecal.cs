using UnityEngine;

/// <summary>
/// One decal of the livery editor: an image projected onto the car from position along forward.
/// rotation is the projector's pose; localRotation turns the image in its own plane and localScale
/// sizes it (x, y) and sets the projection depth (z). scale is the size the projection covers.
/// </summary>
public class TextureDecal
{
	public Vector3 position;
	public Quaternion rotation = Quaternion.identity;
	public Quaternion localRotation = Quaternion.identity;
	public Vector3 localScale = new Vector3(1, 1, 17f);

	public float minScale = 0.1f;
	public float maxScale = 10f;
	/// <summary>
	/// Width over height of the image; ForceFixAspect keeps the scale to it.
	/// </summary>
	public float aspect = 1f;

	public int index;
	public int groupId;
	public string imageFile = string.Empty;
	public bool isText;
	public bool colored = true;
	public Color color = Color.white;

	public bool flipX;
	public bool flipY;
	public bool mirror;
	public bool paintThrough;

	/// <summary>
	/// Cleared when the decal moves or changes; the projector's Repaint works it out again.
	/// </summary>
	public bool isDepthCalculated;
	public bool imageChanged = true;

	public Vector3 forward
	{
		get { return rotation * Vector3.forward; }
	}

	public Vector3 up
	{
		get { return rotation * (localRotation * Vector3.up); }
	}

	public Vector3 scale
	{
		get { return localScale; }
	}

	public void SetImageChanged(bool changed)
	{
		imageChanged = changed;
		if (changed)
			isDepthCalculated = false;
	}

	/// <summary>
	/// Makes the height follow the width by the image's aspect, keeping the depth.
	/// </summary>
	public void ForceFixAspect()
	{
		if (aspect > 0f)
			localScale.y = localScale.x / aspect;
	}

	/// <summary>
	/// A copy that goes in front of this decal (at its index).
	/// </summary>
	public TextureDecal Clone()
	{
		TextureDecal d = (TextureDecal)MemberwiseClone();
		d.isDepthCalculated = false;
		d.imageChanged = true;
		return d;
	}
}
