/*
 * Reads the Android advertising ID and limit-ad-tracking flag through Java interop, then posts
 * them once, with bundle and device identifiers, to an install-tracking endpoint. Start fills both
 * fields synchronously before starting the Upload coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

public class InstallTracking : MonoBehaviour
{
    private bool isLimitAdTrackingEnabled;
    private string advertisingID = string.Empty;

    void Start()
    {

        // Keeps this object across scene loads so a scene change does not stop the upload
        // coroutine.
        DontDestroyOnLoad(gameObject);
        GetAdvertisingID();
        Debug.Log("GetAdvertisingID " + advertisingID + " isLimitAdTrackingEnabled " + isLimitAdTrackingEnabled);
        StartCoroutine(Upload());
    }

    public void GetAdvertisingID()
    {
        Debug.Log("Starting GetAdvertisingID....");
        try
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass adClass = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
            // The current activity is passed as context; a Java exception here or below goes to
            // the catch and leaves advertisingID empty.
            AndroidJavaObject ad = adClass.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", activity);

            advertisingID = ad.Call<string>("getId").ToString();
            isLimitAdTrackingEnabled = ad.Call<bool>("isLimitAdTrackingEnabled");
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        Debug.Log("Finished GetAdvertisingID....");
    }

    IEnumerator Upload()
    {
        // Checks once a second; advertisingID is set only in GetAdvertisingID, which Start has
        // already run.
        while (utiles.IsNullOrEmpty(advertisingID))
        {
            yield return new WaitForSeconds(1);
        }

        WWWForm form = new WWWForm();
        form.AddField("bundle", GameConfig.bundleIdentifier);
        form.AddField("android_ifa", advertisingID);
        form.AddField("isLimitAdTrackingEnabled", isLimitAdTrackingEnabled.ToString());
        form.AddField("udid", ConfigFile.deviceUniqueIdentifier);
        form.AddField("guid", ConfigFile.UserId);
        WWW www = new WWW("https://install-tracking.example/ads/new_run.jsp", form);
        // Suspends until the request finishes, so error is final when checked.
        yield return www;
        if (utiles.IsNullOrEmpty(www.error))
        {
            Debug.Log("Finished Upload Install Tracking....");
            Debug.Log("Install Tracking reponse " + www.text);
        }
        else
        {
            Debug.LogError("InstallTracking " + www.error);
        }
    }
}
