// Stand-in for the game's web server (not available here): the time event reply, with day/week/month boundaries and last week's rankings made from the experience each player uploaded.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	public partial class Server
	{
		const int RankListSize = 10;

		public static DateTime WeekStart(DateTime utc)
		{
			int back = ((int)utc.DayOfWeek + 6) % 7;
			return utc.Date.AddDays(-back);
		}

		public static string WeekKey(DateTime utc)
		{
			return WeekStart(utc).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}

		static string Ms(DateTime utc)
		{
			return UnixMs(utc).ToString(CultureInfo.InvariantCulture);
		}

		Reply GetTimeEvent(Request r)
		{
			DateTime now = DateTime.UtcNow;
			var reply = new Dictionary<string, object>();
			reply["now"] = Ms(now);
			reply["nextDay"] = Ms(now.Date.AddDays(1));
			reply["nextWeek"] = Ms(WeekStart(now).AddDays(7));
			reply["nextMonth"] = Ms(new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc).AddMonths(1));

			string bundle = r["bundle"];
			string lastWeek = WeekKey(now.AddDays(-7));
			User me = string.IsNullOrEmpty(r["userID"]) ? null : Users.Find(r["userID"], bundle);
			List<User> all = Users.All(bundle);
			var overall = Ranked(all, lastWeek, u => true);
			var country = Ranked(all, lastWeek, u => me != null && !string.IsNullOrEmpty(me.Country) && u.Country == me.Country);
			var friends = Ranked(all, lastWeek, u => me != null && (u == me || me.IsFriend(u.Id)));
			reply["last_score"] = me == null ? 0 : (int)Score(me, lastWeek);
			reply["last_overall_rank"] = RankOf(overall, me);
			reply["last_country_rank"] = RankOf(country, me);
			reply["last_friend_rank"] = RankOf(friends, me);
			reply["lastWeekOverall"] = Rows(overall, lastWeek);
			reply["lastWeekCountry"] = Rows(country, lastWeek);
			reply["lastWeekFriends"] = Rows(friends, lastWeek);
			return Reply.Of(reply);
		}

		static long Score(User u, string week)
		{
			long s;
			lock (u) return u.WeekScores.TryGetValue(week, out s) ? s : 0;
		}

		static List<User> Ranked(List<User> all, string week, Func<User, bool> filter)
		{
			var list = all.FindAll(u => filter(u) && Score(u, week) > 0);
			list.Sort((a, b) => Score(b, week).CompareTo(Score(a, week)));
			return list;
		}

		// 1-based place; 0 when the player had no score that week.
		static int RankOf(List<User> ranked, User me)
		{
			return me == null ? 0 : ranked.IndexOf(me) + 1;
		}

		List<object> Rows(List<User> ranked, string week)
		{
			var rows = new List<object>();
			for (int i = 0; i < ranked.Count && i < RankListSize; i++)
			{
				User u = ranked[i];
				rows.Add(new Dictionary<string, object> {
					{ "userID", u.Id }, { "name", u.Name ?? u.Id }, { "country", u.Country ?? string.Empty },
					{ "score", (int)Score(u, week) }, { "rank", i + 1 }, { "avatar", AvatarUrl(u) } });
			}
			return rows;
		}
	}
}
