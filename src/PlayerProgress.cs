/// <summary>
/// What the player has unlocked on the way (drift paths and the like): a key counts as unlocked once
/// its pref says "unlocked".
/// </summary>
public class PlayerProgress
{
	public static bool IsUnlocked(string key)
	{
		return PlayerPrefsWrapper.GetString(key, "locked") == "unlocked";
	}
}
