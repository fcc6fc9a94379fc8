/*
 * Shows the club the player has joined, read from DriftClubManager.instance.joinedClub. Refresh
 * picks between the club page (home or settings plus the member list) and the event page (reward
 * panel or event results list), based on showEventResults and showClubSettings. Owner controls or
 * member controls are chosen by comparing the first part of ownerId with ConfigFile.UserId.
 * LoadMembersList copies the data and sizes the BetterList, and UpdateItems binds the visible rows
 * from a scroll index. While the component is enabled, a room poll repeatedly calls
 * UpdatePlayingMembers, which marks the members playing in joinable started rooms and rebinds the
 * rows. The poll uses web rooms through NetworkLobby or Photon through DoFetchingRooms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.Chat;
using UnityEngine;

public class MyClub : MonoBehaviour
{

    public GameObject infoPage;
    public GameObject clubPage;
    public GameObject normalPage;
    public GameObject settingsPage;

    public UILabel clubName;
    public UILabel clubPoints;
    public UILabel clubRank;

    public UILabelDynamic clubPin;
    public UITextureDynamic lockImage;
    public UILabel lockLabel;
    public UILabel unlockLabel;

    public UITexture clubImage;

    public int imgsize = 100;
    public BetterList membersList;
    public UILabel totalMemberCount;
    public UILabel onlineMemberCount;
    public UILabelDynamic eventMessage;
    public UITextureDynamic eventTypeImage;

    public GameObject reportButton;
    public GameObject leaveButton;
    public GameObject infoButton;
    public GameObject kickButton;

    public GameObject eventPage;
    public GameObject eventImage;
    public UILabelDynamic eventName;
    public UILabelDynamic eventPoints;
    public UILabelDynamic eventTimeLeft;
    /// <summary>
    /// The local end time of the event, set in ShowEventPage. Update counts down only while this
    /// lies in the future, and the default value produces no countdown.
    /// </summary>
    private DateTime eventExpireAt;

    public BetterList resultsList;
    public GameObject upgradeEventButton;
    public GameObject playeventButton;
    public GameObject rewardGUI;

    /// <summary>
    /// A new list that holds the same member objects as joinedClub.members. The room assignments
    /// from UpdatePlayingMembers and the selected flags used for kicking are therefore stored on
    /// those shared objects.
    /// </summary>
    List<DriftClubMember> members = new List<DriftClubMember>();
    List<GetScorePlayer3> results = new List<GetScorePlayer3>();

    private static MyClub _instance;
    /// <summary>
    /// Static, so it outlives this component. Once it is set, LoadEventImage shows it instead of
    /// downloading again.
    /// </summary>
    private static Texture2D eventTexture = null;
    private static List<DriftClubMember> cachedMembers = new List<DriftClubMember>();

    /// <summary>
    /// Looks the object up with FindObjectOfType on first access, and again after the cached one
    /// has been destroyed, because Unity compares destroyed objects equal to null.
    /// </summary>
    public static MyClub instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MyClub>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// True while the settings page is shown. It makes LoadMembersList stop before it touches any
    /// list.
    /// </summary>
    [NonSerializedAttribute]
    public bool stopRefresh;

    List<string> membersName = new List<string>();
    List<string> resultsName = new List<string>();

    List<RoomInfo> rooms = new List<RoomInfo>();
    List<WebRoomInfo> webRooms = new List<WebRoomInfo>();

    [NonSerializedAttribute]
    public bool showClubSettings;

    [NonSerializedAttribute]
    public bool showEventResults;

    void Start()
    {
    }

    void OnEnable()
    {
        // Every enable starts on the home page rather than the settings page.
        showClubSettings = false;
        Refresh();

        // The stop in OnDisable must take the same branch, so that the matching poll is the one
        // ended.
        if (NetworkLobby.UseWebRooms)
        {
            NetworkLobby.DoFetchingWebRooms(UpdatePlayingMembers);
        }
        else
        {
            // Started by name so that StopCoroutine("DoFetchingRooms") in OnDisable can stop it.
            StartCoroutine("DoFetchingRooms");
        }
    }

    void OnDisable()
    {
        if (NetworkLobby.UseWebRooms)
        {
            NetworkLobby.StopFetchingWebRooms(UpdatePlayingMembers);
        }
        else
        {
            StopCoroutine("DoFetchingRooms");
        }
    }

    private void OnLevelWasLoaded()
    {
        cachedMembers = new List<DriftClubMember>();
    }

    void ShowInfo()
    {
        GameObject child = (GameObject)Instantiate(infoPage);
        // Giving the clone the prefab's name drops Unity's "(Clone)" suffix before it is pushed.
        child.name = infoPage.name;
        GuiManager.PushGui(child, "(DriftClub)");
    }

    void PlayEvent()
    {
        if (DriftClubManager.instance == null || DriftClubManager.instance.joinedClub == null || DriftClubManager.instance.joinedClub.club_event == null)
            return;

        // The flag is saved as the string "true", and quick play is then started through the first
        // MultiplayerQuickPlay found. If none exists, only the flag is written.
        PlayerPrefsWrapper.SetString("ClubEvent", "true");
        MultiplayerQuickPlay mqp = FindObjectOfType<MultiplayerQuickPlay>();
        if (mqp != null)
        {
            mqp.OnClick();
        }
    }

    void OnReportImage()
    {
        GuiManager.ShowReportImageConfirmation(gameObject);
    }

    void OnReportImageOk()
    {
        // An image report sends the URL with an empty name, and a null URL becomes an empty
        // string.
        ReportClub(DriftClubManager.instance.joinedClub.club_info.imageUrl ?? string.Empty, string.Empty);
    }

    void OnReportName()
    {
        GuiManager.ShowReportNameConfirmation(gameObject);
    }

    void OnReportNameOk()
    {
        ReportClub(string.Empty, DriftClubManager.instance.joinedClub.club_info.name);
    }

    // Reports the joined club's owner with the club's image or name, and the event if any.
    void ReportClub(string imageUrl, string name)
    {
        // Requires joinedClub to be set. When the club has no event, the event id is sent empty.
        DriftClubInfo club = DriftClubManager.instance.joinedClub;
        string eventId = club.club_event != null ? club.club_event.ID.ToString() : string.Empty;
        DriftClubManager.instance.Report(ConfigFile.UserId, ReportType.REPORT_OTHERS, club.club_info.ownerId, club.club_info.ID.ToString(), eventId, imageUrl, name);
    }

    void Update()
    {
        // Every unit is always printed. For example, 1 day, 2 hours, 0 minutes and 5 seconds left
        // gives " 1d 2h 0m 5s", with a leading space. After expiry the label keeps its last value.
        if (eventExpireAt > System.DateTime.Now)
        {
            // update timeleft
            TimeSpan timeLeft = eventExpireAt.Subtract(System.DateTime.Now);
            string timeString = string.Empty;
            if (timeLeft.Days >= 1)
            {
                timeString += " " + timeLeft.Days.ToString("0") + "d";
            }
            else
            {
                timeString += " 0d";
            }

            if (timeLeft.Hours >= 1)
            {
                timeString += " " + timeLeft.Hours.ToString("0") + "h";
            }
            else
            {
                timeString += " 0h";
            }

            if (timeLeft.Minutes >= 1)
            {
                timeString += " " + timeLeft.Minutes.ToString("0") + "m";
            }
            else
            {
                timeString += " 0m";
            }

            if (timeLeft.Seconds >= 1)
            {
                timeString += " " + timeLeft.Seconds.ToString("0") + "s";
            }
            else
            {
                timeString += " 0s";
            }

            eventTimeLeft.TextKey = timeString;
        }
    }

    public void Refresh()
    {
        // Does nothing while the object is inactive. OnEnable calls it again, so a change takes
        // effect on the next enable.
        if (!gameObject.activeSelf)
            return;

        if (showEventResults)
        {
            ShowEventPage();
        }
        else
        {
            ShowClubPage();
        }
    }

    private void ShowReward()
    {
        // The flag is saved as "true", so the reward panel shows once and later visits to the
        // event page go straight to the leaderboard.
        PlayerPrefsWrapper.SetString("EventRewardShown", "true");

        resultsList.gameObject.SetActive(false);
        rewardGUI.SetActive(true);
    }

    private void ShowLeaderboard()
    {
        ShowEventLeaderboard();
    }

    void ShowEventPage()
    {
        // show my event
        clubPage.SetActive(false);
        eventPage.SetActive(true);

        // Requires joinedClub and its club_event to be set, because nothing here checks either for
        // null.
        if (!string.IsNullOrEmpty(DriftClubManager.instance.joinedClub.club_event.imageUrl))
        {
            StartCoroutine(LoadEventImage(DriftClubManager.instance.joinedClub.club_event.imageUrl));
        }
        else {
            loadDefaultEventImage();
        }

        eventName.TextKey = DriftClubManager.instance.joinedClub.club_event.title;
        eventPoints.TextKey = "Points : " + DriftClubManager.instance.joinedClub.club_info.point;

        // The end value is a Unix timestamp in a string, and long.Parse throws if it is not
        // numeric.
        long endTime = long.Parse(DriftClubManager.instance.joinedClub.club_event.end);
        eventExpireAt = utiles.UnixTimeStampToDateTime(endTime);
        // The full date shows until Update's first countdown text replaces it.
        eventTimeLeft.TextKey = eventExpireAt.ToString();

        bool rewardShown = bool.Parse(PlayerPrefsWrapper.GetString("EventRewardShown", "false"));
        if (rewardShown)
        {
            ShowLeaderboard();
        }
        else {
            ShowReward();
        }
    }

    /// <summary>
    /// Maps the event type to a texture name. Premium uses "event_silver", and any type not listed
    /// falls back to "event".
    /// </summary>
    private String getEventImageName(DriftClubEventType eType) {
		switch(eType){
		case DriftClubEventType.Gold:
			return "event_gold";
		case DriftClubEventType.Platinum:
			return "event_plat";
		case DriftClubEventType.Premium:
			return "event_silver";
		}
		return "event";
	}
	/// <summary>
	/// Ensures eventImage has a UITextureDynamic and points it at the type's texture, or at "event"
	/// when there is no event. It serves as the placeholder before a download and when there is no
	/// URL.
	/// </summary>
	private void loadDefaultEventImage(){
		UITextureDynamic d = eventImage.GetComponent<UITextureDynamic>();
		if (d == null)
		{
			d = eventImage.AddComponent<UITextureDynamic>();
		}
		if (DriftClubManager.instance != null && DriftClubManager.instance.joinedClub != null && DriftClubManager.instance.joinedClub.club_event != null)
		{
			d.File = getEventImageName(DriftClubManager.instance.joinedClub.club_event.type);
		}
		else {
			d.File = "event";
		}
		d.enabled = true;
	}

    private void ShowClubPage()
    {
        eventPage.SetActive(false);
        clubPage.SetActive(true);

        if (showClubSettings)
        {
            ShowClubSettings();
        }
        else {
            ShowClubHome();
        }

        // With no joined club the header labels keep their old text, but the leaderboard below
        // still reloads.
        if (DriftClubManager.instance.joinedClub != null)
        {
            // The club picture is the owner's avatar. OnDownloadDone applies it once the download
            // finishes.
            AvatarManager.GetAvatar(DriftClubManager.instance.joinedClub.club_info.ownerId, OnDownloadDone);
            clubName.text = DriftClubManager.instance.joinedClub.club_info.name;
            clubRank.text = DriftClubManager.instance.joinedClub.rank.ToString();
            clubPoints.text = DriftClubManager.instance.joinedClub.club_info.point.ToString();
            if (DriftClubManager.instance.joinedClub.club_event != null)
            {
                eventTypeImage.File = getEventImageName(DriftClubManager.instance.joinedClub.club_event.type);
            }
            else {
                eventTypeImage.File = "event";
            }
            // Only the first part of ownerId, as returned by utiles.GetFirstPartId, is compared
            // with the user id.
            if (utiles.GetFirstPartId(DriftClubManager.instance.joinedClub.club_info.ownerId).Equals(ConfigFile.UserId)) 
            {
                SetupAsCreator();
            }
            else 
            {
                SetupAsJoiner();
            }
        }
        ShowClubLeaderboard();
    }

    private void SetupAsCreator()
    {
        if (DriftClubManager.instance.joinedClub.club_event != null)
        {
            eventMessage.TextKey = "Play Event";
        }
        else
        {
            eventMessage.TextKey = "Create Event";
        }

        // Only the owner sees the lock control. A private club shows red with the lock label and
        // the password, and a public one shows green with the unlock label.
        lockImage.transform.parent.gameObject.SetActive(true);
        if (!DriftClubManager.instance.joinedClub.club_info.isPublic)
        {
            clubPin.gameObject.SetActive(true);
            clubPin.TextKey = "Password: " + DriftClubManager.instance.joinedClub.club_info.password;
            lockImage.File = "btn_red";
            unlockLabel.gameObject.SetActive(false);
            lockLabel.gameObject.SetActive(true);
        }
        else
        {
            clubPin.gameObject.SetActive(false);
            lockImage.File = "btn_green";
            lockLabel.gameObject.SetActive(false);
            unlockLabel.gameObject.SetActive(true);
        }


        // Upgrading is offered only when there is an event and it is not already Platinum.
        if (DriftClubManager.instance.joinedClub.club_event == null ||
            DriftClubManager.instance.joinedClub.club_event.type == DriftClubEventType.Platinum)
        {
            upgradeEventButton.SetActive(false);
        }
        else
        {
            upgradeEventButton.SetActive(true);
        }

        reportButton.SetActive(false);
        infoButton.SetActive(true);
        kickButton.SetActive(true);
    }

    private void SetupAsJoiner()
    {
        if (DriftClubManager.instance.joinedClub.club_event != null)
        {
            eventMessage.TextKey = "Play Event";
        }
        else
        {
            eventMessage.TextKey = "No Event";
        }

        clubPin.gameObject.SetActive(false);
        lockImage.transform.parent.gameObject.SetActive(false);
        upgradeEventButton.SetActive(false);
        reportButton.SetActive(true);
        infoButton.SetActive(false);
        kickButton.SetActive(false);
    }

    /// <summary>
    /// LoadMembersList has no yield before its work, so ReloadLeaderboard finishes at once using
    /// the previous stopRefresh value. Setting the flag afterwards blocks later reloads, including
    /// the one ShowClubPage triggers next.
    /// </summary>
    private void ShowClubSettings()
    {
        normalPage.SetActive(false);
        settingsPage.SetActive(true);
        showClubSettings = true;
        ReloadLeaderboard();
        stopRefresh = true;
    }

    private void ShowClubHome()
    {
        settingsPage.SetActive(false);
        normalPage.SetActive(true);
        // stopRefresh is cleared before the reload, so returning home always refills the list.
        showClubSettings = false;
        stopRefresh = false;
        ReloadLeaderboard();
    }

    void CreateEvent()
    {
        if (DriftClubManager.instance.joinedClub == null)
        {
            return;
        }

        // With no event, only the owner reaches the create-event tab, and other members get no
        // response. With an event, this opens the event page directly without setting
        // showEventResults.
        if (DriftClubManager.instance.joinedClub.club_event == null)
        {
            if (utiles.GetFirstPartId(DriftClubManager.instance.joinedClub.club_info.ownerId).Equals(ConfigFile.UserId))
            {
                DriftClubUIHandler.instance.EnableTab(DriftClubUIHandler.instance.createEvent.gameObject);
                DriftClubUIHandler.instance.createEvent.Create();
            }
        }
        else
        {
            ShowEventPage();
        }
    }

    void UpgradeEvent()
    {
        DriftClubUIHandler.instance.EnableTab(DriftClubUIHandler.instance.createEvent.gameObject);
        DriftClubUIHandler.instance.createEvent.Upgrade();
    }

    /// <summary>
    /// A cached texture is used at once. Otherwise the placeholder shows while the download runs,
    /// and after a failure the error is logged and the placeholder stays.
    /// </summary>
    IEnumerator LoadEventImage(string imageurl)
    {
        if (eventTexture != null)
        {
            SetEventImage(eventTexture);
            yield break;
        }
        else {
            loadDefaultEventImage();
        }

        var www = RequestManager.Get(imageurl);
        yield return www;

        if (string.IsNullOrEmpty(www.error) && www.texture != null)
        {
            eventTexture = www.texture;
            SetEventImage(www.texture);
        }
        else {
            Debug.LogError(www.error);
        }
    }

    /// <summary>
    /// Replaces the dynamic texture component with a plain UITexture that carries a new material.
    /// Unity removes the destroyed component at the end of the frame.
    /// </summary>
    void SetEventImage(Texture2D tex)
    {
        UITextureDynamic d = eventImage.GetComponent<UITextureDynamic>();
        if (d != null)
        {
            DestroyObject(d);
        }
        UITexture uitex = eventImage.GetComponent<UITexture>();
        if (uitex == null)
        {
            uitex = eventImage.AddComponent<UITexture>();
        }

        Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
        mat.mainTexture = tex;
        uitex.material = mat;
        uitex.enabled = true;
    }

    public void ShowClubLeaderboard()
    {
        showEventResults = false;
        ReloadLeaderboard();
    }

    public void ShowEventLeaderboard()
    {
        showEventResults = true;
        if (DriftClubManager.instance != null)
        {
            DriftClubManager.instance.GetEventResult();
        }
    }

    public void ReloadLeaderboard()
    {
        // Stopping by name first keeps repeated reloads from running the list loader more than
        // once.
        StopCoroutine("LoadMembersList");
        StopCoroutine("LoadEventImage");
        StartCoroutine("LoadMembersList");
    }

    /// <summary>
    /// In results mode it copies eventResults, sorts them by descending score (for example 50, 120,
    /// 80 becomes 120, 80, 50) and sizes the results list. In member mode it copies the members,
    /// sizes the member list and updates the total count. A missing manager, stopRefresh or missing
    /// data ends it early, with the reward and results panels already hidden.
    /// </summary>
    IEnumerator LoadMembersList()
    {
        if (DriftClubManager.instance == null || stopRefresh)
        {
            yield break;
        }

        rewardGUI.SetActive(false);
        resultsList.gameObject.SetActive(false);

        if (showEventResults)
        {
            if (DriftClubManager.instance.eventResults == null)
                yield break;
            results = new List<GetScorePlayer3>(DriftClubManager.instance.eventResults);
            results = results.OrderByDescending(x => x.score).ToList();
            resultsList.gameObject.SetActive(true);
            resultsList.DoFilling(results.Count);
            yield break;
        }

        if (DriftClubManager.instance.joinedClub == null || DriftClubManager.instance.joinedClub.members == null)
            yield break;

        members = new List<DriftClubMember>(DriftClubManager.instance.joinedClub.members);
        membersList.DoFilling(members.Count);

        // The row components are cached after filling and reused by UpdateMemberItems and
        // UpdateMemberStatus.
        memberItems = membersList.transform.GetComponentsInChildren<MemberItem>();

        totalMemberCount.text = members.Count.ToString();
    }

    void UpdateItems(int index)
    {
        if (showEventResults)
        {
            UpdateResultItems(index);
        }
        else
        {
            UpdateMemberItems(index);
        }
    }

    void UpdateMemberItems(int index)
    {
        List<string> membersUpdate = new List<string>();

        if (memberItems == null)
        {
            memberItems = membersList.transform.GetComponentsInChildren<MemberItem>();
        }

        // Row i shows entry i + index - 1, so index 1 puts members[0] in the first row and index 5
        // puts members[4] there. Rows past either end are cleared with Setup(null, -1).
        for (int i = 0; i < memberItems.Length; ++i)
        {
            int j = i + index;
            j--;
            if (members.Count > j && j >= 0)
            {
                DriftClubMember member = members[j];
                memberItems[i].Setup(member, j);
                membersUpdate.Add(member.profileID);
            }
            else
            {
                memberItems[i].Setup(null, -1);
            }
        }

        membersName.Clear();
        membersName.AddRange(membersUpdate);

        // The online count covers every member, not just the visible rows, and counts both Online
        // and Playing.
        int onlineCount = 0;
        for (int i = 0; i < members.Count; ++i)
        {
            int stat = ChatManager.Instance.GetUserStatus(members[i].profileID);
            if (stat == ChatUserStatus.Online || stat == ChatUserStatus.Playing)
            {
                onlineCount++;
            }
        }

        onlineMemberCount.text = onlineCount.ToString();
    }

    /// <summary>
    /// Uses the same 1-based row mapping as UpdateMemberItems, but fetches the result rows anew on
    /// each call.
    /// </summary>
    void UpdateResultItems(int index)
    {
        List<string> membersUpdate = new List<string>();

        ResultItem[] infos = resultsList.transform.GetComponentsInChildren<ResultItem>();

        for (int i = 0; i < infos.Length; ++i)
        {
            int j = i + index;
            j--;
            if (results.Count > j && j >= 0)
            {
                GetScorePlayer3 member = results[j];
                infos[i].Setup(member, j);
                membersUpdate.Add(member.guid);
            }
            else
            {
                infos[i].Setup(null, -1);
            }
        }

        resultsName.Clear();
        resultsName.AddRange(membersUpdate);
    }

    [NonSerializedAttribute]
    MemberItem[] memberItems;

    public void UpdateMemberStatus()
    {
        // Does nothing in results mode, because the member rows are not being shown.
        if (showEventResults)
            return;

        if (memberItems == null)
            memberItems = membersList.transform.GetComponentsInChildren<MemberItem>();

        foreach (MemberItem memberItem in memberItems)
        {
            memberItem.UpdateStatus();
        }
    }

    void DoLeave()
    {
        // The dialog gets this gameObject, and _DoLeaveOK then leaves the club with null
        // arguments.
        GameObject go = GuiManager.ShowLeaveClubConfirmation(gameObject);
        GuiManager.PushGui(go, "(DriftClub)");
    }

    void _DoLeaveOK()
    {
        if (DriftClubManager.instance != null)
        {
            DriftClubManager.instance.LeaveClub(null, null);
        }
    }

    void DoReport()
    {
        GameObject go = GuiManager.ShowReportClubConfirmation(gameObject);
        GuiManager.PushGui(go, "(DriftClub)");
    }

    void _DoReportOK()
    {
        if (DriftClubManager.instance != null)
        {
            string eventId = string.Empty;
            // Requires joinedClub to be set. The report carries the owner, the club id and the
            // event id if there is one, with an empty image and name.
            if (DriftClubManager.instance.joinedClub.club_event != null)
            {
                eventId = DriftClubManager.instance.joinedClub.club_event.ID.ToString();
            }
            DriftClubManager.instance.Report(ConfigFile.UserId, ReportType.REPORT_OTHERS, DriftClubManager.instance.joinedClub.club_info.ownerId,
                DriftClubManager.instance.joinedClub.club_info.ID.ToString(), eventId, string.Empty, string.Empty);
        }

    }

    void ToggleLock()
    {
        // Only the owner can toggle the lock. As for the owner controls, the first part of ownerId
        // must equal the user id.
        if (DriftClubManager.instance.joinedClub != null
            && DriftClubManager.instance.joinedClub.club_info != null
            && utiles.GetFirstPartId(DriftClubManager.instance.joinedClub.club_info.ownerId).Equals(ConfigFile.UserId))
        {
            DriftClubManager.instance.ToggleLockClub();
        }
    }

	/// <summary>
	/// Rebuilds each member's room from scratch. A member gets a room only when its chat status is
	/// Playing and the status message names a room that is in the sorted list, is not full and has
	/// gameIsPlaying set. The search stops at the first room with a matching name whether or not
	/// that room qualifies. It ends by rebinding the rows at the list's current index.
	/// </summary>
	void UpdatePlayingMembers()
	{
        if (NetworkLobby.UseWebRooms)
        {
            NetworkLobby.getSortedRoomsList(ref webRooms, null);
        }
        else
        {
            NetworkLobby.getSortedRoomsList(ref rooms, null);
        }

        // Clear playing state!
        if (members != null)
        {
            for (int i = 0; i < members.Count; i++)
            {
                members[i].room = null;
                members[i].webRoom = null;

                MemberStatus memberStatus = ChatManager.Instance.GetMemberStatus(members[i].profileID);
                if (memberStatus == null)
                    continue;

                if (memberStatus.status == ChatUserStatus.Playing)
                {
                    string m_room = (string)memberStatus.message;
                    if (utiles.NotNullOrEmpty(m_room))
                    {
                        // The loop header fixes the room count once per member, using the web list
                        // or the Photon list.
                        for (int roomCount = NetworkLobby.UseWebRooms ? webRooms.Count : rooms.Count, k = 0; k < roomCount; k++)
                        {
                            string c_room = NetworkLobby.UseWebRooms ? webRooms[k].GameId : rooms[k].name;
                            if (c_room != m_room)
                            {
                                continue;
                            }

                            int playerCount = NetworkLobby.UseWebRooms ? webRooms[k].ActorNr : rooms[k].playerCount;
                            int maxCount = NetworkLobby.UseWebRooms ? webRooms[k].CreateOptions.MaxPlayers : rooms[k].maxPlayers;

                            // For example, 3 of 4 players leaves the room eligible, while 4 of 4
                            // leaves the member with no room.
                            if (playerCount < maxCount)
                            {
                                if (NetworkLobby.UseWebRooms)
                                {
                                    if ((bool)webRooms[k].CreateOptions.CustomProperties["gameIsPlaying"])
                                    {
                                        members[i].webRoom = webRooms[k];
                                        members[i].room = null;
                                    }
                                }
                                else if ((bool)rooms[k].customProperties["gameIsPlaying"])
                                {
                                    members[i].room = rooms[k];
                                    members[i].webRoom = null;
                                }
                            }

                            break;
                        }
                    }
                }
            }
        }

        if (membersList != null)
            UpdateMemberItems(membersList.index);
	}

    /// <summary>
    /// Connects if NetworkLobby requires it, then waits in 0.2-second steps for the connection and
    /// for the lobby. It then loops without end, waiting in 1-second steps for a non-empty room
    /// list, updating and pausing 2 seconds. Only stopping the coroutine ends it.
    /// </summary>
    IEnumerator DoFetchingRooms()
    {
        if (NetworkLobby.RequireConnection())
        {
            PhotonNetwork.ConnectUsingSettings(NetworkLobby.photonVersion);
        }

        while (!PhotonNetwork.connected)
        {
            yield return new WaitForSeconds(0.2f);
        }

        while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
            yield return new WaitForSeconds(0.2f);

        while (true)
        {
            while (PhotonNetwork.GetRoomList().Length == 0)
            {
                yield return new WaitForSeconds(1.0f);
            }

            UpdatePlayingMembers();

            yield return new WaitForSeconds(2.0f);
        }
    }

    /// <summary>
    /// The id and reply are not used, and a null texture leaves the current image in place.
    /// </summary>
    void OnDownloadDone(string id, PlayerInfoReply reply, Texture2D texture)
    {
        if (texture != null)
        {
            SetAvatar(texture);
        }
    }

    void SetAvatar(Texture2D texture)
    {
        if (texture != null)
        {
            Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
            mat.mainTexture = texture;

            clubImage.material = mat;
        }
    }

    /// <summary>
    /// Acts only when the lobby's gui state is "Club" and this client is not the master. A client
    /// joining a started game marks itself started and loads the room's track. Otherwise it clears
    /// the Manager's queued commands after the current scene.
    /// </summary>
    public void OnJoinedRoom()
    {
        if (NetworkLobby.guiState != "Club")
        {
            return;
        }

        if (PhotonNetwork.isMasterClient)
            return;

        // Direct assignment fills in a default, so the bool cast below has a value when the master
        // never set the key.
        if (!PhotonNetwork.masterClient.customProperties.ContainsKey("gameStarted"))
            PhotonNetwork.masterClient.customProperties["gameStarted"] = false;

        if ((bool)PhotonNetwork.masterClient.customProperties["gameStarted"])
        {
            PhotonNetwork.player.customProperties["gameStarted"] = true;

            // Fix for having matching levelhash calculated on all clients
            string trackName = (string)PhotonNetwork.room.customProperties["gameTrack"];

            NetworkLobby.Instance.StartCoroutine(NetworkLobby.Instance.LoadLevel(trackName, 1, (float)PhotonNetwork.time));
        }
        else
        {
            // this one might have joined during gameStarting
            Manager manager = FindObjectOfType(typeof(Manager)) as Manager;
            if (manager)
                manager.RemoveAllCommandsAfterScene(Application.loadedLevelName);
        }
    }

    /// <summary>
    /// Counts the members flagged as selected. With none selected it shows a notice, and otherwise
    /// it shows a confirmation whose text is, for example, "3 members".
    /// </summary>
    void OnMembersKick()
    {
        List<DriftClubMember> selectedMembers = members.FindAll(x => x.selected == true);
        int selectedCount = selectedMembers.Count;
        if (selectedCount == 0)
        {
            GuiManager.ShowNoMemberSelected();
            return;
        }
        Debug.Log("Delete count " + selectedCount);

        GameObject go = GuiManager.ShowKickPlayerFromClubConfirmation(gameObject, selectedCount + " members");
        GuiManager.PushGui(go, "(DriftClub)");
    }

    void DoKick()
    {
        // The selection is read again when the kick is confirmed, and the profile ids go to
        // ClubKick together with the owner id.
        var arrAllIds = members.FindAll(x => x.selected == true).Select(r => r.profileID).ToArray();

        Debug.Log("On Kick : testingCount " + arrAllIds.Length);

        DriftClubManager.instance.ClubKick(DriftClubManager.instance.joinedClub.club_info.ownerId, arrAllIds);
    }
}
