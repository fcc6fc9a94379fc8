using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// J3, J4: GameData events reach the play log, XP and coins follow GameData's rules, the profile
// file round-trips, and the upload applies the server's reply.
public class ProfileTests : GameTest
{
	string LogFile { get { return Path.Combine(DataPath, ConfigFile.UserId + ".data"); } }

	static void PlaySession()
	{
		GameData.SessionStarted(GameSession.GameType.SinglePlayer, GameSession.Mode.SingleFree, SessionV0.GameDifficulty.Hard, "Arena");
		GameData.GoalAt(new Vector3(1, 2, 3), "me", 1, 1, true);
		GameData.GoalAt(new Vector3(4, 5, 6), "me", 1, 2, false);
		GameData.Donut();
		GameData.AddCoin(50);
		GameData.SessionFinished();
	}

	List<ActionV0> ReadLog(int count)
	{
		return PlayLog(l => l.Count >= count);
	}

	[Fact]
	public void EventsReachTheLogInOrderWithTheirFields()
	{
		PlaySession();
		// Waits until all six records have been flushed.
		List<ActionV0> log = ReadLog(6);
		Assert.Equal(new[] { typeof(SessionStartedV4), typeof(GoalV2), typeof(GoalV2), typeof(DonutV2), typeof(AddCoinV0), typeof(SessionFinishedV0) },
			log.ConvertAll(a => a.GetType()));
		var started = (SessionStartedV4)log[0];
		Assert.Equal(GameSession.Mode.SingleFree, started.mode);
		Assert.Equal(SessionV0.GameDifficulty.Hard, started.difficulty);
		Assert.Equal("Arena", started.track);
		var second = (GoalV2)log[2];
		Assert.Equal(new Vector3(4, 5, 6), second.pos);
		Assert.Equal(2, second.goal);
		Assert.False(second.grounded);
		Assert.Equal(50, ((AddCoinV0)log[4]).coinCount);
		// Record times do not go backwards from the first record to the last.
		Assert.True(log[0].Time <= log[5].Time);
	}

	[Fact]
	public void FirstDonutGivesXpOnceAndCoinsAddUp()
	{
		// Signs the platform user in first, as the achievement report below expects.
		Social.localUser.Authenticate(ok => { });
		Assert.True(EngineLoop.RunUntil(() => Social.localUser.authenticated, 10));
		GameData.SessionStarted(GameSession.GameType.SinglePlayer, GameSession.Mode.SingleFree, SessionV0.GameDifficulty.Easy);
		int xp = GameData.Current.MYXP;
		var log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			GameData.Donut();
			// The first donut adds 500 XP; the second adds none.
			Assert.Equal(xp + 500, GameData.Current.MYXP);
			GameData.Donut();
			Assert.Equal(xp + 500, GameData.Current.MYXP);
		}
		finally { Console.SetOut(console); }
		Assert.True(GameData.Current.done_Doughnut);
		Assert.Contains("achievement Doughnut progress 100", log.ToString());

		GameData.AddCoin(50);
		// Coins floor at zero: 50 minus 80 gives 0, not -30, and adding 30 then gives 30.
		GameData.AddCoin(-80);
		Assert.Equal(0, GameData.Current.Coins);
		GameData.AddCoin(30);
		Assert.Equal(30, GameData.Current.Coins);
	}

	[Fact]
	public void SavedProfileLoadsBack()
	{
		GameData profile = GameData.Current;
		profile.MYXP = 1234;
		profile.Coins = 56;
		profile.Gems = 7;
		profile.Fuel = 3.5f;
		profile.done_Doughnut = true;
		profile.SaveProfile();

		// A different key for the same user gives a new object read from the saved file, not the
		// cached one.
		GameData fresh = GameData.Get("another-guid-of-the-same-user");
		Assert.NotSame(profile, fresh);
		Assert.Equal(1234, fresh.MYXP);
		Assert.Equal(56, fresh.Coins);
		Assert.Equal(7, fresh.Gems);
		Assert.Equal(3.5f, fresh.Fuel, 3);
		Assert.True(fresh.done_Doughnut);
	}

	// A 0.6 profile has neither coins nor football counts nor wall-walk time: the current layout
	// without them loads each field it has.
	[Fact]
	public void OlderProfileLoadsTheFieldsItHas()
	{
		GameData profile = GameData.Current;
		profile.MYXP = 1234;
		profile.AirTimeTotal = 9.5f;
		profile.Fuel = 3.5f;
		profile.SaveProfile();
		string file = Path.Combine(DataPath, ConfigFile.UserId + ".profile");
		byte[] saved = File.ReadAllBytes(file);
		// Version (4 bytes), coins and gems (8), 14 football counts (56), then up to WheeliePeriod
		// (45), WallWalkPeriod (4) and the rest.
		var old = new List<byte>(BitConverter.GetBytes(0.6f));
		// Offset 68 skips version, coins, gems and football counts (4 + 8 + 56); 68 + 45 + 4 skips
		// WallWalkPeriod too, so 117 resumes at the rest.
		old.AddRange(new ArraySegment<byte>(saved, 68, 45));
		old.AddRange(new ArraySegment<byte>(saved, 117, saved.Length - 117));
		File.WriteAllBytes(file, old.ToArray());

		GameData fresh = GameData.Get("another-guid-of-the-same-user");
		Assert.Equal(1234, fresh.MYXP);
		Assert.Equal(9.5f, fresh.AirTimeTotal);
		Assert.Equal(3.5f, fresh.Fuel, 3);
	}

	[Fact]
	public void UploadSendsTheLogAndAppliesTheReply()
	{
		// Upload needs a proper id, as the last test checks.
		ConfigFile.HasProperId = true;
		// With the rival at 100000 and the novice at 10, the player's session places it between
		// them, at rank 2.
		Server.Users.Get("rival", GameConfig.bundleIdentifier).Progress.Score = 100000;
		Server.Users.Get("novice", GameConfig.bundleIdentifier).Progress.Score = 10;
		PlaySession();
		ReadLog(6);
		bool done = false;
		GameData.Upload(() => done = true, null);
		Assert.True(EngineLoop.RunUntil(() => done, 1000));
		// A successful upload leaves the log missing or empty.
		Assert.False(File.Exists(LogFile) && new FileInfo(LogFile).Length > 0);
		Assert.Equal(50, GameData.Current.Coins);
		Assert.True(GameData.Current.MYXP >= 500);
		Assert.Equal(2, GameData.Current.rank);

		GameData.AddCoin(5);
		ReadLog(1);
		// With the server offline the upload fails, and the one new coin record stays in the log.
		Server.Offline = true;
		bool failed = false;
		GameData.Upload(null, () => failed = true);
		Assert.True(EngineLoop.RunUntil(() => failed, 1000));
		Assert.Single(ReadLog(1));
	}

	[Fact]
	public void NothingIsQueuedWhileDisabledOrWithoutProperId()
	{
		GameData.Upload();
		// Without a proper id, no uploader object is made.
		Assert.Null(GameObject.Find("uploader"));
		GameData.Enable = false;
		ConfigFile.HasProperId = true;
		PlaySession();
		GameData.Upload();
		Assert.Null(GameObject.Find("uploader"));
		// Sleeps past the writer's 100 ms flush interval, so any record written while disabled
		// would have shown up.
		System.Threading.Thread.Sleep(300);
		Assert.False(File.Exists(LogFile) && new FileInfo(LogFile).Length > 0);
	}
}
