// Stand-in for the game's web server (not available here): the clubs it keeps, their members, events and reports, answered to the club endpoints.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;

namespace GameServer
{
	public partial class Server
	{
		public const int ClubMaxMembers = 12;
		const int ClubEventDays = 7;
		static readonly Random pins = new Random();

		static long UnixSeconds(DateTime utc)
		{
			return UnixMs(utc) / 1000;
		}

		static string Text(long v)
		{
			return v.ToString(CultureInfo.InvariantCulture);
		}

		long TotalScore(string id, string bundle)
		{
			User u = Users.Find(id, bundle);
			if (u == null) return 0;
			lock (u) return u.Progress.Score;
		}

		// Experience the members gained since joining.
		long ClubPoints(Club c)
		{
			long points = 0;
			foreach (ClubMember m in c.Members)
				points += Math.Max(0, TotalScore(m.ProfileID, c.Bundle) - m.JoinScore);
			return points;
		}

		// 1-based place among the bundle's clubs by points.
		int ClubRank(Club c)
		{
			long mine = ClubPoints(c);
			int rank = 1;
			foreach (Club o in Users.Clubs)
				if (o != c && o.Bundle == c.Bundle && ClubPoints(o) > mine) rank++;
			return rank;
		}

		static bool EventRunning(Club c)
		{
			return c.Event != null && c.Event.End > UnixSeconds(DateTime.UtcNow);
		}

		Dictionary<string, object> EventJson(Club c)
		{
			ClubEvent e = c.Event;
			return new Dictionary<string, object> {
				{ "ID", e.ID }, { "clubID", c.ID }, { "type", e.Type }, { "title", e.Title ?? string.Empty },
				{ "description", e.Description ?? string.Empty }, { "creationTime", Text(e.Start) },
				{ "start", Text(e.Start) }, { "end", Text(e.End) },
				{ "imageUrl", e.Image == null ? string.Empty : Url + "club_event_image.jsp?eventID=" + e.ID } };
		}

		// The password goes only to the club's owner.
		Dictionary<string, object> ClubJson(Club c, string askedBy)
		{
			var members = new List<object>();
			foreach (ClubMember m in c.Members)
			{
				User u = Users.Find(m.ProfileID, c.Bundle);
				members.Add(new Dictionary<string, object> {
					{ "profileID", m.ProfileID }, { "clubID", c.ID }, { "name", m.Name ?? m.ProfileID },
					{ "xp", (int)TotalScore(m.ProfileID, c.Bundle) }, { "country", u == null ? string.Empty : u.Country ?? string.Empty } });
			}
			User owner = Users.Find(c.OwnerId, c.Bundle);
			var info = new Dictionary<string, object> {
				{ "ID", c.ID }, { "name", c.Name }, { "ownerId", c.OwnerId }, { "ownerName", owner == null ? c.OwnerId : owner.Name ?? c.OwnerId },
				{ "title", c.Title ?? string.Empty }, { "description", c.Description ?? string.Empty }, { "country", c.Country ?? string.Empty },
				{ "creationTime", Text(c.CreationTime) }, { "isPublic", c.IsPublic }, { "active", true },
				{ "memberCount", c.Members.Count }, { "point", (int)ClubPoints(c) },
				{ "password", askedBy == c.OwnerId ? c.Password : string.Empty } };
			if (c.Image != null) info["imageUrl"] = Url + "club_image.jsp?clubID=" + c.ID;
			var json = new Dictionary<string, object> { { "club_info", info }, { "members", members }, { "rank", ClubRank(c) } };
			if (EventRunning(c)) json["club_event"] = EventJson(c);
			return json;
		}

		Club ClubOfMember(string id, string bundle)
		{
			return Users.Clubs.Find(c => c.Bundle == bundle && c.Members.Exists(m => m.ProfileID == id));
		}

		void AddMember(Club c, string id, string bundle)
		{
			User u = Users.Find(id, bundle);
			long score = TotalScore(id, bundle);
			c.Members.Add(new ClubMember { ProfileID = id, Name = u == null ? null : u.Name, JoinScore = score });
			if (c.Event != null && !c.Event.StartScores.ContainsKey(id)) c.Event.StartScores[id] = score;
		}

