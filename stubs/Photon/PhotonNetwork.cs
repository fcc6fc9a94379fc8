// Stand-in for Photon PUN's PhotonNetwork: the static API of the one Photon client of this process,
// connected to the in-process Photon server (InProcessPhotonServer).
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
	public const int MAX_VIEW_IDS = 1000;
	public static bool InstantiateInRoomOnly = true;
	public static bool isMessageQueueRunning = true;
	internal static int sendRateOnSerialize = 10;
	static int sendRateValue = 20;
	static bool isOfflineMode;

	public static NetworkingPeer networkingPeer { get; private set; }

	static PhotonNetwork()
	{
		networkingPeer = new NetworkingPeer();
	}

	// A fresh client and server, as at the start of the process (between tests).
	public static void Reset()
	{
		InProcessPhotonServer.Reset();
		isOfflineMode = false;
		isMessageQueueRunning = true;
		sendRateValue = 20;
		sendRateOnSerialize = 10;
		networkingPeer = new NetworkingPeer();
	}

	/// <summary>
	/// Unlike PUN, which also derives its outgoing send interval from this rate, the setter here
	/// only stores it and lowers sendRateOnSerialize to match.
	/// </summary>
	public static int sendRate
	{
		get { return sendRateValue; }
		set
		{
			sendRateValue = value;
			if (value < sendRateOnSerialize) sendRateOnSerialize = value;
		}
	}

	public static bool offlineMode
	{
		get { return isOfflineMode; }
		set
		{
			if (value == isOfflineMode) return;
			if (value && connected)
			{
				Debug.LogError("Can't start OFFLINE mode while connected!");
				return;
			}
			isOfflineMode = value;
			networkingPeer.CurrentRoom = null;
			networkingPeer.LocalPlayer.ChangeLocalID(-1);
			networkingPeer.MasterClientId = 0;
			if (value) NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnConnectedToMaster);
		}
	}

	public static bool connected
	{
		get { return offlineMode || networkingPeer.IsConnectedState; }
	}

	public static ClientState connectionStateDetailed
	{
		get
		{
			if (offlineMode) return networkingPeer.CurrentRoom != null ? ClientState.Joined : ClientState.ConnectedToMaster;
			return networkingPeer.State;
		}
	}

	public static bool inRoom
	{
		get { return connectionStateDetailed == ClientState.Joined; }
	}

	public static Room room
	{
		get { return networkingPeer.CurrentRoom; }
	}

	public static PhotonPlayer player
	{
		get { return networkingPeer.LocalPlayer; }
	}

	public static PhotonPlayer[] playerList
	{
		get { return networkingPeer.PlayerListCopy; }
	}

	public static string playerName
	{
		get { return networkingPeer.LocalPlayer.name; }
		set { networkingPeer.SetPlayerName(value); }
	}

	public static bool isMasterClient
	{
		get { return offlineMode || networkingPeer.IsMasterClientId(player.ID); }
	}

	public static PhotonPlayer masterClient
	{
		get
		{
			if (offlineMode) return player;
			return networkingPeer.MasterClientId == 0 ? null : networkingPeer.FindPlayer(networkingPeer.MasterClientId);
		}
	}

	// Photon's server time in seconds (the server clock in milliseconds as unsigned, divided by 1000).
	public static double time
	{
		get
		{
			if (offlineMode) return Time.time;
			return (double)(uint)TimeInMilliSeconds / 1000.0;
		}
	}

	public static int TimeInMilliSeconds
	{
		get { return InProcessPhotonServer.ServerTimestamp; }
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		return networkingPeer.ConnectUsingSettings(gameVersion);
	}

	public static bool SwitchToProtocol(ConnectionProtocol cp)
	{
		if (networkingPeer.UsedProtocol == cp) return true;
		networkingPeer.ForceDisconnect();
		networkingPeer.UsedProtocol = cp;
		return true;
	}

	public static void Disconnect()
	{
		if (offlineMode)
		{
			offlineMode = false;
			NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnDisconnectedFromPhoton);
			return;
		}
		networkingPeer.Disconnect();
	}

	public static int GetPing()
	{
		return networkingPeer.RoundTripTime;
	}

	public static RoomInfo[] GetRoomList()
	{
		if (offlineMode) return new RoomInfo[0];
		return networkingPeer.RoomList;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (offlineMode)
		{
			if (networkingPeer.CurrentRoom != null)
			{
				Debug.LogError("CreateRoom failed. In offline mode you still have to leave a room to enter another.");
				return false;
			}
			networkingPeer.EnterOfflineRoom(roomName, roomOptions);
			return true;
		}
		return networkingPeer.OpCreateGame(roomName, roomOptions);
	}

	public static bool JoinRoom(string roomName)
	{
		if (offlineMode)
		{
			if (networkingPeer.CurrentRoom != null)
			{
				Debug.LogError("JoinRoom failed. In offline mode you still have to leave a room to enter another.");
				return false;
			}
			networkingPeer.EnterOfflineRoom(roomName, null);
			return true;
		}
		if (string.IsNullOrEmpty(roomName))
		{
			Debug.LogError("JoinRoom failed. A roomname is required. If you don't know one, how will you join?");
			return false;
		}
		return networkingPeer.OpJoinRoom(roomName);
	}

	public static bool JoinRandomRoom()
	{
		if (offlineMode)
		{
			if (networkingPeer.CurrentRoom != null)
			{
				Debug.LogError("JoinRandomRoom failed. In offline mode you still have to leave a room to enter another.");
				return false;
			}
			networkingPeer.EnterOfflineRoom("offline room", null);
			return true;
		}
		return networkingPeer.OpJoinRandomRoom();
	}

	public static bool LeaveRoom()
	{
		if (offlineMode)
		{
			networkingPeer.LeaveOfflineRoom();
			return true;
		}
		if (room == null) Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + connectionStateDetailed);
		return networkingPeer.OpLeave();
	}

	// In a room the properties go to the server; outside they are only kept here (sent on joining).
	public static void SetPlayerCustomProperties(Hashtable customProperties)
	{
		if (customProperties == null)
		{
			customProperties = new Hashtable();
			foreach (object key in player.customProperties.Keys) customProperties[key] = null;
		}
		if (room != null && room.isLocalClientInside) player.SetCustomProperties(customProperties);
		else NetworkingPeer.MergeProperties(player.customProperties, NetworkingPeer.StripToStringKeys(customProperties));
	}

	// Only the master client may close another player's connection; that player leaves the room.
	public static void CloseConnection(PhotonPlayer kickPlayer)
	{
		if (!VerifyCanUseNetwork()) return;
		networkingPeer.CloseConnection(kickPlayer);
	}

	public static void SetReceivingEnabled(int group, bool enabled)
	{
		if (!VerifyCanUseNetwork()) return;
		networkingPeer.SetReceivingEnabled(group, enabled);
	}

	public static void SetSendingEnabled(int group, bool enabled)
	{
		if (!VerifyCanUseNetwork()) return;
		networkingPeer.SetSendingEnabled(group, enabled);
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		return Instantiate(prefabName, position, rotation, group, null);
	}

	// Prefabs are placeholders here, so a PhotonView is added when the prefab has none.
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		if (!connected || (InstantiateInRoomOnly && !inRoom))
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + connectionStateDetailed);
			return null;
		}
		GameObject prefab = Resources.Load<GameObject>(prefabName);
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
			return null;
		}
		GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
		PhotonView[] views = go.GetComponentsInChildren<PhotonView>(true);
		// PUN logs an error and returns null for a prefab without a PhotonView, while this adds
		// one to the root.
		if (views.Length == 0) views = new[] { go.AddComponent<PhotonView>() };
		foreach (PhotonView view in views)
		{
			view.group = group;
			view.instantiationData = data;
			view.viewID = networkingPeer.AllocateViewID(player.ID);
		}
		networkingPeer.Instantiated(go);
		networkingPeer.SendInstantiate(prefabName, go, group, data, views);
		go.SendMessage(PhotonNetworkingMessage.OnPhotonInstantiate.ToString(), new PhotonMessageInfo(player, TimeInMilliSeconds, views[0]), SendMessageOptions.DontRequireReceiver);
		return go;
	}

	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
	{
		if (!VerifyCanUseNetwork()) return;
		if (room == null)
		{
			Debug.LogWarning("Cannot send RPCs in Lobby! RPC dropped.");
			return;
		}
		networkingPeer.RPC(view, methodName, target, parameters);
	}

	static bool VerifyCanUseNetwork()
	{
		if (connected) return true;
		Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
		return false;
	}
}
