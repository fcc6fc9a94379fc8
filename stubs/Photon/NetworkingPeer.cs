// Stand-in for Photon PUN's NetworkingPeer: the client's connection to the in-process Photon server.
// Each answer of the server is handled on a later frame (PhotonHandler calls Service), and the PUN
// callbacks go by name to every MonoBehaviour, as PUN sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using UnityEngine;

public class NetworkingPeer : IPhotonConnection
{
	struct Pending
	{
		public int Generation;
		public float SentAt;
		public Action Run;
	}

	public ClientState State { get; internal set; }
	public List<Region> AvailableRegions;
	public string CloudRegion;
	internal string AppId = string.Empty;
	internal string AppVersion = string.Empty;
	internal ConnectionProtocol UsedProtocol = ConnectionProtocol.Udp;
	internal int RoundTripTime;

	internal readonly PhotonPlayer LocalPlayer = new PhotonPlayer(true, -1, string.Empty);
	readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal PhotonPlayer[] PlayerListCopy = new PhotonPlayer[0];
	internal int MasterClientId;
	internal Room CurrentRoom;
	InProcessPhotonServer.ServerRoom serverRoom;
	bool inLobby;
	string lobbyKey;
	internal RoomInfo[] RoomList = new RoomInfo[0];
	bool roomListUpdatePending;

	readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
	readonly List<GameObject> instantiated = new List<GameObject>();
	readonly HashSet<int> blockSendingGroups = new HashSet<int>();
	int lastUsedViewSubId;

	List<Pending> pending = new List<Pending>();
	int generation;

	static readonly Dictionary<Type, MethodInfo> serializeMethods = new Dictionary<Type, MethodInfo>();

	public NetworkingPeer()
	{
		State = ClientState.PeerCreated;
		players.Add(LocalPlayer);
		RebuildPlayerList();
		InProcessPhotonServer.Connect(this);
	}

	// --- frame pump ---

	internal void Schedule(Action action)
	{
		PhotonHandler.Ensure();
		pending.Add(new Pending { Generation = generation, SentAt = Time.realtimeSinceStartup, Run = action });
	}

