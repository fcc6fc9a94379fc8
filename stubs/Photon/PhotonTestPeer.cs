// Stand-in for another player's device: a second Photon client on the in-process server, driven by a
// script (the host's "peer" commands, tests). It creates and joins rooms, sets properties, sends RPCs,
// serialized views and instantiations, and logs what it receives as "peer NAME: ...".
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public class PhotonTestPeer : IPhotonConnection
{
	public readonly string Name;
	public readonly string GameVersion;
	public readonly string Region;
	public InProcessPhotonServer.ServerRoom Room;
	public int ActorId;
	public readonly Hashtable Properties = new Hashtable();
	// What it was told, one line each, as logged.
	public readonly List<string> Received = new List<string>();
	public bool Kicked;
	int lastViewSubId;
	// The last state received of each view: a view's state is logged when it changes.
	readonly Dictionary<int, string> viewStates = new Dictionary<int, string>();

	public PhotonTestPeer(string name, string gameVersion, string region)
	{
		Name = name;
		GameVersion = gameVersion;
		Region = region;
		InProcessPhotonServer.Connect(this);
	}

	string LobbyKey
	{
		get { return InProcessPhotonServer.LobbyKey(GameVersion, Region); }
	}

	PhotonPlayer Me
	{
		get
		{
			var me = new PhotonPlayer(false, ActorId, Name);
			NetworkingPeer.MergeProperties(me.customProperties, Properties);
			return me;
		}
	}

	public bool Create(string roomName, int maxPlayers, Hashtable roomProperties, string[] lobbyProperties)
	{
		var options = new RoomOptions { maxPlayers = (byte)maxPlayers, CustomRoomProperties = roomProperties, CustomRoomPropertiesForLobby = lobbyProperties };
		short error;
		string message;
		Room = InProcessPhotonServer.CreateRoom(roomName, options, LobbyKey, this, Me, out ActorId, out error, out message);
		Log(Room != null ? "created " + roomName : "create failed " + message);
		return Room != null;
	}

	public bool Join(string roomName)
	{
		short error;
		string message;
		Room = InProcessPhotonServer.JoinRoom(roomName, LobbyKey, this, Me, out ActorId, out error, out message);
		if (Room == null)
		{
			Log("join failed " + message);
			return false;
		}
		Log("joined " + roomName + " as #" + ActorId + ", players=" + Room.Actors.Count + " master=#" + Room.MasterClientId + " MaxPlayers=" + Show(Room.Properties["MaxPlayers"]));
		foreach (InProcessPhotonServer.RoomEvent ev in Room.Buffered.ToArray()) Event(Room, ev);
		return true;
	}

	public void Leave()
	{
		if (Room == null) return;
		InProcessPhotonServer.ServerRoom room = Room;
		Room = null;
		InProcessPhotonServer.RemoveActor(room, ActorId);
		Log("left " + room.Name);
	}

	public void SetProperties(Hashtable props)
	{
		NetworkingPeer.MergeProperties(Properties, props);
		if (Room != null) InProcessPhotonServer.SetActorProperties(Room, ActorId, ActorId, props, null);
	}

	public void SetRoomProperties(Hashtable props)
	{
		if (Room != null) InProcessPhotonServer.SetRoomProperties(Room, ActorId, props, null);
	}

	// Arguments that are PhotonPlayer (PhotonTestPeer.Player(id) for any actor) go as actor numbers.
	public void Rpc(int viewId, string method, PhotonTargets target, params object[] args)
	{
		if (Room == null) return;
		InProcessPhotonServer.RaiseEvent(Room, ActorId, target, new InProcessPhotonServer.RoomEvent { ViewId = viewId, Method = method, Args = NetworkingPeer.Encode(args) });
	}

	public void Serialize(int viewId, params object[] values)
	{
		if (Room == null) return;
		InProcessPhotonServer.RaiseEvent(Room, ActorId, PhotonTargets.Others, new InProcessPhotonServer.RoomEvent { ViewId = viewId, Values = values });
	}

	// Instantiates a prefab for the others; returns the view id it owns.
	public int Instantiate(string prefab, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		if (Room == null) return 0;
		int viewId = ActorId * PhotonNetwork.MAX_VIEW_IDS + (++lastViewSubId);
		InProcessPhotonServer.RaiseEvent(Room, ActorId, PhotonTargets.OthersBuffered, new InProcessPhotonServer.RoomEvent
		{
			Prefab = prefab, Position = position, Rotation = rotation, Group = group, Values = data, ViewIds = new[] { viewId }
		});
		return viewId;
	}

	// This peer's own player, as an RPC argument.
	public PhotonPlayer Player()
	{
		return Me;
	}

	void Log(string line)
	{
		Received.Add(line);
		Debug.Log("peer " + Name + ": " + line);
	}

	static string Show(object value)
	{
		var reference = value as InProcessPhotonServer.PlayerRef;
		if (reference != null) return "#" + reference.ID;
		var list = value as object[];
		if (list != null) return "[" + string.Join(",", list.Select(Show)) + "]";
		return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	static string Show(Hashtable props)
	{
		return string.Join(", ", props.Select(p => p.Key + "=" + Show(p.Value)));
	}

	// --- what the server sends ---

	public void PlayerJoined(InProcessPhotonServer.ServerRoom room, InProcessPhotonServer.Actor actor)
	{
		Log("#" + actor.ID + " " + actor.Name + " joined");
	}

	public void PlayerLeft(InProcessPhotonServer.ServerRoom room, int actorId, int newMasterId)
	{
		Log("#" + actorId + " left, master=#" + newMasterId);
	}

	public void PlayerPropertiesChanged(InProcessPhotonServer.ServerRoom room, int actorId, Hashtable props)
	{
		if (actorId == ActorId) NetworkingPeer.MergeProperties(Properties, props);
		Log("#" + actorId + " properties " + Show(props));
	}

	public void RoomPropertiesChanged(InProcessPhotonServer.ServerRoom room, Hashtable props)
	{
		Log("room properties " + Show(props));
	}

	public void PlayerNameChanged(InProcessPhotonServer.ServerRoom room, int actorId, string name)
	{
		Log("#" + actorId + " is named " + name);
	}

	public void Removed(InProcessPhotonServer.ServerRoom room)
	{
		if (Room == room) Room = null;
		Kicked = true;
		Log("removed from " + room.Name);
	}

	public void Event(InProcessPhotonServer.ServerRoom room, InProcessPhotonServer.RoomEvent ev)
	{
		if (ev.Prefab != null) Log("#" + ev.SenderId + " instantiated " + ev.Prefab + " view " + ev.ViewIds[0]);
		else if (ev.Method != null) Log("RPC " + ev.Method + "(" + string.Join(",", ev.Args.Select(Show)) + ") from #" + ev.SenderId + " view " + ev.ViewId);
		else
		{
			string state = Show(ev.Values);
			string last;
			if (viewStates.TryGetValue(ev.ViewId, out last) && last == state) return;
			viewStates[ev.ViewId] = state;
			Log("view " + ev.ViewId + " of #" + ev.SenderId + " serialized " + state);
		}
	}

	public void LobbyChanged(string lobbyKey)
	{
	}
}
