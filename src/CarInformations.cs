using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A car node of the garage selector. The car is locked until its "<carName>_locked_status" pref
/// says "false"; selecting an unlocked car makes it the player's car ("car_body_model").
/// </summary>
public class CarInformations : MonoBehaviour
{
	public static List<CarInformations> all = new List<CarInformations>();
	public static ToggleUnlockButton UnlockButton;
	public static GameObject garageCar;

	public string carID;
	public string carName;
	public bool defaultHidden;
	public GameObject carInstance;
	public GameObject[] HideGuiObjectsIfLocked;
	/// <summary>
	/// The body paint textures the car offers (the spray button shows only for cars with some).
	/// </summary>
	public string[] allBodyTexturesNames = new string[0];

	internal bool isLocked
	{
		get { return PlayerPrefsWrapper.GetString(carName + "_locked_status", "true") == "true"; }
	}

	internal bool unlocked
	{
		get { return !isLocked; }
	}

	void Awake()
	{
		all.Add(this);
	}

	void OnDestroy()
	{
		all.Remove(this);
	}

	/// <summary>
	/// The selected car becomes the garage car (its livery the one the editor works on), with the
	/// player's plate on it; the unlock and share buttons follow it.
	/// </summary>
	void OnSelectItem()
	{
		garageCar = carInstance;
		TextureProjector.Instance = carInstance.GetComponent<TextureProjector>();
		Debug.Log("Car selected: " + carName + (isLocked ? " (locked)" : ""));
		if (!isLocked)
			PlayerPrefsWrapper.SetString("car_body_model", carName);
		if (NumbersPlatesPrefabs.Instance != null && carInstance != null)
			NumbersPlatesPrefabs.Instance.ShowPlayerPlate(carInstance);
		ShowLockState();
		if (UnlockButton != null)
			UnlockButton.SetCar(this);
		if (ShareCar.Instance != null)
			ShareCar.Instance.OnSelectCarItem(this);
	}

	internal void ShowLockState()
	{
		if (HideGuiObjectsIfLocked == null)
			return;
		bool locked = isLocked;
		foreach (GameObject go in HideGuiObjectsIfLocked)
		{
			if (go != null)
				go.SetActive(!locked);
		}
	}

	public static string GetSelectedCarID()
	{
		string name = PlayerPrefsWrapper.GetString("car_body_model", CreateCarAction.defaultCar);
		CarInformations car = all.Find(x => x.carName == name);
		return car != null ? car.carID : name;
	}
}
