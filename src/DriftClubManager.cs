using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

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
	/// <summary>
	/// The club this player owns, null when none.
	/// </summary>
	public DriftClubInfo ownedClub;
	/// <summary>
	/// The clubs of the club list, in list order (ClubItem finds its club by clubIndex).
	/// </summary>
	public List<DriftClub> availableDriftClubs = new List<DriftClub>();
	/// <summary>
	/// The scores of the joined club's last event, null until GetEventResult has an answer.
	/// </summary>
	public List<GetScorePlayer3> eventResults;

	/// <summary>
	/// The error of a create request, empty when it succeeded (ownedClub / the event is set then).
	/// </summary>
	public static event Action<string> OnCreateClub;
	public static event Action<string> OnCreateEvent;
	/// <summary>
	/// After each reading of the player's club from the server.
	/// </summary>
	public static event Action OnClubInfoChanged;
	/// <summary>
	/// When eventResults has been read again.
	/// </summary>
	public static event Action OnEventResults;
	/// <summary>
	/// When availableDriftClubs has been filled by a search.
	/// </summary>
	public static event Action OnSearchClubs;

	/// <summary>
	/// Bought and not yet used purchases; kept in the encrypted prefs so they survive a restart.
	/// </summary>
	public static bool boughtClub
	{
		get { return EncryptedPlayerPrefs.GetInt("BoughtClub", 0) == 1; }
		set { SetBought("BoughtClub", value); }
	}
	public static bool boughtEventPremium
	{
		get { return EncryptedPlayerPrefs.GetInt("BoughtEventPremium", 0) == 1; }
		set { SetBought("BoughtEventPremium", value); }
	}
	public static bool boughtEventGold
	{
		get { return EncryptedPlayerPrefs.GetInt("BoughtEventGold", 0) == 1; }
		set { SetBought("BoughtEventGold", value); }
	}
	public static bool boughtEventPlatinum
	{
		get { return EncryptedPlayerPrefs.GetInt("BoughtEventPlatinum", 0) == 1; }
		set { SetBought("BoughtEventPlatinum", value); }
	}

	static void SetBought(string key, bool bought)
	{
		EncryptedPlayerPrefs.SetInt(key, bought ? 1 : 0);
		EncryptedPlayerPrefs.Save();
	}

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

	/// <summary>
	/// Reads the player's club again; OnClubInfoChanged follows.
	/// </summary>
	public void ReadClubInfo()
	{
		StartCoroutine(GetClubInfo());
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
			ownedClub = reply.club_own;
			if (OnClubInfoChanged != null)
			{
				OnClubInfoChanged();
			}
		}
		else
		{
			Debug.LogError("get_club_info : " + reply.error);
		}
	}

	WWWForm ClubForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("token", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		return form;
	}

	/// <summary>
	/// The error of a request: the connection's, else the reply's; empty when it went through.
	/// </summary>
	static string ErrorOf(WWW www, string replyError)
	{
		if (!string.IsNullOrEmpty(www.error))
		{
			return www.error;
		}
		return replyError ?? string.Empty;
	}

	/// <summary>
	/// Errors nobody takes are shown to the player.
	/// </summary>
	static void Fail(string request, string error, Action<string> onError)
	{
		Debug.LogError(request + " : " + error);
		if (onError != null)
		{
			onError(error);
		}
		else
		{
			GuiManager.ShowCreateClubError(error);
		}
	}

	/// <summary>
	/// Creates the club with this player as owner and first member; a private club without a
	/// password gets a PIN from the server. callback and OnCreateClub get the error (empty: done).
	/// </summary>
	public void CreateClub(DriftClub club, Action<string> callback)
	{
		StartCoroutine(_CreateClub(club, callback));
	}

	IEnumerator _CreateClub(DriftClub club, Action<string> callback)
	{
		WWWForm form = ClubForm();
		form.AddField("name", club.name);
		form.AddField("title", club.title);
		form.AddField("description", club.description);
		form.AddField("password", club.password);
		form.AddField("country", club.country);
		form.AddField("isPublic", club.isPublic ? "true" : "false");
		if (club.image != null)
		{
			form.AddBinaryData("image", club.image.EncodeToPNG(), "club.png", "image/png");
		}
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "create_club.jsp", form);
		yield return www;
		CreateClubReply reply = string.IsNullOrEmpty(www.error) ? LitJson.JsonMapper.ToObject<CreateClubReply>(www.text) : new CreateClubReply();
		string error = ErrorOf(www, reply.error);
		if (string.IsNullOrEmpty(error))
		{
			ownedClub = reply.club;
			joinedClub = reply.club.Copy();
		}
		else
		{
			Debug.LogError("create_club : " + error);
		}
		if (OnCreateClub != null)
		{
			OnCreateClub(error);
		}
		if (callback != null)
		{
			callback(error);
		}
		if (string.IsNullOrEmpty(error))
		{
			yield return StartCoroutine(GetClubInfo());
		}
	}

	/// <summary>
	/// Fills availableDriftClubs with the clubs whose name holds text (all clubs for an empty text),
	/// in the server's order (best points first).
	/// </summary>
	public void SearchClubs(string text)
	{
		StartCoroutine(_SearchClubs(text));
	}

	IEnumerator _SearchClubs(string text)
	{
		WWWForm form = ClubForm();
		form.AddField("name", text);
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "search_club.jsp", form);
		yield return www;
		SearchClubReply reply = string.IsNullOrEmpty(www.error) ? LitJson.JsonMapper.ToObject<SearchClubReply>(www.text) : new SearchClubReply();
		string error = ErrorOf(www, reply.error);
		if (!string.IsNullOrEmpty(error))
		{
			Debug.LogError("search_club : " + error);
			yield break;
		}
		availableDriftClubs = new List<DriftClub>();
		foreach (DriftClub2 found in reply.driftClubs ?? new List<DriftClub2>())
		{
			found.club.ownerName = found.ownerName;
			found.club.memberCount = found.count;
			availableDriftClubs.Add(found.club);
		}
		Debug.Log("search_club : " + availableDriftClubs.Count + " clubs");
		if (OnSearchClubs != null)
		{
			OnSearchClubs();
		}
	}

	/// <summary>
	/// Joins the club named clubName (a private one wants its password), leaving the club the
	/// player was in. onJoined gets the server's message, onError the error.
	/// </summary>
	public void JoinClub(string clubName, string password, Action<string> onJoined, Action<string> onError)
	{
		StartCoroutine(_JoinClub(clubName, password, onJoined, onError));
	}

	IEnumerator _JoinClub(string clubName, string password, Action<string> onJoined, Action<string> onError)
	{
		WWWForm form = ClubForm();
		form.AddField("name", clubName);
		form.AddField("password", password);
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "join_club.jsp", form);
		yield return www;
		JoinClubReply reply = string.IsNullOrEmpty(www.error) ? LitJson.JsonMapper.ToObject<JoinClubReply>(www.text) : new JoinClubReply();
		string error = ErrorOf(www, reply.error);
		if (!string.IsNullOrEmpty(error))
		{
			Fail("join_club", error, onError);
			yield break;
		}
		Debug.Log("join_club : " + reply.message);
		yield return StartCoroutine(GetClubInfo());
		if (onJoined != null)
		{
			onJoined(reply.message);
		}
	}

	public void LeaveClub(Action<string> onLeft, Action<string> onError)
	{
		StartCoroutine(_LeaveClub(onLeft, onError));
	}

	IEnumerator _LeaveClub(Action<string> onLeft, Action<string> onError)
	{
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "leave_club.jsp", ClubForm());
		yield return www;
		LeaveClubReply reply = string.IsNullOrEmpty(www.error) ? LitJson.JsonMapper.ToObject<LeaveClubReply>(www.text) : new LeaveClubReply();
		string error = ErrorOf(www, reply.error);
		if (!string.IsNullOrEmpty(error))
		{
			Fail("leave_club", error, onError);
			yield break;
		}
		Debug.Log("leave_club : " + reply.message);
		joinedClub = null;
		yield return StartCoroutine(GetClubInfo());
		if (onLeft != null)
		{
			onLeft(reply.message);
		}
	}

	/// <summary>
	/// The owner removes the members with these ids from the club.
	/// </summary>
	public void ClubKick(string ownerId, string[] profileIds)
	{
		StartCoroutine(_ClubKick(ownerId, profileIds));
	}

	IEnumerator _ClubKick(string ownerId, string[] profileIds)
	{
		WWWForm form = ClubForm();
		form.AddField("ownerID", ownerId);
		form.AddField("members", string.Join(",", profileIds));
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "kick_club.jsp", form);
		yield return www;
		KickClubReply reply = string.IsNullOrEmpty(www.error) ? LitJson.JsonMapper.ToObject<KickClubReply>(www.text) : new KickClubReply();
		string error = ErrorOf(www, reply.error);
		if (!string.IsNullOrEmpty(error))
		{
			Fail("kick_club", error, null);
			yield break;
		}
		Debug.Log("kick_club : " + reply.message);
		yield return StartCoroutine(GetClubInfo());
	}

	/// <summary>
	/// Locks the owner's open club (members then join with its PIN) or opens a locked one.
	/// </summary>
	public void ToggleLockClub()
	{
		if (joinedClub == null || joinedClub.club_info == null)
		{
			return;
		}
		StartCoroutine(_ToggleLockClub(joinedClub.club_info));
	}

	IEnumerator _ToggleLockClub(DriftClub club)
	{
		WWWForm form = ClubForm();
		form.AddField("clubID", club.ID);
		form.AddField("lock", club.isPublic ? "true" : "false");
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "lock_club.jsp", form);
		yield return www;
		DriftClubLockReply reply = string.IsNullOrEmpty(www.error) ? LitJson.JsonMapper.ToObject<DriftClubLockReply>(www.text) : new DriftClubLockReply();
		string error = ErrorOf(www, reply.error);
		if (!string.IsNullOrEmpty(error))
		{
			Fail("lock_club", error, null);
			yield break;
		}
		yield return StartCoroutine(GetClubInfo());
	}

	/// <summary>
	/// Reports a club (its owner reportedId, the event if any, an image or a name) to the server.
	/// </summary>
	public void Report(string userId, ReportType type, string reportedId, string clubId, string eventId, string imageUrl, string name)
	{
		StartCoroutine(_Report(userId, type, reportedId, clubId, eventId, imageUrl, name));
	}

	IEnumerator _Report(string userId, ReportType type, string reportedId, string clubId, string eventId, string imageUrl, string name)
	{
		WWWForm form = new WWWForm();
		form.AddField("userID", userId);
		form.AddField("token", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		form.AddField("type", (int)type);
		form.AddField("reportedID", reportedId);
		form.AddField("clubID", clubId);
		form.AddField("eventID", eventId);
		form.AddField("imageUrl", imageUrl);
		form.AddField("name", name);
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "report_club.jsp", form);
		yield return www;
		UserReportReply reply = string.IsNullOrEmpty(www.error) ? LitJson.JsonMapper.ToObject<UserReportReply>(www.text) : new UserReportReply();
		string error = ErrorOf(www, reply.error);
		if (!string.IsNullOrEmpty(error))
		{
			Fail("report_club", error, null);
			yield break;
		}
		GuiManager.ShowCustomLabelMesasge(reply.message);
	}

	/// <summary>
	/// Starts the owned club's event (type is the bought tier, Free when none), stores it on the
	/// club and uses up the tier bought for it. OnCreateEvent gets the error (empty: done).
	/// </summary>
	public void CreateEvent(DriftClubEvent clubEvent, Texture2D image)
	{
		StartCoroutine(_CreateEvent(clubEvent, image));
	}

	IEnumerator _CreateEvent(DriftClubEvent clubEvent, Texture2D image)
	{
		WWWForm form = ClubForm();
		form.AddField("type", (int)clubEvent.type);
		form.AddField("title", clubEvent.title);
		form.AddField("description", clubEvent.description ?? string.Empty);
		if (image != null)
		{
			form.AddBinaryData("image", image.EncodeToPNG(), "event.png", "image/png");
		}
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "create_club_event.jsp", form);
		yield return www;
		EventCreateReply reply = string.IsNullOrEmpty(www.error) ? LitJson.JsonMapper.ToObject<EventCreateReply>(www.text) : new EventCreateReply();
		string error = ErrorOf(www, reply.error);
		if (string.IsNullOrEmpty(error))
		{
			ownedClub.club_event = reply.club_event;
			if (joinedClub != null && joinedClub.club_info.ID == ownedClub.club_info.ID)
			{
				joinedClub.club_event = reply.club_event.Copy();
			}
			switch (reply.club_event.type)
			{
				case DriftClubEventType.Premium: boughtEventPremium = false; break;
				case DriftClubEventType.Gold: boughtEventGold = false; break;
				case DriftClubEventType.Platinum: boughtEventPlatinum = false; break;
			}
			Debug.Log("create_club_event : " + reply.club_event.title);
		}
		else
		{
			Debug.LogError("create_club_event : " + error);
		}
		if (OnCreateEvent != null)
		{
			OnCreateEvent(error);
		}
		if (string.IsNullOrEmpty(error))
		{
			yield return StartCoroutine(GetClubInfo());
		}
	}

	/// <summary>
	/// Reads the scores of the joined club's last event into eventResults.
	/// </summary>
	public void GetEventResult()
	{
		StartCoroutine(_GetEventResult());
	}

	IEnumerator _GetEventResult()
	{
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "get_club_event_result.jsp", ClubForm());
		yield return www;
		GetScoreResult reply = string.IsNullOrEmpty(www.error) ? LitJson.JsonMapper.ToObject<GetScoreResult>(www.text) : new GetScoreResult();
		string error = ErrorOf(www, reply.error);
		if (!string.IsNullOrEmpty(error))
		{
			Debug.LogError("get_club_event_result : " + error);
			yield break;
		}
		eventResults = reply.scores ?? new List<GetScorePlayer3>();
		if (OnEventResults != null)
		{
			OnEventResults();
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
