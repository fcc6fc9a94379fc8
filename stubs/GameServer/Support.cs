// Stand-in for the game's web server (not available here): the support chat — the player's lines (PostSupport), the support team's answers (AnswerSupport, as its admin page posts them) and the unread count (UnreadSupport).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	public partial class Server
	{
		const int SupportPollSeconds = 5;

		// Adds the posted line, then answers the lines after the "from" the game already holds.
		Reply PostSupport(Request r)
		{
			string id = r["userID"];
			if (string.IsNullOrEmpty(id)) return Reply.Of(Error("Error", "no userID"));
			User u = Users.Get(id, r["bundle"]);
			int from;
			int.TryParse(r["from"] ?? "0", NumberStyles.Integer, CultureInfo.InvariantCulture, out from);
			var lines = new List<object>();
			bool reset;
			lock (u)
			{
				if (!string.IsNullOrEmpty(r["message"])) u.Support.Add(new SupportLine { Text = r["message"], Time = UnixMs(DateTime.UtcNow) });
				reset = from > u.Support.Count || from < 0;
				for (int i = reset ? 0 : from; i < u.Support.Count; i++)
					lines.Add(new Dictionary<string, object> {
						{ "Message", u.Support[i].Text }, { "Time", u.Support[i].Time.ToString(CultureInfo.InvariantCulture) },
						{ "AdminName", u.Support[i].IsAdmin ? u.Support[i].AdminName ?? string.Empty : string.Empty } });
				u.SupportSeen = u.Support.Count;
			}
			Users.Save();
			return Reply.Of(new Dictionary<string, object> { { "Messages", lines }, { "NextUpdate", SupportPollSeconds }, { "Reset", reset } });
		}

		// The support team's answer to a player, as the admin page posts it (userID, AdminName, message).
		Reply AnswerSupport(Request r)
		{
			string id = r["userID"];
			if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(r["message"])) return Reply.Of(Error("Error", "no userID or message"));
			User u = Users.Get(id, r["bundle"]);
			lock (u) u.Support.Add(new SupportLine { Text = r["message"], Time = UnixMs(DateTime.UtcNow), IsAdmin = true, AdminName = r["AdminName"] ?? "Support" });
			Users.Save();
			return Reply.Of(new Dictionary<string, object> { { "Message", "answer saved" } });
		}

		Reply UnreadSupport(Request r)
		{
			string id = r["userID"];
			if (string.IsNullOrEmpty(id)) return Reply.Of(Error("Error", "no userID"));
			User u = Users.Find(id, r["bundle"]);
			int unread = 0;
			if (u != null)
				lock (u)
					for (int i = u.SupportSeen; i < u.Support.Count; i++)
						if (u.Support[i].IsAdmin) unread++;
			return Reply.Of(new Dictionary<string, object> { { "Unread", unread }, { "NextUpdate", SupportPollSeconds } });
		}
	}
}
