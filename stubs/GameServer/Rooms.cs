// Stand-in for the game's web server (not available here): the web room list, kept from the room webhooks (GameCreate, GameJoin, GameLeave, GameProperties, GameClose posted as JSON) and answered to get_game_list.jsp.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GameServer
{
	public partial class Server
	{
		class WebRoom
		{
			public string GameId;
			public int Actors;
			public int MaxPlayers;
			public string Region;
			public Dictionary<string, object> Properties = new Dictionary<string, object>();
		}

		readonly List<WebRoom> rooms = new List<WebRoom>();

		Reply RoomHook(Request r)
		{
			var body = r.Body.Length > 0 ? Json.Parse(Encoding.UTF8.GetString(r.Body)) as Dictionary<string, object> : null;
			string id = body == null ? null : body.ContainsKey("GameId") ? body["GameId"] as string : null;
			string user = body == null ? null : body.ContainsKey("UserId") ? body["UserId"] as string : null;
			if (string.IsNullOrEmpty(id)) return Reply.Of(new Dictionary<string, object> { { "ResultCode", 1 }, { "Message", "no GameId" } });
			lock (rooms)
			{
				WebRoom room = rooms.Find(x => x.GameId == id);
				switch (r.Endpoint)
				{
					case "GameCreate":
						if (room == null) rooms.Add(room = new WebRoom { GameId = id });
						room.Actors = 1;
						if (body.ContainsKey("Region")) room.Region = body["Region"] as string;
						SetRoom(user, id);
						var options = body.ContainsKey("CreateOptions") ? body["CreateOptions"] as Dictionary<string, object> : null;
						if (options != null)
						{
							if (options.ContainsKey("MaxPlayers")) room.MaxPlayers = Convert.ToInt32(options["MaxPlayers"], CultureInfo.InvariantCulture);
							var props = options.ContainsKey("CustomProperties") ? options["CustomProperties"] as Dictionary<string, object> : null;
							if (props != null) room.Properties = new Dictionary<string, object>(props);
						}
						break;
					case "GameJoin":
						if (room != null) room.Actors++;
						SetRoom(user, id);
						break;
					case "GameLeave":
						if (room != null && room.Actors > 0) room.Actors--;
						SetRoom(user, null);
						break;
					case "GameProperties":
						var changed = body.ContainsKey("Properties") ? body["Properties"] as Dictionary<string, object> : null;
						if (room != null && changed != null)
							foreach (var kv in changed)
							{
								if (kv.Value == null) room.Properties.Remove(kv.Key);
								else room.Properties[kv.Key] = kv.Value;
							}
						break;
					case "GameClose":
						if (room != null) rooms.Remove(room);
						break;
				}
			}
			return Reply.Of(new Dictionary<string, object> { { "ResultCode", 0 } });
		}

		Reply GetGameList(Request r)
		{
			var list = new List<object>();
			lock (rooms)
			{
				foreach (WebRoom room in rooms)
					list.Add(new Dictionary<string, object> {
						{ "GameId", room.GameId },
						{ "ActorNr", room.Actors },
						{ "Region", room.Region },
						{ "CreateOptions", new Dictionary<string, object> {
							{ "MaxPlayers", room.MaxPlayers },
							{ "CustomProperties", new Dictionary<string, object>(room.Properties) } } } });
			}
			return Reply.Of(list);
		}
	}
}
