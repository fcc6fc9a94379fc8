// Stand-in for the Photon server (name server, region masters, game servers), which is not rebuilt:
// rooms and lobbies live in this process. Each player is a connection: PhotonNetwork's client, and
// the scripted second players of a run or test (PhotonTestPeer), which stand for other devices.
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
		public IPhotonConnection Connection;
	}

	// What the room sends on: an RPC, a serialized view, or a networked instantiation.
	public class RoomEvent
	{
		public int SenderId;
		public int ViewId;
		public string Method;
		public object[] Args;
		public object[] Values;
		public string Prefab;
		public Vector3 Position;
		public Quaternion Rotation;
		public int Group;
		public int[] ViewIds;
	}

	// A player's reference in event arguments (Photon sends players by actor number).
	public class PlayerRef
	{
		public int ID;
		public PlayerRef(int id) { ID = id; }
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
		public readonly List<RoomEvent> Buffered = new List<RoomEvent>();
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
	// Everyone connected, for lobby updates.
	public static readonly List<IPhotonConnection> Connections = new List<IPhotonConnection>();

	// A fresh server: no rooms, no connections (between tests).
	public static void Reset()
	{
		Rooms.Clear();
		Connections.Clear();
	}

	public static string DefaultRegion
	{
		get { return Regions.Count > 0 ? Regions[0] : null; }
	}

	// The server clock in milliseconds, as Photon's server timestamp.
	public static int ServerTimestamp
	{
		get { return (int)(Time.realtimeSinceStartup * 1000f); }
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
		foreach (IPhotonConnection c in Connections.ToArray()) c.LobbyChanged(room.LobbyKey);
	}

	public static void Connect(IPhotonConnection connection)
	{
		if (!Connections.Contains(connection)) Connections.Add(connection);
	}

	// The other players of the room (all but one actor).
	static List<Actor> Others(ServerRoom room, int actorId)
	{
		return room.Actors.FindAll(a => a.ID != actorId);
	}

	// --- operations of a client ---

	internal static ServerRoom CreateRoom(string name, RoomOptions options, string lobbyKey, IPhotonConnection connection, PhotonPlayer creator, out int actorId, out short errorCode, out string message)
	{
		actorId = 0;
		if (Rooms.Exists(r => r.Name == name && r.LobbyKey == lobbyKey))
		{
			errorCode = ErrorGameIdAlreadyExists;
			message = "A game with the specified id already exist.";
			return null;
		}
		var room = NewRoom(name, options, lobbyKey);
		actorId = AddActor(room, creator.name, creator.customProperties, connection).ID;
		errorCode = 0;
		message = null;
		return room;
	}

	internal static ServerRoom JoinRoom(string name, string lobbyKey, IPhotonConnection connection, PhotonPlayer joiner, out int actorId, out short errorCode, out string message)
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
		actorId = AddActor(room, joiner.name, joiner.customProperties, connection).ID;
		return room;
	}

	internal static ServerRoom JoinRandomRoom(string lobbyKey, IPhotonConnection connection, PhotonPlayer joiner, out int actorId)
	{
		actorId = 0;
		ServerRoom room = Rooms.Find(r => r.LobbyKey == lobbyKey && r.IsOpen && r.IsVisible && r.Actors.Count > 0
			&& (r.MaxPlayers == 0 || r.Actors.Count < r.MaxPlayers));
		if (room == null) return null;
		actorId = AddActor(room, joiner.name, joiner.customProperties, connection).ID;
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

	static Actor AddActor(ServerRoom room, string name, Hashtable properties, IPhotonConnection connection)
	{
		var actor = new Actor { ID = ++room.lastActorNr, Name = name, Connection = connection };
		if (properties != null) NetworkingPeer.MergeProperties(actor.Properties, NetworkingPeer.StripToStringKeys(properties));
		room.Actors.Add(actor);
		if (room.MasterClientId == 0) room.MasterClientId = actor.ID;
		foreach (Actor other in Others(room, actor.ID)) other.Connection.PlayerJoined(room, actor);
		LobbyChanged(room);
		return actor;
	}

	// Removes a player; the lowest remaining actor number becomes master if the master left, and an
	// empty room closes. A player removed by another (kicked) is told so. What the player buffered goes.
	internal static void RemoveActor(ServerRoom room, int actorId, bool kicked = false)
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
		room.Buffered.RemoveAll(e => e.SenderId == actorId);
		if (room.Actors.Count == 0) Rooms.Remove(room);
		foreach (Actor other in room.Actors.ToArray()) other.Connection.PlayerLeft(room, actorId, room.MasterClientId);
		if (kicked) actor.Connection.Removed(room);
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
		foreach (Actor a in room.Actors.ToArray())
			if (a.ID != senderId || expected != null) a.Connection.PlayerPropertiesChanged(room, actorId, props);
		return true;
	}

	internal static bool SetRoomProperties(ServerRoom room, int senderId, Hashtable props, Hashtable expected)
	{
		if (!Matches(room.Properties, expected)) return false;
		NetworkingPeer.MergeProperties(room.Properties, props);
		foreach (Actor a in room.Actors.ToArray())
			if (a.ID != senderId || expected != null) a.Connection.RoomPropertiesChanged(room, props);
		LobbyChanged(room);
		return true;
	}

	internal static void SetActorName(ServerRoom room, int actorId, string name)
	{
		Actor actor = room.FindActor(actorId);
		if (actor == null) return;
		actor.Name = name;
		foreach (Actor other in Others(room, actorId)) other.Connection.PlayerNameChanged(room, actorId, name);
	}

	// Sends an event to the targets: All and Others reach every other player (the sender runs its
	// own RPC at once), MasterClient the master; buffered events are kept for players who join later.
	internal static void RaiseEvent(ServerRoom room, int senderId, PhotonTargets target, RoomEvent ev)
	{
		ev.SenderId = senderId;
		if (target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered) room.Buffered.Add(ev);
		foreach (Actor a in room.Actors.ToArray())
		{
			if (a.ID == senderId) continue;
			if (target == PhotonTargets.MasterClient && a.ID != room.MasterClientId) continue;
			a.Connection.Event(room, ev);
		}
	}
}
