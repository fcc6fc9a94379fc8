/*
 * Coin shop button and counter. Each instance adds itself to the static all list on Awake and
 * removes itself on destroy, and Instance is the last one awakened. UpdateLabel runs on Start and
 * after each in-app verification, and it shows the subscription object instead of the count while
 * subscribed. A click opens the coin shop on cameraObj by message, but not while the garage
 * director exists or the player is subscribed.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyCoin : MonoBehaviour {

	public static	BuyCoin Instance;
	
	public static	List<BuyCoin>	all = new List<BuyCoin>();
	
	public	UILabel		nosLabel;
	public	GameObject	cameraObj;
	public GameObject	nosObj;
	public GameObject	nosSubsObj;
		
	void Awake() {
		Instance = this;
		all.Add(this);
	}
	
	void OnDestroy() {
		all.Remove(this);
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
	
	void OnClick () {
		if (DirectorGarage.instance != null)
			return;
		
		if (ToggleUnlockButton.Subscribed)
		{
			GuiManager.ShowYouAreOnSubscription(gameObject);
			return;
		}
		Debug.Log("Show Buy coin gui");
		if (cameraObj)
			cameraObj.SendMessage("ShowBuyCoinGUI");

	}
	
	public void UpdateLabel() {
		
		if (ToggleUnlockButton.Subscribed)
		{
			nosSubsObj.SetActive(true);
			nosObj.SetActive(false);
			return;
		}
		if (nosSubsObj != null)
			nosSubsObj.SetActive(false);
		nosObj.SetActive(true);
		int coinAmount = PlayerPrefsWrapper.GetInt("Coins", 0);
		int consumedAmount = PlayerPrefsWrapper.GetInt("ConsumedCoins");
	
		// Balance is stored coins minus consumed coins, floored at zero. For example, 120 stored
		// and 150 consumed shows 0.
		int remaining = coinAmount - consumedAmount;
		if ( remaining < 0)
			remaining = 0;
			
		// Also updates any scene object named "CoinCount" that has a UILabel.
		GameObject coinCount = GameObject.Find("CoinCount");
		
		if( coinCount != null  ) 
			coinCount.GetComponent<UILabel>().text = remaining.ToString();
		
		if( nosLabel ) nosLabel.text = remaining.ToString();
	}
}
