using UnityEngine;
using System.Collections;

/// <summary>
/// Joining a room by name (from the inbox: "play with me", invitations), and the team rules of
/// club matches: a side named after a club takes only that club's players.
/// </summary>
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

	/// <summary>
	/// Waits until the lobby is joined (after the region search, connecting as needed).
	/// </summary>
	public static IEnumerator WaitForLobby()
	{
		if (PhotonNetwork.connectionStateDetailed == ClientState.JoinedLobby)
			yield break;
		while (NetworkLobby.FindingBestRegion)
			yield return null;
		// Connect only drops a name-server connection (the region search's); it is asked again until the lobby is joined.
		while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
		{
			if (NetworkLobby.RequireConnection())
				NetworkLobby.Connect();
			yield return new WaitForSeconds(0.2f);
		}
	}

	static IEnumerator join(string roomName)
	{
		if (PhotonNetwork.inRoom)
		{
			PhotonNetwork.LeaveRoom();
			while (PhotonNetwork.inRoom)
				yield return null;
		}
		yield return NetworkLobby.Instance.StartCoroutine(WaitForLobby());
		// The room's master checks the session token of each player who joins.
		TokenReply token = null;
		InAppRecieptManager.GiveMeToken(reply => token = reply, string.Empty);
		while (token == null)
			yield return null;
		GuiManager.DestroyLastProgress();
		// The name the room's players see, as the lobby and quick play set it.
		PhotonNetwork.playerName = PlayerPrefsWrapper.GetString("playerName", "guest" + Random.Range(0, 999));
		ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();
		props["SessionToken"] = token.Tokens;
		props["CarID"] = CarInformations.GetSelectedCarID();
		props["ID"] = ConfigFile.UserId;
		props["rank"] = GameData.Current.rank;
		props["bundle"] = GameConfig.bundleIdentifier;
		props["version"] = NetworkLobby.version;
		PhotonNetwork.SetPlayerCustomProperties(props);
		PhotonNetwork.JoinRoom(roomName);
	}

	/// <summary>
	/// A listed room takes this player when it is open, not private (a password room is joined
	/// through its invitation), of this game version, has a free place, still lets players in and
	/// has a side for the player's team. Race rooms count their places in "PlayersCount" and
	/// "MaxPlayers"; hangout and soccer rooms by the players in the room.
	/// </summary>
	public static bool RoomIsJoinable(RoomInfo room, string playerTeamName)
	{
		if (room == null || !room.open)
			return false;
		return HasPlace(room.customProperties, NetworkLobby.IsRoomSoccer(room, null), room.playerCount, room.maxPlayers)
			&& !IsRoomBlocked(room)
			&& !NetworkLobby.IsRoomPasswordProtected(room, null)
			&& IsRoomJoinableForTeam(room, null, playerTeamName);
	}

	public static bool WebRoomIsJoinable(WebRoomInfo web, string playerTeamName)
	{
		if (web == null || web.CreateOptions == null)
			return false;
		return HasPlace(web.CreateOptions.CustomProperties, NetworkLobby.IsRoomSoccer(null, web), web.ActorNr, web.CreateOptions.MaxPlayers)
			&& !IsWebRoomBlocked(web)
			&& !NetworkLobby.IsRoomPasswordProtected(null, web)
			&& IsRoomJoinableForTeam(null, web, playerTeamName);
	}

	/// <summary>
	/// Of this game version with a free place; race rooms count their places in their properties.
	/// </summary>
	static bool HasPlace(System.Collections.IDictionary props, bool soccer, int players, int max)
	{
		if (!soccer && !IsHangout(props.Contains("RoomType") ? props["RoomType"] as string : null))
		{
			if (props.Contains("PlayersCount"))
				players = System.Convert.ToInt32(props["PlayersCount"]);
			if (props.Contains("MaxPlayers"))
				max = System.Convert.ToInt32(props["MaxPlayers"]);
		}
		return players < max && SameVersion(props.Contains("version") ? props["version"] : null);
	}

	static bool IsHangout(string roomType)
	{
		return roomType == "Free";
	}

	static bool SameVersion(object roomVersion)
	{
		return roomVersion != null && System.Convert.ToDouble(roomVersion) == NetworkLobby.version;
	}

	/// <summary>
	/// The master blocks the session ("sessionIsBlocked") once it is too late to join.
	/// </summary>
	public static bool IsRoomBlocked(RoomInfo room)
	{
		return room != null && room.customProperties.ContainsKey("sessionIsBlocked") && (bool)room.customProperties["sessionIsBlocked"];
	}

	public static bool IsWebRoomBlocked(WebRoomInfo web)
	{
		if (web == null || web.CreateOptions == null)
			return false;
		var props = web.CreateOptions.CustomProperties;
		return props.ContainsKey("sessionIsBlocked") && (bool)props["sessionIsBlocked"];
	}

	/// <summary>
	/// A club match room takes the player if either side would, by the rule of IsTeamJoinable.
	/// </summary>
	public static bool IsRoomJoinableForTeam(RoomInfo room, WebRoomInfo web, string playerTeamName)
	{
		string red = null, blue = null;
		if (web != null && web.CreateOptions != null)
		{
			red = web.CreateOptions.CustomProperties.ContainsKey("RedTeamName") ? web.CreateOptions.CustomProperties["RedTeamName"] as string : null;
			blue = web.CreateOptions.CustomProperties.ContainsKey("BlueTeamName") ? web.CreateOptions.CustomProperties["BlueTeamName"] as string : null;
		}
		else if (room != null)
		{
			red = room.customProperties["RedTeamName"] as string;
			blue = room.customProperties["BlueTeamName"] as string;
		}
		return SideTakes(red, blue, playerTeamName) || SideTakes(blue, red, playerTeamName);
	}

	static bool SideTakes(string side, string other, string playerTeamName)
	{
		if (!string.IsNullOrEmpty(side))
			return side == playerTeamName;
		return string.IsNullOrEmpty(playerTeamName) || playerTeamName != other;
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
