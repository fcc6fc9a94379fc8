/*
 * xUnit tests that drive the garage's chat, inbox, friend and support screens through the running
 * engine, checking label text, chat server channels and server-side user records. Each test calls
 * Garage to boot and wait for sign-in and inbox login. It then clicks named objects and lets
 * frames pass with EngineLoop. Lines from the other user come in through Levels.PeerLine or
 * Levels.PeerSupport.
 */
using UnityEngine;
using Xunit;

// J18 chat rooms, J19 inbox and friends, J21 support chat: the garage's inbox and support screens.
public class SocialTests : GameTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this static flag is cleared before every test
	/// rather than carrying over from the one before.
	/// </summary>
	public SocialTests() { InboxUIHandler.isVisible = false; }

	// The garage, with the inbox logged in.
	NetworkChecker Garage()
	{
		// Sign-in is awaited first, because the inbox login check only makes sense once the player
		// is signed in.
		NetworkChecker checker = Boot();
		Assert.True(EngineLoop.RunUntil(SignedIn, 3000));
		Assert.True(EngineLoop.RunUntil(() => InboxManager.instance.authenticated, 500), "inbox login");
		return checker;
	}

	void ShowInbox()
	{
		// SendMessage calls the Show method on InboxUI's components; the 30 frames give the screen
		// time to build its rows.
		GameObject.Find("InboxUI").SendMessage("Show");
		EngineLoop.RunFrames(30);
	}

	static string Label(string name)
	{
		// GameObject.Find returns null for a missing object, so this throws instead of returning
		// empty text. Polls that use it on objects that may not exist yet must guard first.
		return GameObject.Find(name).GetComponent<UILabel>().text;
	}

	[Fact]
	public void ChatLineSentAndSecondWithinFiveSecondsStaysInInput()
	{
		Garage();
		ShowInbox();
		Click("GlobalTab");
		EngineLoop.RunFrames(20);
		UIInput input = GameObject.Find("ChatInput").GetComponent<UIInput>();
		input.text = "hello";
		Click("SendButton");
		EngineLoop.RunFrames(5);
		// A sent line appears as "name: text" in the first row and clears the input.
		Assert.Equal("Player: hello", Label("ChatRow1"));
		Assert.Equal("", input.text);

		input.text = "again";
		Click("SendButton");
		EngineLoop.RunFrames(5);
		// The second send, made right after the first, is held back: its text stays in the input
		// and no second row appears.
		Assert.Equal("again", input.text);
		Assert.Equal("", Label("ChatRow2"));

		// The country room joins the channel of the country get_country gives (loopback: AE).
		GameObject.Find("GlobalChatRoom").SendMessage("OnLocal");
		// The 260 frames let the country room connect before the held "again" is sent. It then
		// lands as the first row of that room's view and is the only message on channel AE.
		EngineLoop.RunFrames(260);
		Click("SendButton");
		Assert.True(EngineLoop.RunUntil(() => Label("ChatRow1") == "Player: again", 50));
		Assert.Equal("AE", ChatManager.MyCountry);
		Assert.Single(InProcessChatServer.Channels["AE"].Messages);

		// The club's room, on the my-club page of a joined club, chats on the club's channel.
		Commands.Run("peer club Rivals");
		Click("ClubButton");
		// The && short-circuits, so Label is only read once the Join button exists.
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("ClubRow1/Join") != null && Label("ClubRow1/name") == "Rivals", 500));
		Click("ClubRow1/Join");
		Assert.True(EngineLoop.RunUntil(() => DriftClubManager.instance.joinedClub != null, 500));
		Click("MyClubTab");
		EngineLoop.RunFrames(260);
		GameObject.Find("ClubChatInput").GetComponent<UIInput>().text = "club";
		Click("ClubChatSend");
		Assert.True(EngineLoop.RunUntil(() => Label("ClubChatView/ChatRow1") == "Player: club", 50));
		Assert.Single(InProcessChatServer.Channels["Rivals"].Messages);
	}

	[Fact]
	public void MessageFromSecondUserShownAndReplyReachesThem()
	{
		Garage();
		// The message is addressed to g0000000001, the player's own id (see the lookup of "me" in
		// the support test), so it raises the unread count to 1.
		Levels.PeerLine("IMSend", "{\"to\":\"g0000000001\",\"text\":\"hi there\"}");
		Assert.True(EngineLoop.RunUntil(() => InboxManager.instance.totalUnreadMsgsCount == 1, 500));
		ShowInbox();
		// A friend row shows the name, a colored online tag, and the unread count in brackets.
		Assert.Equal(Peer.Name + " [00FF00](online) [FFF000](1)", Label("FriendRow1"));
		Click("FriendRow1");
		Assert.Equal(Peer.Name + " : hi there", Label("InboxRow1"));

		UIInput input = GameObject.Find("InboxInput").GetComponent<UIInput>();
		input.text = "  ";
		Click("InboxSend");
		input.text = "hello back";
		Click("InboxSend");
		// Server users are looked up by id together with the bundle identifier.
		GameServer.User rival = Server.Users.Find("g0000000002", GameConfig.bundleIdentifier);
		// The reply must reach the second user's server inbox as its second entry.
		Assert.True(EngineLoop.RunUntil(() => rival.Inbox.Count == 2, 500));
		Assert.Equal("hello back", rival.Inbox[1].Text);
		Assert.True(EngineLoop.RunUntil(() => Label("InboxRow2") == "Player : hello back", 500));
		// Read: back in the list the count is gone; a new line counts again.
		Click("InboxChatClose");
		EngineLoop.RunFrames(2);
		// Opening the chat marked the line read, so the bracketed count is gone from the row.
		Assert.Equal(Peer.Name + " [00FF00](online)", Label("FriendRow1"));
		Levels.PeerLine("IMSend", "{\"to\":\"g0000000001\",\"text\":\"again\"}");
		Assert.True(EngineLoop.RunUntil(() => Label("FriendRow1") == Peer.Name + " [00FF00](online) [FFF000](1)", 500));
	}

	[Fact]
	public void LineFromTheOpenFriendShowsWhenAnotherBatchFollowsInTheSameFrame()
	{
		Garage();
		Levels.PeerLine("IMSend", "{\"to\":\"g0000000001\",\"text\":\"hi there\"}");
		Assert.True(EngineLoop.RunUntil(() => InboxManager.instance.totalUnreadMsgsCount == 1, 500));
		ShowInbox();
		Click("FriendRow1");
		// The friend's next line, then the player's own line to someone else, wait for the same frame.
		Levels.PeerLine("IMSend", "{\"to\":\"g0000000001\",\"text\":\"second\"}");
		// Each Queued call blocks until the line sits unhandled on the socket queue. No frames run
		// in between, so the friend's line and the player's own outgoing line are both handled in
		// the next frame.
		Queued("second");
		InboxManager.instance.SendIMessage("g0000000003", "Third", "elsewhere");
		Queued("elsewhere");
		Assert.True(EngineLoop.RunUntil(() => Label("InboxRow2") == Peer.Name + " : second", 100));
	}

	// Waits (real time) until the inbox socket has received a line holding text, not yet handled.
	static void Queued(string text)
	{
		// The private field "received" is read by reflection, so renaming it or changing its type
		// breaks this helper.
		var received = (System.Collections.Generic.Queue<string>)typeof(InboxManager).GetField("received", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(InboxManager.instance);
		// The queue is copied under its own lock before searching. SpinUntil waits up to 3000 ms
		// of real time, separate from engine frames.
		Assert.True(System.Threading.SpinWait.SpinUntil(() => { lock (received) return new System.Collections.Generic.List<string>(received).Exists(l => l.Contains(text)); }, 3000));
	}

	[Fact]
	public void FriendRequestAcceptedThenBlockAsksAndClosesChat()
	{
		Garage();
		Levels.PeerLine("IMSend", "{\"to\":\"g0000000001\",\"text\":\"hi there\"}");
		Assert.True(EngineLoop.RunUntil(() => InboxManager.instance.totalUnreadMsgsCount == 1, 500));
		ShowInbox();
		Click("FriendRow1");
		Click("AddFriend");
		Assert.NotNull(GameObject.Find("AddFriendMessage"));
		Click("OK");
		// Confirming the request shows a pending marker. The peer's IMAddFriend then completes the
		// friendship, which brings up DeleteFriend.
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("PendingRequest") != null, 500));
		Levels.PeerLine("IMAddFriend", "{\"friendID\":\"g0000000001\"}");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("DeleteFriend") != null, 500));

		Click("BlockFriend");
		// Cancel leaves the chat open. Only OK in the second attempt blocks the friend and closes
		// the chat room.
		Click("Cancel");
		Assert.NotNull(GameObject.Find("InboxChatRoom"));
		Click("BlockFriend");
		Click("OK");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("InboxChatRoom") == null, 500));
		EngineLoop.RunFrames(3);
		// After a few frames the blocked friend's row is empty.
		Assert.Equal("", Label("FriendRow1"));
	}

	[Fact]
	public void PlayWithMeLightsWhileFriendIsInARoomAndFollowsIntoTheRunningMatch()
	{
		Garage();
		Levels.PeerLine("IMSend", "{\"to\":\"g0000000001\",\"text\":\"hi there\"}");
		Assert.True(EngineLoop.RunUntil(() => InboxManager.instance.totalUnreadMsgsCount == 1, 500));
		// The room list is there once the player has been in the multiplayer lobby.
		Assert.True(Commands.Run("click MultiplayerButton"));
		// Visiting the lobby creates the room list that PlayWithMe needs.
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("photon_multiplayer_hosts") != null, 1500));
		ShowInbox();
		Click("FriendRow1");
		Collider play = GameObject.Find("PlayWithMe").GetComponent<Collider>();
		// The disabled collider keeps PlayWithMe unclickable while the friend is in no room.
		Assert.False(play.enabled);

		Assert.True(Commands.Run("peer create R1"));
		Assert.True(Commands.Run("peer playing"));
		// The friend's status names room R1, which the peer created and set playing; that enables
		// the button.
		Levels.PeerLine("IMRoomStatus", "{\"roomID\":\"R1\"}");
		Assert.True(EngineLoop.RunUntil(() => play.enabled, 500));
		Click("PlayWithMe");
		// Clicking follows the friend into the match: the soccer level loads and the joined room
		// is R1.
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == Levels.SoccerDrift, 1500));
		Assert.Equal("R1", PhotonNetwork.room.name);
	}

	[Fact]
	public void GameRoomChatsInTheRoomChannelWithOneJoinNotice()
	{
		Garage();
		// Joined from the inbox's path, the lobby never opened: the room's players see the player's name.
		Assert.True(Commands.Run("peer create R1"));
		RoomJoiner.Join("R1", string.Empty);
		Assert.True(EngineLoop.RunUntil(() => PhotonNetwork.inRoom, 500));
		// Joining without the lobby still announces the player to the room's players.
		Assert.Contains("#2 Player joined", Peer.Current.Received);
		ShowInbox();
		Click("GlobalTab");
		Click("Game_button");
		EngineLoop.RunFrames(400);
		Assert.Equal("R1", GameObject.Find("GlobalChatRoom").GetComponent<ChatRoom>().selectedChannelName);
		// After 400 frames the room channel R1 holds exactly one message, the join notice, which
		// also fills the first row.
		Assert.Single(InProcessChatServer.Channels["R1"].Messages);
		Assert.Equal("Player: [00FF00]has joined the room!", Label("ChatRow1"));
	}

	[Fact]
	public void AfterSignOutTheInboxAsksToSignIn()
	{
		NetworkChecker checker = Garage();
		checker.SignOut();
		// OK dismisses the dialog raised by signing out; 300 frames let the inbox drop its login.
		Click("OK");
		EngineLoop.RunFrames(300);
		Assert.False(InboxManager.instance.authenticated);
		ShowInbox();
		Assert.NotNull(GameObject.Find("YouMustSignIn"));
		// The sign-in prompt replaces the inbox, so its camera is never created.
		Assert.Null(GameObject.Find("InboxCamera"));
	}

	[Fact]
	public void SupportViewPollsAgainAfterAReplyWithoutMessages()
	{
		Garage();
		// The view's first poll is answered with no message list (here by the unread count).
		System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url + "UnreadSupport?");
		Click("SupportButton");
		// The short sleep lets real time pass for the web reply while frames run.
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(2); return (SupportChatView.instance.DownLoadedText ?? "").Contains("Unread"); }, 500));
		// Restoring the URL lets later polls return the message list, so the answer only shows if
		// the view polls again.
		System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url);
		Levels.PeerSupport("Your car is back.");
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(2); return Label("SupportIcon2/messageLabel") == "Your car is back."; }, 600));
	}

	[Fact]
	public void SupportAnswerRaisesBadgeUntilTheViewOpens()
	{
		Garage();
		Levels.PeerSupport("Your car is back.");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("SupportBadgeCount") != null, 500));
		Assert.Equal("1", Label("SupportBadgeCount"));

		Click("SupportButton");
		Assert.True(EngineLoop.RunUntil(() => Label("SupportIcon2/messageLabel") == "Your car is back.", 500));
		// Opening the support view removes the badge.
		Assert.Null(GameObject.Find("SupportBadge"));
		GameObject.Find("SupportInput").GetComponent<UIInputDynamic>().text = "thanks";
		GameObject.Find("SupportChat").SendMessage("DoSend");
		GameServer.User me = Server.Users.Find("g0000000001", GameConfig.bundleIdentifier);
		// Both the answer and "thanks" are stored, and the server records both as seen.
		Assert.True(EngineLoop.RunUntil(() => me.Support.Count == 2 && me.SupportSeen == 2, 500));

		// Closed, the view is gone and the badge counts the next answer.
		Click("SupportClose");
		Levels.PeerSupport("Anything else?");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("SupportBadgeCount") != null, 500));
		Assert.Equal("1", Label("SupportBadgeCount"));
	}
}
