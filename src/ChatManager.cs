using UnityEngine;
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;

/// <summary>
/// The Photon Chat client of the game: the "Global" channel, the player's country channel, the club
/// channel and the channel of the multiplayer room. It keeps the last lines of every channel in
/// chatMsgs and passes the chat events on to the open chat screen.
/// </summary>
public class ChatManager : MonoBehaviour, IChatClientListener
{
	public static ChatManager Instance;

	public static event Action OnChatConnected;
	public static event Action<ChatState> OnChatStateChanged;
	public static event Action<string[], bool[]> OnSubscribeChannel;
	/// <summary>
	/// Channel, then the senders and lines kept for it, oldest first; the newest line is last.
	/// </summary>
	public static event Action<string, string[], object[]> OnReceiveChatMessage;

	/// <summary>
	/// The player's country code; its channel is joined on connect.
	/// </summary>
	public static string MyCountry;

	/// <summary>
	/// A chat friend's id and new status (2 online, 6 playing, 0 offline).
	/// </summary>
	public static event Action<string, int> OnUserStatusChanged;

	public ChatClient chatClient;
	public Dictionary<string, List<ChatMessage>> chatMsgs = new Dictionary<string, List<ChatMessage>>();
	public List<string> JoinedChannels = new List<string>();

	/// <summary>
	/// Lines kept per channel and asked from the channel's history when joining.
	/// </summary>
	public int historyLength = 50;

