using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Quick play: after the same checks as the multiplayer button, joins the first room of the room
// list that has a free place, is not blocked and has no password; with none, the multiplayer menu
// opens on its create page.
public class MultiplayerQuickPlay : MonoBehaviour
{
	bool webRoomsFetched;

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

		string roomName = null;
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
			List<WebRoomInfo> rooms = new List<WebRoomInfo>();
			NetworkLobby.getSortedRoomsList(ref rooms, null);
			WebRoomInfo room = rooms.Find(r => r.ActorNr < r.CreateOptions.MaxPlayers
				&& !IsTrue(r.CreateOptions.CustomProperties, "sessionIsBlocked") && !HasPassword(r.CreateOptions.CustomProperties));
			if (room != null)
			{
				roomName = room.GameId;
			}
		}
		else
		{
			if (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
			{
				while (NetworkLobby.FindingBestRegion)
				{
					yield return null;
				}
				NetworkLobby.Connect();
				while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
				{
					yield return new WaitForSeconds(0.2f);
				}
			}
			foreach (RoomInfo r in PhotonNetwork.GetRoomList())
			{
				Dictionary<string, object> props = new Dictionary<string, object>();
				foreach (object key in r.customProperties.Keys)
				{
					props[key.ToString()] = r.customProperties[key];
				}
				if (r.open && r.playerCount < r.maxPlayers && !IsTrue(props, "sessionIsBlocked") && !HasPassword(props))
				{
					roomName = r.name;
					break;
				}
			}
		}

		GuiManager.DestroyLastProgress();
		if (roomName != null)
		{
			Debug.Log("Quick play : joining " + roomName);
			NetworkLobby.guiState = "QuickPlay";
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

	void OnWebRoomsFetched()
	{
		webRoomsFetched = true;
	}

	static bool IsTrue(Dictionary<string, object> props, string key)
	{
		object v;
		return props.TryGetValue(key, out v) && v is bool && (bool)v;
	}

	static bool HasPassword(Dictionary<string, object> props)
	{
		object v;
		return props.TryGetValue("room_password", out v) && !string.IsNullOrEmpty(v as string);
	}
}
