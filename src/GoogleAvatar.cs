using UnityEngine;

/// <summary>
/// The signed-in player's picture. NetworkChecker puts the default profile picture back on
/// sign-out; each GoogleAvatar widget shows the current picture on its UITexture.
/// </summary>
public class GoogleAvatar : MonoBehaviour
{
	public static Texture2D image;

	UITexture uiTexture;

	void Awake()
	{
		uiTexture = GetComponent<UITexture>();
	}

	void Update()
	{
		if (uiTexture == null || uiTexture.material == null || image == null)
			return;
		if (uiTexture.material.mainTexture != image)
			uiTexture.material.mainTexture = image;
	}
}
