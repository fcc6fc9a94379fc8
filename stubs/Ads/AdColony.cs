// Stand-in for the AdColony SDK (ad network; not rebuilt here): Configure reports the zones, a request gives an interstitial a frame later, showing it opens, grants the zone's reward and closes on later frames.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AdColony
{
	public enum AdOrientationType { AdColonyOrientationPortrait, AdColonyOrientationLandscape, AdColonyOrientationAll }

	public class AppOptions
	{
		public string UserId;
		public AdOrientationType AdOrientation = AdOrientationType.AdColonyOrientationAll;

		public string ToJsonString()
		{
			return "{\"user_id\":\"" + (UserId ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\",\"orientation\":" + (int)AdOrientation + "}";
		}
	}

	public class AdOptions
	{
		public bool ShowPrePopup;
		public bool ShowPostPopup;
	}

	public class Zone
	{
		public string Identifier;
		public bool Enabled;
		public bool IsRewarded;
		public string RewardName;
		public int RewardAmount;
	}

	public class InterstitialAd
	{
		public string ZoneId;
		public bool Expired;
	}

	public static class Ads
	{
		static readonly List<Zone> zones = new List<Zone>();

		public static event Action<List<Zone>> OnConfigurationCompleted;
		public static event Action<InterstitialAd> OnRequestInterstitial;
		public static event Action<InterstitialAd> OnOpened;
		public static event Action<InterstitialAd> OnClosed;
		/// <summary>
		/// This stub never raises OnExpiring, whereas AdColony raises it when a loaded interstitial
		/// expires unshown.
		/// </summary>
		public static event Action<InterstitialAd> OnExpiring;
		public static event Action<string, bool, string, int> OnRewardGranted;

		public static void Configure(string appId, AppOptions options, params string[] zoneIds)
		{
			Debug.Log("AdColony: configured app " + appId + " with " + zoneIds.Length + " zone(s)");
			zones.Clear();
			foreach (string id in zoneIds)
				zones.Add(new Zone { Identifier = id, Enabled = true, IsRewarded = true, RewardName = "reward", RewardAmount = 1 });
			List<Zone> reported = new List<Zone>(zones);
			ServiceQueue.Later(1, () =>
			{
				if (OnConfigurationCompleted != null)
					OnConfigurationCompleted(reported);
			});
		}

		/// <summary>
		/// adOptions is ignored here, so no pre- or post-popup is shown.
		/// </summary>
		public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
		{
			if (zones.Find(z => z.Identifier == zoneId) == null)
			{
				Debug.Log("AdColony: request for unknown zone " + zoneId);
				return;
			}
			ServiceQueue.Later(1, () =>
			{
				if (OnRequestInterstitial != null)
					OnRequestInterstitial(new InterstitialAd { ZoneId = zoneId });
			});
		}

		public static void ShowAd(InterstitialAd ad)
		{
			if (ad == null || ad.Expired)
				return;
			// An interstitial plays once.
			ad.Expired = true;
			Zone zone = zones.Find(z => z.Identifier == ad.ZoneId);
			Debug.Log("AdColony: showing ad of zone " + ad.ZoneId);
			ServiceQueue.Later(1, () =>
			{
				if (OnOpened != null)
					OnOpened(ad);
			});
			ServiceQueue.Later(2, () =>
			{
				if (zone != null && zone.IsRewarded && OnRewardGranted != null)
					OnRewardGranted(zone.Identifier, true, zone.RewardName, zone.RewardAmount);
				if (OnClosed != null)
					OnClosed(ad);
			});
		}
	}

	// The older AdColony API (InitializeAdColony.cs).
	static string customId;

	public static void SetCustomID(string id)
	{
		customId = id;
	}

	/// <summary>
	/// version is ignored here, unlike AdColony, which passes it on as the app version.
	/// </summary>
	public static void Configure(string version, string appId, params string[] zoneIds)
	{
		Ads.Configure(appId, new AppOptions { UserId = customId }, zoneIds);
	}
}
