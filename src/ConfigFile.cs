using System;
using UnityEngine;

public class ConfigFile
{
	/// <summary>
	/// Every web service lives on one base URL, read from the GAME_SERVER_URL setting on each use.
	/// </summary>
	static string ServerBase
	{
		get
		{
			string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (string.IsNullOrEmpty(url))
				url = "http://127.0.0.1:8080/";
			return url.EndsWith("/") ? url : url + "/";
		}
	}

	public static string SERVER_URL { get { return ServerBase; } }
	public static string InformationServer { get { return ServerBase; } }
	public static string InAppVerificationServer { get { return ServerBase; } }
	public static string AD_PRIORITY_URL { get { return ServerBase + "get_ad_priority.jsp"; } }
	public static string invitationPage { get { return ServerBase + "invite.jsp"; } }
	/// <summary>
	/// Host and port only: callers put the scheme in front and the path after it.
	/// </summary>
	public static string PHOTON_DOMAIN { get { return new Uri(ServerBase).Authority; } }

	public static string PhotonAppId = "photon-app-id";
	/// <summary>
	/// The host whose address the LAN rooms broadcast to (the GAME_LAN_HOST setting); this machine by default.
	/// </summary>
	public static string LanHostName
	{
		get
		{
			string host = Environment.GetEnvironmentVariable("GAME_LAN_HOST");
			return string.IsNullOrEmpty(host) ? "localhost" : host;
		}
	}
	public static string UnityAdsGameId = "unity-ads-game-id";
	public static string UnityZoneID = "unity-ads-zone-id";
	public static string AdColonyAppId = "adcolony-app-id";
	public static string AdColonyZoneId = "adcolony-zone-id";
	public static string AdMobAppId = "admob-app-id";
	public static string AdmobUnitId = "admob-unit-id";
	public static string AdmobBannerId = "admob-banner-id";

	/// <summary>
	/// Country code meaning "not known yet"; get_country.jsp replaces it.
	/// </summary>
	public static string defaultFlag = "XX";

	public static bool BetaTesters = false;
	public static bool underDebugging = false;
	public static bool iOSUnderReview = false;

	/// <summary>
	/// Set once sign-in has verified the id with the server.
	/// </summary>
	public static bool HasProperId = false;
	/// <summary>
	/// Set when sign-in assigns UserId in this run.
	/// </summary>
	public static bool UserIDAssigned = false;
	/// <summary>
	/// Filled by the sign-in token request.
	/// </summary>
	public static string UserToken = string.Empty;

	public static string deviceUniqueIdentifier
	{
		get { return SystemInfo.deviceUniqueIdentifier; }
	}

	/// <summary>
	/// The device id until a sign-in assigns one; the last assigned id is kept across launches.
	/// </summary>
	public static string UserId
	{
		get { return PlayerPrefs.GetString("UserId", deviceUniqueIdentifier); }
		set
		{
			PlayerPrefs.SetString("UserId", value);
			PlayerPrefs.Save();
			UserIDAssigned = true;
		}
	}

	public static string UserIDWithBundle
	{
		get { return UserId + "_#$_" + GameConfig.bundleIdentifier; }
	}

	public static string UserName
	{
		get { return Social.localUser.userName; }
	}
}
