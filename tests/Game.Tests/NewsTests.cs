using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// J22 news ticker, J23 weekly leaderboard and stats, J24 speed-hack time check, from the garage.
public class NewsTests : GameTest
{
	readonly StringWriter log = new StringWriter();
	/// <summary>
	/// Kept so Dispose can restore the real console.
	/// </summary>
	readonly TextWriter console = Console.Out;

	public NewsTests()
	{
		Console.SetOut(log);
		SpeedHackChecker.speedHackDetected = false;
	}

	public override void Dispose()
	{
		Console.SetOut(console);
		SpeedHackChecker.speedHackDetected = false;
		// The base cleanup runs last, after the console is back.
		base.Dispose();
	}

	void Garage()
	{
		Boot();
		Assert.True(EngineLoop.RunUntil(SignedIn, 500));
	}

	static string Text(string path)
	{
		GameObject go = GameObject.Find(path);
		// Fails with the path named instead of a null reference when the label is missing.
		Assert.True(go != null, "no active GameObject " + path);
		return go.GetComponent<UILabel>().text;
	}

	[Fact]
	public void TickerShowsThePlayersHeadlinesInOrderAndWraps()
	{
		((Dictionary<string, object>)Server.Data.Root["News"])["DE"] = new List<object> { "Erste", "Zweite" };
		// German is selected so the ticker reads the DE list.
		Translations.SwitchLanguageTo(LanguageCode.DE);
		Garage();
		Assert.True(EngineLoop.RunUntil(() => Text("NewsTicker") == "Erste", 100));
		Assert.True(EngineLoop.RunUntil(() => Text("NewsTicker") == "Zweite", 1000));
		Assert.True(EngineLoop.RunUntil(() => Text("NewsTicker") == "Erste", 1000));
		// A swipe back past the start brings the previous headline.
		GameObject.Find("NewsTicker").SendMessage("OnSwipe", 3000f);
		Assert.True(EngineLoop.RunUntil(() => Text("NewsTicker") == "Zweite", 100));
	}

