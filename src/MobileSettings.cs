using UnityEngine;

/// <summary>
/// Device-wide switches. The camera system choice is kept in the "NewCameraSystem" pref, which is
/// why NetworkChecker applies the server's value only while that key is absent.
/// </summary>
public class MobileSettings
{
	public static bool isBallSoundEnabled = true;

	public static bool isNewCameraSystem
	{
		get { return PlayerPrefs.GetInt("NewCameraSystem", 0) == 1; }
		set
		{
			PlayerPrefs.SetInt("NewCameraSystem", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
}
