using UnityEngine;

// The room's "game starts in N" label; the master counts down and every client shows the count.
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

	public void Count(int count)
	{
		if (label != null)
			label.text = count.ToString();
	}
}
