using UnityEngine;

/// <summary>
/// Label whose text comes from a key through its UILabelSkin (translation, player pref or the key
/// itself). Without a skin the key is shown as it is.
/// </summary>
public class UILabelDynamic : MonoBehaviour
{
	public UILabelSkin skin;
	public string defaultValue = string.Empty;

	[SerializeField]
	private string textKey = string.Empty;

	private UILabel label;

	public string TextKey
	{
		get
		{
			return textKey;
		}
		set
		{
			textKey = value;
			Set();
		}
	}

	/// <summary>
	/// The label's colour.
	/// </summary>
	public Color color
	{
		get
		{
			Set();
			return label.color;
		}
		set
		{
			Set();
			label.color = value;
		}
	}

	void Awake()
	{
		Set();
	}

	public void Set()
	{
		if(label == null)
		{
			label = gameObject.GetComponent<UILabel>();
			if(label == null)
				label = gameObject.AddComponent<UILabel>();
		}

		if(skin != null)
			skin.AssignDataToLabel(label, textKey, defaultValue);
		else
			label.text = textKey;
	}
}
