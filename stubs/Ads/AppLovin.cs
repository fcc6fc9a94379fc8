// Stand-in for the AppLovin SDK (ad network; not rebuilt here): events go as strings to the listener GameObject by SendMessage("onAppLovinEventReceived"), a frame or more after each call.
using UnityEngine;

public static class AppLovin
{
	static string sdkKey;
	static string listenerName;
	static bool initialized, loading, rewardedReady;

	public static void SetSdkKey(string key)
	{
		sdkKey = key;
	}

	public static void SetUnityAdListener(string gameObjectName)
	{
		listenerName = gameObjectName;
	}

	public static void InitializeSdk()
	{
		initialized = true;
		Debug.Log("AppLovin: initialized with sdk key " + sdkKey);
	}

	public static void LoadRewardedInterstitial()
	{
		if (loading || rewardedReady)
			return;
		loading = true;
		// Once initialized, loading always succeeds here, whereas AppLovin can report
		// LOADREWARDEDFAILED when it has no ad to serve.
		ServiceQueue.Later(1, () =>
		{
			loading = false;
			rewardedReady = initialized;
			Send(initialized ? "LOADEDREWARDED" : "LOADREWARDEDFAILED");
		});
	}

	public static bool IsIncentInterstitialReady()
	{
		return rewardedReady;
	}

	public static void ShowRewardedInterstitial()
	{
		if (!rewardedReady)
			return;
		rewardedReady = false;
		Debug.Log("AppLovin: showing rewarded video");
		ServiceQueue.Later(1, () => Send("DISPLAYEDREWARDED"));
		ServiceQueue.Later(2, () => Send("REWARDAPPROVEDINFO"));
		ServiceQueue.Later(3, () => Send("HIDDENREWARDED"));
	}

	static void Send(string ev)
	{
		GameObject listener = listenerName != null ? GameObject.Find(listenerName) : null;
		if (listener != null)
			listener.SendMessage("onAppLovinEventReceived", ev, SendMessageOptions.DontRequireReceiver);
	}
}
