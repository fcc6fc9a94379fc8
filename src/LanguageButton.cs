using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button of the language picker. It stands for one language, or for a group (languages) whose
/// members each click steps through; selected is the marker shown while it is the chosen one.
/// </summary>
public class LanguageButton : MonoBehaviour
{
	public LanguageCode language = LanguageCode.NONE;
	public List<LanguageCode> languages = new List<LanguageCode>();
	public GameObject selected;

	private int subIndex = -1;

	void OnClick()
	{
		SelectLanguageGui gui = SelectLanguageGui.Instance;
		if(gui == null)
			return;
		if(languages.Count == 0)
		{
			gui.SetLanguage(language);
			return;
		}
		subIndex = (subIndex + 1) % languages.Count;
		gui.SetLanguage(languages[subIndex]);
	}
}
