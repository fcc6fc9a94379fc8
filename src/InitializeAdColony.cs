/*
 * Configures the AdColony SDK when the component starts, using app and zone IDs from ConfigFile,
 * and logs an error instead when either is missing.
 */
using UnityEngine;

public class InitializeAdColony : MonoBehaviour {	
	public static InitializeAdColony Instance = null;

	public static string AppId { 
		get {
			return ConfigFile.AdColonyAppId;
		}
	}

	public static string ZoneId {
		get {
			return ConfigFile.AdColonyZoneId;		
		}
	}

	void Start () {
		// Assigned before the ID check, so Instance is set even when configuration is skipped.
		Instance = this;

		if (!string.IsNullOrEmpty(AppId) &&  !string.IsNullOrEmpty(ZoneId)) {
			Debug.Log ("Configuring AdColony with AppId : " + AppId + " and zoneId : " + ZoneId);

			// Configure AdColony, use version "1.0" for your app.
			AdColony.SetCustomID(ConfigFile.UserId.Replace(":",string.Empty));
			AdColony.Configure("1.0", AppId, new string[] { ZoneId });			
		} else {
			Debug.LogError ("Adcolony appid or zone id empty");
		}
	}

}
