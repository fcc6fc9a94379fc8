using UnityEngine;
using System.Collections;

/// <summary>
/// The tap-to-join part of a room row (PhotonHostIcon fills it). It holds the listed room, Photon's
/// or the web server's, and a click joins it when the room takes this player. A soccer room needs
/// the soccer arena; a web room is joined in the region it lives in.
/// </summary>
public class PhotonRoomGui : MonoBehaviour
{
	public RoomInfo room;
	public WebRoomInfo WebRoom;
	public bool isHangout;
	public bool isSoccer;
	public int playerCount;
	public int maxPlayers;

	bool HasRoom
	{
		get { return NetworkLobby.UseWebRooms ? WebRoom != null : room != null; }
	}

	/// <summary>
	/// The row takes clicks only while it shows a visible room of the list in use.
	/// </summary>
	public void CheckVisibility()
	{
		bool visible = NetworkLobby.UseWebRooms ? WebRoom != null : room != null && room.visible;
		if (collider != null)
			collider.enabled = visible;
	}

	void OnClick()
	{
		if (!HasRoom)
			return;
		RoomInfo info = NetworkLobby.UseWebRooms ? null : room;
		WebRoomInfo webInfo = NetworkLobby.UseWebRooms ? WebRoom : null;
		if (NetworkLobby.IsRoomSoccer(info, webInfo) && !ToggleUnlockButton.SoccerArena)
		{
			GuiManager.ShowYouDontHaveSoccerArena();
			return;
		}
		bool joinable = webInfo != null ? RoomJoiner.WebRoomIsJoinable(webInfo, NetworkLobby.PlayerTeam) : RoomJoiner.RoomIsJoinable(info, NetworkLobby.PlayerTeam);
		if (!joinable)
		{
			Debug.Log("Room can not be joined: " + (webInfo != null ? webInfo.GameId : info.name));
			return;
		}
		NetworkLobby.WebRoom = webInfo;
		if (webInfo != null)
			NetworkLobby.Instance.StartCoroutine(joinWebRoom(webInfo));
		else
			RoomJoiner.Join(info.name, string.Empty);
	}

	/// <summary>
	/// A room listed by the web server may be in another region than the one connected to.
	/// </summary>
	static IEnumerator joinWebRoom(WebRoomInfo webInfo)
	{
		string region = webInfo.GetRegionCodeStr();
		if (!string.IsNullOrEmpty(region) && region != PhotonNetwork.networkingPeer.CloudRegion && !PhotonNetwork.inRoom)
		{
			while (NetworkLobby.FindingBestRegion)
				yield return null;
			NetworkLobby.Connect(region);
			while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
				yield return new WaitForSeconds(0.2f);
		}
		RoomJoiner.Join(webInfo.GameId, string.Empty);
	}
}
