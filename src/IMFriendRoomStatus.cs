/// <summary>
/// A friend entered or left a multiplayer room; roomID is empty when they left.
/// </summary>
public class IMFriendRoomStatus
{
	public string friendID;
	public string roomID;
}
