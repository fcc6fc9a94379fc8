using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts in each language, from the "Translations" table in Resources: a key gives the
/// text of the current language, else the English text, else the key itself.
/// </summary>
public class Translations
{
	static Dictionary<string, Dictionary<string, string>> table;

	/// <summary>
	/// The chosen language is kept in the "Language" pref; English until one is chosen.
	/// </summary>
	public static LanguageCode CurrentLanguage
	{
		get { return (LanguageCode)Enum.Parse(typeof(LanguageCode), PlayerPrefs.GetString("Language", "EN")); }
	}

	public static void SwitchLanguageTo(LanguageCode code)
	{
		PlayerPrefs.SetString("Language", code.ToString());
		PlayerPrefs.Save();
		// Localized labels take the new language at once.
		foreach (UILocalize2 label in UnityEngine.Object.FindObjectsOfType(typeof(UILocalize2)))
			label.SendMessage("OnLocalize");
	}

	public static string Get(string key)
	{
		if (table == null)
			table = LitJson.JsonMapper.ToObject<Dictionary<string, Dictionary<string, string>>>(((TextAsset)Resources.Load("Translations", typeof(TextAsset))).text);
		Dictionary<string, string> texts;
		string text;
		if (table.TryGetValue(CurrentLanguage.ToString(), out texts) && texts.TryGetValue(key, out text))
			return text;
		if (table.TryGetValue("EN", out texts) && texts.TryGetValue(key, out text))
			return text;
		return key;
	}
}
