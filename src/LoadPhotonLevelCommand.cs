using UnityEngine;

/// <summary>
/// The Start or Ready press in a room. The master's track (its "gameTrack" pref) is written to the
/// room when the room holds another one, since the start loads the room's track. Then the lobby
/// goes to its DoStartGame state: the player is announced ready to everyone, and the master loads
/// the level for all once every player is ready or its count reaches zero.
/// </summary>
public class LoadPhotonLevelCommand
{
	public static void Load(string track)
	{
		if(NetworkLobby.Instance == null || !PhotonNetwork.inRoom)
		{
			Debug.LogError("LoadPhotonLevelCommand : not in a room");
			return;
		}
		if(PhotonNetwork.isMasterClient && !string.IsNullOrEmpty(track)
			&& (PhotonNetwork.room.customProperties["gameTrack"] as string) != track)
		{
			ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();
			props["gameTrack"] = track;
			PhotonNetwork.room.SetCustomProperties(props);
		}
		Debug.Log("Load photon level " + track);
		NetworkLobby.Instance.NextState("DoStartGame");
	}
}
