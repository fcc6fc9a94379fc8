/// <summary>
/// The server's record of another player as seen by this player: anyone chatted with or asked for
/// friendship. status: 0 none, 1 request sent, 2 request received, 3 friends.
/// </summary>
public class IMResponeFriend
{
	public string friendID;
	public string name;
	public string roomID;
	public bool isOnline;
	public bool isBlocked;
	public bool isMute;
	public int status;
	public long lastNewMsgTime;

	public bool canSendFriendRequest()
	{
		return status == 0;
	}

	public bool isFriendRequestPending()
	{
		return status == 1;
	}

	public bool isFriendRequestReceived()
	{
		return status == 2;
	}
}