	[Fact]
	public void TickerPollsAgainAfterAReplyThatIsNoNews()
	{
		// A small NewsNextUpdate makes the next poll come within the waits below.
		Server.Data.Root["NewsNextUpdate"] = 1;
		Garage();
		Assert.True(EngineLoop.RunUntil(() => Text("NewsTicker") != "", 100));
		// For a while the address answers plain text, not news JSON (here the server's clock).
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url + "get_time.jsp?");
		// Waits for the ticker to log the bad reply, under either message, before the address is
		// restored.
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(5); return log.ToString().Contains("news error") || log.ToString().Contains("UILabelNews"); }, 400));
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url);
		((Dictionary<string, object>)Server.Data.Root["News"])["EN"] = new List<object> { "Fresh" };
		// Once the address answers with news again, the new headline shows, so the bad reply did
		// not stop the polling.
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(5); return Text("NewsTicker") == "Fresh"; }, 400));
	}

	[Fact]
	public void NoNewsLeavesTheTickerEmpty()
	{
		((Dictionary<string, object>)Server.Data.Root["News"])["EN"] = new List<object>();
		Garage();
		// Only log output written after the garage opened is checked for exceptions.
		int seen = log.ToString().Length;
		EngineLoop.RunFrames(200);
		Assert.Equal("", Text("NewsTicker"));
		Assert.DoesNotContain("Exception", log.ToString().Substring(seen));
	}

	[Fact]
	public void CompetitionListsLastWeekInRankOrderWithMyRankFlagsAndAvatars()
	{
		// Scores go under the key of the week seven days back, the week the board lists.
		string lastWeek = GameServer.Server.WeekKey(DateTime.UtcNow.AddDays(-7));
		GameServer.User rival = Server.Users.Get("g0000000002", GameConfig.bundleIdentifier);
		rival.Name = "Rival";
		rival.Country = "DE";
		rival.Avatar = new Texture2D(4, 4).EncodeToPNG();
		rival.WeekScores[lastWeek] = 900;
		GameServer.User me = Server.Users.Get("g0000000001", GameConfig.bundleIdentifier);
		me.Name = "Player";
		me.Country = "AE";
		me.WeekScores[lastWeek] = 700;
		// Avatars download through a DownloadManager; one is made if no instance exists yet.
		if (DownloadManager.instance == null)
			DownloadManager.instance = new GameObject("DownloadManager").AddComponent<DownloadManager>();
		Garage();
		Assert.True(EngineLoop.RunUntil(() => Text("WeeklyTimeLeft") != "", 200));
		TimeSpan left = DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(GetTimeEvent.nextWeek)) - DateTimeOffset.UtcNow;
		// The label gives days, hours and minutes until next week and then a final word; only the
		// part before the last space is compared.
		Assert.Equal(left.Days + "d " + left.Hours + "h " + left.Minutes + "m", Text("WeeklyTimeLeft").Substring(0, Text("WeeklyTimeLeft").LastIndexOf(' ')));

		Click("WeeklyButton");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("WeeklyRow1") != null, 100));
		Assert.Equal(new[] { "1", "Rival", "900" }, new[] { Text("WeeklyRow0/idLabel"), Text("WeeklyRow0/playerlabel"), Text("WeeklyRow0/scoreLabel") });
		Assert.Equal(new[] { "2", "Player", "700" }, new[] { Text("WeeklyRow1/idLabel"), Text("WeeklyRow1/playerlabel"), Text("WeeklyRow1/scoreLabel") });
		// The player's own row repeats its rank of 2.
		Assert.Equal("2", Text("MyWeeklyRow/idLabel"));
		Material flag0 = GameObject.Find("WeeklyRow0/flag").GetComponent<UITexture>().material;
		Material flag1 = GameObject.Find("WeeklyRow1/flag").GetComponent<UITexture>().material;
		Assert.Equal("flag_DE", flag0.mainTexture.name);
		Assert.Equal("flag_AE", flag1.mainTexture.name);

		// The rival's avatar is downloaded and found by the id the rows use.
		Assert.True(EngineLoop.RunUntil(() => DownloadManager.GetByUserId("g0000000002") != null, 200));
		// The row uses the same texture instance as the downloaded avatar, not a copy.
		Assert.Same(DownloadManager.GetByUserId("g0000000002").texture, GameObject.Find("WeeklyRow0/avatar").GetComponent<UITexture>().material.mainTexture);

		// The second click closes the board; exactly one view exists afterwards.
		Click("WeeklyButton");
		EngineLoop.RunFrames(30);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<LeaderBoardView2>());
	}

	[Fact]
	public void StatsShowWhatAPlayedSessionCounted()
	{
		Garage();
		Click("Button(single)");
		// A gameTime of 2 keeps the session short enough to return to the garage within 400
		// frames.
		PlayerPrefsWrapper.SetInt("gameTime", 2);
		Click("SoccerDrift");
		Click("Play");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SoccerDrift", 200));
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MainmenuGarage", 400));
		int seen = log.ToString().Length;
		Click("StatsButton");
		EngineLoop.RunFrames(2);
		Assert.Equal("Games played", Text("StatCompleteGameCount/nameLabel"));
		// One game played, level 1.00, and no wall-walk time after the short session.
		Assert.Equal("1", Text("StatCompleteGameCount/valueLabel"));
		Assert.Equal("1.00", Text("StatLevel/valueLabel"));
		Assert.Equal("0.00s", Text("StatWallWalkPeriod/valueLabel"));
		Assert.DoesNotContain("Exception", log.ToString().Substring(seen));
	}

	[Fact]
	public void ClockAheadOfTheServerStopsTheGameAndDisconnects()
	{
		Garage();
		Assert.True(EngineLoop.RunUntil(() => InboxManager.instance.IsAlive, 200));
		Assert.True(EngineLoop.RunUntil(() => log.ToString().Contains("Speed hack check : passed"), 1700));
		Assert.False(SpeedHackChecker.speedHackDetected);
		PhotonNetwork.offlineMode = true;
		// The server's time reply lags by 60 seconds, which makes the local clock look ahead of
		// it.
		Server.TimeCheckLagMs = 60000;
		Assert.True(EngineLoop.RunUntil(() => SpeedHackChecker.speedHackDetected, 1700));
		EngineLoop.RunFrames(2);
		// Detection freezes time and drops the connection.
		Assert.Equal(0f, Time.timeScale);
		Assert.False(PhotonNetwork.connected);
		Assert.Contains("Error: Speed hack : Your game clock runs faster than real time.", log.ToString());
	}
}
