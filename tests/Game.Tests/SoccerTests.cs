/*
 * Plays single-player soccer sessions and checks goals end to end: the score label, the room's
 * team scores, GotGoalAction in history, the goal replay and what it leaves behind, the play log's
 * records, and what the server counts after an upload. Goals are either driven by the car or added
 * straight into the session with AddAction. Full replays of GameSession.LastMatch run through
 * GameManager and are steered by their own UI. Dispose ends any full replay and sets the
 * director's time scale back to 1, because both are static and would otherwise carry into the next
 * test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// J13, J15: goals through the ball and the goals' triggers, the score and its records, the goal
// replay with Skip and Save, the match result at time-out, BFG guns, the director.
public class SoccerTests : GameTest
{
	public override void Dispose()
	{
		GameManager.EndFullReplay();
		Settings.DirectorTimeScale = 1f;
		base.Dispose();
	}

	/// <summary>
	/// The game time is set after the mode is clicked and before the arena and Play, so it is the
	/// value the session starts with; 0 keeps whatever the menu stored.
	/// </summary>
	GameSession StartSession(int gameTime = 0, string mode = "Free")
	{
		Boot();
		Assert.True(EngineLoop.RunUntil(SignedIn, 500));
		Click("Button(single)");
		Click(mode);
		if (gameTime > 0) PlayerPrefsWrapper.SetInt("gameTime", gameTime);
		Click("SoccerDrift");
		Click("Play");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SoccerDrift", 200));
		EngineLoop.RunFrames(2);
		return GameSession.Instance;
	}

	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, "no active GameObject " + name);
		return go;
	}

	static string Label(string name)
	{
		return Find(name).GetComponent<UILabel>().text;
	}

	static void Press(string name, bool down)
	{
		Find(name).SendMessage("OnPress", down, SendMessageOptions.DontRequireReceiver);
	}

	static bool Replaying()
	{
		return ReplayManager.Instance.CurrentReplaySession != null;
	}

	/// <summary>
	/// Waits until the log holds at least one record of type T, then returns every record.
	/// </summary>
	List<ActionV0> Records<T>()
	{
		return PlayLog(l => l.OfType<T>().Any());
	}

	// The play log uploaded once its writer has written a record of type T.
	void Upload<T>()
	{
		// The result is dropped: the call only waits for the record, so the upload carries it.
		Records<T>();
		bool done = false;
		GameData.Upload(() => done = true, null);
		Assert.True(EngineLoop.RunUntil(() => done, 1000));
	}

	[Fact]
	public void CarDrivesTheBallIntoTheBlueGoalScoresReplaysAndKicksOff()
	{
		GameSession session = StartSession();
		Assert.Equal("0:0", Label("ScoreLabel"));
		Press("Accelerate", true);
		// Holding the throttle from kick-off must drive the ball into a goal within 400 frames.
		Assert.True(EngineLoop.RunUntil(() => session.room.RedTeamScore > 0, 400), "no goal");
		Press("Accelerate", false);
		// The player starts on the red side: the blue goal counts for red.
		Assert.Equal("1:0", Label("ScoreLabel"));
		Assert.Equal(0, session.room.BlueTeamScore);
		Assert.Equal(1, session.player.GetScore());
		// Goal id 1 is the blue goal; id 0, the red goal, counts for blue in the time-out test.
		Assert.Equal(1, session.history.OfType<GotGoalAction>().Single().GoalId);
		Assert.False(session.myBall.glow.gameObject.activeSelf);

		Assert.True(EngineLoop.RunUntil(Replaying, 300));
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Skip") != null, 100));
		// The replay timer starts between 6 and 8, and after 60 more frames the replay is still
		// running until Skip.
		Assert.InRange(int.Parse(Label("ReplayTimer")), 6, 8);
		EngineLoop.RunFrames(60);
		Assert.True(Replaying());
		Click("Skip");
		EngineLoop.RunFrames(2);
		Assert.False(Replaying());
		// The replay's car and ball clone went with it.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<NetworkRigidbody>());
		Assert.Single(UnityEngine.Object.FindObjectsOfType<NetworkBall>());
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(new Vector3(0f, 1f, 0f), session.myBall.transform.position);
		Assert.True(session.myBall.glow.gameObject.activeSelf);
		Assert.Equal(RigidbodyConstraints.None, session.myBall.rigidbody.constraints);
		Assert.True(Find("MainCamera").GetComponent<Camera>().enabled);

		// The log is written once the session ends.
		Click("Pause Button");
		Click("Exit");
		// The single GoalV2 names this player and goal 1.
		GoalV2 goal = Records<GoalV2>().OfType<GoalV2>().Single();
		Assert.Equal(ConfigFile.UserId, goal.byPlayer);
		Assert.Equal(1, goal.goal);
	}

	[Fact]
	public void TimeOutGivesTheResultOfTheScoreAndAGoalOfNoGoalScoresNothing()
	{
		GameSession session = StartSession(3);
		var log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			// No goal has id 9: the console output is captured to find the error, and the score
			// must stay 0:0.
			session.AddAction(new GotGoalAction { CarId = session.cars[0].sessionId, GoalId = 9 });
			EngineLoop.RunFrames(1);
		}
		finally { Console.SetOut(console); }
		Assert.Contains("Unable to find goal of Id 9", log.ToString());
		Assert.Equal("0:0", Label("ScoreLabel"));

		// An own goal (the red goal) counts for blue: the match is lost.
		session.AddAction(new GotGoalAction { CarId = session.cars[0].sessionId, GoalId = 0 });
		EngineLoop.RunFrames(1);
		Assert.Equal("0:1", Label("ScoreLabel"));
		// The own goal takes the player's score to -1; at time-out the match is lost.
		Assert.Equal(-1, session.player.GetScore());
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MainmenuGarage", 400));
		List<ActionV0> records = Records<FootballLoseV0>();
		Assert.Single(records.OfType<FootballLoseV0>());
		Assert.Single(records.OfType<ShameGoalV0>());
		Assert.Empty(records.OfType<GoalV2>());
		// After the upload the server has counted one lost match and one own goal.
		Upload<FootballLoseV0>();
		GameServer.Progress progress = Server.Users.Get(ConfigFile.UserId, GameConfig.bundleIdentifier).Progress;
		Assert.Equal(1, progress.Get("football_lose"));
		Assert.Equal(1, progress.Get("football_shame_goal"));
	}

	[Fact]
	public void SavedGoalReplayIsKeptAfterARestartAndPlaysAgain()
	{
		// Nulling the static cache makes GetReplaies read the saved replays again, and clearing it
		// first keeps replays held in memory by an earlier test out of the count.
		ReplayManager.replaies = null;
		GameSession session = StartSession();
		session.AddAction(new GotGoalAction { CarId = session.cars[0].sessionId, GoalId = 1 });
		Assert.True(EngineLoop.RunUntil(Replaying, 300));
		Click("Save");
		// The Save button hides once it has been clicked.
		Assert.False(GameObject.Find("Save") != null);
		Assert.True(EngineLoop.RunUntil(() => !Replaying(), 1500));

		// A restart: the cache is gone, the saved replay is read back from the profile's preferences.
		ReplayManager.replaies = null;
		GameSessionData saved = ReplayManager.GetReplaies().Single();
		Assert.Equal("SoccerDrift", saved.scene);
		Assert.Single(saved.actions.OfType<GotGoalAction>());
		ReplayManager.ViewReplay(saved);
		Assert.True(Replaying());
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("ReplayCamera") != null, 100));
		Assert.NotNull(GameObject.Find("ReplayCamera").GetComponent<ReplayCamera>().target);
		Assert.True(EngineLoop.RunUntil(() => !Replaying(), 1500));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void BFGPickedOnTheModePanelFiresTheBallFromTheGunItsCueShowsAndItsGoalCounts()
	{
		GameSession session = StartSession(mode: "BFG");
		Assert.Equal(GameSession.Mode.SingleBFG, session.mode);
		Assert.NotNull(GameObject.Find("BFGGui"));
		Assert.False(session.myBall.glow.gameObject.activeSelf);
		// The cued gun is the BFGTrigger with an active icon child; SingleOrDefault throws if more
		// than one trigger is cued at the same time.
		Func<BFGTrigger> cued = () => UnityEngine.Object.FindObjectsOfType<BFGTrigger>().SingleOrDefault(t => t.transform.Find("icon").gameObject.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => cued() != null, 60));
		BFGTrigger cue = cued();
		BFG gun = UnityEngine.Object.FindObjectsOfType<BFG>().Single(g => g.trigger == cue);
		Assert.True(EngineLoop.RunUntil(() => session.myBall.glow.gameObject.activeSelf, 60));
		// The fired ball's speed is 30 to one decimal place, and its dot product with the gun's
		// forward must exceed 29, a cosine above 29/30, so within about 15 degrees of the barrel.
		Assert.Equal(30f, session.myBall.rigidbody.velocity.magnitude, 1);
		Assert.True(Vector3.Dot(session.myBall.rigidbody.velocity, gun.transform.forward) > 29f);
		// The car in its path sends it back into the blue goal.
		Assert.True(EngineLoop.RunUntil(() => session.room.RedTeamScore > 0, 500));
	}

	[Fact]
	public void DirectorPausesChangesSpeedRemembersFollowAndClosesBackToPlay()
	{
		StartSession();
		EngineLoop.RunFrames(200);
		Click("DirectorButton");
		Assert.NotNull(GameObject.Find("Director"));
		Assert.Null(GameObject.Find("DirectorButton"));
		// Opening the director stops time and hides its own button.
		Assert.Equal(0f, Time.timeScale);
		Click("Blur");
		Click("DOF");
		Assert.True(EffectsManager.instance.fects[(int)EffectType.Blur].enabled);
		Assert.True(EffectsManager.instance.fects[9].enabled);
		Click("Follow");
		Assert.Equal(1, PlayerPrefsWrapper.GetInt("DirectorShouldFollow", 0));
		// TimeX shows 0.5x, and PlayPause then runs at that speed and hides Follow.
		Click("TimeX");
		Assert.Equal("0.5x", Label("label"));
		Click("PlayPause");
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Null(GameObject.Find("Follow"));

		// Pausing the game closes the director; resuming plays at the director's speed.
		Click("Pause Button");
		Assert.Null(GameObject.Find("Director"));
		Click("Resume");
		Assert.NotNull(GameObject.Find("DirectorButton"));
		Assert.Equal(0.5f, Time.timeScale);

		Click("DirectorButton");
		// Reopening the director shows Follow still on, from the pref saved when it was clicked.
		Assert.True(Find("Follow").transform.Find("icon_d").gameObject.activeSelf);
	}

	[Fact]
	public void FullReplayOfTheLastMatchSeeksChangesSpeedAndLikesAnotherPlayersReplayOnce()
	{
		// allowLike is a private static, so reflection sets it to true to let the Like button
		// appear for another player's replay.
		typeof(FullReplayGUI).GetField("allowLike", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		GameSession session = StartSession(4);
		session.AddAction(new GotGoalAction { CarId = session.cars[0].sessionId, GoalId = 1 });
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MainmenuGarage", 400));
		GameSessionData match = GameSession.LastMatch;
		GameServer.User other = Server.Users.Get("g0000000002", GameConfig.bundleIdentifier);
		// The other user's checksum is 77, the value later passed when that user's replay is
		// played.
		other.ReplayCrc = 77;

		// The player's upload of the match: the server keeps its file and checksum.
		var bytes = new MemoryStream();
		match.Write(new BinaryWriter(bytes));
		// Upload<UploadReplayV0> waits for this call's record and uploads it; afterwards the
		// server holds the bytes and checksum 5.
		GameData.UploadReplay(5, bytes.ToArray(), new byte[] { 1 }, "Goal", "SoccerDrift", "SingleFree", DateTime.UtcNow.ToOADate(), 4, (int)bytes.Length);
		Upload<UploadReplayV0>();
		GameServer.User me = Server.Users.Get(ConfigFile.UserId, GameConfig.bundleIdentifier);
		Assert.Equal(5, me.ReplayCrc);
		Assert.Equal(bytes.ToArray(), me.ReplayFile);

		// The player's own replay offers no like.
		GameManager.PlayFullReplay(match, ConfigFile.UserId, GameConfig.bundleIdentifier, 5);
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SoccerDrift", 200));
		EngineLoop.RunFrames(2);
		Assert.Null(GameObject.Find("Like"));
		Click("Pause Button");
		Click("Exit");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MainmenuGarage", 200));
		Assert.False(GameManager.IsFullReplay);

		// The same match is played as the other user's replay, under that user's checksum of 77.
		GameManager.PlayFullReplay(match, other.Id, GameConfig.bundleIdentifier, 77);
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SoccerDrift", 200));
		session = GameSession.Instance;
		EngineLoop.RunFrames(50);
		Assert.InRange(session.CurrentTime, 0.9f, 1.1f);
		Assert.NotNull(session.PlayerCar);
		Click("ForwardPlay3");
		EngineLoop.RunFrames(50);
		// After ForwardPlay3 and 50 frames the clock is near 3 and the injected goal is on the
		// score.
		Assert.InRange(session.CurrentTime, 2.9f, 3.1f);
		Assert.Equal(1, session.room.RedTeamScore);

		// Back to the start through the slider: the goal is undone.
		Find("ReplaySlider").GetComponent<UISlider>().Set(0f, true, true);
		Assert.Equal(0, session.room.RedTeamScore);
		Click("Pause");
		float at = session.CurrentTime;
		EngineLoop.RunFrames(20);
		Assert.Equal(at, session.CurrentTime);

		Click("Like");
		Assert.Null(GameObject.Find("Like"));
		// The like's own upload may leave before the record is written; the next upload carries it.
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("uploader") == null, 1000));
		// The second upload happens only if the like has not arrived yet; either way the server
		// must end with exactly one like.
		if (other.ReplayLikes == 0)
			Upload<LikeReplayV0>();
		Assert.Equal(1, other.ReplayLikes);
	}
}
