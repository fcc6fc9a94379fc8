using UnityEngine;

/// <summary>
/// A car icon of the car list: clicking it shows its car in the garage selector (grid); setInfo
/// hides the icon of a hidden car and shows the lock of a locked one.
/// </summary>
public class CarButton : MonoBehaviour
{
	public string carID;
	public UIGridSelected grid;
	public GameObject lockIcon;

	CarInformations Car
	{
		get { return CarInformations.all.Find(x => x.carID == carID); }
	}

	public void setInfo()
	{
		CarInformations car = Car;
		gameObject.SetActive(car != null && car.gameObject.activeSelf);
		if (car != null && lockIcon != null)
			lockIcon.SetActive(car.isLocked);
	}

	public void SetCar(string id)
	{
		carID = id;
		CarInformations car = Car;
		if (car != null && grid != null)
			grid.ForceSelected(car.gameObject);
	}

	void OnClick()
	{
		SetCar(carID);
	}
}
