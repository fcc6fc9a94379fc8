using UnityEngine;
using System.Collections;

/// <summary>
/// Holds the club this player belongs to, as the server reports it, and keeps the player's name in
/// the club in step with the profile name.
/// </summary>
public class DriftClubManager : MonoBehaviour
{
	public static DriftClubManager instance;

	/// <summary>
	/// Null until the server reports a club with this player among its members.
	/// </summary>
	public DriftClubInfo joinedClub;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	IEnumerator Start()
	{
		// Clubs belong to signed-in players only.
		while (!ConfigFile.HasProperId)
		{
			yield return new WaitForSeconds(1);
		}
		yield return StartCoroutine(GetClubInfo());
	}

	IEnumerator GetClubInfo()
	{
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("token", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "get_club_info.jsp", form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("get_club_info : " + www.error);
			yield break;
		}
		InfoClubReply reply = LitJson.JsonMapper.ToObject<InfoClubReply>(www.text);
		if (string.IsNullOrEmpty(reply.error))
		{
			joinedClub = reply.club_join;
		}
		else
		{
			Debug.LogError("get_club_info : " + reply.error);
		}
	}

	/// <summary>
	/// Sends the player's new name to the club server, then reads the player's club again, so a
	/// sign-in as another player also brings that player's club.
	/// </summary>
	public void ChangeName(string name)
	{
		StartCoroutine(_ChangeName(name));
	}

	IEnumerator _ChangeName(string name)
	{
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("token", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		form.AddField("name", name);
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "update_club_member_name.jsp", form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("update_club_member_name : " + www.error);
			yield break;
		}
		ClubMemberNameReply reply = LitJson.JsonMapper.ToObject<ClubMemberNameReply>(www.text);
		if (!string.IsNullOrEmpty(reply.error))
		{
			Debug.LogError("update_club_member_name : " + reply.error);
		}
		yield return StartCoroutine(GetClubInfo());
	}
}
