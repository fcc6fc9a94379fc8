using Prime31;
using UnityEngine;

/// <summary>
/// The garage's buy/unlock button for the shown car, and the purchase state the shop and the
/// server replies keep (soccer arena, name changes, remove-ads price).
/// </summary>
public class ToggleUnlockButton : MonoBehaviour
{
	public static ToggleUnlockButton Instance;

	public static bool SoccerArena;
	public static bool ChangeName;
	public static int ChangeNameBought;
	public static string PurchaseRemoveAdsValue = string.Empty;

	/// <summary>
	/// Raised once a purchase is granted (coins spent or the store's payment accepted); the balance
	/// labels and the screens that wait for a purchase listen to it.
	/// </summary>
	public static event System.Action OnInAppVerificationComplete;

	/// <summary>
	/// A bought subscription is kept in the encrypted prefs.
	/// </summary>
	public static bool Subscribed
	{
		get { return EncryptedPlayerPrefs.GetInt("Subscribed", 0) == 1; }
	}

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

	void OnEnable()
	{
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += purchaseFailed;
	}

	void OnDisable()
	{
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailed;
	}

	static void VerificationComplete()
	{
		GuiManager.UpdateNose();
		if (OnInAppVerificationComplete != null)
			OnInAppVerificationComplete();
	}

	static int NosAmount(string id)
	{
		switch (id)
		{
			case InAppProducts.NosInApp25: return 25;
			case InAppProducts.NosInApp75: return 75;
			case InAppProducts.NosInApp150: return 150;
			case InAppProducts.NosInApp500: return 500;
		}
		return 0;
	}

	/// <summary>
	/// A NOS pack paid with coins costs the server's coin price; paid otherwise it goes through the
	/// store.
	/// </summary>
	public void OnNosBuy(string id, string currency)
	{
		int amount = NosAmount(id);
		if (amount == 0)
		{
			Debug.LogError("Unknown NOS product " + id);
			return;
		}
		if (currency != "coins")
		{
			GoogleIAB.purchaseProduct(id);
			return;
		}
		VMPrice price = null;
		if (InAppRecieptManager.Instance != null && InAppRecieptManager.Instance.ProductPriceFromServer != null)
			price = InAppRecieptManager.Instance.ProductPriceFromServer.Find(x => x.productId.Equals(id, System.StringComparison.InvariantCultureIgnoreCase));
		if (price == null || price.coins <= 0)
		{
			GuiManager.ShowCustomLabelMesasge("This pack can not be bought with coins right now.");
			return;
		}
		int coins = PlayerPrefsWrapper.GetInt("Coins", 0) - PlayerPrefsWrapper.GetInt("ConsumedCoins");
		if (coins < price.coins)
		{
			GuiManager.ShowCustomLabelMesasge("You don't have enough coins.");
			return;
		}
		PlayerPrefsWrapper.SetInt("ConsumedCoins", PlayerPrefsWrapper.GetInt("ConsumedCoins") + price.coins);
		PlayerPrefsWrapper.SetInt("NOS", PlayerPrefsWrapper.GetInt("NOS") + amount);
		PlayerPrefsWrapper.Save();
		GameData.BuyFromVM(id);
		Debug.Log("Bought " + amount + " NOS for " + price.coins + " coins");
		VerificationComplete();
	}

	public void OnSubscription(string id)
	{
		GoogleIAB.purchaseProduct(id);
	}

	/// <summary>
	/// The soccer arena is bought through the store only; it opens soccer rooms once paid.
	/// </summary>
	public void OnArenaBuy(string id)
	{
		if (SoccerArena)
			return;
		GoogleIAB.purchaseProduct(id);
	}

	/// <summary>
	/// A club is sold by the store only; the purchase lets the player create one club.
	/// </summary>
	public void OnClubBuy(string id, string currency)
	{
		GoogleIAB.purchaseProduct(string.IsNullOrEmpty(id) ? InAppProducts.clubInApp : id);
	}

	/// <summary>
	/// id is the event tier's product (InAppProducts.premiumEventInApp, gold..., platinum...).
	/// </summary>
	public void OnClubEventBuy(string id)
	{
		GoogleIAB.purchaseProduct(id);
	}

	void purchaseSucceeded(GooglePurchase purchase)
	{
		if (purchase.productId == InAppProducts.Subscription3Months)
		{
			EncryptedPlayerPrefs.SetInt("Subscribed", 1);
			EncryptedPlayerPrefs.Save();
		}
		else if (purchase.productId == InAppProducts.SoccerArenaInApp)
		{
			SoccerArena = true;
		}
		else if (purchase.productId == InAppProducts.clubInApp)
		{
			DriftClubManager.boughtClub = true;
		}
		else if (purchase.productId == InAppProducts.premiumEventInApp)
		{
			DriftClubManager.boughtEventPremium = true;
		}
		else if (purchase.productId == InAppProducts.goldEventInApp)
		{
			DriftClubManager.boughtEventGold = true;
		}
		else if (purchase.productId == InAppProducts.platinumEventInApp)
		{
			DriftClubManager.boughtEventPlatinum = true;
		}
		else
		{
			int amount = NosAmount(purchase.productId);
			if (amount == 0)
				return;
			PlayerPrefsWrapper.SetInt("NOS", PlayerPrefsWrapper.GetInt("NOS") + amount);
			PlayerPrefsWrapper.Save();
		}
		Debug.Log("Purchase granted: " + purchase.productId);
		VerificationComplete();
	}

	void purchaseFailed(string error, int response)
	{
		Debug.Log("Purchase failed: " + error);
		GuiManager.ShowCustomLabelMesasge("Purchase failed: " + error);
	}

	internal void SetCar(CarInformations car)
	{
		currentCar = car;
		Refresh();
	}

	/// <summary>
	/// Unlocks the car of that id (or of that product id, "DWS_" before the car id), whichever car
	/// is shown; the free-car list drops it.
	/// </summary>
	public void UnlockCar(string carId)
	{
		CarInformations car = CarInformations.all.Find(x => x.carID == carId || "DWS_" + x.carID == carId);
		if (car == null)
		{
			Debug.LogError("Car is not found = " + carId);
			return;
		}
		Debug.Log("Car unlocked: " + car.carName);
		PlayerPrefsWrapper.SetString(car.carName + "_locked_status", "false");
		PlayerPrefsWrapper.SetString("car_body_model", car.carName);
		PlayerPrefsWrapper.Save();
		car.ShowLockState();
		Refresh();
		VideoCarsButton.UnlockCar(car.carID);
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
