/*
 * Drives one chat panel: it picks a chat channel from the room type, joins it through the
 * ChatManager singleton, and shows that channel's cached and incoming messages in a ChatView.
 * OnEnable subscribes to ChatManager's static events and OnDisable removes them, so callbacks
 * reach only an enabled panel. The Init coroutine is started from OnEnable, from the room switch
 * methods and from the connected event; it sets selectedChannelName, which the send, load and
 * receive paths then read. A row of action buttons switches which per-message button ChatView
 * shows, and Update checks the connection every six seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon.Chat;

public class ChatRoom : MonoBehaviour
{
	public RoomType roomType;
	public UIInput userInput;
	public UILabel connectedLabel;
	public UILabel notConnectedLabel;
	public UIButtonMessageParam sendButton;
	public string selectedChannelName;
	public UILabelDynamic currentChatLabel;

	public GameObject pmBtn;
	public GameObject muteBtn;
	public GameObject inviteButton;
	public GameObject challengeButton;

	private GameObject global;
	private GameObject local;
	private GameObject onAr;
	private GameObject onEn;

	/// <summary>
	/// Static, so the values are shared by every ChatRoom and outlive a single panel;
	/// lastSelectedLanguage is passed to ChatView whenever incoming messages are shown.
	/// </summary>
	private static LanguageCode lastSelectedLanguage = LanguageCode.EN;
	private static RoomType lastSelectedRoom = RoomType.Global;
	private string photonRoomName;

	/// <summary>
	/// Set in Awake, so it points at the most recently awakened panel.
	/// </summary>
	public static ChatRoom Instance;

	public ChatView chatView;

	/// <summary>
	/// Init maps each value to a channel: Global uses the fixed name "Global", Local the player's
	/// country, Club the joined club's name and Game the Photon room name.
	/// </summary>
	public enum RoomType { Global, Club, Local, Game }

	void Awake()
	{
		// Both labels start hidden until SetState shows exactly one of them.
		if (connectedLabel)
			connectedLabel.gameObject.SetActive(false);
		if (notConnectedLabel)
			notConnectedLabel.gameObject.SetActive(false);

		Instance = this;
	}

	void Start()
	{
		// OnEnable runs before Start on the first enable, so Init looks these buttons up again
		// whenever they are still null.
		global = utiles.findChildByName(gameObject, "Global_button", false);
		local = utiles.findChildByName(gameObject, "Local_button", false);
		onAr = utiles.findChildByName(gameObject, "ar_button", false);
		onEn = utiles.findChildByName(gameObject, "eng_button", false);

		if (local)
		{
			// The flag path is built from the country value, e.g. a country of "EG" gives
			// "flags/flag_EG".
			var flag = utiles.findChildByName<UITextureDynamic>(local, "Flag", false);
			if (flag)
				flag.File = "flags/flag_" + ChatManager.MyCountry;
		}
	}

	void OnEnable()
	{
		// Each subscription is paired with a removal in OnDisable; without it, the static events
		// would keep calling a disabled panel.
		ChatManager.OnChatConnected += OnChatConnected;
		ChatManager.OnChatStateChanged += OnChatStateChanged;
		ChatManager.OnSubscribeChannel += OnSubscribeChannel;
		ChatManager.OnReceiveChatMessage += OnReceiveChatMessage;

		if (InboxUIHandler.instance != null)
			InboxUIHandler.instance.Reset();

		// Every enable resets the action mode to private message.
		chatView.ShowPMButton = true;
		chatView.ShowMuteButton = false;
		chatView.ShowInviteButton = false;
		chatView.ShowChallengeButton = false;

		Select(pmBtn, "TurboBall/SendMessageIcon_d");
		Deselect(muteBtn, "TurboBall/MuteIcon");
		Deselect(inviteButton, "TurboBall/game_invite");
		Deselect(challengeButton, "TurboBall/game_invite");

		if (inviteButton)
		{
			// Invite is clickable only inside a Photon room, and challenge follows the opposite
			// rule, so the two are never enabled together.
			if (PhotonNetwork.room != null)
			{
				inviteButton.collider.enabled = true;
				utiles.findChildByName<UITextureDynamic>(inviteButton, "back_bg", false).File = "TurboBall/game_invite";
			}
			else
			{
				inviteButton.collider.enabled = false;
				utiles.findChildByName<UITextureDynamic>(inviteButton, "back_bg", false).File = "TurboBall/game_invite_d";
			}
		}

		if (challengeButton)
		{
			if (PhotonNetwork.room == null)
			{
				challengeButton.collider.enabled = true;
				utiles.findChildByName<UITextureDynamic>(challengeButton, "back_bg", false).File = "TurboBall/game_invite";
			}
			else
			{
				challengeButton.collider.enabled = false;
				utiles.findChildByName<UITextureDynamic>(challengeButton, "back_bg", false).File = "TurboBall/game_invite_d";
			}
		}

		chatView.ResetView();

		// The client exists but cannot chat, so a reconnect is started and input stays disabled
		// until OnChatConnected runs Init. If the manager or client is null, the else branch runs
		// Init directly.
		if (ChatManager.Instance != null && ChatManager.Instance.chatClient != null && !ChatManager.Instance.chatClient.CanChat)
		{
			ChatManager.Instance.Init();
			SetState(false);
		}
		else
		{
			StartCoroutine(Init());
		}
	}

	void OnDisable()
	{
		ChatManager.OnChatConnected -= OnChatConnected;
		ChatManager.OnChatStateChanged -= OnChatStateChanged;
		ChatManager.OnSubscribeChannel -= OnSubscribeChannel;
		ChatManager.OnReceiveChatMessage -= OnReceiveChatMessage;
	}

	IEnumerator Init()
	{
		// The short delay and the wait for chatView give the scene time to finish setting up
		// before the view is cleared.
		yield return new WaitForSeconds(0.2f);

		while (chatView == null)
			yield return null;

		// Input is enabled here on the assumption that the client can chat, which OnEnable and
		// OnChatConnected check before starting Init.
		SetState(true);
        chatView.ClearView();

		if (roomType == RoomType.Global)
		{
			// This branch makes no JoinChannel call, so LoadChat shows messages only if
			// ChatManager already holds a "Global" entry.
			selectedChannelName = "Global";
			if (currentChatLabel)
				currentChatLabel.TextKey = "Global Chat Room";
			if (!global)
				global = utiles.findChildByName(gameObject, "Global_button", false);
			Select(global, "TurboBall/WorldChatIcon_d");
			if (!local)
				local = utiles.findChildByName(gameObject, "Local_button", false);
			Deselect(local, "TurboBall/country_chat");
			lastSelectedRoom = roomType;
		}
		else if (roomType == RoomType.Local)
		{
			selectedChannelName = ChatManager.MyCountry;
			ChatManager.Instance.JoinChannel(selectedChannelName);
			if (currentChatLabel)
				currentChatLabel.TextKey = "Country Chat Room";
			if (!global)
				global = utiles.findChildByName(gameObject, "Global_button", false);
			Deselect(global, "TurboBall/WorldChatIcon");
			if (!local)
				local = utiles.findChildByName(gameObject, "Local_button", false);
			Select(local, "TurboBall/country_chat_d");
			lastSelectedRoom = roomType;
		}
		else if (roomType == RoomType.Club)
		{
			// Waits for the club manager; without a joined club the player is told so.
			while (DriftClubManager.instance == null)
				yield return null;

			// If there is no active joined club, the player gets a message and selectedChannelName
			// keeps its previous value.
			if (DriftClubManager.instance != null && DriftClubManager.instance.joinedClub != null && DriftClubManager.instance.joinedClub.club_info.active)
			{
				selectedChannelName = DriftClubManager.instance.joinedClub.club_info.name;
				ChatManager.Instance.JoinChannel(selectedChannelName);
			}
			else
			{
				GuiManager.ShowYouAreNotInClubMessage();
			}
		}
		else if (roomType == RoomType.Game)
		{
			// The loop polls once a second and breaks when tries reaches 6, so it waits at most
			// about six seconds before falling back to a fixed channel name.
			int tries = 0;
			while (PhotonNetwork.room == null)
			{
				yield return new WaitForSeconds(1);
				tries++;
				if (tries > 5)
					break;
			}

			if (PhotonNetwork.room != null)
			{
				selectedChannelName = PhotonNetwork.room.name;
			}
			else
			{
				selectedChannelName = "InGameTemporaryRoom";
			}
			ChatManager.Instance.JoinChannel(selectedChannelName);
			if (currentChatLabel)
				currentChatLabel.TextKey = "Game Chat Room";
			if (!global)
				global = utiles.findChildByName(gameObject, "Global_button", false);
			Deselect(global, "TurboBall/WorldChatIcon_d");
			if (!local)
				local = utiles.findChildByName(gameObject, "Local_button", false);
			Select(local, "TurboBall/country_chat");
			lastSelectedRoom = roomType;
		}

        // The view is cleared again after the waits above, then refilled from the cache for the
        // channel chosen here.
        chatView.ClearView();
		LoadChat();
	}

	void DoSend()
	{
		// Text is trimmed, line breaks become spaces and the text is cut to maxChars, e.g. 130
		// characters with a limit of 100 keep the first 100.
		string text = userInput.text.Trim();
		text = text.Replace("\n", " ");
		if (!string.IsNullOrEmpty(text))	// We batch replace all line ends to a simple space char.  
		{
			if (text.Length > userInput.maxChars)
				text = text.Substring(0, userInput.maxChars);

			// The input is cleared only when ChatManager reports success, so a failed send leaves
			// the text for a retry.
			if (ChatManager.Instance.DoSend(selectedChannelName, text))
				userInput.text = string.Empty;
			text = string.Empty;
		}
	}

	void ShowInvite()
	{
		// Invite mode exists only inside a Photon room.
		if (PhotonNetwork.room == null)
			return;

		chatView.ShowPMButton = false;
		chatView.ShowMuteButton = false;
		chatView.ShowInviteButton = true;
		chatView.ShowChallengeButton = false;

		Deselect(pmBtn, "TurboBall/SendMessageIcon");
		Deselect(muteBtn, "TurboBall/MuteIcon");
		Select(inviteButton, "TurboBall/game_invite_p");

		if (chatView.ShowInviteButton)
		{
			// The how-to popup shows once; the stored flag keeps it from reappearing on later
			// uses.
			int howToUse = EncryptedPlayerPrefs.GetInt("invite_friends_is_used", 0);
			if (howToUse == 0)
			{
				EncryptedPlayerPrefs.SetInt("invite_friends_is_used", 1);
				GuiManager.ShowHowToUseInvite();
			}
		}
		chatView.Drag(Vector2.zero);
	}

    void ShowChallenge()
    {
        // Challenge mode is the counterpart of invite and exists only outside a Photon room.
        if (PhotonNetwork.room != null)
            return;

        chatView.ShowPMButton = false;
        chatView.ShowMuteButton = false;
        chatView.ShowInviteButton = false;
        chatView.ShowChallengeButton = true;

        Deselect(pmBtn, "TurboBall/SendMessageIcon");
        Deselect(muteBtn, "TurboBall/MuteIcon");
        Select(challengeButton, "TurboBall/game_invite_p");

        if (chatView.ShowChallengeButton)
        {
            int howToUse = EncryptedPlayerPrefs.GetInt("challenge_friends_is_used", 0);
            if (howToUse == 0)
            {
                EncryptedPlayerPrefs.SetInt("challenge_friends_is_used", 1);
                GuiManager.ShowHowToUseChallenge();
            }
        }
        chatView.Drag(Vector2.zero);
    }

    void ShowMute()
	{
		chatView.ShowPMButton = false;
		chatView.ShowMuteButton = true;
		chatView.ShowInviteButton = false;
		chatView.ShowChallengeButton = false;

		Deselect(pmBtn, "TurboBall/SendMessageIcon");
		Select(muteBtn, "TurboBall/MuteIcon_d");
		// The invite or challenge button is reset depending on the room, which matches the one
		// OnEnable made clickable.
		if (PhotonNetwork.room != null)
			Deselect(inviteButton, "TurboBall/game_invite");
		else
			Deselect(challengeButton, "TurboBall/game_invite");

		if (chatView.ShowMuteButton)
		{
			int howToUse = EncryptedPlayerPrefs.GetInt("mute_friends_is_used", 0);
			if (howToUse == 0)
			{
				EncryptedPlayerPrefs.SetInt("mute_friends_is_used", 1);
				GuiManager.ShowHowToUseMute();
			}
		}
		chatView.Drag(Vector2.zero);
	}

	void ShowPM()
	{
		chatView.ShowPMButton = true;
		chatView.ShowMuteButton = false;
		chatView.ShowInviteButton = false;
		chatView.ShowChallengeButton = false;

		Select(pmBtn, "TurboBall/SendMessageIcon_d");
		Deselect(muteBtn, "TurboBall/MuteIcon");
		if (PhotonNetwork.room != null)
			Deselect(inviteButton, "TurboBall/game_invite");
		else
			Deselect(challengeButton, "TurboBall/game_invite");

		chatView.Drag(Vector2.zero);
	}

	void DoSendInGame()
	{
		// Unlike DoSend, this path keeps line breaks and applies no length cap.
		string text = userInput.text.Trim();
		if (!string.IsNullOrEmpty(text))
		{
			if (ChatManager.Instance.DoSend(selectedChannelName, text))
				userInput.text = string.Empty;
			text = string.Empty;
		}
	}

	/// <summary>
	/// True means connected. The send button's collider and texture change with the state, the grey
	/// variant marking it disabled, and exactly one status label is shown.
	/// </summary>
	void SetState(bool state)
	{
		userInput.enabled = state;
		if (sendButton != null)
		{
			sendButton.collider.enabled = state;
			if (state)
			{
				utiles.findChildByName<UITextureDynamic>(sendButton, "texture").File = "TurboBall/BlueButtonSmall2";
			}
			else
			{
				utiles.findChildByName<UITextureDynamic>(sendButton, "texture").File = "TurboBall/BlueButtonSmall2_g";
			}
		}
		if (connectedLabel)
			connectedLabel.gameObject.SetActive(state);
		if (notConnectedLabel)
			notConnectedLabel.gameObject.SetActive(!state);
	}

	public void LoadChat()
	{
		if (ChatManager.Instance != null)
		{
			if (!string.IsNullOrEmpty(selectedChannelName))
			{
				// Messages come from ChatManager's per-channel cache; a missing key only logs an
				// error and leaves the view empty.
				if (ChatManager.Instance.chatMsgs.ContainsKey(selectedChannelName))
				{
					var messages = ChatManager.Instance.chatMsgs[selectedChannelName];
					chatView.LoadChat(selectedChannelName, null, messages.ToArray(), LanguageCode.EN);
					// Invoke finds the method by its name string, so renaming Drag would stop this
					// call without a compile error.
					Invoke("Drag", 0.1f);
				}
				else
				{
					Debug.LogError("LoadChat : " + selectedChannelName + " not found in chatMsgs cache");
				}
			}
		}
	}

	void Drag()
	{
		chatView.Drag(Vector2.zero);
	}

	public void ClearChat()
	{
        chatView.ClearView();
	}

	/// <summary>
	/// elapsed counts up with frame time in Update; once it passes interval it resets to 0, and any
	/// extra time past 6 seconds is dropped.
	/// </summary>
	float elapsed = 0;
	float interval = 6;

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed > interval)
		{
			elapsed = 0;

			if (ChatManager.Instance != null)
			{
				bool state = true;
				if (state)
				{
					if (!ChatManager.Instance.chatClient.CanChat)
					{
						// A lost connection triggers a reconnect and disables input; re-enabling
						// comes from Init when OnChatConnected fires.
						ChatManager.Instance.Init();
						SetState(false);
					}
				}
			}
		}
	}

	public void OnGlobal()
	{
		// Selecting the current room does nothing; otherwise Init runs again to join the new
		// channel and reload the view.
		if (roomType == RoomType.Global)
			return;

		roomType = RoomType.Global;
		StartCoroutine(Init());

		if (lastSelectedLanguage == LanguageCode.AR)
			OnAR();
		else
			OnEN();
	}

	public void OnLocal()
	{
		if (roomType == RoomType.Local)
			return;

		roomType = RoomType.Local;
		StartCoroutine(Init());

		if (lastSelectedLanguage == LanguageCode.AR)
			OnAR();
		else
			OnEN();
	}

	public void OnGame()
	{
		if (roomType == RoomType.Game)
			return;

		roomType = RoomType.Game;
		StartCoroutine(Init());

		if (lastSelectedLanguage == LanguageCode.AR)
			OnAR();
		else
			OnEN();
	}

	public void OnAR()
	{
    }

	public void OnEN()
	{
	}

	/// <summary>
	/// Select and Deselect both set the button's "back_bg" texture, so the selected or plain look
	/// comes entirely from the image passed in; null buttons are skipped.
	/// </summary>
	void Select(GameObject btn, string image)
	{
		if (btn != null)
		{
			utiles.findChildByName<UITextureDynamic>(btn, "back_bg", false).File = image;
		}
	}

	void Deselect(GameObject btn, string image)
	{
		if (btn != null)
		{
			utiles.findChildByName<UITextureDynamic>(btn, "back_bg", false).File = image;
		}
	}

	void OnChatConnected()
	{
		StartCoroutine(Init());
	}

	void OnChatStateChanged(ChatState state)
	{
		// This handler only turns input off; turning it back on is left to OnChatConnected.
		Debug.LogError("Chat state changed " + state);
		// check if we are offline
		if (!ChatManager.Instance.chatClient.CanChat)
		{
			SetState(false);
		}
	}

	void OnSubscribeChannel(string[] channels, bool[] results)
	{
		// Once the club channel shows up in JoinedChannels, the club's members are added as chat
		// friends.
		if (roomType == RoomType.Club && ChatManager.Instance.JoinedChannels.Contains(selectedChannelName))
		{
			if (DriftClubManager.instance.joinedClub != null && DriftClubManager.instance.joinedClub.members.Count > 0)
			{
				ChatManager.Instance.chatClient.AddFriends(DriftClubManager.instance.joinedClub.GetMemberInfo());
			}
		}
		else if (roomType == RoomType.Game)
		{
			if (PhotonNetwork.room != null)
			{
				photonRoomName = PhotonNetwork.room.name;
			}
		}

		// On any channel subscription while inside a Photon room, a join notice for that room is
		// sent.
		if (PhotonNetwork.room != null)
		{
			ChatManager.Instance.SendJoinRoomMessage(PhotonNetwork.room.name);
			photonRoomName = PhotonNetwork.room.name;
		}
	}

	void OnReceiveChatMessage(string channelName, string[] senders, object[] messages)
	{
		if (chatView == null)
		{
			Debug.LogError("chatView == null");
			return;
		}

		if (channelName != "Global")
		{
			string message = string.Empty;
			string sender = string.Empty;
			if (messages != null && messages.Length > 0)
			{
				// Only the last message of the batch is checked, cast to ChatMessage; an empty or
				// null batch leaves message empty, so neither marker matches.
				ChatMessage msg = (ChatMessage)messages[messages.Length - 1];
				message = msg.Message;
				sender = msg.SenderName;
			}

			if (message.Contains("[00FF00]has joined the room!") || message.Contains("[FF0000]has left the room!"))
			{
				// A join or leave notice from any channel other than Global is shown in the
				// currently selected channel's view, even when it came from another channel.
				chatView.LoadChat(selectedChannelName, senders, messages, ChatRoom.lastSelectedLanguage);
			}
		}

		if (!string.IsNullOrEmpty(selectedChannelName) && selectedChannelName.Equals(channelName))
		{
			chatView.LoadChat(selectedChannelName, senders, messages, ChatRoom.lastSelectedLanguage);
		}
	}

    public void OnJoinedRoom()
    {
        // This runs only for the chat-join flow and only on clients that are not the master.
        if (NetworkLobby.guiState != "ChatJoin")
            return;

        if (PhotonNetwork.isMasterClient)
            return;

        // A master without the key is treated as not started, so the cast below has a value to
        // read.
        if (!PhotonNetwork.masterClient.customProperties.ContainsKey("gameStarted"))
            PhotonNetwork.masterClient.customProperties["gameStarted"] = false;

        // If the master's game is already running, this player is marked as started and loads the
        // room's track; otherwise Manager commands queued after the current scene are removed.
        if ((bool)PhotonNetwork.masterClient.customProperties["gameStarted"])
        {
            PhotonNetwork.player.customProperties["gameStarted"] = true;
            string trackName = (string)PhotonNetwork.room.customProperties["gameTrack"];
            NetworkLobby.Instance.StartCoroutine(NetworkLobby.Instance.LoadLevel(trackName, 1, (float)PhotonNetwork.time));
        }
        else
        {
            Manager man = FindObjectOfType(typeof(Manager)) as Manager;
            if (man)
                man.RemoveAllCommandsAfterScene(Application.loadedLevelName);
        }
    }
}
