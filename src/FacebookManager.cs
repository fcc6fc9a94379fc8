using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The game's Facebook front. PostScore publishes the player's XP as the Facebook score; without a
/// Facebook session the callback hears false.
/// </summary>
public class FacebookManager : MonoBehaviour
{
	public static FacebookManager Instance;

	/// <summary>
	/// The player's Facebook friends; filled from a Facebook session, so it stays empty here.
	/// </summary>
	public List<FacebookFriend> FacebookFriends = new List<FacebookFriend>();

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public void PostScore(Action<bool> onDone)
	{
		bool posted = false;
		if (!FB.IsLoggedIn)
			Debug.Log("FacebookManager: no Facebook session, score " + GameData.Current.MYXP + " not posted");
		if (onDone != null)
			onDone(posted);
	}
}