	// Handles what arrived since the last frame; while the message queue is paused it waits.
	internal void Service()
	{
		if (pending.Count == 0) return;
		List<Pending> now = pending;
		pending = new List<Pending>();
		for (int i = 0; i < now.Count; i++)
		{
			if (!PhotonNetwork.isMessageQueueRunning)
			{
				now.RemoveRange(0, i);
				now.AddRange(pending);
				pending = now;
				return;
			}
			Pending p = now[i];
			if (p.Generation != generation) continue;
			// RoundTripTime here is the wait from Schedule to this run on the local clock, so it
			// is at least one frame; in PUN it is the ping that the Photon peer measures to the
			// server.
			RoundTripTime = (int)((Time.realtimeSinceStartup - p.SentAt) * 1000f);
			try
			{
				p.Run();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	// --- connection ---

	internal bool IsConnectedState
	{
		get { return State != ClientState.PeerCreated && State != ClientState.Disconnecting && State != ClientState.ConnectingToNameServer; }
	}

	public void SetApp(string appId, string gameVersion)
	{
		AppId = appId;
		AppVersion = gameVersion;
	}

	// Connects to the name server only; the list of regions arrives in AvailableRegions.
	public bool ConnectToNameServer()
	{
		if (State == ClientState.ConnectedToNameServer) return true;
		CloudRegion = null;
		return StartConnect(null);
	}

	public bool ConnectToRegionMaster(string region)
	{
		if (State == ClientState.ConnectedToNameServer)
		{
			CloudRegion = region;
			AuthenticateOnRegion(region);
			return true;
		}
		if (State != ClientState.PeerCreated)
		{
			Debug.LogWarning("Connect() failed. Can only connect while disconnected. Current state: " + State);
			return false;
		}
		CloudRegion = region;
		return StartConnect(region);
	}

	internal bool ConnectUsingSettings(string gameVersion)
	{
		if (State != ClientState.PeerCreated)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + State);
			return false;
		}
		AppVersion = gameVersion;
		CloudRegion = InProcessPhotonServer.DefaultRegion;
		return StartConnect(CloudRegion);
	}

	bool StartConnect(string region)
	{
		if (State != ClientState.PeerCreated)
		{
			Debug.LogWarning("Connect() failed. Can only connect while disconnected. Current state: " + State);
			return false;
		}
		generation++;
		State = ClientState.ConnectingToNameServer;
		Schedule(() =>
		{
			State = ClientState.ConnectedToNameServer;
			SendMonoMessage(PhotonNetworkingMessage.OnConnectedToPhoton);
			if (region == null) Schedule(() => AvailableRegions = InProcessPhotonServer.GetRegions());
			else AuthenticateOnRegion(region);
		});
		return true;
	}

	void FailConnect(DisconnectCause cause)
	{
		generation++;
		State = ClientState.PeerCreated;
		SendMonoMessage(PhotonNetworkingMessage.OnFailedToConnectToPhoton, cause);
		SendMonoMessage(PhotonNetworkingMessage.OnDisconnectedFromPhoton);
	}

	void AuthenticateOnRegion(string region)
	{
		State = ClientState.Authenticating;
		Schedule(() =>
		{
			if (!InProcessPhotonServer.Regions.Contains(region))
			{
				Debug.LogError("Region '" + region + "' is not available on this server.");
				FailConnect(DisconnectCause.InvalidRegion);
				return;
			}
			State = ClientState.ConnectingToMasterserver;
			Schedule(JoinLobbyOnMaster);
		});
	}

	/// <summary>
	/// This always goes on to join the lobby and never sends OnConnectedToMaster; PUN joins the
	/// lobby only when PhotonNetwork.autoJoinLobby is set, and otherwise stays in ConnectedToMaster
	/// and sends OnConnectedToMaster.
	/// </summary>
	void JoinLobbyOnMaster()
	{
		State = ClientState.ConnectedToMaster;
		lobbyKey = InProcessPhotonServer.LobbyKey(AppVersion, CloudRegion);
		Schedule(() =>
		{
			State = ClientState.JoinedLobby;
			inLobby = true;
			roomListUpdatePending = false;
			RoomList = InProcessPhotonServer.ListRooms(lobbyKey);
			SendMonoMessage(PhotonNetworkingMessage.OnJoinedLobby);
			SendMonoMessage(PhotonNetworkingMessage.OnReceivedRoomListUpdate);
		});
	}

	void LeaveLobby()
	{
		inLobby = false;
		roomListUpdatePending = false;
		RoomList = new RoomInfo[0];
	}

	public void LobbyChanged(string key)
	{
		if (!inLobby || key != lobbyKey || roomListUpdatePending) return;
		roomListUpdatePending = true;
		Schedule(() =>
		{
			roomListUpdatePending = false;
			if (!inLobby) return;
			RoomList = InProcessPhotonServer.ListRooms(lobbyKey);
			SendMonoMessage(PhotonNetworkingMessage.OnReceivedRoomListUpdate);
		});
	}

	internal void Disconnect()
	{
		if (State == ClientState.PeerCreated)
		{
			Debug.LogWarning("Can't execute Disconnect() while not connected. Nothing changed. State: " + State);
			return;
		}
		if (State == ClientState.Disconnecting) return;
		generation++;
		LeaveServerRoom();
		State = ClientState.Disconnecting;
		Schedule(() =>
		{
			LeftRoomCleanup();
			LeaveLobby();
			State = ClientState.PeerCreated;
			SendMonoMessage(PhotonNetworkingMessage.OnDisconnectedFromPhoton);
		});
	}

	// Drops the connection at once, without waiting for the server.
	public void ForceDisconnect()
	{
		if (State == ClientState.PeerCreated) return;
		generation++;
		LeaveServerRoom();
		LeftRoomCleanup();
		LeaveLobby();
		State = ClientState.PeerCreated;
		SendMonoMessage(PhotonNetworkingMessage.OnDisconnectedFromPhoton);
	}

	// --- rooms ---

	bool ReadyForRoomOperation(string operation)
	{
		if (State == ClientState.JoinedLobby || State == ClientState.ConnectedToMaster) return true;
		Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
		return false;
	}

	ClientState StateOnMaster
	{
		get { return inLobby ? ClientState.JoinedLobby : ClientState.ConnectedToMaster; }
	}

	internal bool OpCreateGame(string roomName, RoomOptions options)
	{
		if (!ReadyForRoomOperation("CreateRoom")) return false;
		if (options == null) options = new RoomOptions();
		if (string.IsNullOrEmpty(roomName)) roomName = Guid.NewGuid().ToString();
		State = ClientState.Joining;
		Schedule(() =>
		{
			int actorId;
			short code;
			string message;
			var room = InProcessPhotonServer.CreateRoom(roomName, options, lobbyKey, this, LocalPlayer, out actorId, out code, out message);
			if (room == null)
			{
				State = StateOnMaster;
				SendMonoMessage(PhotonNetworkingMessage.OnPhotonCreateRoomFailed, code, message);
				return;
			}
			GoToGameServer(room, actorId, true);
		});
		return true;
	}

	internal bool OpJoinRoom(string roomName)
	{
		if (!ReadyForRoomOperation("JoinRoom")) return false;
		State = ClientState.Joining;
		Schedule(() =>
		{
			int actorId;
			short code;
			string message;
			var room = InProcessPhotonServer.JoinRoom(roomName, lobbyKey, this, LocalPlayer, out actorId, out code, out message);
			if (room == null)
			{
				State = StateOnMaster;
				SendMonoMessage(PhotonNetworkingMessage.OnPhotonJoinRoomFailed, code, message);
				return;
			}
			GoToGameServer(room, actorId, false);
		});
		return true;
	}

	/// <summary>
	/// This takes no filter, so any open, visible room in the lobby with a free place can be
	/// joined; PUN's OpJoinRandomRoom only matches rooms with the expected room properties and
	/// player count it is given.
	/// </summary>
	internal bool OpJoinRandomRoom()
	{
		if (!ReadyForRoomOperation("JoinRandomRoom")) return false;
		State = ClientState.Joining;
		Schedule(() =>
		{
			int actorId;
			var room = InProcessPhotonServer.JoinRandomRoom(lobbyKey, this, LocalPlayer, out actorId);
			if (room == null)
			{
				State = StateOnMaster;
				SendMonoMessage(PhotonNetworkingMessage.OnPhotonRandomJoinFailed, InProcessPhotonServer.ErrorNoRandomMatchFound, "No match found");
				return;
			}
			GoToGameServer(room, actorId, false);
		});
		return true;
	}

	void GoToGameServer(InProcessPhotonServer.ServerRoom room, int actorId, bool created)
	{
		serverRoom = room;
		LeaveLobby();
		State = ClientState.ConnectingToGameserver;
		Schedule(() =>
		{
			players.Clear();
			LocalPlayer.ChangeLocalID(actorId);
			foreach (var actor in room.Actors)
			{
				players.Add(actor.ID == actorId ? LocalPlayer : CopyOf(actor));
			}
			RebuildPlayerList();
			MasterClientId = room.MasterClientId;
			CurrentRoom = new Room(room.Name, room.Properties, room.MaxPlayers, room.IsOpen, room.IsVisible);
			State = ClientState.Joined;
			if (created) SendMonoMessage(PhotonNetworkingMessage.OnCreatedRoom);
			SendMonoMessage(PhotonNetworkingMessage.OnJoinedRoom);
			foreach (var ev in room.Buffered.ToArray()) Event(room, ev);
		});
	}

	internal bool OpLeave()
	{
		if (State != ClientState.Joined)
		{
			Debug.LogWarning("Not sending leave operation. State is not 'Joined': " + State);
			return false;
		}
		State = ClientState.Leaving;
		Schedule(() =>
		{
			LeaveServerRoom();
			LeftRoomCleanup();
			SendMonoMessage(PhotonNetworkingMessage.OnLeftRoom);
			State = ClientState.ConnectingToMasterserver;
			Schedule(JoinLobbyOnMaster);
		});
		return true;
	}

	void LeaveServerRoom()
	{
		if (serverRoom == null) return;
		var room = serverRoom;
		serverRoom = null;
		InProcessPhotonServer.RemoveActor(room, LocalPlayer.ID);
	}

	// Leaving a room destroys what this client instantiated over the network in it.
	void LeftRoomCleanup()
	{
		foreach (GameObject go in instantiated)
		{
			if (go != null) UnityEngine.Object.Destroy(go);
		}
		instantiated.Clear();
		CurrentRoom = null;
		players.Clear();
		LocalPlayer.ChangeLocalID(-1);
		players.Add(LocalPlayer);
		RebuildPlayerList();
		MasterClientId = 0;
	}

	internal void EnterOfflineRoom(string roomName, RoomOptions options)
	{
		if (options == null) options = new RoomOptions();
		CurrentRoom = new Room(roomName, options.CustomRoomProperties, options.maxPlayers, options.IsOpen, options.IsVisible);
		LocalPlayer.ChangeLocalID(1);
		RebuildPlayerList();
		MasterClientId = 1;
		SendMonoMessage(PhotonNetworkingMessage.OnCreatedRoom);
		SendMonoMessage(PhotonNetworkingMessage.OnJoinedRoom);
	}

	internal void LeaveOfflineRoom()
	{
		CurrentRoom = null;
		LocalPlayer.ChangeLocalID(-1);
		RebuildPlayerList();
		MasterClientId = 0;
		SendMonoMessage(PhotonNetworkingMessage.OnLeftRoom);
	}

	internal bool IsInServerRoom(InProcessPhotonServer.ServerRoom room)
	{
		return room != null && serverRoom == room;
	}

	// --- players ---

	internal bool IsMasterClientId(int id)
	{
		return MasterClientId != 0 && MasterClientId == id;
	}

	internal PhotonPlayer FindPlayer(int id)
	{
		return players.Find(p => p.ID == id);
	}

	void RebuildPlayerList()
	{
		PlayerListCopy = players.ToArray();
	}

	static PhotonPlayer CopyOf(InProcessPhotonServer.Actor actor)
	{
		var player = new PhotonPlayer(false, actor.ID, actor.Name);
		MergeProperties(player.customProperties, actor.Properties);
		return player;
	}

	internal void SetPlayerName(string name)
	{
		if (!string.IsNullOrEmpty(name) && name.Equals(LocalPlayer.nameField)) return;
		LocalPlayer.nameField = name;
		if (serverRoom != null) InProcessPhotonServer.SetActorName(serverRoom, LocalPlayer.ID, name);
	}

	internal void OpSetPropertiesOfActor(int actorId, Hashtable props, Hashtable expected)
	{
		if (serverRoom == null) return;
		if (!InProcessPhotonServer.SetActorProperties(serverRoom, LocalPlayer.ID, actorId, props, expected))
		{
			Debug.LogWarning("Setting properties of player " + actorId + " failed: the expected values did not match.");
		}
	}

	internal void OpSetPropertiesOfRoom(Hashtable props, Hashtable expected)
	{
		if (serverRoom == null) return;
		if (!InProcessPhotonServer.SetRoomProperties(serverRoom, LocalPlayer.ID, props, expected))
		{
			Debug.LogWarning("Setting room properties failed: the expected values did not match.");
		}
	}

	internal void CloseConnection(PhotonPlayer kickPlayer)
	{
		if (!IsMasterClientId(LocalPlayer.ID))
		{
			Debug.LogError("CloseConnection: Only the masterclient can kick another player.");
			return;
		}
		if (kickPlayer == null)
		{
			Debug.LogError("CloseConnection: No such player connected!");
			return;
		}
		if (kickPlayer.isLocal)
		{
			OpLeave();
			return;
		}
		if (serverRoom != null) InProcessPhotonServer.RemoveActor(serverRoom, kickPlayer.ID, true);
	}

	// --- what the server sends to this client (handled on the next frame) ---

	public void PlayerJoined(InProcessPhotonServer.ServerRoom room, InProcessPhotonServer.Actor actor)
	{
		Schedule(() =>
		{
			if (serverRoom != room || State != ClientState.Joined) return;
			PhotonPlayer player = CopyOf(actor);
			players.Add(player);
			RebuildPlayerList();
			SendMonoMessage(PhotonNetworkingMessage.OnPhotonPlayerConnected, player);
		});
	}

	public void PlayerLeft(InProcessPhotonServer.ServerRoom room, int actorId, int newMasterId)
	{
		Schedule(() =>
		{
			if (serverRoom != room || State != ClientState.Joined) return;
			PhotonPlayer player = FindPlayer(actorId);
			if (player == null) return;
			if (newMasterId != MasterClientId)
			{
				MasterClientId = newMasterId;
				SendMonoMessage(PhotonNetworkingMessage.OnMasterClientSwitched, FindPlayer(newMasterId));
			}
			players.Remove(player);
			RebuildPlayerList();
			DestroyObjectsOf(actorId);
			SendMonoMessage(PhotonNetworkingMessage.OnPhotonPlayerDisconnected, player);
		});
	}

	// Kicked by the master: this client leaves the room, as PUN does on CloseConnection.
	public void Removed(InProcessPhotonServer.ServerRoom room)
	{
		Schedule(() =>
		{
			if (serverRoom != room) return;
			serverRoom = null;
			LeftRoomCleanup();
			SendMonoMessage(PhotonNetworkingMessage.OnLeftRoom);
			State = ClientState.ConnectingToMasterserver;
			Schedule(JoinLobbyOnMaster);
		});
	}

	// An RPC, serialized view or instantiation from another player, handled while the message queue runs.
	public void Event(InProcessPhotonServer.ServerRoom room, InProcessPhotonServer.RoomEvent ev)
	{
		Schedule(() =>
		{
			if (serverRoom != room) return;
			PhotonPlayer sender = FindPlayer(ev.SenderId);
			if (ev.Prefab != null)
			{
				InstantiateRemote(ev, sender);
				return;
			}
			PhotonView view;
			if (!views.TryGetValue(ev.ViewId, out view) || view == null)
			{
				Debug.LogWarning("Received " + (ev.Method ?? "OnSerialization") + " for view ID " + ev.ViewId + ". The view does not exist.");
				return;
			}
			if (ev.Method != null) ExecuteRpc(view, ev.Method, Decode(ev.Args), sender);
			else CallSerialize(view, new PhotonStream(false, ev.Values), new PhotonMessageInfo(sender, InProcessPhotonServer.ServerTimestamp, view));
		});
	}

	// Players travel as actor numbers and enums as numbers; the receiver gets its own player objects.
	internal static object[] Encode(object[] args)
	{
		var result = new object[args.Length];
		for (int i = 0; i < args.Length; i++)
		{
			object a = args[i];
			if (a is PhotonPlayer) a = new InProcessPhotonServer.PlayerRef(((PhotonPlayer)a).ID);
			else if (a != null && a.GetType().IsEnum) a = Convert.ChangeType(a, Enum.GetUnderlyingType(a.GetType()));
			result[i] = a;
		}
		return result;
	}

	object[] Decode(object[] args)
	{
		var result = new object[args.Length];
		for (int i = 0; i < args.Length; i++)
		{
			var reference = args[i] as InProcessPhotonServer.PlayerRef;
			result[i] = reference != null ? FindPlayer(reference.ID) : args[i];
		}
		return result;
	}

	void InstantiateRemote(InProcessPhotonServer.RoomEvent ev, PhotonPlayer sender)
	{
		GameObject prefab = Resources.Load<GameObject>(ev.Prefab);
		// A prefab that Resources.Load cannot find gives null, and Instantiate then throws, which
		// Service catches and logs; PUN logs an error and skips the instantiation instead.
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, ev.Position, ev.Rotation);
		PhotonView[] found = go.GetComponentsInChildren<PhotonView>(true);
		// A prefab without a PhotonView gets one added here, while PUN's Instantiate rejects a
		// prefab that has no PhotonView.
		if (found.Length == 0) found = new[] { go.AddComponent<PhotonView>() };
		for (int i = 0; i < found.Length && i < ev.ViewIds.Length; i++)
		{
			found[i].group = ev.Group;
			found[i].instantiationData = ev.Values;
			found[i].viewID = ev.ViewIds[i];
		}
		instantiated.Add(go);
		go.SendMessage(PhotonNetworkingMessage.OnPhotonInstantiate.ToString(), new PhotonMessageInfo(sender, InProcessPhotonServer.ServerTimestamp, found[0]), SendMessageOptions.DontRequireReceiver);
	}

