/*
 * Gem shop button and counter, built like the coin version. It keeps a static list of live
 * instances and Instance as the last awakened. UpdateLabel runs on Start and on in-app
 * verification, and it swaps in the subscription object while subscribed. A click opens the gem
 * shop on cameraObj unless the garage director exists or the player is subscribed.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyGem : MonoBehaviour {

	public	static	BuyGem						Instance;	
	public	static	List<BuyGem>				all = new List<BuyGem>();	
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
		Debug.Log("Show Buy gem gui");
		if (cameraObj)
			cameraObj.SendMessage("ShowBuyGemGUI");

	}
	
	public void UpdateLabel() {
		
		// In the subscribed branch both objects must be assigned. The other branch only
		// null-checks nosSubsObj.
		if (ToggleUnlockButton.Subscribed)
		{
			nosSubsObj.SetActive(true);
			nosObj.SetActive(false);
			return;
		}
		
		// Any exception while refreshing is logged, not rethrown, so the labels may be left partly
		// updated.
		try {
			if (nosSubsObj != null)
				nosSubsObj.SetActive(false);
			nosObj.SetActive(true);
			int gemAmount = PlayerPrefsWrapper.GetInt("Gems", 0);
			int consumedAmount = PlayerPrefsWrapper.GetInt("ConsumedGems");
		
			// Gems minus consumed gems, floored at zero. For example, 10 stored and 12 consumed
			// shows 0.
			int remaining = gemAmount - consumedAmount;
			if ( remaining < 0)
				remaining = 0;
				
			GameObject gemCount = GameObject.Find("GemCount");
			
			if( gemCount != null  ) 
				gemCount.GetComponent<UILabel>().text = remaining.ToString();
			
			if( nosLabel ) nosLabel.text = remaining.ToString();
		}
		catch(System.Exception e) {
        	Debug.LogException(e);
    	}
	}
}
