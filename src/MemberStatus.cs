/// <summary>
/// A chat friend's last status, as the chat server sent it: 2 online, 6 playing (message holds the
/// room name), 0 offline.
/// </summary>
public class MemberStatus
{
	public int status;
	public object message;
}
