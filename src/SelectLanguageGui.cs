/*
 * Shows the language buttons, highlights the one for the current or chosen language, switches
 * translations through Translations and copies the chosen button's texture onto a
 * ChangeLanguageButton found in the scene. Its behaviour depends on the loaded scene name. On the
 * "SelectLanguage" scene a pick only switches and highlights, and continuing stores a flag keyed
 * by bundle version, then loads "SplashScene". On any other scene a pick goes through
 * SelectLanguageFromProfile, which switches, records the button and pops the GUI stack. Lookups by
 * code try each button's single language first, then its group list.
 */
using System;
using UnityEngine;

public class SelectLanguageGui : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so the component awakened last is the one reachable here.
    /// </summary>
    public static SelectLanguageGui Instance = null;
    void Awake ()
	{
		Instance = this;
	}

	public GameObject continueButton;
	/// <summary>
	/// Static, so it is shared by every instance and keeps its value across scene loads while the
	/// game runs.
	/// </summary>
	static LanguageButton selectedLanguage;
	public System.Collections.Generic.List<LanguageButton> buttons = new System.Collections.Generic.List<LanguageButton>();
	
	/// <summary>
	/// Marks the current language first, then shows the continue button only on the
	/// "SelectLanguage" scene.
	/// </summary>
	void Start ()
	{
		HighlightSelectedLanguage();
		if(Application.loadedLevelName == "SelectLanguage"){
			continueButton.SetActive(true);
		}else{
			continueButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Maps the device language to a LanguageCode. Languages not listed in the switch leave the
	/// selection unchanged.
	/// </summary>
	void selectSystemLanguage()
	{
		switch(Application.systemLanguage){
		case SystemLanguage.English: SelectLanguage(LanguageCode.EN);break;
		case SystemLanguage.Arabic: SelectLanguage(LanguageCode.AR);break;
		case SystemLanguage.Russian: SelectLanguage(LanguageCode.RU);break;
		case SystemLanguage.Italian: SelectLanguage(LanguageCode.IT);break;
		case SystemLanguage.Spanish: SelectLanguage(LanguageCode.ES);break;
		case SystemLanguage.Turkish: SelectLanguage(LanguageCode.TR);break;
		case SystemLanguage.Indonesian: SelectLanguage(LanguageCode.ID);break;
		case SystemLanguage.Vietnamese: SelectLanguage(LanguageCode.VI);break;
		case SystemLanguage.Polish: SelectLanguage(LanguageCode.PL);break;
		case SystemLanguage.Danish: SelectLanguage(LanguageCode.DA);break;
		case SystemLanguage.German: SelectLanguage(LanguageCode.DE);break;
		case SystemLanguage.French: SelectLanguage(LanguageCode.FR);break;
		case SystemLanguage.Japanese: SelectLanguage(LanguageCode.JA);break;
		case SystemLanguage.Chinese: SelectLanguage(LanguageCode.ZH);break;
		case SystemLanguage.Korean: SelectLanguage(LanguageCode.KO);break;
		}
	}

	void OnContinueClickedFromProfile()
	{
		GuiManager.Pop();
	}
	
	/// <summary>
	/// With nothing chosen yet, English is forced before continuing. The key holds the bundle
	/// version, so the flag is stored separately for each version.
	/// </summary>
	void OnContinueClicked()
	{
		if(selectedLanguage == null){
			Debug.LogError("No Language selected");
			SelectLanguage(LanguageCode.EN);
		}
		string key = "LanguageSelected"+GameConfig.bundleVersion;
		PlayerPrefs.SetInt(key, 1);
		Application.LoadLevel("SplashScene");
	}
	
	/// <summary>
	/// Callers pass a code; the scene name decides whether a pick only highlights or also closes
	/// the GUI.
	/// </summary>
	public void SetLanguage(LanguageCode code)
	{
		if(Application.loadedLevelName == "SelectLanguage"){
			SelectLanguage(code);
		}else{
			SelectLanguageFromProfile(code);
		}
	}

	/// <summary>
	/// A button whose own language matches wins. Otherwise a group button whose list holds the code
	/// is chosen, with the code's position in that list passed as the sub-language index.
	/// </summary>
	void SelectLanguage(LanguageCode code)
	{	
		var lang = buttons.Find(x => x.language == code);		
		if(lang != null)
		{		
			SelectLanguage(lang);
		}
		else
		{	
			lang = buttons.Find(x => x.languages.Contains(code));
			if(lang != null)
			{
				Debug.Log("Group language found");
				SelectLanguageSubLanguage(lang, lang.languages.IndexOf(code));
			}
			else
			{
				Debug.LogError("Can not find language gui for "+code);
			}
		}
	}
	
	/// <summary>
	/// The translation is switched before the lookup, so it changes even when no button matches.
	/// The "selected" markers are not toggled here, and the GUI is popped in every case.
	/// </summary>
	void SelectLanguageFromProfile(LanguageCode code)
	{
		if(code != LanguageCode.NONE){
			Translations.SwitchLanguageTo(code);
		}
		LanguageButton lang = null;
		lang = buttons.Find(x => x.language == code);
		
		if(lang == null)
			lang = buttons.Find(x => x.languages.Contains(code));
		
		if(lang != null)
		{		
			selectedLanguage = lang;
			var tex = lang.GetComponentInChildren<UITextureDynamic>();
			if(tex)
			{
				var button = GameObject.FindObjectOfType<ChangeLanguageButton>();
				if(button)
				{
					button.ChangeTexture(tex.File);
				}
			}	
		}
		else
		{
			Debug.LogError("not able to find button of code "+code);
		}
		GuiManager.Pop();
	}
	
	/// <summary>
	/// Turns on the "selected" marker of exactly the passed button and turns it off on every other
	/// one. Each button in the list needs a non-null marker. NONE switches no translation but still
	/// becomes the selection.
	/// </summary>
	public void SelectLanguage(LanguageButton lang)
	{
		Debug.Log("language "+lang.language+" selected ");
		if(lang.language != LanguageCode.NONE){	
			Translations.SwitchLanguageTo(lang.language);
		}
		selectedLanguage = lang;
		for(int i=0; i<buttons.Count; i++)
		{
			if(buttons[i] == lang)
			{			
				buttons[i].selected.gameObject.SetActive(true);
				var tex = buttons[i].GetComponentInChildren<UITextureDynamic>();
				if(tex)
				{
					var button = GameObject.FindObjectOfType<ChangeLanguageButton>();
					if(button)
					{
						button.ChangeTexture(tex.File);
					}
				}	
			}
			else
			{
				buttons[i].selected.gameObject.SetActive(false);	
			}		
		}
	}


	/// <summary>
	/// Same flow as SelectLanguage(LanguageButton), but the code switched to is languages[index]
	/// while the highlighted button is the group button itself.
	/// </summary>
	public void SelectLanguageSubLanguage(LanguageButton lang, int index)
	{
		var code = lang.languages[index];
		Debug.Log("language "+code+" selected ");
		if(code != LanguageCode.NONE){	
			Translations.SwitchLanguageTo(code);
		}
		selectedLanguage = lang;
		for(int i=0; i<buttons.Count; i++)
		{
			if(buttons[i] == lang)
			{			
				buttons[i].selected.gameObject.SetActive(true);
				var tex = buttons[i].GetComponentInChildren<UITextureDynamic>();
				if(tex)
				{
					var button = GameObject.FindObjectOfType<ChangeLanguageButton>();
					if(button)
					{
						button.ChangeTexture(tex.File);
					}
				}	
			}
			else
			{
				buttons[i].selected.gameObject.SetActive(false);	
			}		
		}
	}

	/// <summary>
	/// Marks only the first button that matches the current language, falling back to English when
	/// it is NONE. A match without a marker is skipped and the search goes on. Other markers are
	/// left as they are.
	/// </summary>
	void HighlightSelectedLanguage ()
	{		
		var lang =	Translations.CurrentLanguage;
		if(lang == LanguageCode.NONE)
			lang = LanguageCode.EN;
		foreach (var but in buttons)
		{
			if(but.language == lang || but.languages.Exists(x => x.Equals(lang)) )
			{
				if(but.selected != null)
				{
					but.selected.gameObject.SetActive(true);
					return;
				}
			}
		}
	}
}
