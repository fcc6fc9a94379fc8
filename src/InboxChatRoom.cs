/*
 * Runs a one-to-one chat screen. LoadChat binds it to a friend by id, copies that friend's
 * messages, sorts them by time and hands them to the chat view. InboxManager handlers are
 * subscribed in OnEnable and removed in OnDisable; they only raise the update or statusUpdate
 * flags or call small UI refreshers. Update handles those flags and, every few seconds, re-checks
 * connectivity to enable or grey out the controls. DoAddFriend, DoDeleteFriend and DoBlockFriend
 * only push a GuiManager dialog built with this game object, while the underscored methods make
 * the actual InboxManager calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class InboxChatRoom : MonoBehaviour 
{
	/// <summary>
	/// Static handle assigned in Awake; if several instances wake, the last one replaces it.
	/// </summary>
	public static InboxChatRoom Instance;
	public UIInput userInput;
	public ChatViewInbox chatView;
    public UILabel connectedLabel;
    public UILabel notConnectedLabel;
	public UILabel chatNameLabel;
	public UIButtonMessageParam sendButton;
	public UIButtonMessageParam addFriendButton;
    public UIButtonMessageParam deleteFriendButton;
	public UIButtonMessageParam muteFriendButton;
	public UIButtonMessageParam blockFriendButton;

	public UIButtonMessageParam playWithMeButton;
	public UIButtonMessageParam challengeButton;

	/// <summary>
	/// Only the id is stored. OnDisable sets it to null, which makes currentChatUser null and makes
	/// the id comparisons in the event handlers fail until LoadChat runs again.
	/// </summary>
	public string currentChatUserId;
	/// <summary>
	/// Not cached: each read calls InboxManager again, so an expression that reads it several times
	/// makes several lookups. An empty id returns null without calling the manager.
	/// </summary>
	public IMResponeFriend currentChatUser
    {
        get
        {
            if(string.IsNullOrEmpty(currentChatUserId))
            {
                return null;
            }
            
            return InboxManager.instance.GetFriendById(currentChatUserId);
        }
    }

    public GameObject pendingFriendRequest;
    public LoadUserProfile profileButton;

	/// <summary>
	/// Seconds between the connectivity checks in Update.
	/// </summary>
	float interval = 6;
	/// <summary>
	/// Raised by the event handlers and consumed in Update, so redraws happen in Update rather than
	/// inside the InboxManager callbacks.
	/// </summary>
	bool update;
	bool statusUpdate;
	void Awake()
	{
		Instance = this;

        // Both labels start hidden; SetState later shows exactly one of them.
        if(connectedLabel)
        {
            connectedLabel.gameObject.SetActive(false);
        }
        
        if(notConnectedLabel)
        {
            notConnectedLabel.gameObject.SetActive(false);
        }

		// Done in Awake so the view is initialised before LoadChat can call ClearView or
		// LoadIMChat on it.
		chatView.Init();		
	}

	// Use this for initialization
	void Start () 
	{
	}

	void OnEnable()
    {
		InboxManager.OnReceiveIMMessages += OnReceiveIMMessage;
		InboxManager.OnReceiveIMFriends += OnReceiveIMFriends;
		InboxManager.OnReceiveIMFriendMute += OnReceiveIMFriendMute;
		InboxManager.OnReceiveIMFriendRoomStatus += OnReceiveIMFriendRoomStatus;
        InboxManager.OnSocketError += OnSocketError;
        // At enable time only the internet check is used; the periodic check in Update also
        // requires a live InboxManager.
        SetState(NetworkChecker.CheckInternetConnection());
	}
	
    void OnDisable()
    {
        InboxManager.OnReceiveIMMessages -= OnReceiveIMMessage;
        InboxManager.OnReceiveIMFriends -= OnReceiveIMFriends;
		InboxManager.OnReceiveIMFriendMute -= OnReceiveIMFriendMute;
		InboxManager.OnReceiveIMFriendRoomStatus -= OnReceiveIMFriendRoomStatus;
        InboxManager.OnSocketError -= OnSocketError;
		// Clearing the id and the message copy means a reopened chat starts empty until LoadChat
		// fills it.
		currentChatUserId = null;
		if(allMsgs != null)
		{
			allMsgs.Clear();
		}
    }

	/// <summary>
	/// Trims the input, turns newlines into spaces and cuts it to maxChars before sending, so "
	/// hi\nthere " becomes "hi there" and, with maxChars 5, "hi th". The text is not added to
	/// allMsgs here; the view changes only when OnReceiveIMMessage gets a message whose to or
	/// userID matches this chat.
	/// </summary>
	void DoSend()
    {
        string text = userInput.text.Trim();
		// Runs after Trim, so only inner newlines become spaces; leading and trailing ones are
		// already gone.
		text = text.Replace("\n", " ");
        if (!string.IsNullOrEmpty(text))
        {
            if (text.Length > userInput.maxChars)
            {
                text = text.Substring(0, userInput.maxChars);
            }

			InboxManager.instance.SendIMessage(currentChatUserId, currentChatUser.name, text);
            userInput.text = string.Empty;
			text = string.Empty;
        }
	}

    #region Store user messages here from manager for faster access
    /// <summary>
    /// Private copy of the friend's messages, sorted by time in LoadChat; messages arriving later
    /// are appended in arrival order without re-sorting.
    /// </summary>
    List<IMMessage> allMsgs;

    public void LoadChat(IMResponeFriend user, List<IMMessage> iMsgs)
    {
        currentChatUserId = user.friendID;

		profileButton.Setup(user);
        chatNameLabel.text = user.name;

        // The id must be set first, because these three read currentChatUser.
        UpdateStatus();
        UpdateRoomStatus();
        ToggleMuteButton();
        
        chatView.ClearView();

        if (iMsgs != null && iMsgs.Count > 0)
        {
            allMsgs = new List<IMMessage>(iMsgs);//we copy it so user request wont be messed up
            // Ascending by time. List.Sort is not stable, so messages with equal times may swap
            // places.
            allMsgs.Sort((IMMessage x, IMMessage y) => { return x.time.CompareTo(y.time); });
            Refresh();
        }
        else
        {
            // With no messages the view stays cleared and allMsgs is not replaced.
            Debug.Log("No msgs for user : " + user);
        }
    }

    /// <summary>
    /// InboxUIHandler.CloseChat deactivates this object, which runs OnDisable and unsubscribes
    /// every handler.
    /// </summary>
    void OnClose()
    {
        InboxUIHandler.instance.CloseChat();
    }
    #endregion 

    
	float elapsed;
	/// <summary>
	/// Only one flag is handled per frame: if both are set, the message refresh runs first and the
	/// status update runs on the next frame. Refresh also marks the chat as read.
	/// </summary>
	void Update()
	{
		if(update)
		{
			update = false;
			Refresh();
		}
		else if(statusUpdate)
		{
			statusUpdate = false;
			UpdateStatus();
			InboxManager.instance.MarkAsRead(currentChatUserId);
		}

        elapsed += Time.deltaTime;
        // The check runs once elapsed is strictly greater than interval. With 6 seconds and
        // 0.5-second frames, 12 frames give exactly 6.0, so the check fires on the 13th frame at
        // 6.5, and elapsed then restarts from 0.
        if (elapsed > interval)
        {
            elapsed = 0;
            SetState(NetworkChecker.CheckInternetConnection() && InboxManager.instance != null && InboxManager.instance.IsAlive);
            // Unlike UpdateRoomStatus, this test does not require the friend to be online or the
            // internet to be reachable.
            SetRoomJoinButtonState(currentChatUser!=null && !string.IsNullOrEmpty(currentChatUser.roomID) && RoomJoiner.IsJoinable(currentChatUser.roomID, string.Empty) && NetworkChecker.IsGarage(Application.loadedLevelName));
        }
	}

    /// <summary>
    /// Enables or disables input, the action buttons' colliders and the profile button, swaps the
    /// send button texture, and shows whichever of the two connection labels matches.
    /// </summary>
    void SetState(bool state)
    {
        userInput.enabled = state;

        UpdateStatus();
        ToggleMuteButton();
        profileButton.UpdateOnlineStatus();

        sendButton.collider.enabled = state;
        addFriendButton.collider.enabled = state;
        deleteFriendButton.collider.enabled = state;
		muteFriendButton.collider.enabled = state;
        blockFriendButton.collider.enabled = state;
        profileButton.collider.enabled = state;

		if(state)
        {
            // The "_g" file is the greyed send button used while disconnected.
            utiles.findChildByName<UITextureDynamic>(sendButton, "texture").File = "TurboBall/BlueButtonSmall2";
		}
		else
		{
			utiles.findChildByName<UITextureDynamic>(sendButton, "texture").File = "TurboBall/BlueButtonSmall2_g";
		}

        if (connectedLabel)
        {
            connectedLabel.gameObject.SetActive(state);
        }
        
        if (notConnectedLabel)
        {
            notConnectedLabel.gameObject.SetActive(!state);
        }
    }

	/// <summary>
	/// Reached only after allMsgs exists: LoadChat creates it before calling here, and
	/// OnReceiveIMMessage creates it before raising update.
	/// </summary>
	void Refresh()
	{
        chatView.LoadIMChat(allMsgs);

        if (!string.IsNullOrEmpty(currentChatUserId))
        {
            InboxManager.instance.MarkAsRead(currentChatUserId);
        }
	}

    /// <summary>
    /// Three exclusive cases. If a friend request can be sent, only the add button shows. If a
    /// request is pending or received, only the pending marker shows. Otherwise only the delete
    /// button shows.
    /// </summary>
    void UpdateStatus()
    {
        if(currentChatUser == null)
        {
            return;
        }
         
        if (currentChatUser.canSendFriendRequest())
        {
            pendingFriendRequest.SetActive(false);
            deleteFriendButton.gameObject.SetActive(false);
            addFriendButton.gameObject.SetActive(true);
        }
        else if (currentChatUser.isFriendRequestPending() || currentChatUser.isFriendRequestReceived())
        {
            pendingFriendRequest.SetActive(true);
            addFriendButton.gameObject.SetActive(false);
            deleteFriendButton.gameObject.SetActive(false);
        }
        else
        {
            pendingFriendRequest.SetActive(false);
            addFriendButton.gameObject.SetActive(false);
            deleteFriendButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The play button is enabled only when the internet is reachable, the loaded scene is the
    /// garage, and the friend is online with a non-empty room id that RoomJoiner reports as
    /// joinable.
    /// </summary>
    void UpdateRoomStatus()
    {
		if(currentChatUser == null)
		{
			return;
		}

		if(!NetworkChecker.CheckInternetConnection () || ! NetworkChecker.IsGarage(Application.loadedLevelName))
		{
			SetRoomJoinButtonState(false);
			return;
		}

		if(currentChatUser.isOnline && !string.IsNullOrEmpty(currentChatUser.roomID) && RoomJoiner.IsJoinable(currentChatUser.roomID, string.Empty))
		{
			SetRoomJoinButtonState(true);
		}
		else
		{
			SetRoomJoinButtonState(false);
		}
    }

	void SetRoomJoinButtonState(bool state)
	{	
		// The "_d" texture is the disabled look.
		string file = (state) ? "TurboBall/playwithme" : "TurboBall/playwithme_d";
		playWithMeButton.collider.enabled = state;
		// If the button has no dynamic texture, the collider state is still applied and only the
		// texture change is skipped.
		UITextureDynamic texture = playWithMeButton.GetComponentInChildren<UITextureDynamic>();
		if(texture == null)
		{
			return;
		}
		
		texture.File = file;
	}

	/// <summary>
	/// A message belongs to this chat if it was sent to or by the current friend, so both
	/// directions are collected. The |= keeps an update flag already raised by an earlier batch
	/// that Update has not handled yet.
	/// </summary>
	void OnReceiveIMMessage(List<IMMessage> iMsgs)//new messages from server
	{
		bool updateFlag = false;
		foreach(IMMessage iMsg in iMsgs)
		{
			if (iMsg.to.Equals(currentChatUserId) || iMsg.userID.Equals(currentChatUserId))
			{
				if(allMsgs == null)
				{
					allMsgs = new List<IMMessage>();
				}

				allMsgs.Add(iMsg);
				updateFlag = true;
			}
		}

		update |= updateFlag;
	}

	/// <summary>
	/// Any entry for the current friend schedules a status refresh. A blocked entry closes the chat
	/// at once through BlockConfirmed.
	/// </summary>
	void OnReceiveIMFriends(List<IMResponeFriend> iMFriends)
	{
		if(iMFriends == null)
		{
			throw new ArgumentNullException();
		}
		
		foreach(IMResponeFriend friend in iMFriends)
		{
			if(friend.friendID.Equals(currentChatUserId))
			{
				statusUpdate = true;
				if(friend.isBlocked)
				{
                    BlockConfirmed();
				}
			}
		}
	}
	
	void OnReceiveIMFriendMute(IMFriendMute iMFriendMute)
	{
		if(iMFriendMute.friendID.Equals(currentChatUserId))
		{
			ToggleMuteButton();
		}
	}

	void OnReceiveIMFriendRoomStatus(IMFriendRoomStatus friend)
	{
		if(friend.friendID.Equals(currentChatUserId))
		{
			UpdateRoomStatus();
		}
	}

    /// <summary>
    /// Only a null or empty error disables the controls; a non-empty error leaves them until the
    /// next periodic check.
    /// </summary>
    void OnSocketError(string error)
    {
        if (string.IsNullOrEmpty(error))
        {
            SetState(false);
        }
    }

	/// <summary>
	/// Nothing changes here; the friend is added only in _DoAddFriendOK.
	/// </summary>
	void DoAddFriend()
	{
        if(!NetworkChecker.CheckInternetConnection())
        {
            return;
        }
        
        GuiManager.PushGui(GuiManager.ShowAddFriendMessage(gameObject, currentChatUser.name), string.Empty);
	}

	void _DoAddFriendOK()
	{
        if(!NetworkChecker.CheckInternetConnection())
        {
            return;
        }

        if (!string.IsNullOrEmpty(currentChatUserId))
        {
			InboxManager.instance.AddFriend(currentChatUser.friendID);
        }
	}

    void DoDeleteFriend()
    {
        if(!NetworkChecker.CheckInternetConnection())
        {
            return;
        }
        
        GuiManager.PushGui(GuiManager.ShowDeleteFriendMessage(gameObject, currentChatUser.name), string.Empty);
    }

    void _DoDeleteFriendOk()
    {
        if(!NetworkChecker.CheckInternetConnection())
        {
            return;
        }

        if(currentChatUser != null)
        {
            // Keeps the result of a single lookup so every later step uses the same record,
            // including the one broadcast to OnReceiveIMFriends subscribers.
            IMResponeFriend friend = currentChatUser;
            SetState(false);
            InboxManager.instance.DeleteFriend(friend.friendID);
            InboxManager.instance.DeleteFriendChat(friend.friendID, friend.lastNewMsgTime);//should break the references hereafter
            // Raises the manager's friends event with just this record so its subscribers, this
            // class included, react to the deletion. The null check skips the call when nothing is
            // subscribed.
            if(InboxManager.OnReceiveIMFriends != null)
            {
                InboxManager.OnReceiveIMFriends(new List<IMResponeFriend>{friend});
            }

            InboxManager.instance.SetInboxNotification(false);
            OnClose();
        }
    }

	void DoMuteFriend()
	{
        if(!NetworkChecker.CheckInternetConnection())
        {
            return;
        }
        
        if(currentChatUser != null)
        {
            // The flag is flipped on the local record before the request is sent; the mute icon is
            // redrawn when OnReceiveIMFriendMute reports this friend.
            currentChatUser.isMute = !currentChatUser.isMute;
            InboxManager.instance.MuteFriend(currentChatUser.friendID, currentChatUser.isMute);
        }
	}

	void DoBlockFriend()
	{
        if(!NetworkChecker.CheckInternetConnection())
        {
            return;
        }

        GuiManager.PushGui(GuiManager.ShowBlockFriendMessage(gameObject, currentChatUser.name), string.Empty);
	}

	/// <summary>
	/// The chat is not closed here; it closes through BlockConfirmed when OnReceiveIMFriends
	/// reports this friend as blocked.
	/// </summary>
	void _DoBlockFriendOK()
	{
        if(!NetworkChecker.CheckInternetConnection())
        {
            return;
        }

        if(currentChatUser != null)
        {
            SetState(false);//dont want to send further messages to a blocked friend has no point anyways
            InboxManager.instance.BlockFriend(currentChatUser.friendID);
        }
	}

    /// <summary>
    /// Removes the friend's chat, clears the inbox notification and closes the room, which
    /// deactivates it and clears the current id.
    /// </summary>
    void BlockConfirmed()
    {
        InboxManager.instance.DeleteFriendChat(currentChatUser.friendID, currentChatUser.lastNewMsgTime);//should break the references hereafter
        InboxManager.instance.SetInboxNotification(false);
        OnClose();
    }

    /// <summary>
    /// Finds the friend's room by id among both the web rooms and the Photon room list to decide
    /// whether it is a soccer room. Joining a soccer room requires the soccer arena to be unlocked.
    /// Setting guiState marks the join so OnJoinedRoom acts on it.
    /// </summary>
    void DoPlay()
    {
        if (!NetworkChecker.CheckInternetConnection())
        {
            return;
        }
        
		if(currentChatUser != null && !string.IsNullOrEmpty(currentChatUser.roomID))
		{
			WebRoomInfo webRoomInfo = NetworkLobby.WebRooms.Find(x=>x.GameId.Equals(currentChatUser.roomID));
			RoomInfo roomInfo = PhotonNetwork.GetRoomList().ToList().Find(x=>x.name.Equals(currentChatUser.roomID));
			if(NetworkLobby.IsRoomSoccer(roomInfo, webRoomInfo))
			{
				if(ToggleUnlockButton.SoccerArena == false)
				{
					GuiManager.ShowYouDontHaveSoccerArena();
					return;
				}
			}
			Debug.Log(string.Format("Play room {0} with friend {1}", currentChatUser.roomID, currentChatUser.friendID));
			NetworkLobby.guiState = "PMPlayWithMe";
            RoomJoiner.Join(currentChatUser.roomID, string.Empty);
		}
		else
		{
			// Without a room id, the play button is recomputed instead.
			UpdateRoomStatus();
		}
    }

	void DoChallenge()
	{
        if(!NetworkChecker.CheckInternetConnection())
        {
            return;
        }

		if(!string.IsNullOrEmpty(currentChatUserId))
		{
			NetworkLobby.Challenge(currentChatUserId);
		}
	}

	/// <summary>
	/// While offline the icon keeps its current texture; a muted friend gets the "_d" variant.
	/// </summary>
	void ToggleMuteButton()
	{
        if(!NetworkChecker.CheckInternetConnection())
        {
            return;
        }
        
        if(currentChatUser != null)
        {
            if(currentChatUser.isMute)
            {
				utiles.findChildByName<UITextureDynamic>(muteFriendButton.gameObject, "texture", false).File = "TurboBall/inbox_mute_d";
			}
			else
			{
				utiles.findChildByName<UITextureDynamic>(muteFriendButton.gameObject, "texture", false).File = "TurboBall/inbox_mute";
			}
        }
	}

	/// <summary>
	/// Acts only on joins started by DoPlay and only for a non-master client. A missing gameStarted
	/// flag on the master is treated as false. If the master has started, the player is marked as
	/// started and the track stored in the room properties is loaded at the current network time.
	/// </summary>
	public void OnJoinedRoom()
	{
        if (NetworkLobby.guiState != "PMPlayWithMe")
        {
            return;
        }

		if(PhotonNetwork.isMasterClient)
        {
			return;
		}
		
		if(!PhotonNetwork.masterClient.customProperties.ContainsKey("gameStarted"))
		{
			PhotonNetwork.masterClient.customProperties["gameStarted"] = false;
		}
		
		if((bool)PhotonNetwork.masterClient.customProperties["gameStarted"])
		{
			PhotonNetwork.player.customProperties["gameStarted"] = true;
			string trackNameRestored = (string)PhotonNetwork.room.customProperties["gameTrack"];
			NetworkLobby.Instance.StartCoroutine(NetworkLobby.Instance.LoadLevel(trackNameRestored, 1, (float)PhotonNetwork.time));//joins the coroutine that loads the level
		}
	}
}
