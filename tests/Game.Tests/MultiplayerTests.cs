using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// J16/J17: the multiplayer lobby and a room, with a scripted second player (host/Peer.cs).
public class MultiplayerTests : GameTest
{
	Dictionary<string, object> Variables { get { return (Dictionary<string, object>)Server.Data["Variables"]; } }

	void ToGarage()
	{
		Boot();
		Assert.True(EngineLoop.RunUntil(SignedIn, 3000));
	}

	static void Run(string line)
	{
		Assert.True(Commands.Run(line), line);
	}

	static PhotonPlayer Other
	{
		get { return PhotonNetwork.playerList.FirstOrDefault(p => !p.isLocal); }
	}

	// The player opens the lobby and creates a room on the track page; the second player joins it.
	void HostRoomJoinedByPeer()
	{
		ToGarage();
		Run("click MultiplayerButton");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("photon_multiplayer_hosts") != null, 1500));
		Run("press CreateTab");
		Run("click Track_SoccerArena");
		Run("click Track_SoccerArena");
		Assert.True(EngineLoop.RunUntil(() => PhotonNetwork.inRoom, 500));
		Run("peer join");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Player_2") != null, 200));
	}

	[Fact]
	public void LobbyListsWebRoomsAndJoinsOnlyThoseOfThisVersion()
	{
		Variables["UseWebRooms"] = "true";
		ToGarage();
		Run("peer create R1");
		Run("click MultiplayerButton");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Room_R1") != null, 1500));
		var row = GameObject.Find("Room_R1").GetComponent<PhotonHostIcon>();
		Assert.Equal("Other", row.hostLabel.text);
		Assert.Equal("1/2", row.playersLabel.text);

		Run("peer leave");
		Run("peer version 4.0");
		Run("peer create R2");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Room_R2") != null, 500));
		Run("click Room_R2");
		EngineLoop.RunFrames(100);
		Assert.False(PhotonNetwork.inRoom);

		Run("peer leave");
		Run("peer version " + NetworkLobby.version.ToString(System.Globalization.CultureInfo.InvariantCulture));
		Run("peer create R3");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Room_R3") != null, 500));
		Run("click Room_R3");
		Assert.True(EngineLoop.RunUntil(() => PhotonNetwork.inRoom && PhotonNetwork.room.name == "R3", 500));
		Assert.Equal(2, PhotonNetwork.playerList.Length);
		Assert.True(Other.isMasterClient);
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Player_1") != null && GameObject.Find("Player_2") != null, 200));
	}

	[Fact]
	public void MasterKeepsJoinerWithItsTokenAndRemovesOtherVersionsAndForgedTokens()
	{
		HostRoomJoinedByPeer();
		Assert.Contains(InProcessPhotonServer.Rooms, r => r.Name == PhotonNetwork.room.name && r.Actors.Count == 2);
		EngineLoop.RunFrames(100);
		Assert.False(Peer.Current.Kicked);
		Assert.Equal(2, PhotonNetwork.playerList.Length);
		Run("peer leave");

		Run("peer version 4.0");
		Run("peer join");
		Assert.True(EngineLoop.RunUntil(() => Peer.Current.Kicked, 200));

		var forger = new PhotonTestPeer("Forger", NetworkLobby.photonVersion, NetworkLobby.region);
		forger.SetProperties(new ExitGames.Client.Photon.Hashtable { { "version", NetworkLobby.version }, { "SessionToken", "made-up" }, { "CarID", "DefaultCar" } });
		Assert.True(forger.Join(PhotonNetwork.room.name));
		Assert.True(EngineLoop.RunUntil(() => forger.Kicked && PhotonNetwork.playerList.Length == 1, 200));
	}

	[Fact]
	public void TeamAndReadyReachTheMasterAndStartLoadsTheTrackEverywhere()
	{
		HostRoomJoinedByPeer();
		Run("peer team blue");
		Run("peer ready");
		Assert.True(EngineLoop.RunUntil(() => Equals(Other.customProperties["FootballTeam"], FootballTeam.Blue) && Other.customProperties["readyToStart"] is true, 100));
		Assert.True(EngineLoop.RunUntil(() => PhotonNetwork.room.customProperties["BluePlayersCount"] is 1, 100));
		Assert.Contains(Peer.Current.Received, l => l.Contains("FootballTeam=Blue"));

		Run("press StartButton");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SoccerArena", 500));
		Assert.Contains(Peer.Current.Received, l => l.StartsWith("RPC LoadLevel(SoccerArena,1,"));
	}

	[Fact]
	public void MasterKicksAPlayerWhoIsToldAndLosesTheRow()
	{
		HostRoomJoinedByPeer();
		Run("click KickButton_2");
		Assert.True(EngineLoop.RunUntil(() => Peer.Current.Kicked && GameObject.Find("Player_2") == null, 100));
		Assert.Single(PhotonNetwork.playerList);
	}
}
