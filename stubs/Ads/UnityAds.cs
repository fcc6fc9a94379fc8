// Stand-in for Unity Ads (UnityEngine.Advertisements; ad network, not rebuilt here): a video is ready a frame after Initialize, Show plays it and reports Finished on a later frame.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public string gamerSid;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static string gameId;
		static bool loaded;

		public static bool isSupported { get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; } }
		public static bool allowPrecache { get; set; }
		public static bool isShowing { get; private set; }

		public static void Initialize(string appId)
		{
			gameId = appId;
			Debug.Log("Unity Ads: initialized with game id " + appId);
			Load();
		}

		/// <summary>
		/// zoneId is ignored here, so one ready flag serves every zone; Unity Ads tracks readiness
		/// per placement.
		/// </summary>
		public static bool isReady(string zoneId = null)
		{
			return gameId != null && loaded;
		}

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			if (!isReady(zoneId) || isShowing)
			{
				if (options != null && options.resultCallback != null)
					options.resultCallback(ShowResult.Failed);
				return;
			}
			loaded = false;
			isShowing = true;
			Debug.Log("Unity Ads: showing video of zone " + zoneId + (options != null ? " for " + options.gamerSid : ""));
			// The result is always Finished here; Unity Ads also reports Skipped.
			ServiceQueue.Later(2, () =>
			{
				isShowing = false;
				Debug.Log("Unity Ads: video finished");
				if (options != null && options.resultCallback != null)
					options.resultCallback(ShowResult.Finished);
				Load();
			});
		}

		static void Load()
		{
			ServiceQueue.Later(1, () => loaded = true);
		}
	}
}
