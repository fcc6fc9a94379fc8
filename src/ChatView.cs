using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lines of the selected chat channel, drawn by a fixed set of row labels that scroll with Drag.
/// Clicking a row acts on its sender, as chosen by the Show*Button flags: a private message, muting,
/// an invitation to this player's room or a challenge. Muted senders' lines are not shown.
/// </summary>
public class ChatView : MonoBehaviour
{
	public static ChatView instance;

	public GameObject anchor;

	public bool ShowPMButton;
	public bool ShowMuteButton;
	public bool ShowInviteButton;
	public bool ShowChallengeButton;

	public int rowsCount = 8;
	public float rowHeight = 30;
	/// <summary>
	/// Index of the first shown line.
	/// </summary>
	public int index;

	public List<ChatMessage> lines = new List<ChatMessage>();
	public List<ListRow> rows = new List<ListRow>();
	public static List<string> muted = new List<string>();

	/// <summary>
	/// The web rooms as the room lists show them (sorted, other games' rooms left out), read anew
	/// on each use.
	/// </summary>
	public List<WebRoomInfo> webRooms
	{
		get
		{
			List<WebRoomInfo> list = new List<WebRoomInfo>();
			NetworkLobby.getSortedRoomsList(ref list, null);
			return list;
		}
	}

	float dragged;

	void Awake()
	{
		instance = this;
		MakeRows();
	}

	void MakeRows()
	{
		if (rows.Count == 0)
			rows = ListRow.Make(gameObject, "ChatRow", rowsCount, rowHeight);
	}

	/// <summary>
	/// Shows the newest lines again and redraws the rows.
	/// </summary>
	public void ResetView()
	{
		dragged = 0;
		index = Mathf.Max(0, lines.Count - rowsCount);
		Refresh();
	}

	public void ClearView()
	{
		lines.Clear();
		ResetView();
	}

	/// <summary>
	/// Replaces the shown lines with the channel's lines, oldest first, and scrolls to the newest.
	/// </summary>
	public void LoadChat(string channelName, string[] senders, object[] messages, LanguageCode language)
	{
		lines.Clear();
		if (messages != null)
		{
			foreach (object o in messages)
			{
				ChatMessage m = o as ChatMessage;
				if (m != null && !muted.Contains(m.SenderId))
					lines.Add(m);
			}
		}
		ResetView();
	}

	/// <summary>
	/// Each rowHeight of drag moves the shown lines by one; a positive y shows later lines.
	/// </summary>
	public void Drag(Vector2 delta)
	{
		dragged += delta.y;
		while (Mathf.Abs(dragged) >= rowHeight)
		{
			index += dragged > 0 ? 1 : -1;
			dragged = Mathf.MoveTowards(dragged, 0, rowHeight);
		}
		index = Mathf.Clamp(index, 0, Mathf.Max(0, lines.Count - rowsCount));
		Refresh();
	}

	void Refresh()
	{
		MakeRows();
		for (int r = 0; r < rows.Count; r++)
		{
			int i = index + r;
			if (i < lines.Count)
				rows[r].Set(lines[i], lines[i].SenderName + ": " + lines[i].Message);
			else
				rows[r].Set(null, string.Empty);
		}
	}

	void OnRowClick(ChatMessage message)
	{
		if (message.SenderId == ConfigFile.UserId)
			return;

		if (ShowMuteButton)
		{
			if (muted.Contains(message.SenderId))
				muted.Remove(message.SenderId);
			else
				muted.Add(message.SenderId);
			if (ChatRoom.Instance != null)
				ChatRoom.Instance.LoadChat();
		}
		else if (ShowInviteButton)
		{
			if (PhotonNetwork.room != null && InboxManager.instance != null)
			{
				string password = NetworkLobby.GetRoomPasword(PhotonNetwork.room, null);
				InboxManager.instance.SendIMInvitation(message.SenderId, message.SenderName, PhotonNetwork.room.name, password);
			}
		}
		else if (ShowChallengeButton)
		{
			NetworkLobby.Challenge(message.SenderId);
		}
		else if (ShowPMButton)
		{
			if (InboxManager.instance == null || InboxUIHandler.instance == null)
				return;
			IMResponeFriend friend = InboxManager.instance.GetFriendById(message.SenderId);
			if (friend == null)
			{
				// Someone not chatted with yet: the server makes the contact with the first line.
				friend = new IMResponeFriend { friendID = message.SenderId, name = message.SenderName };
				InboxManager.instance.friends.Add(friend);
			}
			InboxUIHandler.instance.OpenChat(friend, anchor != null ? anchor : gameObject);
		}
	}
}
