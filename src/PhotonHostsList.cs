using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The room list page ("photon_multiplayer_hosts"). It keeps one PhotonHostIcon row per listed room,
/// from the web server's list (NetworkLobby.UseWebRooms) or Photon's lobby, and opens the players
/// page once this player is in a room.
/// </summary>
public class PhotonHostsList : MonoBehaviour
{
	/// <summary>The row copied for each room; it stays hidden itself.</summary>
	public PhotonHostIcon row;

	List<PhotonHostIcon> rows = new List<PhotonHostIcon>();
	List<string> shown = new List<string>();

	void OnEnable()
	{
		if (NetworkLobby.UseWebRooms)
			NetworkLobby.DoFetchingWebRooms(Refresh);
		else
			Refresh();
	}

	void OnDisable()
	{
		NetworkLobby.StopFetchingWebRooms(Refresh);
	}

	void OnReceivedRoomListUpdate()
	{
		if (!NetworkLobby.UseWebRooms)
			Refresh();
	}

	/// <summary>Fills the rows in list order, adding rows as needed and emptying those left over.</summary>
	public void Refresh()
	{
		var rooms = new List<object>();
		if (NetworkLobby.UseWebRooms)
		{
			var web = new List<WebRoomInfo>();
			NetworkLobby.getSortedRoomsList(ref web, null);
			rooms.AddRange(web.ToArray());
		}
		else
		{
			var listed = new List<RoomInfo>();
			NetworkLobby.getSortedRoomsList(ref listed, null);
			rooms.AddRange(listed.ToArray());
		}
		for (int i = 0; i < rooms.Count; i++)
		{
			bool isNew = i >= rows.Count;
			if (isNew)
			{
				PhotonHostIcon icon = (PhotonHostIcon)Instantiate(row);
				icon.transform.parent = row.transform.parent;
				icon.gameObject.SetActive(true);
				rows.Add(icon);
				shown.Add(string.Empty);
			}
			string name = rooms[i] is WebRoomInfo ? ((WebRoomInfo)rooms[i]).GameId : ((RoomInfo)rooms[i]).name;
			rows[i].name = "Room_" + name;
			rows[i].setRoom(rooms[i], i, isNew);
			string text = name + " " + rows[i].hostLabel.text + " " + (rows[i].fullLabel.gameObject.activeSelf ? "full" : rows[i].playersLabel.text) + " " + rows[i].gameStateLabel.TextKey;
			if (shown[i] != text)
				Debug.Log("Room row " + text);
			shown[i] = text;
		}
		for (int i = rooms.Count; i < rows.Count; i++)
		{
			rows[i].name = "Room_";
			rows[i].setRoom(null, i, false);
			shown[i] = string.Empty;
		}
	}

	void OnJoinedRoom()
	{
		GuiManager.PushGui("photon_multiplayer_players", "photon_multiplayer_hosts");
	}
}
