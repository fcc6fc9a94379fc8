using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The players page of a room ("photon_multiplayer_players"). It keeps one row per player of the
/// room (JoinedPlayerGUI with its PhotonPlayerInformation and kick button) and hands the joined room
/// to the page's start button when it opens after the join.
/// </summary>
public class PhotonPlayersList : MonoBehaviour
{
	/// <summary>The row copied for each player; it stays hidden itself.</summary>
	public JoinedPlayerGUI row;

	Dictionary<int, JoinedPlayerGUI> rows = new Dictionary<int, JoinedPlayerGUI>();

	IEnumerator Start()
	{
		yield return null;
		if (!PhotonNetwork.inRoom)
			yield break;
		foreach (PhotonStart start in GetComponentsInChildren<PhotonStart>())
			start.OnJoinedRoom();
		Refresh();
	}

	void OnJoinedRoom()
	{
		Refresh();
	}

	void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		Refresh();
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		Refresh();
	}

	void OnMasterClientSwitched(PhotonPlayer player)
	{
		Refresh();
	}

	/// <summary>Adds a row for each new player and removes the rows of players who left.</summary>
	public void Refresh()
	{
		var present = new HashSet<int>();
		foreach (PhotonPlayer player in PhotonNetwork.playerList)
		{
			present.Add(player.ID);
			JoinedPlayerGUI gui;
			if (!rows.TryGetValue(player.ID, out gui))
			{
				gui = (JoinedPlayerGUI)Instantiate(row);
				gui.transform.parent = row.transform.parent;
				gui.name = "Player_" + player.ID;
				gui.cickButton.name = "KickButton_" + player.ID;
				gui.gameObject.SetActive(true);
				rows[player.ID] = gui;
				gui.GetComponent<PhotonPlayerInformation>().Set(player);
				Debug.Log("Player row #" + player.ID + " " + player.name);
			}
			gui.SetPlayer(player);
		}
		foreach (int id in new List<int>(rows.Keys))
		{
			if (present.Contains(id))
				continue;
			Debug.Log("Player row #" + id + " removed");
			Destroy(rows[id].gameObject);
			rows.Remove(id);
		}
	}
}
