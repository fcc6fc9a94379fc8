// The social part of the garage scene: the inbox (global and country chat, conversations, friends,
// news) under "InboxUI", the support button with its badge and the "SupportChat" screen. The second
// player for the inbox and the support team's answers are driven by the peer commands below.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using UnityEngine;

public static partial class Levels
{
	// The inbox is also opened in a match (its game room chats with the players of the room).
	[Builds(Garage, SoccerDrift, SoccerDriftNight, Order = 40)]
	static void InboxScene()
	{
		GameObject root = Inactive("InboxUI");
		InboxUIHandler inbox = root.AddComponent<InboxUIHandler>();
		// The inbox camera and everything under it stay off until Show.
		GameObject cam = Inactive("InboxCamera", root.transform);
		inbox.guiCamera = cam;
		inbox.adBannerBg = Child(cam.transform, "AdBannerBg");
		inbox.bgGarage = Child(cam.transform, "BgGarage");
		Button(cam.transform, "InboxClose", root, "OnClose");
		Button(cam.transform, "InboxBack", root, "OnBack");

		GameObject global = Inactive("GlobalChatRoom", cam.transform);
		ChatRoom chat = global.AddComponent<ChatRoom>();
		chat.roomType = ChatRoom.RoomType.Global;
		chat.userInput = Child(global.transform, "ChatInput").AddComponent<UIInput>();
		chat.userInput.maxChars = 100;
		chat.sendButton = Button(global.transform, "SendButton", global, "DoSend", "texture");
		chat.connectedLabel = Child(global.transform, "ChatConnected").AddComponent<UILabel>();
		chat.notConnectedLabel = Child(global.transform, "ChatNotConnected").AddComponent<UILabel>();
		chat.currentChatLabel = Child(global.transform, "ChatTitle").AddComponent<UILabelDynamic>();
		chat.pmBtn = Button(global.transform, "PMButton", global, "ShowPM", "back_bg").gameObject;
		chat.muteBtn = Button(global.transform, "MuteButton", global, "ShowMute", "back_bg").gameObject;
		chat.inviteButton = Button(global.transform, "InviteButton", global, "ShowInvite", "back_bg").gameObject;
		chat.challengeButton = Button(global.transform, "ChallengeButton", global, "ShowChallenge", "back_bg").gameObject;
		Button(global.transform, "Global_button", global, "OnGlobal", "back_bg");
		Button(global.transform, "Local_button", global, "OnLocal", "back_bg", "Flag");
		Button(global.transform, "Game_button", global, "OnGame", "back_bg");
		GameObject view = Child(global.transform, "ChatView");
		chat.chatView = view.AddComponent<ChatView>();
		chat.chatView.anchor = global;
		inbox.globalChatRoom = global;

		inbox.inbox = Inactive("InboxPage", cam.transform).AddComponent<InboxPage>();
		inbox.inbox.defaultMsg = Child(inbox.inbox.transform, "NoMessages");
		inbox.friends = Inactive("FriendsPage", cam.transform).AddComponent<FriendsPage>();
		inbox.friends.defaultMsg = Child(inbox.friends.transform, "NoFriends");
		inbox.news = Inactive("NewsPage", cam.transform).AddComponent<NewsPage>();
		inbox.news.defaultMsg = Child(inbox.news.transform, "NoNews");
		inbox.newsDetails = Inactive("NewsDetails", cam.transform).AddComponent<NewsDetails>();
		inbox.newsDetails.titleLabel = Child(inbox.newsDetails.transform, "NewsTitle").AddComponent<UILabel>();
		inbox.newsDetails.textLabel = Child(inbox.newsDetails.transform, "NewsText").AddComponent<UILabel>();
		inbox.settings = Inactive("SettingsPage", cam.transform).AddComponent<SettingsPage>();
		inbox.invitePage = Inactive("InvitePage", cam.transform).AddComponent<InvitePage>();
		inbox.chatRoom = InboxChat(cam.transform);

		inbox.tabs = Child(cam.transform, "Tabs").transform;
		inbox.globalChatButton = TabButton(inbox.tabs, "GlobalTab", global);
		inbox.inboxButton = TabButton(inbox.tabs, "InboxTab", inbox.inbox.gameObject);
		inbox.friendsReqButton = TabButton(inbox.tabs, "FriendsTab", inbox.friends.gameObject);
		inbox.newsButton = TabButton(inbox.tabs, "NewsTab", inbox.news.gameObject);

		// The garage's inbox button.
		GameObject open = Inactive("InboxButton");
		open.AddComponent<Collider>();
		UIButtonMessage msg = open.AddComponent<UIButtonMessage>();
		msg.target = root;
		msg.functionName = "Show";
		root.SetActive(true);
		open.SetActive(true);
	}

