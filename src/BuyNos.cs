/*
 * NOS shop button and counter. It keeps a static list of live instances, and Instance is the last
 * one awakened. UpdateLabel runs on Start and after each in-app verification. A click sends
 * ShowBuyNosGUI to cameraObj unless the garage director exists or the player is subscribed.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyNos : MonoBehaviour {

	public	static	BuyNos	Instance;
	
	public	static	List<BuyNos>	all = new List<BuyNos>();
	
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
		Debug.Log("Show Buy nos gui");
		if (cameraObj)
			cameraObj.SendMessage("ShowBuyNosGUI");
	}
	
	public void UpdateLabel() {
		
		// While subscribed, the subscription object replaces the count. Both objects must be
		// assigned on both branches.
		if (ToggleUnlockButton.Subscribed)
		{
			nosSubsObj.SetActive(true);
			nosObj.SetActive(false);
			return;
		}
		nosSubsObj.SetActive(false);
		nosObj.SetActive(true);
		int nosAmount = PlayerPrefsWrapper.GetInt("NOS", 0);
		int consumedAmount = PlayerPrefsWrapper.GetInt("ConsumedNos");
	
		// Stored NOS minus consumed NOS, floored at zero. For example, NOS 8 with ConsumedNos 3
		// shows 5.
		int remaining = nosAmount - consumedAmount;
		if ( remaining < 0)
			remaining = 0;
			
		GameObject nosCount = GameObject.Find("NosCount");
		
		if( nosCount != null  ) 
			nosCount.GetComponent<UILabel>().text = remaining.ToString();
		
		if( nosLabel ) nosLabel.text = remaining.ToString();
	}
}
