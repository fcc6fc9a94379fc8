/*
 * Shows the coin and gem balances on two optional labels. Each balance is the stored amount minus
 * the consumed amount, floored at zero. For example, Gems 40 with ConsumedGems 15 shows 25. It
 * refreshes on Start and whenever in-app verification completes, and Instance holds the last
 * awakened copy.
 */
using UnityEngine;

public class BuyCurrency : MonoBehaviour {

	public UIRadioButton goldButton, creditsButton;	 
	
	public UILabel coinsLabel, gemsLabel;
	
	
	public	static	BuyCurrency Instance;
			
	void Awake() {
		Instance = this;
	}
	
	void Start () {
		UpdateLabel();
	}
	
	void OnEnable() {
		ToggleUnlockButton.OnInAppVerificationComplete += UpdateLabel;
	}
	
	void OnDisable() {
		ToggleUnlockButton.OnInAppVerificationComplete -= UpdateLabel;
	}

	
	public void UpdateLabel() {
		int coinAmount = PlayerPrefsWrapper.GetInt("Coins", 0);
		int consumedAmount = PlayerPrefsWrapper.GetInt("ConsumedCoins");
	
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
