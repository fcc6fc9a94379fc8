using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The conversation with one friend, newest line last, drawn by a fixed set of rows. A game
/// invitation row joins the invited room when clicked.
/// </summary>
public class ChatViewInbox : MonoBehaviour
{
	public int rowsCount = 8;
	public float rowHeight = 30;
	public List<ListRow> rows = new List<ListRow>();
	public List<IMMessage> lines = new List<IMMessage>();

	public void Init()
	{
		if (rows.Count == 0)
			rows = ListRow.Make(gameObject, "InboxRow", rowsCount, rowHeight);
	}

	public void ClearView()
	{
		lines.Clear();
		Refresh();
	}

	/// <summary>
	/// Shows the last lines of the list, which is in time order.
	/// </summary>
	public void LoadIMChat(List<IMMessage> messages)
	{
		lines.Clear();
		if (messages != null)
			lines.AddRange(messages);
		Refresh();
	}

	void Refresh()
	{
		int first = Mathf.Max(0, lines.Count - rows.Count);
		for (int r = 0; r < rows.Count; r++)
		{
			int i = first + r;
			if (i < lines.Count)
				rows[r].Set(lines[i], Text(lines[i]));
			else
				rows[r].Set(null, string.Empty);
		}
	}

	static string Text(IMMessage m)
	{
		string name = m.userID == ConfigFile.UserId ? PlayerPrefsWrapper.GetString("playerName", m.name) : m.name;
		if (!string.IsNullOrEmpty(m.roomName))
			return name + " : [00FF00]" + m.roomName;
		return name + " : " + m.text;
	}

	void OnRowClick(IMMessage m)
	{
		if (string.IsNullOrEmpty(m.roomName) || m.userID == ConfigFile.UserId)
			return;
		if (!NetworkChecker.IsGarage(Application.loadedLevelName))
			return;
		NetworkLobby.guiState = "PMPlayWithMe";
		RoomJoiner.Join(m.roomName, m.password);
	}
}
