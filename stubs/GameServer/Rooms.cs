// Stand-in for the game's web server (not available here): the web room list answered to get_game_list.jsp, read from the Photon server's rooms (the in-process one here).
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		// The rooms live on the game's thread; a room changed while it is read fails this request, and the lobby asks again.
		// Only rooms of the asker's Photon version and game (bundle) are listed.
		Reply GetGameList(Request r)
		{
			var list = new List<object>();
			foreach (InProcessPhotonServer.ServerRoom room in InProcessPhotonServer.Rooms.ToArray())
			{
				if (!room.IsVisible || room.Actors.Count == 0) continue;
				if (!string.IsNullOrEmpty(r["photonVersion"]) && !room.LobbyKey.StartsWith(r["photonVersion"] + "|")) continue;
				if (!string.IsNullOrEmpty(r["bundle"]) && room.Properties.ContainsKey("bundle") && (string)room.Properties["bundle"] != r["bundle"]) continue;
				var props = new Dictionary<string, object>();
				foreach (var pair in new List<KeyValuePair<object, object>>(room.Properties)) props[(string)pair.Key] = pair.Value;
				list.Add(new Dictionary<string, object> {
					{ "GameId", room.Name },
					{ "ActorNr", room.Actors.Count },
					{ "Region", room.LobbyKey.Substring(room.LobbyKey.IndexOf('|') + 1) },
					{ "CreateOptions", new Dictionary<string, object> {
						{ "MaxPlayers", room.MaxPlayers },
						{ "CustomProperties", props } } } });
			}
			return Reply.Of(list);
		}
	}
}
