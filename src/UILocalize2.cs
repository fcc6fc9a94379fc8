using UnityEngine;

/// <summary>
/// Puts the translation of key on this object's label, at start and whenever OnLocalize is sent
/// (a language switch). Without a key, the label's own text is the key.
/// </summary>
public class UILocalize2 : MonoBehaviour
{
	public string key;

	void Start()
	{
		OnLocalize();
	}

	void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if(label == null)
			return;
		if(string.IsNullOrEmpty(key))
			key = label.text;
		label.text = Translations.Get(key);
	}
}
