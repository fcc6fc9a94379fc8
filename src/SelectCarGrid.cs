using UnityEngine;

// The garage's car list: the grid of car icons (carsList) and its selector (gridCarButton).
public class SelectCarGrid : MonoBehaviour
{
	public static SelectCarGrid instance;

	public UIGrid carsList;
	public UIGridSelected gridCarButton;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}
