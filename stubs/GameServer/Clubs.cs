// Stand-in for the game's web server (not available here): the clubs it keeps, answered to get_club_info.jsp and renamed through update_club_member_name.jsp.
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		Dictionary<string, object> ClubJson(Club c)
		{
			var members = new List<object>();
			foreach (ClubMember m in c.Members)
				members.Add(new Dictionary<string, object> { { "profileID", m.ProfileID }, { "clubID", c.ID }, { "name", m.Name ?? m.ProfileID } });
			return new Dictionary<string, object> {
				{ "club_info", new Dictionary<string, object> {
					{ "ID", c.ID }, { "name", c.Name }, { "ownerId", c.OwnerId }, { "isPublic", c.IsPublic },
					{ "active", true }, { "memberCount", c.Members.Count } } },
				{ "members", members } };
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
					if (c.Members.Exists(m => m.ProfileID == id)) reply["club_join"] = ClubJson(c);
					if (c.OwnerId == id) reply["club_own"] = ClubJson(c);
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
	}
}