	// A player who leaves takes the objects it instantiated with it.
	void DestroyObjectsOf(int actorId)
	{
		foreach (GameObject go in instantiated.ToArray())
		{
			if (go == null) continue;
			PhotonView view = go.GetComponent<PhotonView>();
			if (view != null && view.ownerId == actorId)
			{
				instantiated.Remove(go);
				UnityEngine.Object.Destroy(go);
			}
		}
	}

	// Sends this client's instantiation to the room, buffered for players who join later.
	internal void SendInstantiate(string prefab, GameObject go, int group, object[] data, PhotonView[] list)
	{
		if (serverRoom == null) return;
		InProcessPhotonServer.RaiseEvent(serverRoom, LocalPlayer.ID, PhotonTargets.OthersBuffered, new InProcessPhotonServer.RoomEvent
		{
			Prefab = prefab, Position = go.transform.position, Rotation = go.transform.rotation, Group = group, Values = data,
			ViewIds = Array.ConvertAll(list, v => v.viewID)
		});
	}

	public void PlayerPropertiesChanged(InProcessPhotonServer.ServerRoom room, int actorId, Hashtable props)
	{
		Schedule(() =>
		{
			if (serverRoom != room) return;
			PhotonPlayer player = FindPlayer(actorId);
			if (player == null) return;
			MergeProperties(player.customProperties, props);
			SendMonoMessage(PhotonNetworkingMessage.OnPhotonPlayerPropertiesChanged, player, props);
		});
	}

