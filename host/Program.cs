// The start: plays Unity's part for the boot scene. It starts the web-server stand-in on loopback,
// points ConfigFile at it (GAME_SERVER_URL), creates the boot scene's objects, runs the player loop
// and reads commands from standard input:
//   click NAME      sends OnClick to the active GameObject NAME, as NGUI's UICamera would
//   alert BUTTON    presses a button of the native alert (Prime31 stand-in)
//   send NAME MSG   sends message MSG to the active GameObject NAME, as a scene's button wiring would
//   frames N        runs N frames
//   quit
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

		Application.LoadLevel("SplashScene");
		EngineLoop.RunFrames(1);
		new GameObject("QualityManager").AddComponent<QualityManager>();
		new GameObject("GuiManager").AddComponent<GuiManager>();
		GameObject boot = new GameObject("NetworkChecker");
		boot.AddComponent<GetToken>();
		boot.AddComponent<NetworkChecker>();
		new GameObject("BetaTesterHandler").AddComponent<BetaTesterHandler>();

		// The boot: until the garage is loaded, an alert waits for an answer, or 30 s of play.
		EngineLoop.RunUntil(() => Application.loadedLevelName != "SplashScene" || Prime31.EtceteraAndroid.CurrentAlert != null, 1500);

		string line;
		while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] cmd = line.Trim().Split(new[] { ' ' }, 2);
			string arg = cmd.Length > 1 ? cmd[1].Trim() : "";
			switch (cmd[0])
			{
				case "click":
					GameObject go = GameObject.Find(arg);
					if (go == null) Console.WriteLine("No active GameObject " + arg);
					else go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
					EngineLoop.RunFrames(1);
					break;
				case "send":
					string[] to = arg.Split(new[] { ' ' }, 2);
					GameObject receiver = GameObject.Find(to[0]);
					if (receiver == null || to.Length < 2) Console.WriteLine("No active GameObject " + to[0]);
					else receiver.SendMessage(to[1].Trim());
					EngineLoop.RunFrames(1);
					break;
				case "alert":
					if (!Prime31.EtceteraAndroid.ClickAlertButton(arg)) Console.WriteLine("No alert button " + arg);
					EngineLoop.RunFrames(1);
					break;
				case "frames":
					EngineLoop.RunFrames(int.Parse(arg));
					break;
				case "quit":
					Application.Quit();
					break;
				case "":
					break;
				default:
					Console.WriteLine("Commands: click NAME, send NAME MESSAGE, alert BUTTON, frames N, quit");
					break;
			}
		}
		server.Stop();
		// The player's process ends here, whatever threads the scripts left running.
		Environment.Exit(0);
		return 0;
	}
}
