/// <summary>
/// One line of a chat channel: who sent it and what it says. Published to the channel as a Photon
/// Hashtable with the keys "name" and "text".
/// </summary>
public class ChatMessage
{
	public string SenderId;
	public string SenderName;
	public string Message;

	public ChatMessage(string senderId, object payload)
	{
		SenderId = senderId;
		SenderName = senderId;
		ExitGames.Client.Photon.Hashtable table = payload as ExitGames.Client.Photon.Hashtable;
		if (table != null)
		{
			if (table["name"] != null)
				SenderName = table["name"].ToString();
			Message = table["text"] as string;
		}
		else if (payload != null)
		{
			Message = payload.ToString();
		}
		if (Message == null)
			Message = string.Empty;
	}

	public static ExitGames.Client.Photon.Hashtable Payload(string name, string text)
	{
		ExitGames.Client.Photon.Hashtable table = new ExitGames.Client.Photon.Hashtable();
		table["name"] = name;
		table["text"] = text;
		return table;
	}
}
