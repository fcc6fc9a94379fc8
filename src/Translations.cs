using System;
using UnityEngine;

public class Translations
{
	// The chosen language is kept in the "Language" pref; English until one is chosen.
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

	// The keys are the English texts. The translation tables were assets that are not part of
	// this project, so every key reads as itself.
	public static string Get(string key)
	{
		return key;
	}
}
