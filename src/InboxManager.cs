using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using LitJson;

/// <summary>
/// Keeps the instant-message socket to the game server open while the player is signed in, and
/// holds what it brings: the contacts (friends, requests, people chatted with), the conversation
/// lines and the inbox news. Lines are "Type:json". They arrive on a worker thread and are handled
/// in Update, so every callback runs on the main thread.
/// </summary>
public class InboxManager : MonoBehaviour
{
	public static InboxManager instance;

	/// <summary>
	/// Public delegate fields, not events: pages raise OnReceiveIMFriends themselves.
	/// </summary>
	public static Action<List<IMMessage>> OnReceiveIMMessages;
	public static Action<List<IMResponeFriend>> OnReceiveIMFriends;
	public static Action<IMFriendMute> OnReceiveIMFriendMute;
	public static Action<IMFriendRoomStatus> OnReceiveIMFriendRoomStatus;
	public static Action<List<IMNews>> OnReceiveIMNews;
	public static Action<string> OnSocketError;

	public List<IMResponeFriend> friends = new List<IMResponeFriend>();
	public List<IMMessage> messages = new List<IMMessage>();
	public List<IMNews> news = new List<IMNews>();

	/// <summary>
	/// Set once the server accepted the login of the signed-in player.
	/// </summary>
	public bool authenticated;

	public GameObject notificationIcon;

	/// <summary>
	/// Seconds between connection attempts while the socket is down.
	/// </summary>
	public float retryInterval = 5;

	volatile ClientWebSocket socket;
	string userId;
	float nextAttempt;
	readonly Queue<string> received = new Queue<string>();
	/// <summary>
	/// Marks the end of a connection in the received queue; the rest of the line is the error.
	/// </summary>
	const string SocketClosed = "\n";

	public bool IsAlive
	{
		get
		{
			ClientWebSocket s = socket;
			return s != null && s.State == WebSocketState.Open;
		}
	}

