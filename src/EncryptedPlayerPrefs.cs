using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Device-wide prefs whose values are stored enciphered: XOR with a SHA-256 key stream seeded by
/// the bundle id and the key name, then Base64.
/// </summary>
public class EncryptedPlayerPrefs
{
	static byte[] Cipher(string key, byte[] data)
	{
		byte[] result = new byte[data.Length];
		using (SHA256 sha = SHA256.Create())
		{
			byte[] block = null;
			for (int i = 0; i < data.Length; i++)
			{
				if (i % 32 == 0)
					block = sha.ComputeHash(Encoding.UTF8.GetBytes(GameConfig.bundleIdentifier + "/" + key + "/" + (i / 32)));
				result[i] = (byte)(data[i] ^ block[i % 32]);
			}
		}
		return result;
	}

	public static void SetString(string key, string value)
	{
		byte[] plain = Encoding.UTF8.GetBytes(value ?? string.Empty);
		PlayerPrefs.SetString(key, Convert.ToBase64String(Cipher(key, plain)));
	}

	public static string GetString(string key)
	{
		return GetString(key, string.Empty);
	}

	/// <summary>
	/// A missing or unreadable value gives defaultValue.
	/// </summary>
	public static string GetString(string key, string defaultValue)
	{
		if (!PlayerPrefs.HasKey(key))
			return defaultValue;
		try
		{
			byte[] stored = Convert.FromBase64String(PlayerPrefs.GetString(key));
			return Encoding.UTF8.GetString(Cipher(key, stored));
		}
		catch (FormatException)
		{
			return defaultValue;
		}
	}

	public static void SetInt(string key, int value)
	{
		SetString(key, value.ToString());
	}

	public static int GetInt(string key)
	{
		return GetInt(key, 0);
	}

	public static int GetInt(string key, int defaultValue)
	{
		int value;
		if (int.TryParse(GetString(key, string.Empty), out value))
			return value;
		return defaultValue;
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
