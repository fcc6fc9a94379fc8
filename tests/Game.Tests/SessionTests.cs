/*
 * Drives single-player sessions through the same messages a player's touches send, such as OnPress
 * to named buttons and clicks on pause and exit, and checks the car, HUD, camera and pause state
 * along the way. Every test starts through the base class's Boot or StartSession. It then reads
 * two things back: the session's in-memory history of GameActions, counted by type, and the play
 * log's records, often reduced to type names so that their order can be compared. Finally an
 * upload shows what the server counted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// J12, J14: a single-player session started from the garage's pickers and Play, driven, paused,
// timed out or left, and its records in the play log and at the server.
public class SessionTests : GameTest
{
	/// <summary>
	/// Fails the test with the missing name, where a null would otherwise surface later as a
	/// NullReferenceException; GameObject.Find sees only active objects, so an inactive one fails
	/// here too.
	/// </summary>
	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, "no active GameObject " + name);
		return go;
	}

	/// <summary>
	/// OnPress is the message a touch button receives, so true and false act as a held and a
	/// released finger; DontRequireReceiver keeps an object with no handler from raising an error.
	/// </summary>
	static void Press(string name, bool down)
	{
		Find(name).SendMessage("OnPress", down, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The HUD shows this value times 3.6, cut to an int: 5.5 gives 19.8 and the label "19".
	/// </summary>
	static float Speed(GameObject car)
	{
		return car.GetComponent<Rigidbody>().velocity.magnitude;
	}

	/// <summary>
	/// The `is` test also matches subtypes of T, so a derived action counts as well.
	/// </summary>
	static int Count<T>(GameSession session) where T : GameAction
	{
		return session.history.Count(a => a is T);
	}

	/// <summary>
	/// count is a lower bound: PlayLog waits until at least that many records exist, and more may
	/// follow.
	/// </summary>
	List<ActionV0> Records(int count)
	{
		return PlayLog(l => l.Count >= count);
	}

	List<string> Log(int count)
	{
		return Records(count).ConvertAll(r => r.GetType().Name);
	}

	[Fact]
	public void SessionFromTheGarageDrivesAndIsLeftFromThePauseMenu()
	{
		GameSession session = StartSession();
		Assert.Equal(GameSession.GameType.SinglePlayer, session.gameType);
		GameObject car = session.PlayerCar;
		Assert.Equal("DefaultCar", car.name);
		Assert.Same(car.transform, SoccerCamera.Instance.target);

		Vector3 start = car.transform.position;
		Press("Accelerate", true);
		EngineLoop.RunFrames(100);
		// From rest, 100 frames of throttle must move the car between 15 and 25 units, a range
		// that leaves room for physics timing.
		Assert.InRange((car.transform.position - start).magnitude, 15f, 25f);
		Assert.Equal(((int)(Speed(car) * 3.6f)).ToString(), Find("SpeedLabel").GetComponent<UILabel>().text);

		float before = Speed(car);
		Press("NOS", true);
		EngineLoop.RunFrames(50);
		Press("NOS", false);
		// The boosted speed must exceed the speed before by more than 11, written as 10f * 1f +
		// 1f; the held and released NOS must also each leave exactly one action.
		Assert.True(Speed(car) > before + 10f * 1f + 1f, "NOS adds speed");
		Assert.InRange(CarControls.instance.ppGuiNos.progress, 79, 81);
		Assert.Equal(1, Count<NosOnAction>(session));
		Assert.Equal(1, Count<NosOffAction>(session));

		Press("JumpLeft", true);
		EngineLoop.RunFrames(10);
		Assert.True(car.transform.position.y > start.y + 0.3f);
		// The second press comes while the car is still in the air, above start plus 0.3, so the
		// count of JumpActions stays at 1.
		Press("JumpLeft", true);
		EngineLoop.RunUntil(() => car.GetComponent<CarControl>().grounded, 200);
		EngineLoop.RunFrames(10);
		Assert.Equal(1, Count<JumpAction>(session));

		// The fly-by has ended in the chase camera.
		Assert.True(Find("MainCamera").GetComponent<CameraControl>().enabled);
		Assert.Same(car.transform, Find("MainCamera").GetComponent<CameraControl>().Target);

		Click("Pause Button");
		Click("Exit");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MainmenuGarage", 200));
		Assert.Equal(1f, Time.timeScale);
		// At least seven records: the first Session record is the start, the jump appears as a
		// single on/off pair, and the close by the user comes last.
		List<string> log = Log(7);
		Assert.Equal("SessionStartedV4", log.First(n => n.StartsWith("Session")));
		Assert.Equal(new[] { "JumpOnV0", "JumpOffV0" }, log.Where(n => n.StartsWith("Jump")));
		Assert.Equal("SessionClosedByUserV0", log.Last());

		bool done = false;
		// The callback runs once the upload has finished, and only then is the server's progress
		// for this user read.
		GameData.Upload(() => done = true, null);
		Assert.True(EngineLoop.RunUntil(() => done, 1000));
		Assert.Equal(1, Server.Users.Get(ConfigFile.UserId, GameConfig.bundleIdentifier).Progress.Get("lone_ranger_count"));
	}

	[Fact]
	public void TimedSessionRecordsItsStartEndAndRewardWithThePickedDifficulty()
	{
		Boot();
		Assert.True(EngineLoop.RunUntil(SignedIn, 500));
		Click("Button(single)");
		Click("Medium");
		// Set after the difficulty pick and before Play, so the session reads a short game time
		// and a coin reward of 40.
		PlayerPrefsWrapper.SetInt("gameTime", 2);
		PlayerPrefsWrapper.SetInt("quickMoney", 40);
		Click("ArenaNext");
		Click("Play");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SoccerDrift_Night", 200));
		EngineLoop.RunFrames(2);
		// Medium keeps two of the three AI cars.
		Assert.Equal(2, Find("DifficultyDetector").transform.childCount);
		int coins = GameData.Current.Coins;

		// No input is given: the session times out by itself at 0:0 and returns to the garage.
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MainmenuGarage", 300));
		Assert.Equal(coins + 40, GameData.Current.Coins);
		List<ActionV0> records = Records(5);
		var started = records.OfType<SessionStartedV4>().Single();
		Assert.Equal(GameSession.GameType.SinglePlayer, started.gameType);
		Assert.Equal(GameSession.Mode.SingleFree, started.mode);
		Assert.Equal(SessionV0.GameDifficulty.Medium, started.difficulty);
		Assert.Equal("SoccerDrift_Night", started.track);
		Assert.Equal("DefaultCar", started.car);
		// Skipping past SessionStartedV4 ignores records from earlier in the boot; after it come,
		// in order, the draw, completion, the 40 coins and the finish.
		Assert.Equal(new[] { "FootballDrawV0", "CompleteGameV0", "AddCoinV0", "SessionFinishedV0" }, records.Skip(records.IndexOf(started) + 1).Select(r => r.GetType().Name));
	}

	[Fact]
	public void PauseStopsTimeAndResumeOnlyUndoesAPause()
	{
		GameSession session = StartSession();
		GameObject car = session.PlayerCar;
		Press("Accelerate", true);
		EngineLoop.RunFrames(20);

		// Resume with no pause in effect must record no PauseGameAction.
		Find("HUD").SendMessage("Resume");
		EngineLoop.RunFrames(1);
		Assert.Equal(0, Count<PauseGameAction>(session));

		Click("Pause Button");
		Assert.True(Find("PauseMenu").activeSelf);
		Assert.Null(GameObject.Find("Controls"));
		Assert.True(session.GetComponent<CarMain>().gamePaused);
		Vector3 at = car.transform.position;
		float time = session.CurrentTime;
		// Car position, session clock and history length are taken here and must stay unchanged
		// for 50 paused frames.
		int recorded = session.history.Count;
		EngineLoop.RunFrames(50);
		Assert.Equal(at, car.transform.position);
		Assert.Equal(time, session.CurrentTime);
		Assert.Equal(recorded, session.history.Count);

		Click("Resume");
		Assert.False(session.gamePaused);
		Assert.NotNull(GameObject.Find("Controls"));
		EngineLoop.RunFrames(10);
		Assert.NotEqual(at, car.transform.position);
		Assert.True(session.CurrentTime > time);

		// The goal shutter is closing: the pause is refused.
		session.preventPauseBeforeReplay = true;
		// The refused pause leaves gamePaused false and the time scale at 1.
		Click("Pause Button");
		Assert.False(session.gamePaused);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void DonutsAndFireDriftOfTheOwnCarAreLogged()
	{
		GameSession session = StartSession();
		Press("Accelerate", true);
		EngineLoop.RunFrames(100);
		// Boost, drift right and steer right are all held at speed for 600 frames; the log must
		// then hold exactly one FireDriftV0 and at least one DonutV2.
		Press("NOS", true);
		Press("DriftRight", true);
		Press("Right", true);
		EngineLoop.RunFrames(600);
		Click("Pause Button");
		Click("Exit");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MainmenuGarage", 200));
		List<string> log = Log(4);
		Assert.Equal(1, log.Count(n => n == "FireDriftV0"));
		Assert.True(log.Count(n => n == "DonutV2") >= 1);
	}
}