		// A player is in one club at a time: joining one leaves the other.
		void RemoveMember(string id, string bundle)
		{
			foreach (Club c in Users.Clubs)
				if (c.Bundle == bundle) c.Members.RemoveAll(m => m.ProfileID == id);
		}

		Reply GetClubInfo(Request r)
		{
			string id = Users.PlainId(r["userID"]);
			if (string.IsNullOrEmpty(id)) return Reply.Of(Error("error", "no userID"));
			string bundle = r["bundle"];
			var reply = new Dictionary<string, object>();
			lock (Users.Clubs)
				foreach (Club c in Users.Clubs)
				{
					if (c.Bundle != bundle) continue;
					if (c.Members.Exists(m => m.ProfileID == id)) reply["club_join"] = ClubJson(c, id);
					if (c.OwnerId == id) reply["club_own"] = ClubJson(c, id);
				}
			return Reply.Of(reply);
		}

		Reply UpdateClubMemberName(Request r)
		{
			string id = Users.PlainId(r["userID"]);
			string name = r["name"];
			if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(name)) return Reply.Of(Error("error", "no userID or name"));
			int renamed = 0;
			lock (Users.Clubs)
				foreach (Club c in Users.Clubs)
					foreach (ClubMember m in c.Members)
						if (c.Bundle == r["bundle"] && m.ProfileID == id)
						{
							m.Name = name;
							renamed++;
						}
			Users.Save();
			return Reply.Of(new Dictionary<string, object> { { "message", renamed == 0 ? "not in a club" : "name changed" } });
		}

