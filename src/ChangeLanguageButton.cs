using UnityEngine;

/// <summary>
/// The profile menu's language button; it shows the flag of the chosen language.
/// </summary>
public class ChangeLanguageButton : MonoBehaviour
{
	public UITextureDynamic flag;

	public void ChangeTexture(string file)
	{
		if(flag == null)
			flag = GetComponentInChildren<UITextureDynamic>();
		if(flag != null)
			flag.File = file;
	}
}
