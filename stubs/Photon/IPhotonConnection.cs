// Stand-in for the Photon server's link to one player's client (in-process here): what the server sends to it.
public interface IPhotonConnection
{
	void PlayerJoined(InProcessPhotonServer.ServerRoom room, InProcessPhotonServer.Actor actor);
	void PlayerLeft(InProcessPhotonServer.ServerRoom room, int actorId, int newMasterId);
	void PlayerPropertiesChanged(InProcessPhotonServer.ServerRoom room, int actorId, ExitGames.Client.Photon.Hashtable props);
	void RoomPropertiesChanged(InProcessPhotonServer.ServerRoom room, ExitGames.Client.Photon.Hashtable props);
	void PlayerNameChanged(InProcessPhotonServer.ServerRoom room, int actorId, string name);
	// This player was removed from the room by the master (kicked).
	void Removed(InProcessPhotonServer.ServerRoom room);
	void Event(InProcessPhotonServer.ServerRoom room, InProcessPhotonServer.RoomEvent ev);
	void LobbyChanged(string lobbyKey);
}
