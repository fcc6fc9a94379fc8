using UnityEngine;
using System.Collections;

/// <summary>
/// The server's per-player settings: whether the player is banned from the inbox and chat, the
/// ban message and the time left. GetPlayerConfig asks the server again.
/// </summary>
public class PlayerConfig
{
	public static bool isBanned;
	public static string timeLeft = string.Empty;
	public static string message = string.Empty;

	class Reply
	{
		public bool isBanned;
		public string timeLeft;
		public string message;
		public string error;
	}

	public static void GetPlayerConfig(string userId)
	{
		TimerUtil.Instance.StartCoroutine(_GetPlayerConfig(userId));
	}

	static IEnumerator _GetPlayerConfig(string userId)
	{
		WWWForm form = new WWWForm();
		form.AddField("userID", userId);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "get_player_config.jsp", form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("get_player_config : " + www.error);
			yield break;
		}
		Reply reply = LitJson.JsonMapper.ToObject<Reply>(www.text);
		if (!string.IsNullOrEmpty(reply.error))
		{
			Debug.LogError("get_player_config : " + reply.error);
			yield break;
		}
		isBanned = reply.isBanned;
		timeLeft = reply.timeLeft ?? string.Empty;
		message = reply.message ?? string.Empty;
	}
}
