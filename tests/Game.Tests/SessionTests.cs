using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// J12, J14: a single-player session started from the garage's Play, driven, paused and left.
public class SessionTests : GameTest
{
	// From the booted garage: the arena picked (the "gameTrack" its item writes) and Play.
	GameSession StartSession(string arena = "SoccerDrift")
	{
		Boot();
		Assert.True(EngineLoop.RunUntil(SignedIn, 500));
		PlayerPrefsWrapper.SetString("gameTrack", arena);
		Click("Play");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == arena, 200));
		EngineLoop.RunFrames(2);
		return GameSession.Instance;
	}

	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, "no active GameObject " + name);
		return go;
	}

	static void Press(string name, bool down)
	{
		Find(name).SendMessage("OnPress", down, SendMessageOptions.DontRequireReceiver);
	}

	[Fact]
	public void SessionFromTheGarageDrivesAndReturns()
	{
		GameSession session = StartSession();
		Assert.Equal(GameSession.GameType.SinglePlayer, session.gameType);
		GameObject car = session.PlayerCar;
		Assert.NotNull(car);
		Vector3 start = car.transform.position;
		Press("Accelerate", true);
		EngineLoop.RunFrames(100);
		Assert.True((car.transform.position - start).magnitude > 5f);
		Assert.Equal(((int)(car.GetComponent<Rigidbody>().velocity.magnitude * 3.6f)).ToString(), Find("SpeedLabel").GetComponent<UILabel>().text);
		Click("Pause Button");
		Assert.True(Find("PauseMenu").activeSelf);
		Vector3 paused = car.transform.position;
		float time = session.CurrentTime;
		EngineLoop.RunFrames(50);
		Assert.Equal(paused, car.transform.position);
		Assert.Equal(time, session.CurrentTime);
		Click("Resume");
		EngineLoop.RunFrames(10);
		Assert.NotEqual(paused, car.transform.position);
		Click("Pause Button");
		Click("Exit");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MainmenuGarage", 200));
	}
}
