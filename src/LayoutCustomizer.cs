using UnityEngine;

/// <summary>
/// An on-screen control the player may move in the controls layout screen; it takes the saved
/// place ("Layout_<name>_x/_y") each time it is shown, else keeps its own.
/// </summary>
public class LayoutCustomizer : MonoBehaviour
{
	Vector3 defaultPosition;

	void Awake()
	{
		defaultPosition = transform.localPosition;
	}

	void OnEnable()
	{
		string key = "Layout_" + name;
		transform.localPosition = new Vector3(PlayerPrefsWrapper.GetFloat(key + "_x", defaultPosition.x), PlayerPrefsWrapper.GetFloat(key + "_y", defaultPosition.y), defaultPosition.z);
	}
}
