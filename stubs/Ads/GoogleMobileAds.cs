// Stand-in for the Google Mobile Ads SDK (AdMob; ad network, not rebuilt here): an interstitial loads a frame after LoadAd; Show opens it and closes it after PlaySeconds of wall-clock time, as a watched video.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message;
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public static class MobileAds
	{
		internal static string AppId;

		public static void Initialize(string appId)
		{
			AppId = appId;
			Debug.Log("AdMob: initialized with app id " + appId);
		}
	}

	// Declared by AdManager for its banners; no banner is loaded by the game's code.
	public class BannerView
	{
	}

	public class InterstitialAd
	{
		// Wall-clock seconds a shown interstitial stays open (AdManager times the ad with DateTime.Now).
		public static float PlaySeconds = 15f;

		readonly string adUnitId;
		bool loading, loaded, destroyed;

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			if (destroyed || loading || loaded)
				return;
			loading = true;
			ServiceQueue.Later(1, () =>
			{
				loading = false;
				loaded = !destroyed;
			});
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			if (!loaded || destroyed)
				return;
			// An interstitial is shown once; a new LoadAd is needed for the next one.
			loaded = false;
			Debug.Log("AdMob: showing interstitial " + adUnitId);
			ServiceQueue.Later(1, () =>
			{
				DateTime closeAt = DateTime.Now.AddSeconds(PlaySeconds);
				if (OnAdOpening != null)
					OnAdOpening(this, EventArgs.Empty);
				ServiceQueue.When(() => DateTime.Now >= closeAt, () =>
				{
					Debug.Log("AdMob: interstitial closed");
					if (OnAdClosed != null)
						OnAdClosed(this, EventArgs.Empty);
				});
			});
		}

		public void Destroy()
		{
			destroyed = true;
			loaded = false;
		}
	}
}
