/// <summary>
/// One news item of the inbox, as the server sends it.
/// </summary>
public class IMNews
{
	public string id;
	public string title;
	public string text;
	public bool isRead;
}
