/*
 * Stores one key/value pair for the player on the server. Set builds a form with the user's id,
 * token and bundle and starts the request on a hidden runner object, which is made on first use.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Values kept for the player on the game's server (set_server_pref.jsp), such as the car liveries.
/// </summary>
public class ServerPrefs : MonoBehaviour
{
	static ServerPrefs runner;

	static ServerPrefs Runner
	{
		get
		{
			if (runner == null)
			{
				GameObject go = new GameObject("ServerPrefs");
				// DontDestroyOnLoad keeps a running request alive through scene changes.
				DontDestroyOnLoad(go);
				runner = go.AddComponent<ServerPrefs>();
			}
			return runner;
		}
	}

	public static void Set(string key, string value)
	{
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("token", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		form.AddField("key", key);
		form.AddField("value", value);
		Runner.StartCoroutine(_Set(key, form));
	}

	static IEnumerator _Set(string key, WWWForm form)
	{
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "set_server_pref.jsp", form);
		// Yielding the WWW waits until the request ends. An error is only logged; nothing retries
		// the save.
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
			Debug.LogError("ServerPrefs : " + key + " not saved: " + www.error);
		else
			Debug.Log("ServerPrefs : " + key + " saved");
	}
}