	public void RoomPropertiesChanged(InProcessPhotonServer.ServerRoom room, Hashtable props)
	{
		Schedule(() =>
		{
			if (serverRoom != room || CurrentRoom == null) return;
			CurrentRoom.MergeFromServer(props);
			SendMonoMessage(PhotonNetworkingMessage.OnPhotonCustomRoomPropertiesChanged, props);
		});
	}

	public void PlayerNameChanged(InProcessPhotonServer.ServerRoom room, int actorId, string name)
	{
		Schedule(() =>
		{
			PhotonPlayer player = FindPlayer(actorId);
			if (serverRoom == room && player != null) player.nameField = name;
		});
	}

	// --- views, RPCs, instantiation, serialization ---

	internal void RegisterView(PhotonView view)
	{
		views[view.viewID] = view;
	}

	internal void UnregisterView(PhotonView view)
	{
		PhotonView known;
		if (views.TryGetValue(view.viewID, out known) && ReferenceEquals(known, view)) views.Remove(view.viewID);
	}

	internal int AllocateViewID(int ownerId)
	{
		for (int i = 0; i < PhotonNetwork.MAX_VIEW_IDS; i++)
		{
			lastUsedViewSubId = lastUsedViewSubId % (PhotonNetwork.MAX_VIEW_IDS - 1) + 1;
			int id = ownerId * PhotonNetwork.MAX_VIEW_IDS + lastUsedViewSubId;
			if (!views.ContainsKey(id)) return id;
		}
		throw new Exception("AllocateViewID() failed. User " + ownerId + " is out of subIds, as all viewIDs are used.");
	}

