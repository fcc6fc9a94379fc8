using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Quick play: after the same checks as the multiplayer button, joins a room of the room list that
/// the room row's click would join (RoomJoiner: this version, a free place, not blocked, no
/// password, a side for the player's team), one of the player's rank first; with none,
/// the multiplayer menu opens on its create page.
/// </summary>
public class MultiplayerQuickPlay : MonoBehaviour
{
	bool webRoomsFetched;
	bool joining;

	public void OnClick()
	{
		StopCoroutine("QuickPlay");
		StartCoroutine("QuickPlay");
	}

	IEnumerator QuickPlay()
	{
		if (!NetworkChecker.CheckInternetConnection())
		{
			GuiManager.ShowFriendsAreNotAvailableInOffline();
			yield break;
		}
		if (!GameData.Current.hasFuel())
		{
			GuiManager.SetGui(GuiManager.ShowFuelRefill(gameObject), string.Empty);
			yield break;
		}
		if (!Social.localUser.authenticated && !ConfigFile.iOSUnderReview)
		{
			NetworkChecker.Instance.AskSignIn();
			yield break;
		}

		GuiManager.ShowConnectingSmallIcon(10.0f);
		PhotonNetwork.playerName = PlayerPrefsWrapper.GetString("playerName", "guest" + Random.Range(0, 999));
		PhotonNetwork.player.customProperties["version"] = NetworkLobby.version;
		PlayerPrefsWrapper.SetString("gameType", "multiplayer");

		if (!NetworkLobby.UseWebRooms)
			yield return StartCoroutine(RoomJoiner.WaitForLobby());

		// A room of the player's rank first: the list is read up to FindMatchRangRetryCount times
		// for a room whose rank1, rank2 or rank3 (the lowest rank in it divided by FindMatchRange1,
		// 2 or 3) is the player's; then any free room.
		string roomName = null;
		int tries = Mathf.Max(1, NetworkLobby.FindMatchRangRetryCount);
		for (int attempt = 0; attempt < tries && roomName == null; attempt++)
		{
			if (attempt > 0)
			{
				yield return new WaitForSeconds(1);
			}
			if (NetworkLobby.UseWebRooms)
			{
				// One fresh reading of the web room list.
				webRoomsFetched = false;
				NetworkLobby.DoFetchingWebRooms(OnWebRoomsFetched);
				while (!webRoomsFetched)
				{
					yield return null;
				}
				NetworkLobby.StopFetchingWebRooms(OnWebRoomsFetched);
			}
			List<KeyValuePair<string, Dictionary<string, object>>> free = FreeRooms();
			roomName = RoomOfRank(free, GameData.Current.rank);
			if (roomName == null && attempt == tries - 1 && free.Count > 0)
			{
				roomName = free[0].Key;
			}
		}

		GuiManager.DestroyLastProgress();
		if (roomName != null)
		{
			Debug.Log("Quick play : joining " + roomName);
			NetworkLobby.guiState = "QuickPlay";
			joining = true;
			RoomJoiner.Join(roomName, string.Empty);
		}
		else if (PhotonStartMultiPlayer.instance != null)
		{
			Debug.Log("Quick play : no open room, create one");
			PhotonStartMultiPlayer.openCreatePage = true;
			PhotonStartMultiPlayer.instance.Open();
		}
		else
		{
			GuiManager.ShowCustomLabelMesasge("No open race right now.");
		}
	}

	/// <summary>
	/// The listed rooms the room row's click would join, with their properties.
	/// </summary>
	static List<KeyValuePair<string, Dictionary<string, object>>> FreeRooms()
	{
		var free = new List<KeyValuePair<string, Dictionary<string, object>>>();
		if (NetworkLobby.UseWebRooms)
		{
			List<WebRoomInfo> rooms = new List<WebRoomInfo>();
			NetworkLobby.getSortedRoomsList(ref rooms, null);
			foreach (WebRoomInfo r in rooms)
			{
				if (RoomJoiner.WebRoomIsJoinable(r, NetworkLobby.PlayerTeam))
				{
					free.Add(new KeyValuePair<string, Dictionary<string, object>>(r.GameId, r.CreateOptions.CustomProperties));
				}
			}
			return free;
		}
		foreach (RoomInfo r in PhotonNetwork.GetRoomList())
		{
			Dictionary<string, object> props = new Dictionary<string, object>();
			foreach (object key in r.customProperties.Keys)
			{
				props[key.ToString()] = r.customProperties[key];
			}
			if (RoomJoiner.RoomIsJoinable(r, NetworkLobby.PlayerTeam))
			{
				free.Add(new KeyValuePair<string, Dictionary<string, object>>(r.name, props));
			}
		}
		return free;
	}

	/// <summary>
	/// The first room whose rank1 is the player's, else rank2, else rank3.
	/// </summary>
	static string RoomOfRank(List<KeyValuePair<string, Dictionary<string, object>>> rooms, int rank)
	{
		float[] ranges = { NetworkLobby.Range1, NetworkLobby.Range2, NetworkLobby.Range3 };
		for (int i = 0; i < ranges.Length; i++)
		{
			string key = "rank" + (i + 1);
			int mine = (int)(rank / ranges[i]);
			foreach (KeyValuePair<string, Dictionary<string, object>> room in rooms)
			{
				object value;
				if (room.Value.TryGetValue(key, out value) && value != null && System.Convert.ToInt32(value) == mine)
				{
					return room.Key;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The room joined by quick play opens on its players page.
	/// </summary>
	void OnJoinedRoom()
	{
		if (!joining)
			return;
		joining = false;
		GuiManager.SetGui("photon_multiplayer_players", string.Empty);
	}

	void OnWebRoomsFetched()
	{
		webRoomsFetched = true;
	}
}
