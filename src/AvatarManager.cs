using UnityEngine;
using System.Collections;

/// <summary>
/// Keeps the player's own avatar. When the signed-in player changes, the picture is taken again:
/// from the platform profile when it has one, else from the avatar the server keeps for the id.
/// </summary>
public class AvatarManager : MonoBehaviour
{
	public static AvatarManager Instance;

	public Texture2D defaultAvatar;

	/// <summary>
	/// The player's own picture as last taken.
	/// </summary>
	public static Texture2D myAvatarLarge
	{
		get { return GoogleAvatar.image; }
	}

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public void OnLogInChanged()
	{
		GoogleAvatar.image = defaultAvatar != null ? defaultAvatar : Resources.Load("theme1/HD/Profile") as Texture2D;
		StopCoroutine("LoadMyAvatar");
		StartCoroutine("LoadMyAvatar");
	}

	IEnumerator LoadMyAvatar()
	{
		if (Social.localUser.authenticated && Social.localUser.image != null)
		{
			GoogleAvatar.image = Social.localUser.image;
			yield break;
		}

		// Run within this coroutine, so stopping it stops the download too.
		IEnumerator load = LoadAvatar(ConfigFile.UserId, (id, reply, texture) => {
			if (texture != null)
				GoogleAvatar.image = texture;
		});
		while (load.MoveNext())
			yield return load.Current;
	}

	/// <summary>
	/// Fetches another player's avatar (the server's player info for the id, then its picture) and
	/// calls back with the id, the reply and the picture (the default avatar when there is none).
	/// </summary>
	public static void GetAvatar(string id, System.Action<string, PlayerInfoReply, Texture2D> callback)
	{
		MonoBehaviour host = Instance;
		if (host == null)
			host = new GameObject("AvatarManager").AddComponent<AvatarManager>();
		host.StartCoroutine(LoadAvatar(id, callback));
	}

	static IEnumerator LoadAvatar(string id, System.Action<string, PlayerInfoReply, Texture2D> callback)
	{
		Texture2D fallback = Instance != null ? Instance.defaultAvatar : null;
		WWWForm form = new WWWForm();
		form.AddField("userID", id + "_#$_" + GameConfig.bundleIdentifier);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		form.AddField("myID", ConfigFile.UserIDWithBundle);
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "get_player_info.jsp", form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			callback(id, null, fallback);
			yield break;
		}
		PlayerInfoReply reply = LitJson.JsonMapper.ToObject<PlayerInfoReply>(www.text);
		if (!string.IsNullOrEmpty(reply.error) || string.IsNullOrEmpty(reply.avatar_url))
		{
			callback(id, reply, fallback);
			yield break;
		}
		WWW image = RequestManager.Get(reply.avatar_url, null);
		yield return image;
		callback(id, reply, string.IsNullOrEmpty(image.error) && image.texture != null ? image.texture : fallback);
	}
}