	/// <summary>
	/// Channels asked for while the client could not chat; they are joined on connect.
	/// </summary>
	List<string> wantedChannels = new List<string>();
	float lastSendTime = -1000;
	string joinNoticeRoom;
	/// <summary>
	/// The chat friends' statuses by user id.
	/// </summary>
	Dictionary<string, MemberStatus> memberStatus = new Dictionary<string, MemberStatus>();

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
		if (string.IsNullOrEmpty(MyCountry))
		{
			MyCountry = EncryptedPlayerPrefs.GetString("Country", ConfigFile.defaultFlag);
		}
	}

	void Start()
	{
		Init();
	}

	void Update()
	{
		if (chatClient != null)
		{
			// A sign-in that changes the user id connects again as the new user.
			if (chatClient.UserId != ConfigFile.UserId)
			{
				Init();
			}
			chatClient.Service();
		}
	}

	void OnDestroy()
	{
		if (chatClient != null)
		{
			chatClient.Disconnect();
		}
	}

	/// <summary>
	/// Starts a new connection as the current user; the channels joined before are joined again once
	/// it is up.
	/// </summary>
	public void Init()
	{
		if (chatClient != null)
		{
			chatClient.Disconnect();
		}
		foreach (string channel in JoinedChannels)
		{
			if (!wantedChannels.Contains(channel))
				wantedChannels.Add(channel);
		}
		JoinedChannels.Clear();
		chatClient = new ChatClient(this);
		chatClient.Connect(ConfigFile.PhotonAppId, GameConfig.bundleVersion, new AuthenticationValues(ConfigFile.UserId));
	}

	/// <summary>
	/// The chat friend's last status; 0 (offline) until the chat server has told one.
	/// </summary>
	public int GetUserStatus(string userId)
	{
		MemberStatus m = GetMemberStatus(userId);
		return m == null ? ChatUserStatus.Offline : m.status;
	}

	/// <summary>
	/// The chat friend's last status with its message, or null when none came yet.
	/// </summary>
	public MemberStatus GetMemberStatus(string userId)
	{
		MemberStatus m;
		if (userId != null && memberStatus.TryGetValue(userId, out m))
		{
			return m;
		}
		return null;
	}

	public void JoinChannel(string channel)
	{
		if (string.IsNullOrEmpty(channel) || JoinedChannels.Contains(channel))
		{
			return;
		}
		// The channel's lines are kept from now on; its history fills them once it is joined.
		if (!chatMsgs.ContainsKey(channel))
		{
			chatMsgs[channel] = new List<ChatMessage>();
		}
		if (chatClient != null && chatClient.CanChat)
		{
			chatClient.Subscribe(new string[] { channel }, historyLength);
		}
		else if (!wantedChannels.Contains(channel))
		{
			wantedChannels.Add(channel);
		}
	}

	/// <summary>
	/// Publishes a line to a joined channel; true when it went out. Lines closer together than
	/// NetworkChecker.ChatInterval seconds are dropped.
	/// </summary>
	public bool DoSend(string channel, string text)
	{
		if (Time.realtimeSinceStartup - lastSendTime < NetworkChecker.ChatInterval)
		{
			Debug.Log("Chat : wait " + NetworkChecker.ChatInterval + " seconds between messages");
			return false;
		}
		if (!Publish(channel, text))
		{
			return false;
		}
		lastSendTime = Time.realtimeSinceStartup;
		return true;
	}

	bool Publish(string channel, string text)
	{
		if (chatClient == null || !chatClient.CanChat || !JoinedChannels.Contains(channel))
		{
			Debug.LogError("Chat : can not send to " + channel);
			return false;
		}
		string name = PlayerPrefsWrapper.GetString("playerName", ConfigFile.UserId);
		return chatClient.PublishMessage(channel, ChatMessage.Payload(name, text));
	}

	/// <summary>
	/// Tells the room's channel, once per room, that this player has joined it.
	/// </summary>
	public void SendJoinRoomMessage(string roomName)
	{
		if (roomName == joinNoticeRoom)
		{
			return;
		}
		if (!JoinedChannels.Contains(roomName))
		{
			JoinChannel(roomName);
			return;
		}
		if (Publish(roomName, "[00FF00]has joined the room!"))
		{
			joinNoticeRoom = roomName;
		}
	}

	/// <summary>
	/// Photon callback when this client leaves its room: the room's channel hears it and is left.
	/// </summary>
	void OnLeftRoom()
	{
		if (joinNoticeRoom == null)
		{
			return;
		}
		Publish(joinNoticeRoom, "[FF0000]has left the room!");
		if (chatClient != null && chatClient.CanChat)
		{
			chatClient.Unsubscribe(new string[] { joinNoticeRoom });
		}
		joinNoticeRoom = null;
	}

	#region IChatClientListener

	public void DebugReturn(DebugLevel level, string message)
	{
		if (level == DebugLevel.ERROR)
			Debug.LogError(message);
		else
			Debug.Log(message);
	}

	public void OnConnected()
	{
		List<string> channels = new List<string>();
		channels.Add("Global");
		if (!string.IsNullOrEmpty(MyCountry) && MyCountry != ConfigFile.defaultFlag)
		{
			channels.Add(MyCountry);
		}
		foreach (string channel in wantedChannels)
		{
			if (!channels.Contains(channel))
				channels.Add(channel);
		}
		wantedChannels.Clear();
		chatClient.Subscribe(channels.ToArray(), historyLength);
		chatClient.SetOnlineStatus(ChatUserStatus.Online);

		if (OnChatConnected != null)
		{
			OnChatConnected();
		}
	}

	public void OnDisconnected()
	{
		foreach (string channel in JoinedChannels)
		{
			if (!wantedChannels.Contains(channel))
				wantedChannels.Add(channel);
		}
		JoinedChannels.Clear();
		if (OnChatStateChanged != null && chatClient != null)
		{
			OnChatStateChanged(chatClient.State);
		}
	}

	public void OnChatStateChange(ChatState state)
	{
		if (OnChatStateChanged != null)
		{
			OnChatStateChanged(state);
		}
	}

	public void OnGetMessages(string channelName, string[] senders, object[] messages)
	{
		List<ChatMessage> lines;
		if (!chatMsgs.TryGetValue(channelName, out lines))
		{
			lines = new List<ChatMessage>();
			chatMsgs[channelName] = lines;
		}
		for (int i = 0; i < messages.Length; i++)
		{
			lines.Add(new ChatMessage(senders[i], messages[i]));
		}
		if (lines.Count > historyLength)
		{
			lines.RemoveRange(0, lines.Count - historyLength);
		}

		if (OnReceiveChatMessage != null)
		{
			string[] allSenders = new string[lines.Count];
			for (int i = 0; i < lines.Count; i++)
			{
				allSenders[i] = lines[i].SenderId;
			}
			OnReceiveChatMessage(channelName, allSenders, lines.ToArray());
		}
	}

	public void OnPrivateMessage(string sender, object message, string channelName)
	{
		OnGetMessages(channelName, new string[] { sender }, new object[] { message });
	}

	public void OnSubscribed(string[] channels, bool[] results)
	{
		for (int i = 0; i < channels.Length; i++)
		{
			if (results[i] && !JoinedChannels.Contains(channels[i]))
			{
				JoinedChannels.Add(channels[i]);
			}
			if (!chatMsgs.ContainsKey(channels[i]))
			{
				chatMsgs[channels[i]] = new List<ChatMessage>();
			}
		}
		if (OnSubscribeChannel != null)
		{
			OnSubscribeChannel(channels, results);
		}
	}

	public void OnUnsubscribed(string[] channels)
	{
		foreach (string channel in channels)
		{
			JoinedChannels.Remove(channel);
		}
	}

	public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
	{
		MemberStatus m;
		if (!memberStatus.TryGetValue(user, out m))
		{
			m = new MemberStatus();
			memberStatus[user] = m;
		}
		m.status = status;
		// Without a message the last one stays.
		if (gotMessage)
		{
			m.message = message;
		}
		if (OnUserStatusChanged != null)
		{
			OnUserStatusChanged(user, status);
		}
	}

	#endregion
}
