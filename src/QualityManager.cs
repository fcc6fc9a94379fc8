using UnityEngine;

/// <summary>
/// Rates the device once, from its screen, and keeps the rating. The "QualityManager" pref marks
/// that the rating is done, which NetworkChecker.ReadyToPlayOffline waits for.
/// </summary>
public class QualityManager : MonoBehaviour
{
	/// <summary>
	/// 0 to 200; callers switch effects and models at 50, 100 and 150.
	/// </summary>
	public static int DeviceQuality;

	/// <summary>
	/// Resolution folder of the gui textures, stored with the gui theme (UILabelSkin reads the same).
	/// </summary>
	public static string gui_theme_reselution
	{
		get { return EncryptedPlayerPrefs.GetString("gui_theme_reselution", "HD"); }
	}

	void Awake()
	{
		if (PlayerPrefs.GetInt("QualityManager", 0) == 1)
		{
			DeviceQuality = PlayerPrefs.GetInt("DeviceQuality", 0);
			QualitySettings.currentLevel = Level(DeviceQuality);
			return;
		}
		int shortSide = Mathf.Min(Screen.width, Screen.height);
		Keep(Mathf.Clamp(shortSide * 150 / 720, 0, 200));
		PlayerPrefs.SetInt("QualityManager", 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The engine's quality level for a rating: 50 is Fast, 100 Good, 150 and above Fantastic.
	/// </summary>
	static QualityLevel Level(int quality)
	{
		return (QualityLevel)Mathf.Min(quality / 30, (int)QualityLevel.Fantastic);
	}

	static void Keep(int quality)
	{
		DeviceQuality = quality;
		QualitySettings.currentLevel = Level(quality);
		PlayerPrefs.SetInt("DeviceQuality", DeviceQuality);
		Debug.Log("QualityManager : device quality " + DeviceQuality);
	}

	/// <summary>
	/// The settings' quality buttons (UIRadioButton2 under this object, with it as their Group): the
	/// button of the current rating shows selected; the n-th button (from 0) rates the device
	/// 50 * (n + 1) when clicked.
	/// </summary>
	void Start()
	{
		UIRadioButton2[] buttons = GetComponentsInChildren<UIRadioButton2>();
		for (int i = 0; i < buttons.Length; i++)
			buttons[i].Select(50 * (i + 1) == DeviceQuality);
	}

	void ChangeQualityTo(UIRadioButton2 button)
	{
		UIRadioButton2[] buttons = GetComponentsInChildren<UIRadioButton2>();
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].Select(buttons[i] == button);
			if (buttons[i] == button)
				Keep(50 * (i + 1));
		}
		PlayerPrefs.Save();
	}
}
