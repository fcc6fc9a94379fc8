using UnityEngine;
using System.Collections;

// Joining a room by name (from the inbox: "play with me", invitations), and the team rules of
// club matches: a side named after a club takes only that club's players.
public class RoomJoiner
{
	public static bool IsJoinable(string roomName, string password)
	{
		if (NetworkLobby.UseWebRooms)
		{
			WebRoomInfo web = NetworkLobby.WebRooms.Find(x => x.GameId == roomName);
			if (web == null)
				return false;
			var props = web.CreateOptions.CustomProperties;
			if (props.ContainsKey("sessionIsBlocked") && (bool)props["sessionIsBlocked"])
				return false;
			if (props.ContainsKey("PlayersCount") && System.Convert.ToInt32(props["PlayersCount"]) >= web.CreateOptions.MaxPlayers)
				return false;
			return PasswordMatches(null, web, password);
		}

		foreach (RoomInfo room in PhotonNetwork.GetRoomList())
		{
			if (room.name != roomName)
				continue;
			if (!room.open || room.playerCount >= room.maxPlayers)
				return false;
			if (room.customProperties.ContainsKey("sessionIsBlocked") && (bool)room.customProperties["sessionIsBlocked"])
				return false;
			return PasswordMatches(room, null, password);
		}
		return false;
	}

	static bool PasswordMatches(RoomInfo room, WebRoomInfo web, string password)
	{
		if (!NetworkLobby.IsRoomPasswordProtected(room, web))
			return true;
		return NetworkLobby.IsRoomPasswordEquals(room, web, password);
	}

	public static void Join(string roomName, string password)
	{
		NetworkLobby.Instance.StartCoroutine(join(roomName));
	}

	static IEnumerator join(string roomName)
	{
		if (PhotonNetwork.inRoom)
		{
			PhotonNetwork.LeaveRoom();
			while (PhotonNetwork.inRoom)
				yield return null;
		}
		if (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
		{
			while (NetworkLobby.FindingBestRegion)
				yield return null;
			NetworkLobby.Connect();
			while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
				yield return new WaitForSeconds(0.2f);
		}
		GuiManager.DestroyLastProgress();
		PhotonNetwork.JoinRoom(roomName);
	}

	public static bool IsTeamJoinable(string playerTeamName, FootballTeam team)
	{
		Room room = PhotonNetwork.room;
		if (room == null)
			return false;
		string side = team == FootballTeam.Red ? room.RedTeamName : room.BlueTeamName;
		string other = team == FootballTeam.Red ? room.BlueTeamName : room.RedTeamName;
		if (!string.IsNullOrEmpty(side))
			return side == playerTeamName;
		return string.IsNullOrEmpty(playerTeamName) || playerTeamName != other;
	}
}