	// The conversation with one contact: its rows (InboxRow1..), input and the friend buttons.
	static InboxChatRoom InboxChat(Transform parent)
	{
		GameObject go = Inactive("InboxChatRoom", parent);
		InboxChatRoom room = go.AddComponent<InboxChatRoom>();
		room.userInput = Child(go.transform, "InboxInput").AddComponent<UIInput>();
		room.userInput.maxChars = 100;
		room.chatView = Child(go.transform, "InboxChatView").AddComponent<ChatViewInbox>();
		room.connectedLabel = Child(go.transform, "InboxConnected").AddComponent<UILabel>();
		room.notConnectedLabel = Child(go.transform, "InboxNotConnected").AddComponent<UILabel>();
		room.chatNameLabel = Child(go.transform, "InboxChatName").AddComponent<UILabel>();
		room.sendButton = Button(go.transform, "InboxSend", go, "DoSend", "texture");
		room.addFriendButton = Button(go.transform, "AddFriend", go, "DoAddFriend", "texture");
		room.deleteFriendButton = Button(go.transform, "DeleteFriend", go, "DoDeleteFriend", "texture");
		room.muteFriendButton = Button(go.transform, "MuteFriend", go, "DoMuteFriend", "texture");
		room.blockFriendButton = Button(go.transform, "BlockFriend", go, "DoBlockFriend", "texture");
		room.playWithMeButton = Button(go.transform, "PlayWithMe", go, "DoPlay", "texture");
		room.challengeButton = Button(go.transform, "ChallengeFriend", go, "DoChallenge", "texture");
		room.pendingFriendRequest = Child(go.transform, "PendingRequest");
		GameObject profile = Child(go.transform, "FriendProfile");
		profile.AddComponent<Collider>();
		room.profileButton = profile.AddComponent<LoadUserProfile>();
		room.profileButton.nameLabel = Child(profile.transform, "FriendName").AddComponent<UILabel>();
		room.profileButton.onlineIcon = Child(profile.transform, "FriendOnline");
		room.profileButton.offlineIcon = Child(profile.transform, "FriendOffline");
		Button(go.transform, "InboxChatClose", go, "OnClose");
		return room;
	}

	static GameObject TabButton(Transform tabs, string name, GameObject page)
	{
		GameObject go = Child(tabs, name);
		go.AddComponent<Collider>();
		go.AddComponent<Tab>().page = page;
		return go;
	}

