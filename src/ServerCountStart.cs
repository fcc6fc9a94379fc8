using UnityEngine;

/// <summary>
/// The room's "game starts in N" label; the master counts down and every client shows the count.
/// </summary>
public class ServerCountStart : MonoBehaviour
{
	public static ServerCountStart instance;

	public UILabel label;

	void Awake()
	{
		instance = this;
		if (label == null)
			label = GetComponent<UILabel>();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// Takes the count off the screen (the game is starting).
	/// </summary>
	public void Hide()
	{
		if (label != null)
			label.text = string.Empty;
		gameObject.SetActive(false);
	}

	public void Count(int count)
	{
		if (label != null)
			label.text = count.ToString();
	}
}
