// Stand-in for Photon PUN's enums (ClientState, PhotonTargets, PhotonNetworkingMessage, DisconnectCause).

public enum ClientState
{
	/// <summary>
	/// PUN's ClientState also has Disconnected and more; here a disconnected client is back in
	/// PeerCreated.
	/// </summary>
	PeerCreated,
	ConnectingToNameServer,
	ConnectedToNameServer,
	Authenticating,
	ConnectingToMasterserver,
	ConnectedToMaster,
	JoinedLobby,
	Joining,
	ConnectingToGameserver,
	Joined,
	Leaving,
	Disconnecting
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

public enum PhotonNetworkingMessage
{
	OnConnectedToPhoton,
	OnLeftRoom,
	OnMasterClientSwitched,
	OnPhotonCreateRoomFailed,
	OnPhotonJoinRoomFailed,
	OnCreatedRoom,
	OnJoinedLobby,
	OnLeftLobby,
	OnDisconnectedFromPhoton,
	OnFailedToConnectToPhoton,
	OnReceivedRoomListUpdate,
	OnJoinedRoom,
	OnPhotonPlayerConnected,
	OnPhotonPlayerDisconnected,
	OnPhotonRandomJoinFailed,
	OnPhotonInstantiate,
	OnPhotonCustomRoomPropertiesChanged,
	OnPhotonPlayerPropertiesChanged,
	OnConnectedToMaster
}

public enum DisconnectCause { ExceptionOnConnect = 1023, InvalidRegion = 32756 }
