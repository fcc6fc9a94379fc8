using System.Collections.Generic;

/// <summary>
/// A room as the web server lists it (get_game_list.jsp), filled by LitJson: the room's id, its
/// player count and the options it was created with.
/// </summary>
public class WebRoomInfo
{
	public string GameId;
	public int ActorNr;
	public WebRoomCreateOptions CreateOptions;
}

public class WebRoomCreateOptions
{
	public int MaxPlayers;
	public Dictionary<string, object> CustomProperties = new Dictionary<string, object>();
}
