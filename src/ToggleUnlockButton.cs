using UnityEngine;

// The garage's buy/unlock button for the shown car, and the purchase state the shop and the
// server replies keep (soccer arena, name changes, remove-ads price).
public class ToggleUnlockButton : MonoBehaviour
{
	public static ToggleUnlockButton Instance;

	public static bool SoccerArena;
	public static bool ChangeName;
	public static int ChangeNameBought;
	public static string PurchaseRemoveAdsValue = string.Empty;

	public GameObject lockedGui;
	public GameObject unlockedGui;

	internal CarInformations currentCar;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	internal void SetCar(CarInformations car)
	{
		currentCar = car;
		Refresh();
	}

	public void UnlockCar()
	{
		if (currentCar == null)
			return;
		Debug.Log("Car unlocked: " + currentCar.carName);
		PlayerPrefsWrapper.SetString(currentCar.carName + "_locked_status", "false");
		PlayerPrefsWrapper.SetString("car_body_model", currentCar.carName);
		PlayerPrefsWrapper.Save();
		currentCar.ShowLockState();
		Refresh();
	}

	void Refresh()
	{
		bool locked = currentCar != null && currentCar.isLocked;
		if (lockedGui != null)
			lockedGui.SetActive(locked);
		if (unlockedGui != null)
			unlockedGui.SetActive(!locked);
	}
}
