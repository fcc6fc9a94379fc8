using UnityEngine;

/// <summary>
/// The player's name shown in the garage; Refresh reads it again after the server or the
/// platform gave a new one.
/// </summary>
public class GarageName : MonoBehaviour
{
	public static GarageName instance;

	public UILabel label;

	void Awake()
	{
		instance = this;
		if (label == null)
			label = GetComponent<UILabel>();
	}

	void OnEnable()
	{
		Refresh();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public void Refresh()
	{
		if (label != null)
			label.text = PlayerPrefsWrapper.GetString("playerName", string.Empty);
	}
}
