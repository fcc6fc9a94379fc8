/// <summary>
/// The server's confirmation that a friend was muted or unmuted.
/// </summary>
public class IMFriendMute
{
	public string friendID;
	public bool isMute;
}
