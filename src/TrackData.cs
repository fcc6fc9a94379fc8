/// <summary>
/// One track (arena) of the game: its name (as stored in "gameTrack"), how many players it takes and
/// its icon.
/// </summary>
[System.Serializable]
public class TrackData
{
	public string name = string.Empty;
	public int maxPlayers;
	public string icon = string.Empty;
}
