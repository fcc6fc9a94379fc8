using UnityEngine;

/// <summary>
/// A label that shows each new text with a short pop: the text (translated) is set at once, and the
/// label's scale jumps to popScale and eases back over duration seconds of real time.
/// </summary>
public class UILabelAnimated : MonoBehaviour
{
	public float popScale = 1.2f;
	public float duration = 0.3f;

	private UILabel label;
	private string text = string.Empty;
	private Vector3 baseScale = Vector3.one;
	private float startTime = -1f;

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			if(value == text)
				return;
			text = value;
			Label.text = Translations.Get(text);
			if(startTime < 0f)
				baseScale = transform.localScale;
			startTime = Time.realtimeSinceStartup;
		}
	}

	UILabel Label
	{
		get
		{
			if(label == null)
			{
				label = GetComponent<UILabel>();
				if(label == null)
					label = gameObject.AddComponent<UILabel>();
			}
			return label;
		}
	}

	void Update()
	{
		if(startTime < 0f)
			return;
		float t = duration > 0f ? (Time.realtimeSinceStartup - startTime) / duration : 1f;
		if(t >= 1f)
		{
			transform.localScale = baseScale;
			startTime = -1f;
			return;
		}
		transform.localScale = baseScale * Mathf.Lerp(popScale, 1f, t);
	}
}
