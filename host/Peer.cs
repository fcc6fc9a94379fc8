// The second player: a scripted Photon client standing for another player's device (PhotonTestPeer),
// driven by "peer ..." lines. It signs its car with a session token from get_token.jsp, as a player
// does, and sets the player properties the game's lobby sets (version, token, car, ID, bundle, rank).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using ExitGames.Client.Photon;
using UnityEngine;

public static class Peer
{
	public const string Name = "Other", UserId = "g0000000002", Car = "DefaultCar";
	public static PhotonTestPeer Current;
	// The multiplayer version the peer's game has; "peer version V" sets another (an older client).
	static double? version;

	static PhotonTestPeer Client()
	{
		if (Current == null || !InProcessPhotonServer.Connections.Contains(Current))
		{
			Current = new PhotonTestPeer(Name, NetworkLobby.photonVersion, NetworkLobby.region);
			version = null;
		}
		return Current;
	}

	static double Version
	{
		get { return version ?? NetworkLobby.version; }
	}

	[Commands.Peer("version")]
	static void SetVersion(string arg)
	{
		Client();
		version = double.Parse(arg, CultureInfo.InvariantCulture);
		Debug.Log("peer " + Name + ": version " + version);
	}

	// The player's properties, with a fresh session token for the car.
	static Hashtable PlayerProperties()
	{
		string token = string.Empty;
		using (var http = new HttpClient())
		{
			var form = new FormUrlEncodedContent(new Dictionary<string, string> {
				{ "userID", UserId }, { "token", "peer-token" }, { "bundle", GameConfig.bundleIdentifier }, { "track", string.Empty }, { "car", Car } });
			string reply = http.PostAsync(ConfigFile.InAppVerificationServer + "get_token.jsp", form).Result.Content.ReadAsStringAsync().Result;
			token = LitJson.JsonMapper.ToObject<TokenReply>(reply).Tokens;
		}
		var props = new Hashtable();
		props["version"] = Version;
		props["SessionToken"] = token;
		props["CarID"] = Car;
		props["ID"] = UserId;
		props["bundle"] = GameConfig.bundleIdentifier;
		props["rank"] = 150;
		return props;
	}

	// "peer create R [TRACK [RANK]]": a room as the game's create page makes it (1 vs 1).
	[Commands.Peer("create")]
	static void Create(string arg)
	{
		string[] a = arg.Split(' ');
		PhotonTestPeer peer = Client();
		int rank = a.Length > 2 ? int.Parse(a[2]) : 150;
		Hashtable props = PlayerProperties();
		props["rank"] = rank;
		peer.SetProperties(props);
		Hashtable room = RoomProperties(Name, a.Length > 1 ? a[1] : Levels.SoccerDrift, rank, Version);
		var lobby = new List<string>();
		foreach (object key in room.Keys) lobby.Add((string)key);
		peer.Create(a[0], 4, room, lobby.ToArray());
	}

	// The properties of a room for 2 players, as TakeTheToken sets them.
	public static Hashtable RoomProperties(string playerName, string track, int rank, double version)
	{
		var room = new Hashtable();
		room["gameTrack"] = track;
		room["gameMode"] = "multiplayer";
		room["playerName"] = playerName;
		room["version"] = version;
		room["photonVersion"] = NetworkLobby.photonVersion;
		room["platform"] = NetworkLobby.DevicePlatform;
		room["bundle"] = GameConfig.bundleIdentifier;
		room["Country"] = ConfigFile.defaultFlag;
		room["gameIsPlaying"] = false;
		room["sessionIsBlocked"] = false;
		room["Full"] = false;
		room["PlayersCount"] = 1;
		room["MaxPlayers"] = 2;
		room["RedPlayersCount"] = 0;
		room["BluePlayersCount"] = 0;
		room["rank1"] = (int)(rank / NetworkLobby.Range1);
		room["rank2"] = (int)(rank / NetworkLobby.Range2);
		room["rank3"] = (int)(rank / NetworkLobby.Range3);
		room["room_password"] = string.Empty;
		return room;
	}

	// "peer join [R]": joins room R, or the room the player is in.
	[Commands.Peer("join")]
	static void Join(string arg)
	{
		PhotonTestPeer peer = Client();
		peer.SetProperties(PlayerProperties());
		peer.Join(arg == string.Empty && PhotonNetwork.room != null ? PhotonNetwork.room.name : arg);
	}

	[Commands.Peer("leave")]
	static void Leave(string arg)
	{
		Client().Leave();
	}

	// Ready to start, as the Ready button tells everyone.
	[Commands.Peer("ready")]
	static void Ready(string arg)
	{
		PhotonTestPeer peer = Client();
		peer.Rpc(1, "playerIsReadyToStart", PhotonTargets.All, peer.Player(), Name);
	}

	// "peer team red|blue": the team asked of the master, as NetworkLobby.SetMyTeam does.
	[Commands.Peer("team")]
	static void Team(string arg)
	{
		PhotonTestPeer peer = Client();
		peer.Rpc(1, "setPlayerTeamForOthersRPC", PhotonTargets.Others, peer.Player(), arg == "blue" ? FootballTeam.Blue : FootballTeam.Red);
	}

	// "peer serialize VIEWID V..." sends a view's state: a value "x,y,z" is a Vector3, others numbers.
	[Commands.Peer("serialize")]
	static void Serialize(string arg)
	{
		string[] a = arg.Split(' ');
		var values = new List<object>();
		for (int i = 1; i < a.Length; i++)
		{
			string[] v = a[i].Split(',');
			if (v.Length == 3) values.Add(new Vector3(F(v[0]), F(v[1]), F(v[2])));
			else values.Add(F(a[i]));
		}
		Client().Serialize(int.Parse(a[0]), values.ToArray());
	}

	static float F(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}
}
