/*
 * Button that shows the coin and gem balances and opens the currency shop. It tracks live
 * instances in the static all list. Labels refresh on Start, on in-app verification, and on
 * GameData.Current's add-coins event. Each balance is the stored amount minus the consumed amount,
 * floored at zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyCurrencyButton : MonoBehaviour {
	
	public	UILabel		coinsLabel, gemsLabel;
	public	GameObject	cameraObj;
	/// <summary>
	/// Tab name passed to ShowBuyCurrencyGUI. It resets to "Gold" on Start and after every click,
	/// so a value assigned from outside applies to one click only.
	/// </summary>
	public	string		openTab = "Gold";
	
	public	static	List<BuyCurrencyButton>	all = new List<BuyCurrencyButton>();
	
	
	void Awake() {
		all.Add(this);
	}
	
	void OnDestroy() {
		all.Remove(this);
	}
	
	void Start () {
		openTab = "Gold";
		UpdateLabel();
	}
	
	void OnEnable() {
		ToggleUnlockButton.OnInAppVerificationComplete += UpdateLabel;
		// GameData.Current is read at enable and disable time, so both must see the same object
		// for the handler to be removed.
		GameData.Current.OnAddCoins += OnAddCoins;
	}
	
	void OnDisable() {
		ToggleUnlockButton.OnInAppVerificationComplete -= UpdateLabel;
		GameData.Current.OnAddCoins -= OnAddCoins;
	}
	
	void OnAddCoins (object self, object data)
	{
		UpdateLabel();
	}
	
	/// <summary>
	/// Skipped while a garage director instance exists. Unlike the single-currency buttons,
	/// subscription does not block it.
	/// </summary>
	void OnClick () {
		if (DirectorGarage.instance != null)
			return;

		Debug.Log("Show Buy currency gui");
		if (cameraObj)
			cameraObj.SendMessage("ShowBuyCurrencyGUI", openTab);
		openTab = "Gold";
	}
	
	public void UpdateLabel() {
		int coinAmount = PlayerPrefsWrapper.GetInt("Coins", 0);
		int consumedAmount = PlayerPrefsWrapper.GetInt("ConsumedCoins");
	
		// For example, Coins 100 with ConsumedCoins 30 shows 70.
		int remaining = coinAmount - consumedAmount;
		if ( remaining < 0)
			remaining = 0;
		
		if (coinsLabel)
			coinsLabel.text = remaining.ToString();
		
		int gemAmount = PlayerPrefsWrapper.GetInt("Gems", 0);
		int consumedGemAmount = PlayerPrefsWrapper.GetInt("ConsumedGems");
	
		int remainingGems = gemAmount - consumedGemAmount;
		if ( remainingGems < 0)
			remainingGems = 0;
		if (gemsLabel)
			gemsLabel.text = remainingGems.ToString();
	}
}
