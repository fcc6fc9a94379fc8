using UnityEngine;

/// <summary>
/// A button in the livery editor's list of decals on the car; clicking it selects its decal. The
/// selected button's background is tinted.
/// </summary>
public class CreatedDecalButtonNGUI : MonoBehaviour
{
	public static CreatedDecalButtonNGUI lastSelected;

	public UITextureDynamic image;
	public UITextureDynamic background;
	public Color selectedColor = new Color(1f, 0.8f, 0.2f, 1f);

	private TextureDecal decal;

	public TextureDecal GetDecal()
	{
		return decal;
	}

	public void SetDecal(TextureDecal d)
	{
		decal = d;
		ReloadImage();
		if (image != null && d != null)
			image.TextureColor = d.color;
	}

	public void ReloadImage()
	{
		if (image != null && decal != null)
			image.File = decal.imageFile;
	}

	public void Select()
	{
		if (lastSelected != null && lastSelected != this && lastSelected.background != null)
			lastSelected.background.TextureColor = Color.white;
		lastSelected = this;
		if (background != null)
			background.TextureColor = selectedColor;
	}

	void OnClick()
	{
		if (ProjectorNGUI.Instance != null && decal != null)
			ProjectorNGUI.Instance.SetActive(this);
	}

	void OnDestroy()
	{
		if (lastSelected == this)
			lastSelected = null;
	}
}
