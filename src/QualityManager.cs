using UnityEngine;

// Rates the device once, from its screen, and keeps the rating. The "QualityManager" pref marks
// that the rating is done, which NetworkChecker.ReadyToPlayOffline waits for.
public class QualityManager : MonoBehaviour
{
	// 0 to 200; callers switch effects and models at 50, 100 and 150.
	public static int DeviceQuality;

	// Resolution folder of the gui textures, stored with the gui theme (UILabelSkin reads the same).
	public static string gui_theme_reselution
	{
		get { return EncryptedPlayerPrefs.GetString("gui_theme_reselution", "HD"); }
	}

	void Awake()
	{
		if (PlayerPrefs.GetInt("QualityManager", 0) == 1)
		{
			DeviceQuality = PlayerPrefs.GetInt("DeviceQuality", 0);
			return;
		}
		int shortSide = Mathf.Min(Screen.width, Screen.height);
		DeviceQuality = Mathf.Clamp(shortSide * 150 / 720, 0, 200);
		PlayerPrefs.SetInt("DeviceQuality", DeviceQuality);
		PlayerPrefs.SetInt("QualityManager", 1);
		PlayerPrefs.Save();
		Debug.Log("QualityManager : device quality " + DeviceQuality);
	}
}
