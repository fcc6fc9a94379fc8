using UnityEngine;

/// <summary>
/// The profile button of the inbox chat: the friend's name and online mark.
/// </summary>
public class LoadUserProfile : MonoBehaviour
{
	public UILabel nameLabel;
	public GameObject onlineIcon;
	public GameObject offlineIcon;

	string friendID;

	public void Setup(IMResponeFriend friend)
	{
		friendID = friend.friendID;
		if (nameLabel)
			nameLabel.text = friend.name;
		UpdateOnlineStatus();
	}

	/// <summary>
	/// Shows the friend as online only while the inbox is connected and the server reports them
	/// online.
	/// </summary>
	public void UpdateOnlineStatus()
	{
		IMResponeFriend friend = (InboxManager.instance == null || friendID == null) ? null : InboxManager.instance.GetFriendById(friendID);
		bool online = friend != null && friend.isOnline && InboxManager.instance.IsAlive;
		if (onlineIcon)
			onlineIcon.SetActive(online);
		if (offlineIcon)
			offlineIcon.SetActive(!online);
	}
}