	internal void Instantiated(GameObject go)
	{
		instantiated.Add(go);
	}

	internal void SetSendingEnabled(int group, bool enabled)
	{
		if (enabled) blockSendingGroups.Remove(group);
		else blockSendingGroups.Add(group);
	}

	/// <summary>
	/// This only checks the group number and ignores the enabled flag, so events of every group
	/// still arrive; in PUN, turning a group's receiving off tells the server to stop sending that
	/// group's events.
	/// </summary>
	internal void SetReceivingEnabled(int group, bool enabled)
	{
		if (group <= 0)
		{
			Debug.LogError("Error: PhotonNetwork.SetReceivingEnabled was called with an illegal group number: " + group + ". The group number should be at least 1.");
		}
	}

	// All and AllBuffered run here at once; everything but a MasterClient call the master makes itself goes to the room.
	internal void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
	{
		if (blockSendingGroups.Contains(view.group)) return;
		if (view.viewID < 1) Debug.LogError("Illegal view ID:" + view.viewID + " method: " + methodName + " GO:" + view.gameObject.name);
		if (parameters == null) parameters = new object[0];
		bool toMasterItself = target == PhotonTargets.MasterClient && IsMasterClientId(LocalPlayer.ID);
		if (!toMasterItself && serverRoom != null)
			InProcessPhotonServer.RaiseEvent(serverRoom, LocalPlayer.ID, target, new InProcessPhotonServer.RoomEvent { ViewId = view.viewID, Method = methodName, Args = Encode(parameters) });
		if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered || toMasterItself) ExecuteRpc(view, methodName, parameters, LocalPlayer);
	}

	static bool IsRpcMethod(MethodInfo method)
	{
		foreach (object attribute in method.GetCustomAttributes(true))
		{
			string name = attribute.GetType().Name;
			if (name == "PunRPC" || name == "RPC" || name == "RPCAttribute") return true;
		}
		return false;
	}

	static bool ArgumentsFit(ParameterInfo[] parameters, int count, object[] args)
	{
		if (count != args.Length) return false;
		for (int i = 0; i < count; i++)
		{
			Type type = parameters[i].ParameterType;
			object arg = args[i];
			if (arg == null)
			{
				if (type.IsValueType && Nullable.GetUnderlyingType(type) == null) return false;
				continue;
			}
			Type argType = arg.GetType();
			if (type.IsAssignableFrom(argType)) continue;
			if (argType.IsEnum && Enum.GetUnderlyingType(argType) == type) continue;
			if (type.IsEnum && Enum.GetUnderlyingType(type) == argType) continue;
			return false;
		}
		return true;
	}

	// Calls the [PunRPC] methods of that name on the view's components, with a PhotonMessageInfo
	// appended when the method takes one; a method that returns IEnumerator runs as a coroutine.
	internal static void ExecuteRpc(PhotonView view, string methodName, object[] args, PhotonPlayer sender)
	{
		bool found = false;
		foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
		{
			if (mb == null) continue;
			for (Type type = mb.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name != methodName || !IsRpcMethod(method)) continue;
					ParameterInfo[] ps = method.GetParameters();
					object[] callArgs = null;
					if (ArgumentsFit(ps, ps.Length, args))
					{
						callArgs = args;
					}
					else if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo) && ArgumentsFit(ps, args.Length, args))
					{
						callArgs = new object[args.Length + 1];
						args.CopyTo(callArgs, 0);
						callArgs[args.Length] = new PhotonMessageInfo(sender, InProcessPhotonServer.ServerTimestamp, view);
					}
					else if (ps.Length == 1 && ps[0].ParameterType == typeof(object[]))
					{
						callArgs = new object[] { args };
					}
					if (callArgs == null) continue;
					found = true;
					object result;
					try
					{
						result = method.Invoke(mb, callArgs);
					}
					catch (TargetInvocationException e)
					{
						Debug.LogException(e.InnerException);
						continue;
					}
					IEnumerator routine = result as IEnumerator;
					if (routine != null) mb.StartCoroutine(routine);
				}
			}
		}
		if (!found)
		{
			var types = new List<string>();
			foreach (object arg in args) types.Add(arg == null ? "null" : arg.GetType().Name);
			Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + string.Join(", ", types.ToArray()));
		}
	}

	static MethodInfo SerializeMethodOf(Type type)
	{
		MethodInfo found;
		if (serializeMethods.TryGetValue(type, out found)) return found;
		for (Type t = type; t != null && found == null; t = t.BaseType)
		{
			found = t.GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
				null, new[] { typeof(PhotonStream), typeof(PhotonMessageInfo) }, null);
		}
		serializeMethods[type] = found;
		return found;
	}

	// The observed components are the enabled scripts of the view's GameObject that have
	// OnPhotonSerializeView (prefabs are placeholders here, so none is set up in an editor).
	static void CallSerialize(PhotonView view, PhotonStream stream, PhotonMessageInfo info)
	{
		foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
		{
			if (mb == null || !mb.enabled) continue;
			MethodInfo method = SerializeMethodOf(mb.GetType());
			if (method == null) continue;
			try
			{
				method.Invoke(mb, new object[] { stream, info });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}
	}

	// Every few frames (PhotonNetwork.sendRateOnSerialize a second) the views this client owns write their state for the others.
	internal void RunViewUpdate()
	{
		if (PhotonNetwork.offlineMode || State != ClientState.Joined || players.Count <= 1) return;
		var dead = new List<int>();
		foreach (var pair in new List<KeyValuePair<int, PhotonView>>(views))
		{
			PhotonView view = pair.Value;
			if (view == null)
			{
				dead.Add(pair.Key);
				continue;
			}
			if (!view.isMine || !view.gameObject.activeInHierarchy || blockSendingGroups.Contains(view.group)) continue;
			var stream = new PhotonStream(true, null);
			CallSerialize(view, stream, new PhotonMessageInfo(LocalPlayer, InProcessPhotonServer.ServerTimestamp, view));
			object[] values = stream.ToArray();
			if (values.Length > 0 && serverRoom != null)
				InProcessPhotonServer.RaiseEvent(serverRoom, LocalPlayer.ID, PhotonTargets.Others, new InProcessPhotonServer.RoomEvent { ViewId = view.viewID, Values = values });
		}
		foreach (int id in dead) views.Remove(id);
	}

	// --- helpers ---

	internal static Hashtable StripToStringKeys(Hashtable original)
	{
		var result = new Hashtable();
		if (original == null) return result;
		foreach (var pair in original)
		{
			if (pair.Key is string) result[pair.Key] = pair.Value;
		}
		return result;
	}

	// Photon's merge: a null value removes the key.
	internal static void MergeProperties(Hashtable target, Hashtable source)
	{
		if (source == null) return;
		foreach (var pair in source)
		{
			if (!(pair.Key is string)) continue;
			if (pair.Value == null) target.Remove(pair.Key);
			else target[pair.Key] = pair.Value;
		}
	}

	public static void SendMonoMessage(PhotonNetworkingMessage methodString, params object[] parameters)
	{
		// Every GameObject that has a MonoBehaviour is a target here; PUN sends only to
		// PhotonNetwork.SendMonoMessageTargets when that list is set.
		var targets = new HashSet<GameObject>();
		foreach (UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
		{
			MonoBehaviour mb = found as MonoBehaviour;
			if (mb != null) targets.Add(mb.gameObject);
		}
		string methodName = methodString.ToString();
		object callParameter = (parameters != null && parameters.Length == 1) ? parameters[0] : parameters;
		foreach (GameObject go in targets)
		{
			if (go != null) go.SendMessage(methodName, callParameter, SendMessageOptions.DontRequireReceiver);
		}
	}
}
