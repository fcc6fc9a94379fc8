// Stand-in for Photon PUN's RoomOptions.
using ExitGames.Client.Photon;

public class RoomOptions
{
	public bool IsVisible = true;
	public bool IsOpen = true;
	public byte maxPlayers;
	public Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby = new string[0];
}
