/*
 * Plays the multiplayer lobby, a room and a match against the in-process Photon server. The local
 * player is driven by console commands through Commands.Run, and the second player by the scripted
 * Peer or by PhotonTestPeer instances made in the test. ToGarage, HostRoomJoinedByPeer and
 * JoinPeersRoom boot to the garage and bring both players into a room. Each test then checks what
 * the master keeps, kicks, counts or loads. Peer.Current.Received records what the second player
 * saw, so assertions on it show that a message crossed the network. Server Variables are set
 * before booting so the config fetch picks them up.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// J16/J17: the multiplayer lobby and a room, with a scripted second player (host/Peer.cs).
public class MultiplayerTests : GameTest
{
	/// <summary>
	/// Server variables read by the game's config fetch; set them before ToGarage so the boot sees
	/// them.
	/// </summary>
	Dictionary<string, object> Variables { get { return (Dictionary<string, object>)Server.Data["Variables"]; } }

	void ToGarage()
	{
		Boot();
		Assert.True(EngineLoop.RunUntil(SignedIn, 3000));
	}

	// The web room list comes over HTTP and is parsed on a worker thread: frames give it real time.
	static bool Slowly(System.Func<bool> condition, int frames)
	{
		// Each frame sleeps 5 ms, so 1500 frames wait at least 7.5 seconds of real time for the
		// worker thread.
		return EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(5); return condition(); }, frames);
	}

	static void Run(string line)
	{
		// The command line is passed as the failure message, so a rejected command names itself.
		Assert.True(Commands.Run(line), line);
	}

	static PhotonPlayer Other
	{
		// The first remote player, or null while the local player is alone in the room.
		get { return PhotonNetwork.playerList.FirstOrDefault(p => !p.isLocal); }
	}

	// The player opens the lobby and creates a room of a mode on the track page; the second player joins it.
	void HostRoomJoinedByPeer(string mode = "Mode1v1")
	{
		ToGarage();
		Run("click MultiplayerButton");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("photon_multiplayer_hosts") != null, 1500));
		Run("press CreateTab");
		Run("click " + mode);
		Run("click Track_SoccerDrift");
		Run("click Track_SoccerDrift");
		Assert.True(EngineLoop.RunUntil(() => PhotonNetwork.inRoom, 500));
		Run("peer join");
		// Player_2 is the joiner's row, so its appearance shows that the join reached the room UI.
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Player_2") != null, 200));
	}

	[Fact]
	public void LobbyListsWebRoomsAndJoinsOnlyThoseOfThisVersion()
	{
		// Turns on the web room list, which this test reads, before the boot fetches the config.
		Variables["UseWebRooms"] = "true";
		ToGarage();
		Run("peer create R1");
		Run("click MultiplayerButton");
		Assert.True(Slowly(() => GameObject.Find("Room_R1") != null, 1500));
		var row = GameObject.Find("Room_R1").GetComponent<PhotonHostIcon>();
		// The peer is alone in a two-player room it hosts.
		Assert.Equal("Other", row.hostLabel.text);
		Assert.Equal("1/2", row.playersLabel.text);

		Run("peer leave");
		// A room of version 4.0 is listed, but clicking it does not join; 100 frames give the
		// attempt time to settle.
		Run("peer version 4.0");
		Run("peer create R2");
		Assert.True(Slowly(() => GameObject.Find("Room_R2") != null, 500));
		Run("click Room_R2");
		EngineLoop.RunFrames(100);
		Assert.False(PhotonNetwork.inRoom);

		Run("peer leave");
		// Invariant culture keeps a dot as the decimal separator, so the version text is the same
		// in any locale.
		Run("peer version " + NetworkLobby.version.ToString(System.Globalization.CultureInfo.InvariantCulture));
		Run("peer create R3");
		Assert.True(Slowly(() => GameObject.Find("Room_R3") != null, 500));
		Run("click Room_R3");
		Assert.True(EngineLoop.RunUntil(() => PhotonNetwork.inRoom && PhotonNetwork.room.name == "R3", 500));
		Assert.Equal(2, PhotonNetwork.playerList.Length);
		// The peer created R3, so it stays master after the local player joins.
		Assert.True(Other.isMasterClient);
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Player_1") != null && GameObject.Find("Player_2") != null, 200));
	}

	[Fact]
	public void QuickPlayJoinsARoomOfThePlayersRankFirst()
	{
		ToGarage();
		// At rank 250: Far is at 700, and Old and Near are both at 260, but Old carries version
		// 4.0, so Near is the room to pick.
		GameData.Current.rank = 250;
		Run("peer create Far SoccerDrift 700");
		foreach (var name in new[] { "Old", "Near" })
		{
			var room = Peer.RoomProperties(name, Levels.SoccerDrift, 260, name == "Old" ? 4.0 : NetworkLobby.version);
			// PhotonTestPeer is used so that each room gets its own rank and version properties.
			Assert.True(new PhotonTestPeer(name, NetworkLobby.photonVersion, NetworkLobby.region).Create(name, 4, room, room.Keys.Cast<string>().ToArray()));
		}
		Run("click QuickPlayButton");
		Assert.True(EngineLoop.RunUntil(() => PhotonNetwork.inRoom, 1500));
		Assert.Equal("Near", PhotonNetwork.room.name);
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Player_2") != null, 100));
	}

	[Fact]
	public void MasterKeepsJoinerWithItsTokenAndRemovesOtherVersionsAndForgedTokens()
	{
		HostRoomJoinedByPeer();
		// Checked on the server side as well, not only in the client's player list.
		Assert.Contains(InProcessPhotonServer.Rooms, r => r.Name == PhotonNetwork.room.name && r.Actors.Count == 2);
		// 100 frames give the master time to check the joiner; one with a proper token is not
		// kicked.
		EngineLoop.RunFrames(100);
		Assert.False(Peer.Current.Kicked);
		Assert.Equal(2, PhotonNetwork.playerList.Length);
		Run("peer leave");

		// The same join under version 4.0 gets the peer kicked.
		Run("peer version 4.0");
		Run("peer join");
		Assert.True(EngineLoop.RunUntil(() => Peer.Current.Kicked, 200));

		var forger = new PhotonTestPeer("Forger", NetworkLobby.photonVersion, NetworkLobby.region);
		// Right version but a SessionToken the server never issued: the master removes the forger,
		// leaving the local player alone.
		forger.SetProperties(new ExitGames.Client.Photon.Hashtable { { "version", NetworkLobby.version }, { "SessionToken", "made-up" }, { "CarID", "DefaultCar" } });
		Assert.True(forger.Join(PhotonNetwork.room.name));
		Assert.True(EngineLoop.RunUntil(() => forger.Kicked && PhotonNetwork.playerList.Length == 1, 200));
	}

	[Fact]
	public void TeamAndReadyReachTheMasterAndStartLoadsTheTrackEverywhere()
	{
		HostRoomJoinedByPeer("Mode2v2");
		// Mode2v2 makes a four-player room, as the peer's received lines show.
		Assert.Contains(Peer.Current.Received, l => l.EndsWith("MaxPlayers=4"));
		Run("peer team blue");
		Run("peer ready");
		// The peer's team and ready flags reach the master, which counts the blue player in the
		// room properties.
		Assert.True(EngineLoop.RunUntil(() => Equals(Other.customProperties["FootballTeam"], FootballTeam.Blue) && Other.customProperties["readyToStart"] is true, 100));
		Assert.True(EngineLoop.RunUntil(() => PhotonNetwork.room.customProperties["BluePlayersCount"] is 1, 100));
		Assert.Contains(Peer.Current.Received, l => l.Contains("FootballTeam=Blue"));

		Run("press StartButton");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SoccerDrift", 500));
		// Only the prefix is checked because the last LoadLevel argument is a network time.
		Assert.Contains(Peer.Current.Received, l => l.StartsWith("RPC LoadLevel(SoccerDrift,1,"));
		Assert.True(EngineLoop.RunUntil(() => GameSession.Instance != null && GameSession.Instance.cars.Count == 2, 100));

		Run("peer leave");
		// When the peer leaves, its car and player entry go, leaving only the local car.
		Assert.True(EngineLoop.RunUntil(() => GameSession.Instance.cars.Count == 1 && GameSession.Instance.playerList.Count == 1, 100));
		Assert.True(GameSession.Instance.cars[0].IsMine);
	}

	[Fact]
	public void MatchFollowsThePeersCarAndEndsWithTheRewardsRecordAndTheGarage()
	{
		HostRoomJoinedByPeer();
		// A gameTime of 6 keeps the match short enough to end within the waits below.
		PlayerPrefsWrapper.SetInt("gameTime", 6);
		Run("peer team blue");
		Run("peer ready");
		Run("press StartButton");
		Assert.True(EngineLoop.RunUntil(() => GameSession.Instance != null && GameSession.Instance.cars.Count == 2, 500));
		NetworkRigidbody peerCar = GameSession.Instance.cars.Find(c => !c.IsMine);
		Assert.Equal(FootballTeam.Blue, peerCar.owner.team);
		Run("click redTeamButton");
		// Choosing red closes team selection; with the peer on blue, each team holds one player.
		Assert.True(EngineLoop.RunUntil(() => GameSession.Instance.redTeam.Count == 1 && !GameObject.Find("TeamSelection"), 100));
		Assert.Equal(1, GameSession.Instance.room.RedPlayersCount);

		// Moves the peer's car, view 2001, to 20,0,0, while the master's views 1001 and 1002 are
		// seen serialized to the peer.
		Run("peer serialize 2001 20,0,0 0,90,0 0,0,0");
		Assert.True(EngineLoop.RunUntil(() => peerCar.transform.position == new Vector3(20, 0, 0), 50));
		Assert.Contains(Peer.Current.Received, l => l.StartsWith("view 1001 of #1 serialized"));
		Assert.Contains(Peer.Current.Received, l => l.StartsWith("view 1002 of #1 serialized"));
		// The peer's ball, hit last, takes the player's ball into the blue goal.
		Run("peer serialize 2002 0 0,1,0 0,0,30 " + PhotonNetwork.TimeInMilliSeconds + " 2001 0");
		// The goal counts for red, the local player's team, and the peer receives the new score.
		Assert.True(EngineLoop.RunUntil(() => Peer.Current.Received.Contains("room properties BlueTeamScore=0, RedTeamScore=1"), 200));

		// The short game time ends the match and returns to the garage.
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MainmenuGarage", 500));
		var rewards = (MultiplayerSessionFinishedRewardsV1)ReadLog().Last(a => a is MultiplayerSessionFinishedRewardsV1);
		// The rewards list the peer as the only other player, with the local player ranked first
		// and winning.
		Assert.Equal(new[] { Peer.UserId }, rewards.playersIds);
		Assert.Equal(1, rewards.playerRank);
		Assert.Equal(1, rewards.maxTeamCount);
		Assert.True(rewards.isWinner);
		Assert.Contains(ReadLog(), a => a is FootballWinV0);
		Assert.False(PhotonNetwork.inRoom);
	}

	List<ActionV0> ReadLog()
	{
		// Waits until a finished-session record has been flushed to the log.
		return PlayLog(l => l.Any(a => a is SessionFinishedV0));
	}

	[Fact]
	public void MasterKicksAPlayerWhoIsToldAndLosesTheRow()
	{
		HostRoomJoinedByPeer();
		Run("click KickButton_2");
		// The kicked peer is told, and its row Player_2 goes away.
		Assert.True(EngineLoop.RunUntil(() => Peer.Current.Kicked && GameObject.Find("Player_2") == null, 100));
		Assert.Single(PhotonNetwork.playerList);
	}

	// The peer's room, joined from the room list.
	void JoinPeersRoom()
	{
		ToGarage();
		Run("peer create R1");
		Run("click MultiplayerButton");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Room_R1") != null, 1500));
		Run("click Room_R1");
		Assert.True(EngineLoop.RunUntil(() => PhotonNetwork.inRoom && GameObject.Find("Player_2") != null, 500));
	}

	[Fact]
	public void NewMasterCanKickAPlayerWhoseRowCameWhileTheOtherWasMaster()
	{
		JoinPeersRoom();
		var third = new PhotonTestPeer("Third", NetworkLobby.photonVersion, NetworkLobby.region);
		Assert.True(third.Join("R1"));
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Player_3") != null, 100));
		Run("peer leave");
		// When the peer, the master, leaves, the local player becomes master and gets a kick
		// button for the third player, who joined under the old master.
		Assert.True(EngineLoop.RunUntil(() => PhotonNetwork.isMasterClient && GameObject.Find("KickButton_3") != null, 100));
		Run("click KickButton_3");
		Assert.True(EngineLoop.RunUntil(() => third.Kicked, 100));
	}

	[Fact]
	public void MasterBallLateByMoreThanTheLimitShowsTheHighDelayWarning()
	{
		JoinPeersRoom();
		// Sent as the peer, the master, to load the track on every client with the current network
		// time.
		Peer.Current.Rpc(1, "LoadLevel", PhotonTargets.All, Levels.SoccerDrift, (short)1, (float)PhotonNetwork.time);
		Assert.True(EngineLoop.RunUntil(() => GameSession.Instance != null && GameSession.Instance.cars.Count == 2, 500));
		EngineLoop.RunFrames(100);
		// The ball view is stamped 1500 ms behind network time, past the delay limit, so the
		// warning shows within 10 frames.
		Peer.Current.Serialize(1002, 0f, new Vector3(0, 1, 0), Vector3.zero, 0, -1, PhotonNetwork.TimeInMilliSeconds - 1500);
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("HighDelay") != null, 10));
	}

	[Fact]
	public void ExitedMatchKeepsTheRoomsPlayersCount()
	{
		HostRoomJoinedByPeer();
		Run("peer ready");
		Run("press StartButton");
		Assert.True(EngineLoop.RunUntil(() => GameSession.Instance != null && GameSession.Instance.cars.Count == 2, 500));
		Run("click redTeamButton");
		Run("peer leave");
		// The room's count drops to one after the peer leaves mid-match.
		Assert.True(EngineLoop.RunUntil(() => GameSession.Instance.room.PlayersCount == 1, 100));
		Run("click Pause Button");
		Run("click Exit");
		// LastMatch keeps the count as it was when the player exited.
		Assert.Equal(1, GameSession.LastMatch.room.PlayersCount);
	}
}
