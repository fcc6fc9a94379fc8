using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the inbox pages that list contacts. It follows InboxManager's contact and message
/// events while enabled; OnReceiveIMFriend decides who is listed, and Update redraws the rows when
/// update is set. Clicking a row opens the chat with that contact.
/// </summary>
public class InboxHandler : MonoBehaviour
{
	public List<IMResponeFriend> friends = new List<IMResponeFriend>();
	/// <summary>
	/// Shown instead of the list when it is empty.
	/// </summary>
	public GameObject defaultMsg;
	public bool update;

	public int rowsCount = 8;
	public float rowHeight = 40;
	public List<ListRow> rows = new List<ListRow>();

	protected void Start()
	{
		if (rows.Count == 0)
			rows = ListRow.Make(gameObject, "FriendRow", rowsCount, rowHeight);
		update = true;
	}

	protected void OnEnable()
	{
		InboxManager.OnReceiveIMFriends += OnReceiveIMFriend;
		InboxManager.OnReceiveIMMessages += OnReceiveIMMessages;
		if (InboxManager.instance != null)
			OnReceiveIMFriend(InboxManager.instance.friends);
		// Lines may have been read while the list was away: the counts are redrawn.
		update = true;
	}

	protected void OnDisable()
	{
		InboxManager.OnReceiveIMFriends -= OnReceiveIMFriend;
		InboxManager.OnReceiveIMMessages -= OnReceiveIMMessages;
	}

	protected void Update()
	{
		if (update && rows.Count > 0)
		{
			update = false;
			Refresh();
		}
	}

	/// <summary>
	/// Takes the changed contacts: every contact not blocked is listed.
	/// </summary>
	public virtual void OnReceiveIMFriend(List<IMResponeFriend> f)
	{
		foreach (IMResponeFriend friend in f)
		{
			friends.RemoveAll(x => x.friendID == friend.friendID);
			if (!friend.isBlocked)
				friends.Add(friend);
		}
		update = true;
	}

	/// <summary>
	/// New lines can change who is listed, so every contact is looked at again, and they change the counts.
	/// </summary>
	void OnReceiveIMMessages(List<IMMessage> msgs)
	{
		update = true;
		if (InboxManager.instance != null)
			OnReceiveIMFriend(InboxManager.instance.friends);
	}

	protected virtual string RowText(IMResponeFriend friend)
	{
		string text = friend.name;
		if (friend.isOnline)
			text += " [00FF00](online)";
		int unread = InboxManager.instance == null ? 0 : InboxManager.instance.GetUserMessages(friend.friendID).FindAll(x => !x.isRead && x.userID == friend.friendID).Count;
		if (unread > 0)
			text += " [FFF000](" + unread + ")";
		return text;
	}

	void Refresh()
	{
		for (int r = 0; r < rows.Count; r++)
		{
			if (r < friends.Count)
				rows[r].Set(friends[r], RowText(friends[r]));
			else
				rows[r].Set(null, string.Empty);
		}
		if (defaultMsg)
			defaultMsg.SetActive(friends.Count == 0);
	}

	protected virtual void OnRowClick(IMResponeFriend friend)
	{
		InboxUIHandler.instance.OpenChat(friend, gameObject);
	}
}
