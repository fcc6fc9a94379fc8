// Stand-in for the game's web server (not available here): the values a player keeps on the server (set_server_pref.jsp), such as the car liveries.
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		// Per player (plain id), key to value.
		readonly Dictionary<string, Dictionary<string, string>> serverPrefs = new Dictionary<string, Dictionary<string, string>>();

		// What the player last kept under key (null: nothing).
		public string ServerPref(string userId, string key)
		{
			lock (serverPrefs)
			{
				Dictionary<string, string> prefs;
				string value;
				return serverPrefs.TryGetValue(Users.PlainId(userId), out prefs) && prefs.TryGetValue(key, out value) ? value : null;
			}
		}

		Reply SetServerPref(Request r)
		{
			string id = r["userID"];
			if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(r["token"])) return Reply.Of(Error("error", "not signed in"));
			if (string.IsNullOrEmpty(r["key"])) return Reply.Of(Error("error", "no key"));
			lock (serverPrefs)
			{
				string plain = Users.PlainId(id);
				Dictionary<string, string> prefs;
				if (!serverPrefs.TryGetValue(plain, out prefs))
					serverPrefs[plain] = prefs = new Dictionary<string, string>();
				prefs[r["key"]] = r["value"] ?? string.Empty;
			}
			return Reply.Of(new Dictionary<string, object> { { "result", "ok" } });
		}
	}
}
