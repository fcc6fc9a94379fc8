using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test: a fresh data folder, a fresh engine and its own web-server stand-in on a free port.
public abstract class GameTest : IDisposable
{
	protected readonly GameServer.Server Server;
	protected readonly string DataPath;

	protected GameTest()
	{
		DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
		EngineLoop.Reset();
		PhotonNetwork.Reset();
		NetworkLobby.FindingBestRegion = false;
		Time.timeScale = 1;
		GooglePlayGames.PlayGamesPlatform.FailSignIn = false;
		if (Social.localUser.authenticated) GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		ConfigFile.HasProperId = false;
		ConfigFile.UserIDAssigned = false;
		ConfigFile.UserToken = string.Empty;
		ConfigFile.BetaTesters = false;
		BetaTesterHandler.authorized = false;
		NetworkChecker.StartedOffline = false;
		Server = GameServer.Server.Start(0);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url);
	}

	public virtual void Dispose()
	{
		EngineLoop.Reset();
		// Profiles are cached per user with the log file open: close them for the next test.
		GameData.DestroyAll();
		((System.Collections.IDictionary)typeof(GameData).GetField("profiles", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		// Achievements the platform accepted are remembered per run: each test is a fresh run.
		((System.Collections.Generic.HashSet<string>)typeof(AchievementsHandler).GetField("unlocked", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		GameData.Enable = true;
		// Achievements unlocked in one test would stay unlocked for the rest of the process.
		((System.Collections.Generic.HashSet<string>)typeof(AchievementsHandler).GetField("unlocked", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		Server.Stop();
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}

	// The boot scene as the start builds it.
	protected NetworkChecker Boot()
	{
		Levels.StartGame();
		return UnityEngine.Object.FindObjectOfType<NetworkChecker>();
	}

	// From the booted garage: single player, the arena and Play, as the player clicks them.
	protected GameSession StartSession(string arena = "SoccerDrift")
	{
		Boot();
		Assert.True(EngineLoop.RunUntil(SignedIn, 500));
		Click("Button(single)");
		Click(arena);
		Click("Play");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == arena, 200));
		EngineLoop.RunFrames(2);
		return GameSession.Instance;
	}

	protected static bool SignedIn()
	{
		return ConfigFile.HasProperId && Application.loadedLevelName == "MainmenuGarage";
	}

	// The play log's records once the writer (GameData's worker thread, every 100 ms of real time) has flushed what done asks for.
	protected List<ActionV0> PlayLog(Func<List<ActionV0>, bool> done)
	{
		var types = (Dictionary<ushort, Type>)typeof(GameData).GetField("types", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		string file = Path.Combine(DataPath, ConfigFile.UserId + ".data");
		var records = new List<ActionV0>();
		EngineLoop.RunUntil(() =>
		{
			System.Threading.Thread.Sleep(10);
			records.Clear();
			if (!File.Exists(file)) return false;
			using (var reader = new BinaryReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
				while (reader.BaseStream.Position < reader.BaseStream.Length)
				{
					var action = (ActionV0)Activator.CreateInstance(types[reader.ReadUInt16()]);
					action.Read(reader);
					records.Add(action);
				}
			return done(records);
		}, 500);
		return records;
	}

	protected static void Click(string name)
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, "no active GameObject " + name);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		EngineLoop.RunFrames(1);
	}
}
