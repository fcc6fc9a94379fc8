// Stand-in for the Photon server (name server, region masters, game servers), which is not rebuilt:
// rooms and lobbies live in this process. PUN is one client per process, so the one client is
// PhotonNetwork's.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public static class InProcessPhotonServer
{
	public class Actor
	{
		public int ID;
		public string Name;
		public Hashtable Properties = new Hashtable();
		public bool IsLocalClient;
	}

	public class ServerRoom
	{
		public string Name;
		public string LobbyKey;
		public Hashtable Properties = new Hashtable();
		public string[] LobbyProperties = new string[0];
		public int MaxPlayers;
		public bool IsOpen = true;
		public bool IsVisible = true;
		public readonly List<Actor> Actors = new List<Actor>();
		public int MasterClientId;
		internal int lastActorNr;

		public Actor FindActor(int id)
		{
			return Actors.Find(a => a.ID == id);
		}
	}

	public const short ErrorGameIdAlreadyExists = 32766;
	public const short ErrorGameFull = 32765;
	public const short ErrorGameClosed = 32764;
	public const short ErrorNoRandomMatchFound = 32760;
	public const short ErrorGameDoesNotExist = 32758;

	public static readonly List<string> Regions = new List<string> { "eu", "us", "asia" };
	public static readonly List<ServerRoom> Rooms = new List<ServerRoom>();

	public static string DefaultRegion
	{
		get { return Regions.Count > 0 ? Regions[0] : null; }
	}

	// The server clock in milliseconds, as Photon's server timestamp.
	public static int ServerTimestamp
	{
		get { return (int)(Time.realtimeSinceStartup * 1000f); }
	}

	static NetworkingPeer Client
	{
		get { return PhotonNetwork.networkingPeer; }
	}

	internal static string LobbyKey(string gameVersion, string region)
	{
		return gameVersion + "|" + region;
	}

	internal static List<Region> GetRegions()
	{
		return Regions.ConvertAll(code => new Region(code));
	}

	internal static RoomInfo[] ListRooms(string lobbyKey)
	{
		var list = new List<RoomInfo>();
		foreach (ServerRoom room in Rooms)
		{
			if (room.LobbyKey != lobbyKey || !room.IsVisible || room.Actors.Count == 0) continue;
			var lobbyProps = new Hashtable();
			foreach (string key in room.LobbyProperties)
			{
				if (room.Properties.ContainsKey(key)) lobbyProps[key] = room.Properties[key];
			}
			list.Add(new RoomInfo(room.Name, lobbyProps, room.MaxPlayers, room.IsOpen, room.IsVisible, room.Actors.Count));
		}
		return list.ToArray();
	}

	static void LobbyChanged(ServerRoom room)
	{
		Client.LobbyChanged(room.LobbyKey);
	}

	static bool ClientIsIn(ServerRoom room)
	{
		return Client.IsInServerRoom(room);
	}

	// --- operations of the local client ---

	internal static ServerRoom CreateRoom(string name, RoomOptions options, string lobbyKey, PhotonPlayer creator, out int actorId, out short errorCode, out string message)
	{
		actorId = 0;
		if (Rooms.Exists(r => r.Name == name && r.LobbyKey == lobbyKey))
		{
			errorCode = ErrorGameIdAlreadyExists;
			message = "A game with the specified id already exist.";
			return null;
		}
		var room = NewRoom(name, options, lobbyKey);
		actorId = AddActor(room, creator.name, creator.customProperties, true).ID;
		errorCode = 0;
		message = null;
		return room;
	}

	internal static ServerRoom JoinRoom(string name, string lobbyKey, PhotonPlayer joiner, out int actorId, out short errorCode, out string message)
	{
		actorId = 0;
		ServerRoom room = Rooms.Find(r => r.Name == name && r.LobbyKey == lobbyKey && r.Actors.Count > 0);
		errorCode = 0;
		message = null;
		if (room == null)
		{
			errorCode = ErrorGameDoesNotExist;
			message = "Game does not exist";
		}
		else if (!room.IsOpen)
		{
			errorCode = ErrorGameClosed;
			message = "Game closed";
		}
		else if (room.MaxPlayers > 0 && room.Actors.Count >= room.MaxPlayers)
		{
			errorCode = ErrorGameFull;
			message = "Game full";
		}
		if (errorCode != 0) return null;
		actorId = AddActor(room, joiner.name, joiner.customProperties, true).ID;
		return room;
	}

	internal static ServerRoom JoinRandomRoom(string lobbyKey, PhotonPlayer joiner, out int actorId)
	{
		actorId = 0;
		ServerRoom room = Rooms.Find(r => r.LobbyKey == lobbyKey && r.IsOpen && r.IsVisible && r.Actors.Count > 0
			&& (r.MaxPlayers == 0 || r.Actors.Count < r.MaxPlayers));
		if (room == null) return null;
		actorId = AddActor(room, joiner.name, joiner.customProperties, true).ID;
		return room;
	}

	static ServerRoom NewRoom(string name, RoomOptions options, string lobbyKey)
	{
		var room = new ServerRoom
		{
			Name = name,
			LobbyKey = lobbyKey,
			MaxPlayers = options.maxPlayers,
			IsOpen = options.IsOpen,
			IsVisible = options.IsVisible,
			LobbyProperties = options.CustomRoomPropertiesForLobby ?? new string[0]
		};
		if (options.CustomRoomProperties != null) NetworkingPeer.MergeProperties(room.Properties, NetworkingPeer.StripToStringKeys(options.CustomRoomProperties));
		Rooms.Add(room);
		return room;
	}

	static Actor AddActor(ServerRoom room, string name, Hashtable properties, bool isLocalClient)
	{
		var actor = new Actor { ID = ++room.lastActorNr, Name = name, IsLocalClient = isLocalClient };
		if (properties != null) NetworkingPeer.MergeProperties(actor.Properties, NetworkingPeer.StripToStringKeys(properties));
		room.Actors.Add(actor);
		if (room.MasterClientId == 0) room.MasterClientId = actor.ID;
		if (!isLocalClient && ClientIsIn(room)) Client.ServerPlayerJoined(room, actor);
		LobbyChanged(room);
		return actor;
	}

	// Removes a player; the lowest remaining actor number becomes master if the master left, and an
	// empty room closes.
	internal static void RemoveActor(ServerRoom room, int actorId)
	{
		Actor actor = room.FindActor(actorId);
		if (actor == null) return;
		room.Actors.Remove(actor);
		if (room.MasterClientId == actorId)
		{
			room.MasterClientId = 0;
			foreach (Actor a in room.Actors)
			{
				if (room.MasterClientId == 0 || a.ID < room.MasterClientId) room.MasterClientId = a.ID;
			}
		}
		if (room.Actors.Count == 0) Rooms.Remove(room);
		if (!actor.IsLocalClient && ClientIsIn(room)) Client.ServerPlayerLeft(room, actorId, room.MasterClientId);
		LobbyChanged(room);
	}

	static bool Matches(Hashtable current, Hashtable expected)
	{
		if (expected == null) return true;
		foreach (var pair in expected)
		{
			if (!Equals(current[pair.Key], pair.Value)) return false;
		}
		return true;
	}

	// Without expected values the sender has applied the change already; with them it comes back to the sender too.
	internal static bool SetActorProperties(ServerRoom room, int senderId, int actorId, Hashtable props, Hashtable expected)
	{
		Actor actor = room.FindActor(actorId);
		if (actor == null || !Matches(actor.Properties, expected)) return false;
		NetworkingPeer.MergeProperties(actor.Properties, props);
		Actor sender = room.FindActor(senderId);
		bool fromClient = sender != null && sender.IsLocalClient;
		if (ClientIsIn(room) && (!fromClient || expected != null)) Client.ServerPlayerPropertiesChanged(room, actorId, props);
		return true;
	}

	internal static bool SetRoomProperties(ServerRoom room, int senderId, Hashtable props, Hashtable expected)
	{
		if (!Matches(room.Properties, expected)) return false;
		NetworkingPeer.MergeProperties(room.Properties, props);
		Actor sender = room.FindActor(senderId);
		bool fromClient = sender != null && sender.IsLocalClient;
		if (ClientIsIn(room) && (!fromClient || expected != null)) Client.ServerRoomPropertiesChanged(room, props);
		LobbyChanged(room);
		return true;
	}

	internal static void SetActorName(ServerRoom room, int actorId, string name)
	{
		Actor actor = room.FindActor(actorId);
		if (actor == null) return;
		actor.Name = name;
		if (!actor.IsLocalClient && ClientIsIn(room)) Client.ServerPlayerNameChanged(room, actorId, name);
	}
}
