using UnityEngine;

/// <summary>
/// PlayerPrefs kept per profile: every key is stored under the selected profile's prefix.
/// </summary>
public class PlayerPrefsWrapper
{
	static string profile;

	/// <summary>
	/// The kind of value a key holds (StatsView reads its stats by it).
	/// </summary>
	public enum DataType
	{
		IntType,
		FloatType,
		StringType,
		NoneType
	}

	public static void SelectProfile(string user)
	{
		profile = user;
		Debug.Log("PlayerPrefsWrapper : profile " + user);
		Settings.Load();
	}

	/// <summary>
	/// Until a profile is selected, the current user's is used.
	/// </summary>
	static string Key(string key)
	{
		return (profile ?? ConfigFile.UserId) + "_" + key;
	}

	public static int GetInt(string key)
	{
		return PlayerPrefs.GetInt(Key(key));
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(Key(key), defaultValue);
	}

	public static float GetFloat(string key)
	{
		return PlayerPrefs.GetFloat(Key(key));
	}

	public static float GetFloat(string key, float defaultValue)
	{
		return PlayerPrefs.GetFloat(Key(key), defaultValue);
	}

	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(Key(key));
	}

	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(Key(key), defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(Key(key), value);
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(Key(key), value);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(Key(key), value);
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
