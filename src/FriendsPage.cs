using System.Collections.Generic;

/// <summary>
/// Friends and friend requests. Clicking a received request accepts it; clicking anyone else opens
/// the chat.
/// </summary>
public class FriendsPage : InboxHandler
{
	public override void OnReceiveIMFriend(List<IMResponeFriend> f)
	{
		foreach (IMResponeFriend friend in f)
		{
			friends.RemoveAll(x => x.friendID == friend.friendID);
			if (!friend.isBlocked && !friend.canSendFriendRequest())
				friends.Add(friend);
		}
		update = true;
	}

	protected override string RowText(IMResponeFriend friend)
	{
		if (friend.isFriendRequestReceived())
			return friend.name + " [FFF000](wants to be your friend)";
		if (friend.isFriendRequestPending())
			return friend.name + " (request sent)";
		return base.RowText(friend);
	}

	protected override void OnRowClick(IMResponeFriend friend)
	{
		if (friend.isFriendRequestReceived())
			InboxManager.instance.AddFriend(friend.friendID);
		else
			base.OnRowClick(friend);
	}
}
