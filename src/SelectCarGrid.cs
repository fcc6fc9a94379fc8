using UnityEngine;

/// <summary>
/// The garage's car list: the grid of car icons (carsList) and its selector (gridCarButton).
/// </summary>
public class SelectCarGrid : MonoBehaviour
{
	public static SelectCarGrid instance;

	public UIGrid carsList;
	public UIGridSelected gridCarButton;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The icons follow the cars the garage shows: hidden cars' icons go, locked ones show the lock.
	/// </summary>
	void Start()
	{
		foreach (CarButton b in utiles.getAllComponents<CarButton>(carsList))
			b.setInfo();
		carsList.repositionNow = true;
		gridCarButton.CalculatedSorted();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}