		// A private club without a given password gets a 4-digit PIN. The owner joins the new club.
		Reply CreateClub(Request r)
		{
			string id = Users.PlainId(r["userID"]);
			string bundle = r["bundle"];
			string name = (r["name"] ?? string.Empty).Trim();
			if (string.IsNullOrEmpty(id)) return Reply.Of(Error("error", "no userID"));
			if (name.Length == 0) return Reply.Of(Error("error", "Name is missing"));
			Club club;
			lock (Users.Clubs)
			{
				if (Users.Clubs.Exists(c => c.Bundle == bundle && c.OwnerId == id)) return Reply.Of(Error("error", "You already own a club"));
				if (Users.Clubs.Exists(c => c.Bundle == bundle && string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)))
					return Reply.Of(Error("error", "A club named " + name + " already exists"));
				int next = 1;
				foreach (Club c in Users.Clubs) next = Math.Max(next, c.ID + 1);
				club = new Club {
					ID = next, Bundle = bundle, Name = name, OwnerId = id,
					Title = r["title"] ?? string.Empty, Description = r["description"] ?? string.Empty, Country = r["country"] ?? string.Empty,
					IsPublic = r["isPublic"] == "true", Password = r["password"] ?? string.Empty,
					CreationTime = UnixSeconds(DateTime.UtcNow) };
				if (!club.IsPublic && club.Password.Length == 0) lock (pins) club.Password = pins.Next(1000, 10000).ToString(CultureInfo.InvariantCulture);
				byte[] image;
				if (r.Files.TryGetValue("image", out image) && image.Length > 0) club.Image = image;
				RemoveMember(id, bundle);
				AddMember(club, id, bundle);
				Users.Clubs.Add(club);
			}
			Users.Save();
			Dictionary<string, object> json;
			lock (Users.Clubs) json = ClubJson(club, id);
			return Reply.Of(new Dictionary<string, object> { { "club", json } });
		}

		Reply GetClubImage(Request r)
		{
			int clubId;
			int.TryParse(r["clubID"], out clubId);
			Club c;
			lock (Users.Clubs) c = Users.Clubs.Find(x => x.ID == clubId);
			if (c == null || c.Image == null) return new Reply { Status = 404, ContentType = "text/plain", Body = System.Text.Encoding.UTF8.GetBytes("no image") };
			return new Reply { ContentType = "image/png", Body = c.Image };
		}

		// The bundle's clubs whose name holds the searched text (all for none), most points first.
		Reply SearchClub(Request r)
		{
			string id = Users.PlainId(r["userID"]);
			string bundle = r["bundle"];
			string text = (r["name"] ?? string.Empty).Trim();
			var found = new List<object>();
			lock (Users.Clubs)
			{
				List<Club> clubs = Users.Clubs.FindAll(c => c.Bundle == bundle && c.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
				clubs.Sort((a, b) => ClubPoints(b).CompareTo(ClubPoints(a)));
				foreach (Club c in clubs)
				{
					var info = (Dictionary<string, object>)ClubJson(c, id)["club_info"];
					found.Add(new Dictionary<string, object> { { "club", info }, { "ownerName", info["ownerName"] }, { "count", c.Members.Count } });
				}
			}
			return Reply.Of(new Dictionary<string, object> {
				{ "driftClubs", found }, { "refreshInterval", "60" }, { "lastUpdateTime", Text(UnixSeconds(DateTime.UtcNow)) } });
		}

		Reply GetClubEventImage(Request r)
		{
			int eventId;
			int.TryParse(r["eventID"], out eventId);
			ClubEvent e;
			lock (Users.Clubs)
			{
				Club c = Users.Clubs.Find(x => x.Event != null && x.Event.ID == eventId);
				e = c == null ? null : c.Event;
			}
			if (e == null || e.Image == null) return new Reply { Status = 404, ContentType = "text/plain", Body = System.Text.Encoding.UTF8.GetBytes("no image") };
			return new Reply { ContentType = "image/png", Body = e.Image };
		}

		Reply JoinClub(Request r)
		{
			string id = Users.PlainId(r["userID"]);
			string bundle = r["bundle"];
			string name = r["name"] ?? string.Empty;
			if (string.IsNullOrEmpty(id)) return Reply.Of(Error("error", "no userID"));
			lock (Users.Clubs)
			{
				Club club = Users.Clubs.Find(c => c.Bundle == bundle && c.Name == name);
				if (club == null) return Reply.Of(Error("error", "No club named " + name));
				if (club.Members.Exists(m => m.ProfileID == id)) return Reply.Of(new Dictionary<string, object> { { "message", "You are already in " + club.Name } });
				if (!club.IsPublic && (r["password"] ?? string.Empty) != club.Password) return Reply.Of(Error("error", "Wrong password"));
				if (club.Members.Count >= ClubMaxMembers) return Reply.Of(Error("error", club.Name + " is full"));
				RemoveMember(id, bundle);
				AddMember(club, id, bundle);
			}
			Users.Save();
			return Reply.Of(new Dictionary<string, object> { { "message", "You joined " + name } });
		}

		Reply LeaveClub(Request r)
		{
			string id = Users.PlainId(r["userID"]);
			string bundle = r["bundle"];
			if (string.IsNullOrEmpty(id)) return Reply.Of(Error("error", "no userID"));
			Club club;
			lock (Users.Clubs)
			{
				club = ClubOfMember(id, bundle);
				if (club == null) return Reply.Of(Error("error", "You are not in a club"));
				RemoveMember(id, bundle);
			}
			Users.Save();
			return Reply.Of(new Dictionary<string, object> { { "message", "You left " + club.Name } });
		}

		// Only the owner kicks, and not himself; members is a comma-separated list of ids.
		Reply KickClub(Request r)
		{
			string id = Users.PlainId(r["userID"]);
			string bundle = r["bundle"];
			var ids = new List<string>();
			foreach (string m in (r["members"] ?? string.Empty).Split(','))
				if (m.Trim().Length > 0) ids.Add(Users.PlainId(m.Trim()));
			int kicked;
			lock (Users.Clubs)
			{
				Club club = Users.Clubs.Find(c => c.Bundle == bundle && c.OwnerId == id);
				if (club == null) return Reply.Of(Error("error", "You don't own a club"));
				kicked = club.Members.RemoveAll(m => m.ProfileID != id && ids.Contains(m.ProfileID));
			}
			Users.Save();
			return Reply.Of(new Dictionary<string, object> { { "message", kicked + " members kicked" } });
		}

		// Locks an open club (a PIN is made when it has none) or opens a locked one.
		Reply LockClub(Request r)
		{
			string id = Users.PlainId(r["userID"]);
			string bundle = r["bundle"];
			lock (Users.Clubs)
			{
				Club club = Users.Clubs.Find(c => c.Bundle == bundle && c.OwnerId == id);
				if (club == null) return Reply.Of(Error("error", "You don't own a club"));
				club.IsPublic = r["lock"] != "true";
				if (!club.IsPublic && string.IsNullOrEmpty(club.Password)) lock (pins) club.Password = pins.Next(1000, 10000).ToString(CultureInfo.InvariantCulture);
			}
			Users.Save();
			return Reply.Of(new Dictionary<string, object>());
		}

		Reply ReportClub(Request r)
		{
			string id = Users.PlainId(r["userID"]);
			int clubId;
			if (string.IsNullOrEmpty(id) || !int.TryParse(r["clubID"], out clubId)) return Reply.Of(Error("error", "no userID or clubID"));
			int type;
			int.TryParse(r["type"], out type);
			lock (Users.Clubs)
			{
				Club club = Users.Clubs.Find(c => c.Bundle == r["bundle"] && c.ID == clubId);
				if (club == null) return Reply.Of(Error("error", "No such club"));
				club.Reports.Add(new ClubReport {
					From = id, Type = type, Reported = Users.PlainId(r["reportedID"]), EventId = r["eventID"],
					ImageUrl = r["imageUrl"], Name = r["name"], Time = UnixSeconds(DateTime.UtcNow) });
			}
			Users.Save();
			return Reply.Of(new Dictionary<string, object> { { "message", "Thank you, your report was sent" } });
		}

		// The owner starts an event of ClubEventDays days; one runs at a time.
		Reply CreateClubEvent(Request r)
		{
			string id = Users.PlainId(r["userID"]);
			string bundle = r["bundle"];
			int type;
			int.TryParse(r["type"], out type);
			Dictionary<string, object> json;
			lock (Users.Clubs)
			{
				Club club = Users.Clubs.Find(c => c.Bundle == bundle && c.OwnerId == id);
				if (club == null) return Reply.Of(Error("error", "You don't own a club"));
				if (EventRunning(club)) return Reply.Of(Error("error", "Your club is already in event " + club.Event.Title));
				int next = 1;
				foreach (Club c in Users.Clubs)
					if (c.Event != null) next = Math.Max(next, c.Event.ID + 1);
				DateTime now = DateTime.UtcNow;
				club.Event = new ClubEvent {
					ID = next, Type = type, Title = r["title"] ?? string.Empty, Description = r["description"] ?? string.Empty,
					Start = UnixSeconds(now), End = UnixSeconds(now.AddDays(ClubEventDays)) };
				byte[] image;
				if (r.Files.TryGetValue("image", out image) && image.Length > 0) club.Event.Image = image;
				foreach (ClubMember m in club.Members) club.Event.StartScores[m.ProfileID] = TotalScore(m.ProfileID, bundle);
				json = EventJson(club);
			}
			Users.Save();
			return Reply.Of(new Dictionary<string, object> { { "club_event", json } });
		}

		// The members' experience gained since the last event of the player's club started.
		Reply GetClubEventResult(Request r)
		{
			string id = Users.PlainId(r["userID"]);
			string bundle = r["bundle"];
			var scores = new List<object>();
			lock (Users.Clubs)
			{
				Club club = ClubOfMember(id, bundle);
				if (club == null) return Reply.Of(Error("error", "You are not in a club"));
				if (club.Event == null) return Reply.Of(Error("error", "Your club has no event"));
				foreach (ClubMember m in club.Members)
				{
					long start;
					if (!club.Event.StartScores.TryGetValue(m.ProfileID, out start)) start = m.JoinScore;
					User u = Users.Find(m.ProfileID, bundle);
					scores.Add(new Dictionary<string, object> {
						{ "name", m.Name ?? m.ProfileID }, { "score", (int)Math.Max(0, TotalScore(m.ProfileID, bundle) - start) },
						{ "guid", m.ProfileID }, { "country_code", u == null ? string.Empty : u.Country ?? string.Empty } });
				}
			}
			return Reply.Of(new Dictionary<string, object> { { "scores", scores } });
		}
	}
}
