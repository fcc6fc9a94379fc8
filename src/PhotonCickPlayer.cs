using UnityEngine;

/// <summary>
/// The kick button of a player row in the room: the master sees it on every other player's row,
/// and a click sends that player out of the room.
/// </summary>
public class PhotonCickPlayer : MonoBehaviour
{
	public PhotonPlayerInformation info;

	public void Set(PhotonPlayerInformation playerInfo)
	{
		info = playerInfo;
		gameObject.SetActive(PhotonNetwork.isMasterClient && info != null && info.player != null && !info.player.isLocal);
	}

	void OnClick()
	{
		if (!PhotonNetwork.isMasterClient || info == null || info.player == null || info.player.isLocal)
			return;
		Debug.Log("Kick " + info.player.name);
		PhotonNetwork.CloseConnection(info.player);
	}
}
