using UnityEngine;

/// <summary>
/// A "watch a video" offer: its button is shown only while a video ad is ready, and a click on it
/// (OnWatchCoinsAd) plays a coin reward ad. AdManager asks every LoadAd to check again after an ad
/// was watched.
/// </summary>
public class LoadAd : MonoBehaviour
{
	public GameObject adButton;

	void OnEnable()
	{
		CheckForAds();
	}

	public void CheckForAds()
	{
		if (adButton != null)
			adButton.SetActive(AdManager.isVideoAdAvailable());
	}

	void OnWatchCoinsAd()
	{
		AdManager.Instance.Reset();
		AdManager.ShowCoinsRewardAd();
	}
}