	// An NGUI button: the collider the click needs, the message it sends and the textures the code
	// looks up among its children by name.
	static UIButtonMessageParam Button(Transform parent, string name, GameObject target, string function, params string[] textures)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<Collider>();
		UIButtonMessageParam b = go.AddComponent<UIButtonMessageParam>();
		b.target = target;
		b.functionName = function;
		foreach (string t in textures)
			Child(go.transform, t).AddComponent<UITextureDynamic>();
		return b;
	}

	[Builds(Garage, Order = 41)]
	static void SupportScene()
	{
		// The support screen ("SupportChat", opened by GuiManager): the list of icons (SupportIcon1..) made from the icon prefab.
		GameObject icon = Inactive("SupportIcon");
		SupportChatIcon ic = icon.AddComponent<SupportChatIcon>();
		ic.messageLabel = Child(icon.transform, "messageLabel").AddComponent<UILabel>();
		ic.timeLabel = Child(icon.transform, "timeLabel").AddComponent<UILabel>();
		ic.adminLabel = Child(icon.transform, "adminLabel").AddComponent<UILabel>();
		ic.adminBackground = Child(icon.transform, "adminBackground");
		ic.userBackground = Child(icon.transform, "userBackground");
		Prefab("SupportIcon", icon);

		GameObject screen = Inactive("SupportChat");
		SupportChatView view = screen.AddComponent<SupportChatView>();
		view.iconPrefab = icon;
		view.rowsCount = 5;
		view.cellSize = new Vector3(0, 40, 20);
		GameObject input = Child(screen.transform, "SupportInput");
		Child(input.transform, "SupportInputLabel").AddComponent<UILabel>();
		view.userInput = input.AddComponent<UIInputDynamic>();
		view.userInput.maxChars = 500;
		Button(screen.transform, "SupportSend", screen, "DoSend", "texture");
		// A GuiManager screen: opened from its prefab, gone once closed.
		GameObject close = Child(screen.transform, "SupportClose");
		close.AddComponent<Collider>();
		close.AddComponent<BackWhenClicked>();
		Prefab("SupportChat", screen);

		// The garage's support button; its first child is the unread badge.
		GameObject button = Inactive("SupportButton");
		button.AddComponent<Collider>();
		GameObject badge = Child(button.transform, "SupportBadge");
		SupportChatChecker checker = button.AddComponent<SupportChatChecker>();
		checker.guiObject = badge;
		checker.chatCountLabel = Child(badge.transform, "SupportBadgeCount").AddComponent<UILabel>();
		UIButtonMessageParam open = button.AddComponent<UIButtonMessageParam>();
		open.target = GameObject.Find("GuiManager");
		open.functionName = "OpenGui";
		open.param = "SupportChat";
		button.SetActive(true);
	}

	// The second player of the inbox: another user on the inbox socket.
	static ClientWebSocket peerSocket;
	// The same second player as the multiplayer peer (Peer.cs).
	const string PeerId = Peer.UserId, PeerName = Peer.Name;

	[Commands.Peer("IMSend")] static void PeerSend(string json) { PeerLine("IMSend", json); }
	[Commands.Peer("IMAddFriend")] static void PeerAddFriend(string json) { PeerLine("IMAddFriend", json); }
	[Commands.Peer("IMDeleteFriend")] static void PeerDeleteFriend(string json) { PeerLine("IMDeleteFriend", json); }
	[Commands.Peer("IMMute")] static void PeerMute(string json) { PeerLine("IMMute", json); }
	[Commands.Peer("IMBlock")] static void PeerBlock(string json) { PeerLine("IMBlock", json); }
	[Commands.Peer("IMInvitation")] static void PeerInvitation(string json) { PeerLine("IMInvitation", json); }
	[Commands.Peer("IMRead")] static void PeerRead(string json) { PeerLine("IMRead", json); }
	[Commands.Peer("IMRoomStatus")] static void PeerRoomStatus(string json) { PeerLine("IMRoomStatus", json); }

	// The second player's match has started (as its lobby's LoadLevel marks it): followers load its track.
	[Commands.Peer("playing")]
	static void PeerPlaying(string arg)
	{
		Peer.Current.SetProperties(new ExitGames.Client.Photon.Hashtable { { "gameStarted", true } });
	}

	// Sends one "Type:json" line as the second player, logging in first as the second player.
	public static void PeerLine(string type, string json)
	{
		if (peerSocket == null || peerSocket.State != WebSocketState.Open)
		{
			peerSocket = new ClientWebSocket();
			string url = ConfigFile.SERVER_URL.Replace("http", "ws") + "im";
			peerSocket.ConnectAsync(new Uri(url), CancellationToken.None).Wait();
			ClientWebSocket ws = peerSocket;
			new Thread(() => PeerReceive(ws)) { IsBackground = true }.Start();
			PeerSendRaw("IMLogin:{\"userID\":\"" + PeerId + "\",\"token\":\"peer\",\"name\":\"" + PeerName + "\",\"bundle\":\"" + GameConfig.bundleIdentifier + "\"}");
		}
		PeerSendRaw(type + ":" + (string.IsNullOrEmpty(json) ? "{}" : json));
		// The server answers on its own thread: give it a moment, as a player would wait.
		Thread.Sleep(200);
	}

	static void PeerSendRaw(string line)
	{
		byte[] data = Encoding.UTF8.GetBytes(line);
		peerSocket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
	}

	static void PeerReceive(ClientWebSocket ws)
	{
		byte[] buffer = new byte[8192];
		List<byte> text = new List<byte>();
		try
		{
			while (ws.State == WebSocketState.Open)
			{
				WebSocketReceiveResult res = ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
				if (res.MessageType == WebSocketMessageType.Close) break;
				text.AddRange(new ArraySegment<byte>(buffer, 0, res.Count));
				if (!res.EndOfMessage) continue;
				Console.WriteLine("peer " + PeerName + ": " + Encoding.UTF8.GetString(text.ToArray()));
				text.Clear();
			}
		}
		catch (Exception) { }
	}

	// The second player in the chat rooms: a chat client of its own, in the Global channel.
	static ExitGames.Client.Photon.Chat.ChatClient peerChat;

	class PeerChatListener : ExitGames.Client.Photon.Chat.IChatClientListener
	{
		public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message) { Console.WriteLine("peer " + PeerName + " chat: " + message); }
		public void OnDisconnected() { }
		public void OnConnected() { }
		public void OnChatStateChange(ExitGames.Client.Photon.Chat.ChatState state) { }
		public void OnGetMessages(string channelName, string[] senders, object[] messages) { }
		public void OnPrivateMessage(string sender, object message, string channelName) { }
		public void OnSubscribed(string[] channels, bool[] results) { Console.WriteLine("peer " + PeerName + " chat: joined " + string.Join(",", channels)); }
		public void OnUnsubscribed(string[] channels) { }
		public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { }
	}

	[Commands.Peer("chat")]
	public static void PeerChat(string text)
	{
		if (peerChat == null || !peerChat.CanChat)
		{
			peerChat = new ExitGames.Client.Photon.Chat.ChatClient(new PeerChatListener());
			peerChat.Connect(ConfigFile.PhotonAppId, GameConfig.bundleVersion, new ExitGames.Client.Photon.Chat.AuthenticationValues(PeerId));
			// Each Service call takes the connection one step further (name server, then front end).
			for (int i = 0; i < 4; i++) peerChat.Service();
			peerChat.Subscribe(new[] { "Global" }, 0);
			peerChat.Service();
		}
		peerChat.PublishMessage("Global", ChatMessage.Payload(PeerName, text));
		peerChat.Service();
	}

	// The support team answers the player (the stand-in server's AnswerSupport, as its admin page would).
	[Commands.Peer("support")]
	public static void PeerSupport(string text)
	{
		using (HttpClient http = new HttpClient())
		{
			var form = new FormUrlEncodedContent(new Dictionary<string, string> {
				{ "userID", ConfigFile.UserId }, { "bundle", GameConfig.bundleIdentifier }, { "AdminName", "Support" }, { "message", text } });
			string reply = http.PostAsync(ConfigFile.SERVER_URL + "AnswerSupport", form).Result.Content.ReadAsStringAsync().Result;
			Console.WriteLine("peer Support: " + reply);
		}
	}
}