	static string SocketUrl
	{
		get
		{
			string url = ConfigFile.SERVER_URL;
			if (url.StartsWith("https"))
				url = "wss" + url.Substring(5);
			else if (url.StartsWith("http"))
				url = "ws" + url.Substring(4);
			return url + "im";
		}
	}

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		List<string> lines = null;
		lock (received)
		{
			if (received.Count > 0)
			{
				lines = new List<string>(received);
				received.Clear();
			}
		}
		if (lines != null)
		{
			foreach (string line in lines)
			{
				try
				{
					Handle(line);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		// Only a signed-in player with a verified id and a token can log in to the inbox.
		if (socket == null && Social.localUser.authenticated && ConfigFile.HasProperId && !string.IsNullOrEmpty(ConfigFile.UserToken) && Time.realtimeSinceStartup >= nextAttempt)
		{
			Connect();
		}
	}

	void Connect()
	{
		userId = ConfigFile.UserId;
		var login = new Dictionary<string, object>();
		login["userID"] = userId;
		login["token"] = ConfigFile.UserToken;
		login["name"] = PlayerPrefsWrapper.GetString("playerName", userId);
		login["bundle"] = GameConfig.bundleIdentifier;
		string loginLine = "IMLogin:" + JsonMapper.ToJson(login);

		ClientWebSocket ws = new ClientWebSocket();
		socket = ws;
		string url = SocketUrl;
		Thread worker = new Thread(() => Run(ws, url, loginLine));
		worker.IsBackground = true;
		worker.Start();
	}

	void Run(ClientWebSocket ws, string url, string loginLine)
	{
		string error = string.Empty;
		try
		{
			ws.ConnectAsync(new Uri(url), CancellationToken.None).Wait();
			Send(ws, loginLine);
			byte[] buffer = new byte[8192];
			MemoryStream text = new MemoryStream();
			while (ws.State == WebSocketState.Open)
			{
				WebSocketReceiveResult res = ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
				if (res.MessageType == WebSocketMessageType.Close)
				{
					break;
				}
				text.Write(buffer, 0, res.Count);
				if (res.EndOfMessage)
				{
					string line = Encoding.UTF8.GetString(text.ToArray());
					text.SetLength(0);
					Enqueue(ws, line);
				}
			}
		}
		catch (Exception e)
		{
			error = e.GetBaseException().Message;
		}
		Enqueue(ws, SocketClosed + error);
	}

	/// <summary>
	/// Lines of a socket that was closed or replaced meanwhile are dropped.
	/// </summary>
	void Enqueue(ClientWebSocket ws, string line)
	{
		lock (received)
		{
			if (socket == ws)
			{
				received.Enqueue(line);
			}
		}
	}

	static void Send(ClientWebSocket ws, string line)
	{
		byte[] data = Encoding.UTF8.GetBytes(line);
		ws.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
	}

	/// <summary>
	/// Sends one line to the server. Nothing is sent, and false returned, before the login is
	/// accepted.
	/// </summary>
	bool Post(string type, Dictionary<string, object> payload)
	{
		if (!IsAlive || !authenticated)
		{
			Debug.LogError("InboxManager : not connected, " + type + " is not sent");
			return false;
		}
		try
		{
			Send(socket, type + ":" + JsonMapper.ToJson(payload));
			return true;
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
	}

	/// <summary>
	/// Sends a ready "Type:json" line. With authenticatedOnly it waits for the login; the time check
	/// only needs the socket open.
	/// </summary>
	public bool PostToSocket(string line, bool authenticatedOnly)
	{
		if (!IsAlive || (authenticatedOnly && !authenticated))
		{
			Debug.LogError("InboxManager : not connected, " + line + " is not sent");
			return false;
		}
		try
		{
			Send(socket, line);
			return true;
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
	}

	void Handle(string line)
	{
		if (line.StartsWith(SocketClosed))
		{
			string error = line.Substring(SocketClosed.Length);
			Debug.Log("Inbox socket closed " + error);
			socket = null;
			authenticated = false;
			nextAttempt = Time.realtimeSinceStartup + retryInterval;
			if (OnSocketError != null)
			{
				OnSocketError(error);
			}
			return;
		}

		int colon = line.IndexOf(':');
		string type = line.Substring(0, colon);
		string json = line.Substring(colon + 1);
		switch (type)
		{
			case "IMLoginReply":
				LoginReply reply = JsonMapper.ToObject<LoginReply>(json);
				authenticated = string.IsNullOrEmpty(reply.error);
				if (!authenticated)
				{
					Debug.LogError("Inbox login failed : " + reply.error);
				}
				break;
			case "IMFriends":
				ReceiveFriends(JsonMapper.ToObject<List<IMResponeFriend>>(json));
				break;
			case "IMMessages":
				ReceiveMessages(JsonMapper.ToObject<List<IMMessage>>(json));
				break;
			case "IMFriendMute":
				IMFriendMute mute = JsonMapper.ToObject<IMFriendMute>(json);
				IMResponeFriend muted = GetFriendById(mute.friendID);
				if (muted != null)
				{
					muted.isMute = mute.isMute;
				}
				if (OnReceiveIMFriendMute != null)
				{
					OnReceiveIMFriendMute(mute);
				}
				break;
			case "IMFriendRoomStatus":
				IMFriendRoomStatus room = JsonMapper.ToObject<IMFriendRoomStatus>(json);
				IMResponeFriend inRoom = GetFriendById(room.friendID);
				if (inRoom != null)
				{
					inRoom.roomID = room.roomID;
				}
				if (OnReceiveIMFriendRoomStatus != null)
				{
					OnReceiveIMFriendRoomStatus(room);
				}
				break;
			case "IMNews":
				news = JsonMapper.ToObject<List<IMNews>>(json);
				if (OnReceiveIMNews != null)
				{
					OnReceiveIMNews(news);
				}
				break;
			case "IMGetServerTimeReply":
				OnServerTimeReply(json);
				break;
			default:
				Debug.LogError("Inbox : " + line);
				break;
		}
	}

	/// <summary>
	/// The time check's reply goes to SpeedHackChecker.
	/// </summary>
	void OnServerTimeReply(string json)
	{
		SpeedHackChecker.IMGetServerTimeReply reply = JsonMapper.ToObject<SpeedHackChecker.IMGetServerTimeReply>(json);
		if (reply.speedHacker)
		{
			Debug.LogError("Speed hack : " + reply.message);
			SpeedHackChecker.speedHackDetected = true;
		}
		else
		{
			Debug.Log("Speed hack check : passed, server time " + reply.serverTime);
		}
		if (SpeedHackChecker.Instance != null)
		{
			SpeedHackChecker.Instance.waitServerReply = false;
		}
	}

	class LoginReply
	{
		public string error;
	}

	/// <summary>
	/// Known contacts are updated in place, so pages holding them see the new state.
	/// </summary>
	void ReceiveFriends(List<IMResponeFriend> update)
	{
		List<IMResponeFriend> changed = new List<IMResponeFriend>();
		foreach (IMResponeFriend f in update)
		{
			IMResponeFriend known = GetFriendById(f.friendID);
			if (known == null)
			{
				friends.Add(f);
				known = f;
			}
			else
			{
				known.name = f.name;
				known.roomID = f.roomID;
				known.isOnline = f.isOnline;
				known.isBlocked = f.isBlocked;
				known.isMute = f.isMute;
				known.status = f.status;
				known.lastNewMsgTime = f.lastNewMsgTime;
			}
			changed.Add(known);
		}
		if (totalRequestsCount > 0)
		{
			SetInboxNotification(true);
		}
		if (OnReceiveIMFriends != null)
		{
			OnReceiveIMFriends(changed);
		}
	}

	void ReceiveMessages(List<IMMessage> update)
	{
		List<IMMessage> added = new List<IMMessage>();
		foreach (IMMessage m in update)
		{
			if (!messages.Exists(x => x.id == m.id))
			{
				messages.Add(m);
				added.Add(m);
			}
		}
		if (totalUnreadMsgsCount > 0)
		{
			SetInboxNotification(true);
		}
		if (added.Count > 0 && OnReceiveIMMessages != null)
		{
			OnReceiveIMMessages(added);
		}
	}

	public IMResponeFriend GetFriendById(string id)
	{
		return friends.Find(x => x.friendID == id);
	}

	/// <summary>
	/// Every line to or from the player with this id, in the order received.
	/// </summary>
	public List<IMMessage> GetUserMessages(string id)
	{
		return messages.FindAll(x => x.userID == id || x.to == id);
	}

	public int totalUnreadMsgsCount
	{
		get
		{
			int count = 0;
			foreach (IMMessage m in messages)
			{
				if (!m.isRead && m.to == userId)
				{
					IMResponeFriend from = GetFriendById(m.userID);
					if (from == null || !from.isBlocked)
					{
						count++;
					}
				}
			}
			return count;
		}
	}

	public int totalRequestsCount
	{
		get { return friends.FindAll(x => x.isFriendRequestReceived() && !x.isBlocked).Count; }
	}

	public int totalUnreadNewsCount
	{
		get { return news.FindAll(x => !x.isRead).Count; }
	}

	public void SendIMessage(string id, string name, string text)
	{
		var line = new Dictionary<string, object>();
		line["to"] = id;
		line["name"] = name;
		line["text"] = text;
		Post("IMSend", line);
	}

	/// <summary>
	/// Invites a player to the room this player is in; it reaches them as an inbox line carrying
	/// the room and its password.
	/// </summary>
	public void SendIMInvitation(string id, string name, string roomName, string password)
	{
		var line = new Dictionary<string, object>();
		line["to"] = id;
		line["name"] = name;
		line["text"] = string.Empty;
		line["roomName"] = roomName;
		line["password"] = password;
		Post("IMInvitation", line);
	}

	/// <summary>
	/// Marks the lines received from this player as read, here and on the server.
	/// </summary>
	public void MarkAsRead(string id)
	{
		if (string.IsNullOrEmpty(id))
		{
			return;
		}
		bool changed = false;
		foreach (IMMessage m in messages)
		{
			if (m.userID == id && !m.isRead)
			{
				m.isRead = true;
				changed = true;
			}
		}
		if (changed)
		{
			Post("IMRead", Friend(id));
		}
	}

	public void MarkNewsAsRead(IMNews item)
	{
		if (item.isRead)
		{
			return;
		}
		item.isRead = true;
		var read = new Dictionary<string, object>();
		read["id"] = item.id;
		Post("IMNewsRead", read);
	}

	static Dictionary<string, object> Friend(string id)
	{
		var d = new Dictionary<string, object>();
		d["friendID"] = id;
		return d;
	}

	/// <summary>
	/// Asks for friendship, or accepts the request this player sent.
	/// </summary>
	public void AddFriend(string id)
	{
		Post("IMAddFriend", Friend(id));
	}

	public void DeleteFriend(string id)
	{
		Post("IMDeleteFriend", Friend(id));
	}

	/// <summary>
	/// Drops the conversation with this player up to the given time, here and on the server.
	/// </summary>
	public void DeleteFriendChat(string id, long lastNewMsgTime)
	{
		messages.RemoveAll(x => (x.userID == id || x.to == id) && x.time <= lastNewMsgTime);
		var d = Friend(id);
		d["time"] = lastNewMsgTime;
		Post("IMDeleteChat", d);
	}

	public void MuteFriend(string id, bool mute)
	{
		var d = Friend(id);
		d["isMute"] = mute;
		Post("IMMute", d);
	}

	public void BlockFriend(string id)
	{
		Post("IMBlock", Friend(id));
	}

	/// <summary>
	/// Photon callbacks: the contacts are told the room this player is in, so their "play with me"
	/// can join it, and an empty room once the player left it.
	/// </summary>
	void OnJoinedRoom()
	{
		ReportRoom(PhotonNetwork.room.name);
	}

	void OnLeftRoom()
	{
		ReportRoom(string.Empty);
	}

	void ReportRoom(string roomID)
	{
		var d = new Dictionary<string, object>();
		d["roomID"] = roomID;
		Post("IMRoomStatus", d);
	}

	public void SetInboxNotification(bool show)
	{
		if (notificationIcon != null)
		{
			notificationIcon.SetActive(show);
		}
	}

	/// <summary>
	/// The signed-in player changed: the old player's inbox is dropped and the next Update logs in
	/// again as the new one.
	/// </summary>
	public void OnLogout()
	{
		Close();
		friends.Clear();
		messages.Clear();
		news.Clear();
		SetInboxNotification(false);
		nextAttempt = 0;
	}

	void Close()
	{
		ClientWebSocket s;
		lock (received)
		{
			s = socket;
			socket = null;
			received.Clear();
		}
		authenticated = false;
		if (s != null)
		{
			s.Abort();
		}
	}

	void OnDestroy()
	{
		Close();
	}
}
