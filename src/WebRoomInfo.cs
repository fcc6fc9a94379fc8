using System.Collections.Generic;

/// <summary>
/// A room as the web server lists it (get_game_list.jsp), filled by LitJson: the room's id, its
/// player count, the Photon region it lives in and the options it was created with.
/// </summary>
public class WebRoomInfo
{
	public string GameId;
	public int ActorNr;
	public string Region;
	public WebRoomCreateOptions CreateOptions;

	/// <summary>
	/// Team sizes as the room's master keeps them in its properties.
	/// </summary>
	public int RedTeamCount
	{
		get { return TeamCount("RedPlayersCount"); }
	}

	public int BlueTeamCount
	{
		get { return TeamCount("BluePlayersCount"); }
	}

	int TeamCount(string key)
	{
		if (CreateOptions == null || !CreateOptions.CustomProperties.ContainsKey(key))
			return 0;
		return System.Convert.ToInt32(CreateOptions.CustomProperties[key]);
	}

	/// <summary>
	/// The region's code as the region list has it (e.g. "EU" gives "eu"); empty when not known.
	/// </summary>
	public string GetRegionCodeStr()
	{
		return string.IsNullOrEmpty(Region) ? string.Empty : Region.ToLower();
	}
}

public class WebRoomCreateOptions
{
	public int MaxPlayers;
	public Dictionary<string, object> CustomProperties = new Dictionary<string, object>();
}
