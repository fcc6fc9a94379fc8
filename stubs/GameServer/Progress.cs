// Stand-in for the game's web server (not available here): a player's totals, kept by replaying each uploaded play log through the same rules the game applies on the device, and the PostGameData reply made from them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GameServer
{
	public class Progress
	{
		public long Score;
		public string DayKey, MonthKey, WeekKey;
		public long DayScore, WeekScore, MonthScore;
		public int Coins;
		public int Gems;
		public double Fuel = 10;
		public DateTime FuelSync = DateTime.UtcNow;
		public string CoinAdsDay;
		public int CoinAds;
		// The achivements reply's numbers and flags, by their reply names.
		public Dictionary<string, double> Counts = new Dictionary<string, double>();
		public Dictionary<string, bool> Flags = new Dictionary<string, bool>();
		public Dictionary<string, int> CarAds = new Dictionary<string, int>();
		public Dictionary<string, int> Shares = new Dictionary<string, int>();

		public double Get(string key)
		{
			double v;
			return Counts.TryGetValue(key, out v) ? v : 0;
		}

		public void Add(string key, double amount)
		{
			Counts[key] = Get(key) + amount;
		}

		public void Max(string key, double value)
		{
			if (value > Get(key)) Counts[key] = value;
		}

		public bool Flag(string key)
		{
			bool v;
			return Flags.TryGetValue(key, out v) && v;
		}

		// Sets the flag and tells whether it was newly set: the game gives 500 XP the first time.
		public bool First(string key)
		{
			if (Flag(key)) return false;
			Flags[key] = true;
			return true;
		}
	}

	// What the game keeps for one session on the device (SessionV0): its kind and per-session counts.
	class PlaySession
	{
		// The game's enums as the SessionStarted records store them: GameSession.GameType
		// (None, SinglePlayer, Multiplayer), GameSession.Mode (SingleFree, SingleBFG, Multiplayer,
		// MultiplayerCaptureTheField) and SessionV0.GameDifficulty (None, Easy, Medium, Hard).
		public const int Multiplayer = 2, SingleFree = 0;
		public int GameType, Mode, Difficulty;
		public string Track;
		public int Donut, TyreBurst, BulbBurst, OnlineGoals, FreeGoals;
		public double Nos, Jump;

		public bool Online { get { return GameType == Multiplayer; } }
		public bool Counts { get { return Online || Mode == SingleFree; } }
	}

	public partial class Server
	{
		const double SecondsPerDay = 86400;

		int TotalFuelSlots { get { return ConfigInt("TotalFuelSlots", 10); } }
		int FuelSlotRefillTime { get { return ConfigInt("FuelSlotRefillTime", 20); } }

		int ConfigInt(string key, int fallback)
		{
			var vars = Data["Variables"] as Dictionary<string, object>;
			object v;
			int i;
			if (vars != null && vars.TryGetValue(key, out v) && int.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), out i)) return i;
			return fallback;
		}

		// Fuel comes back one slot per FuelSlotRefillTime minutes, up to TotalFuelSlots.
		void ChargeFuel(Progress p, DateTime now)
		{
			double minutes = (now - p.FuelSync).TotalMinutes;
			if (minutes > 0) p.Fuel = Math.Min(TotalFuelSlots, p.Fuel + minutes / FuelSlotRefillTime);
			p.FuelSync = now;
		}

		static void AddXP(User u, int xp)
		{
			Progress p = u.Progress;
			p.Score += xp;
			p.DayScore += xp;
			p.WeekScore += xp;
			p.MonthScore += xp;
			long w;
			u.WeekScores.TryGetValue(p.WeekKey, out w);
			u.WeekScores[p.WeekKey] = w + xp;
		}

		// Day, week and month totals start again when their period changes.
		static void RollPeriods(Progress p, DateTime now)
		{
			string day = now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			string week = WeekKey(now);
			string month = now.ToString("yyyy-MM", CultureInfo.InvariantCulture);
			if (p.DayKey != day) { p.DayKey = day; p.DayScore = 0; }
			if (p.WeekKey != week) { p.WeekKey = week; p.WeekScore = 0; }
			if (p.MonthKey != month) { p.MonthKey = month; p.MonthScore = 0; }
			if (p.CoinAdsDay != day) { p.CoinAdsDay = day; p.CoinAds = 0; }
		}

		static void Achieve(User u, string flag)
		{
			if (u.Progress.First(flag)) AddXP(u, 500);
		}

		// The 1, 2, 4 ... XP the game gives for a repeat, after 500 XP the first time.
		static void FirstOr(User u, string flag, int repeatXP)
		{
			if (u.Progress.First(flag)) AddXP(u, 500);
			else AddXP(u, repeatXP);
		}

		static void TimedRun(User u, double start, double finish, string best)
		{
			if (double.IsNaN(start)) return;
			double period = finish - start;
			if (period < 2) AddXP(u, 7);
			else if (period < 3) AddXP(u, 4);
			else if (period < 4) AddXP(u, 2);
			else if (period < 5) AddXP(u, 1);
			Progress p = u.Progress;
			if (p.Get(best) == 0 || period < p.Get(best)) p.Counts[best] = period;
			if (best == "dune" && period < 5) p.Add("dune_" + ((int)period + 1) + "_seconds", 1);
		}

		void Apply(User u, List<PlayRecord> records, DateTime now)
		{
			Progress p = u.Progress;
			PlaySession s = null;
			double nosOn = double.NaN, jumpOn = double.NaN, duneStart = double.NaN, raceStart = double.NaN, race2Start = double.NaN;
			foreach (PlayRecord r in records)
			{
				switch (r.Id)
				{
					case 1: case 22: case 80: case 94:
						s = new PlaySession { Mode = r.I(0), Difficulty = r.I(1) };
						s.GameType = r.Id == 94 ? r.I(4) : (s.Mode == PlaySession.Multiplayer || s.Mode == 3 ? PlaySession.Multiplayer : 1);
						if (r.Id == 80 || r.Id == 94) s.Track = r.S(3);
						if (s.Mode == PlaySession.SingleFree && !s.Online) p.Add("lone_ranger_count", 1);
						break;
					case 2: case 13:
						s = null;
						break;
					case 4:
						if (s == null) break;
						if (s.Online) p.Add("multi_cones", 1);
						else if (s.Difficulty == 1) p.Add("easy_cones", 1);
						else if (s.Difficulty == 2) p.Add("medium_cones", 1);
						else if (s.Difficulty == 3) p.Add("hard_cones", 1);
						break;
					case 5:
						p.Add(s != null && s.Online ? "fire_drift_multi" : "fire_drift_solo", 1);
						break;
					case 6: case 15: case 46:
						if (s == null) break;
						s.Donut++;
						p.Add("_360_1", 1);
						if (s.Donut % 50 == 0) { p.Add("_360_50", 1); AddXP(u, 5); }
						if (s.Donut % 20 == 0) { p.Add("_360_20", 1); AddXP(u, 1); }
						if (s.Donut % 10 == 0) p.Add("_360_10", 1);
						Achieve(u, "done_Doughnut");
						break;
					case 48:
						p.Add("wheelie", r.F(0));
						if (r.F(0) >= 1) { AddXP(u, 1); p.Add("wheelie_v1", 1); }
						break;
					case 34: p.Add("wheelie_front", 1); Achieve(u, "done_Wheelie"); break;
					case 35: p.Add("wheelie_rear", 1); Achieve(u, "done_Wheelie"); break;
					case 36: p.Add("wheelie_side", 1); Achieve(u, "done_SideWheel"); break;
					case 8: case 16: case 45:
						if (s == null) break;
						s.TyreBurst++;
						p.Add("one_tyres_burst", 1);
						if (s.TyreBurst % 4 == 0) { p.Add("four_tyres_burst", 1); AddXP(u, 2); }
						if (s.TyreBurst % 2 == 0) { p.Add("two_tyres_burst", 1); AddXP(u, 1); }
						Achieve(u, "done_BlownTire");
						break;
					case 9: case 17: case 44:
						if (s == null) break;
						s.BulbBurst++;
						p.Add("airport_burst_1", 1);
						if (s.BulbBurst % 200 == 0) { p.Add("airport_burst_200", 1); AddXP(u, 10); }
						if (s.BulbBurst % 20 == 0) { p.Add("airport_burst_20", 1); AddXP(u, 1); }
						if (s.BulbBurst % 5 == 0) p.Add("airport_burst_5", 1);
						Achieve(u, "done_BulbBurstSingle");
						break;
					case 10: case 18: case 40: FirstOr(u, "done_SnowManBursted", 1); p.Add("snowman_hit", 1); break;
					case 28: case 39: FirstOr(u, "done_HatsOff", 5); p.Add("snowman_hat_off", 1); break;
					case 11: case 41: FirstOr(u, "done_RecordVideo", 1); p.Add("video_recorded", 1); break;
					case 27: case 38: FirstOr(u, "done_FalconSitsOnCarHood", 3); p.Add("falcon_sits_on_car_hood", 1); break;
					case 32: case 37: FirstOr(u, "done_TigerHits", 1); p.Add("tiger_hits", 1); break;
					case 12: p.Add("credit_visit", 1); break;
					case 14: p.Add("nos_used", 1); break;
					case 23: p.Add("smoke_used", 1); break;
					case 47: p.Add("effect_used", 1); break;
					case 25: p.Add("application_started", 1); break;
					case 26: p.Add("profile_page_visited", 1); break;
					case 49: p.Add("moga_play", 1); break;
					case 50: p.Add("supply_used", 1); break;
					case 75: p.Add("save_decal", 1); Achieve(u, "ArtisticStreak"); break;
					case 19: duneStart = r.Time; break;
					case 20: case 21: TimedRun(u, duneStart, r.Time, "dune"); duneStart = double.NaN; break;
					case 29: raceStart = r.Time; break;
					case 30: case 31: TimedRun(u, raceStart, r.Time, "race"); raceStart = double.NaN; break;
					case 52: race2Start = r.Time; break;
					case 53: TimedRun(u, race2Start, r.Time, "race2"); race2Start = double.NaN; break;
					case 43:
						if (r.I(1) == 2) AddXP(u, 10);
						break;
					case 54:
						p.Add("air_time_total", r.F(0));
						p.Max("air_time_best", r.F(0));
						Achieve(u, "AirTime");
						break;
					case 69:
						p.Add("football_wall_walk", r.F(0));
						if (s != null && s.Online)
						{
							p.Add("online_wallwalk", r.F(0));
							if (p.Get("online_wallwalk") / 60 >= 5) Achieve(u, "WallRun");
						}
						break;
					case 73: nosOn = r.Time; break;
					case 74:
						if (!double.IsNaN(nosOn) && s != null && s.Online)
						{
							double t = (r.Time - nosOn) * SecondsPerDay;
							s.Nos += t;
							p.Add("online_nos_time_total", t);
							p.Max("online_nos_time_max", s.Nos);
							if (p.Get("online_nos_time_total") / 60 >= 5) Achieve(u, "GoTurbo");
						}
						nosOn = double.NaN;
						break;
					case 78: jumpOn = r.Time; break;
					case 79:
						if (!double.IsNaN(jumpOn) && s != null && s.Online)
						{
							double t = (r.Time - jumpOn) * SecondsPerDay;
							s.Jump += t;
							p.Add("online_jump_time_total", t);
							p.Max("online_jump_time_max", s.Jump);
							if (p.Get("online_jump_time_total") / 60 >= 10) Achieve(u, "FlyingMarvel");
						}
						jumpOn = double.NaN;
						break;
					case 55: case 68: case 77:
						if (s == null) break;
						if (r.Id == 77 && r.S(1) == u.Id)
						{
							p.Add("football_goal_count", 1);
							p.Add("goal_count", 1);
							p.Flags["done_goal"] = true;
						}
						if (s.Online)
						{
							s.OnlineGoals++;
							p.Add("online_goal", 1);
							p.Max("online_goal_max", s.OnlineGoals);
							Achieve(u, "FirstOnlineGoal");
							if (s.OnlineGoals >= 10) Achieve(u, "Rampage");
							if (s.OnlineGoals >= 15) Achieve(u, "BeastMode");
						}
						if (s.Mode == PlaySession.SingleFree)
						{
							s.FreeGoals++;
							p.Max("free_goal_max", s.FreeGoals);
							if (s.FreeGoals >= 10) Achieve(u, "LoneRanger");
						}
						break;
					case 56:
						if (s == null) break;
						if (s.Online)
						{
							p.Add("online_win", 1);
							Achieve(u, "WarmingUp");
							if (p.Get("online_win") >= 30) Achieve(u, "KingOfTheField");
							if (p.Get("online_win") >= 100) Achieve(u, "Champion");
						}
						if (s.Counts) { p.Add("football_win", 1); AddXP(u, 1); }
						break;
					case 57: if (s != null && s.Counts) p.Add("football_lose", 1); break;
					case 58: if (s != null && s.Counts) p.Add("football_draw", 1); break;
					case 59:
						if (s == null) break;
						if (s.Counts) p.Add("football_complete_game", 1);
						if (s.Online)
						{
							p.Add("online_game_count", 1);
							if (p.Get("online_game_count") >= 100) Achieve(u, "Veteran");
							if (s.Track == "SoccerDrift")
							{
								p.Add("online_day_count", 1);
								if (p.Get("online_day_count") >= 10) Achieve(u, "Daywalker");
							}
							else if (s.Track == "SoccerDrift_Night")
							{
								p.Add("online_night_count", 1);
								if (p.Get("online_night_count") >= 10) Achieve(u, "Nightwalker");
							}
						}
						break;
					case 60: if (s != null && s.Counts) p.Add("football_highest_score", 1); break;
					case 61:
						if (s != null && s.Online) { p.Add("football_hot_trick", 1); Achieve(u, "Hattrick"); }
						break;
					case 62: case 76:
						if (s == null) break;
						if (s.Counts) p.Add("football_save_goal", 1);
						if (r.Id == 76 && !r.B(3) && s.Online) { p.Add("fly_save_count", 1); Achieve(u, "FlyingSave"); }
						break;
					case 63: if (s != null && s.Counts) p.Add("football_shame_goal", 1); break;
					case 64: if (s != null && s.Counts) p.Add("football_pool_shot_goal", 1); break;
					case 65: if (s != null && s.Counts) p.Add("football_overtime_goal", 1); break;
					case 66: if (s != null && s.Counts) p.Add("football_long_goal", 1); break;
					case 67: if (s != null && s.Counts) p.Add("football_extra_time_added", 1); break;
					case 82: p.Coins = Math.Max(0, p.Coins + r.I(0)); break;
					case 96: p.Coins = Math.Max(0, p.Coins - VmPrice(r.S(0))); break;
					case 84:
						int shared;
						p.Shares.TryGetValue(r.S(0), out shared);
						p.Shares[r.S(0)] = shared + 1;
						break;
					case 24: case 33: case 81: case 92: case 101:
						string car = r.Fields.Count > 0 ? r.S(0) : string.Empty;
						if (!string.IsNullOrEmpty(car))
						{
							int watched;
							p.CarAds.TryGetValue(car, out watched);
							p.CarAds[car] = watched + 1;
							break;
						}
						p.Add(r.Id == 24 ? "ad_video_watched" : "ad_video_watched_v1", 1);
						if (r.Fields.Count > 3 && r.I(3) == 1) p.Fuel = Math.Min(TotalFuelSlots, p.Fuel + 1);
						if (r.Fields.Count > 4 && r.I(4) == 1) p.CoinAds++;
						break;
					case 103:
						u.ReplayCrc = r.I(0);
						u.ReplayFile = (byte[])r.Fields[1];
						byte[] thumbnail = (byte[])r.Fields[2];
						u.ReplayThumbnail = thumbnail.Length > 0 ? thumbnail : null;
						u.ReplayLikes = 0;
						break;
					case 104:
						User owner = Users.Find(r.S(0), r.S(1));
						if (owner != null && owner != u && owner.ReplayCrc == r.I(2))
							System.Threading.Interlocked.Increment(ref owner.ReplayLikes);
						break;
					case 93:
						ChargeFuel(p, DateTime.FromOADate(r.Time));
						p.Fuel = Math.Max(0, p.Fuel - 1);
						break;
				}
			}
			ChargeFuel(p, now);
		}

		Reply PostGameData(Request r)
		{
			string id = r["user"];
			if (string.IsNullOrEmpty(id)) return Reply.Of(Error("Error", "no user"));
			User u = Users.Get(id, r["bundle"]);
			DateTime now = DateTime.UtcNow;
			string logError = null;
			lock (u)
			{
				if (!string.IsNullOrEmpty(r["userName"])) u.Name = r["userName"];
				Dictionary<string, object> country = Data.CountryOf(r.RemoteAddress);
				if (country != null) u.Country = country["cc"] as string;
				RollPeriods(u.Progress, now);
				byte[] actions;
				if (r.Files.TryGetValue("actions", out actions))
					Apply(u, PlayLog.Parse(actions, out logError), now);
				else
					ChargeFuel(u.Progress, now);
			}
			Users.Save();
			if (logError != null) Console.Error.WriteLine("GameServer: PostGameData of " + u.Id + ": " + logError);
			return Reply.Text(Json.Write(GameDataReply(u)) + "\n");
		}

		static readonly string[] DoubleCounts = { "wheelie", "football_wall_walk", "dune", "race", "race2", "air_time_best", "air_time_total",
			"online_nos_time_total", "online_nos_time_max", "online_jump_time_total", "online_jump_time_max", "online_wallwalk" };
		static readonly string[] ReplyFlags = { "done_goal", "done_wheeldeal", "done_TigerHits", "done_FalconSitsOnCarHood", "done_HatsOff",
			"done_SnowManBursted", "done_BulbBurstSingle", "done_BlownTire", "done_RecordVideo", "done_Doughnut", "done_Wheelie", "done_SideWheel" };

		Dictionary<string, object> GameDataReply(User u)
		{
			Progress p = u.Progress;
			var a = new Dictionary<string, object>();
			int gold, silver, bronze;
			Medals(u, out gold, out silver, out bronze);
			lock (u)
			{
				foreach (var kv in p.Counts)
				{
					if (Array.IndexOf(DoubleCounts, kv.Key) >= 0) a[kv.Key] = kv.Value;
					else a[kv.Key] = (int)kv.Value;
				}
				foreach (string f in ReplyFlags) a[f] = p.Flag(f);
				a["coins"] = p.Coins;
				a["gems"] = p.Gems;
				a["car_ad_video_watched"] = new Dictionary<string, int>(p.CarAds);
				a["share_clicked"] = new Dictionary<string, int>(p.Shares);
				a["userID"] = u.Id;

				var reply = new Dictionary<string, object>();
				reply["score"] = (int)p.Score;
				reply["day_score"] = (int)p.DayScore;
				reply["week_score"] = (int)p.WeekScore;
				reply["month_score"] = (int)p.MonthScore;
				reply["competition_score"] = (int)p.WeekScore;
				reply["achivements"] = a;
				reply["need_avatar"] = u.Avatar == null;
				reply["gold_medals"] = gold;
				reply["silver_medals"] = silver;
				reply["bronze_medals"] = bronze;
				reply["ad_video_watched_max"] = ConfigInt("AdVideoWatchedMax", 50);
				// The player's place among the players of the game, by experience.
				int rank = 1;
				foreach (User o in Users.All(u.Bundle))
					if (o != u && o.Progress.Score > p.Score) rank++;
				reply["rank"] = rank;
				reply["fuel"] = (int)(p.Fuel * 1000);
				reply["level"] = (int)(1000 + p.Score);
				reply["level_xp"] = (int)(p.Score % 1000);
				reply["coin_ads_count"] = p.CoinAds;
				return reply;
			}
		}

		// Places 1, 2 and 3 of every finished week among the players of the same game.
		void Medals(User u, out int gold, out int silver, out int bronze)
		{
			gold = silver = bronze = 0;
			string thisWeek = WeekKey(DateTime.UtcNow);
			List<User> all = Users.All(u.Bundle);
			List<string> weeks;
			lock (u) weeks = new List<string>(u.WeekScores.Keys);
			foreach (string week in weeks)
			{
				if (week == thisWeek) continue;
				int place = Ranked(all, week, x => true).IndexOf(u) + 1;
				if (place == 1) gold++;
				else if (place == 2) silver++;
				else if (place == 3) bronze++;
			}
		}
	}
}
