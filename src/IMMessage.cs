/// <summary>
/// One inbox line, sent or received. time is the server's Unix time in milliseconds. roomName and
/// password are set when the line is a game invitation.
/// </summary>
public class IMMessage
{
	public long id;
	public string userID;
	public string name;
	public string to;
	public string text;
	public long time;
	public bool isRead;
	public string roomName;
	public string password;
}
