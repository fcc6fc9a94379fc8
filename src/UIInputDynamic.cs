using UnityEngine;

/// <summary>
/// Text field of the game's own screens (support chat, club event title). It keeps the typed text,
/// cut to maxChars when a limit is set, and shows it on its label (the first UILabel in its
/// children when none is assigned).
/// </summary>
public class UIInputDynamic : MonoBehaviour
{
	public UILabel label;
	public int maxChars = 0;

	[SerializeField]
	private string mText = string.Empty;

	public string text
	{
		get
		{
			return mText;
		}
		set
		{
			mText = value ?? string.Empty;
			if(maxChars > 0 && mText.Length > maxChars)
				mText = mText.Substring(0, maxChars);
			UpdateLabel();
		}
	}

	void Awake()
	{
		UpdateLabel();
	}

	void UpdateLabel()
	{
		if(label == null)
			label = GetComponentInChildren<UILabel>();
		if(label != null)
			label.text = mText;
	}
}
