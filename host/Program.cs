// The start: plays Unity's part. It starts the web-server stand-in on loopback, points ConfigFile at
// it (GAME_SERVER_URL), installs the level builder (Levels), loads the boot scene, runs the player
// loop and reads commands from standard input (Commands; the list is in the README).
using System;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		GameServer.Server server = GameServer.Server.Start();
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		Debug.Log("Game server stand-in on " + server.Url + ", game server URL " + Environment.GetEnvironmentVariable("GAME_SERVER_URL"));

		Levels.StartGame();
		// The boot: until the garage is loaded, an alert waits for an answer, or 30 s of play.
		EngineLoop.RunUntil(() => Application.loadedLevelName != Levels.Boot || Prime31.EtceteraAndroid.CurrentAlert != null, 1500);

		string line;
		while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
			Commands.Run(line);
		server.Stop();
		// A player's quit takes longer than one pass of the game's log writer (GameData writes what
		// was queued, then flushes and sleeps 100 ms): it gets that pass before the process ends.
		System.Threading.Thread.Sleep(250);
		// The player's process ends here, whatever threads the scripts left running.
		Environment.Exit(0);
		return 0;
	}
}
