using UnityEngine;

/// <summary>
/// One news item in full.
/// </summary>
public class NewsDetails : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel textLabel;

	public void Setup(IMNews news)
	{
		gameObject.SetActive(true);
		if (titleLabel)
			titleLabel.text = news.title;
		if (textLabel)
			textLabel.text = news.text;
	}
}
