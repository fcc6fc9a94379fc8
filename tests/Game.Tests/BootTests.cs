/*
 * Boots the game through Boot and steps its frames with EngineLoop, against the test server whose
 * Data["Variables"] holds the switches the config hands out. Each test sets server variables,
 * flags or prefs first, then runs frames until a scene name, an alert or an object turns up within
 * a limit; if it never does, RunUntil returns false and the assertion fails. The slow-server test
 * points the game, through GAME_SERVER_URL, at a local HTTP forwarder that holds config requests
 * back by counting game frames.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// J1: NetworkChecker fetches the config, applies the remote switches and loads the garage.
public class BootTests : GameTest
{
	Dictionary<string, object> Variables { get { return (Dictionary<string, object>)Server.Data["Variables"]; } }

	[Fact]
	public void BootFetchesConfigAppliesSwitchesAndLoadsGarage()
	{
		Variables["EntryAdEnabled"] = "false";
		// Set to true first, so the later Assert.False can only pass if the fetched "false" switch
		// overwrote it.
		AdManager.EntryAdEnabled = true;
		Boot();
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MainmenuGarage", 2000));
		Assert.False(AdManager.EntryAdEnabled);
		Assert.True(NetworkChecker.ReadyToPlayOffline);
		Assert.False(NetworkChecker.StartedOffline);
	}

	[Fact]
	public void BootLoadsTheSavedGarageOnlyWhenUnlocked()
	{
		GooglePlayGames.PlayGamesPlatform.FailSignIn = true;
		Boot();
		PlayerPrefsWrapper.SelectProfile(ConfigFile.UserId);
		PlayerPrefsWrapper.SetString("Last_Garage", "MainmenuSoccer");
		// Last_Garage names a garage whose "_Unlocked" key is not set yet, so the scene to load
		// stays the default garage.
		Assert.Equal("MainmenuGarage", NetworkChecker.sceneToLoad);
		// The unlock is written after Boot returns and MainmenuSoccer still loads, so the unlock
		// is read while frames run.
		PlayerPrefsWrapper.SetInt("MainmenuSoccer_Unlocked", 1);
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MainmenuSoccer", 2000));
	}

	[Fact]
	public void OfflineBootShowsConnectionErrorAndTryAgainRestarts()
	{
		Server.Offline = true;
		Boot();
		Assert.True(EngineLoop.RunUntil(() => Prime31.EtceteraAndroid.CurrentAlert != null, 2000));
		Assert.Equal("Connection error", Prime31.EtceteraAndroid.CurrentAlert.title);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("SplashScene", Application.loadedLevelName);

		// The server is back before "Try again" is clicked, so the retry can succeed; the click
		// also restores the time scale the alert had set to 0.
		Server.Offline = false;
		Assert.True(Prime31.EtceteraAndroid.ClickAlertButton("Try again"));
		Assert.Equal(1f, Time.timeScale);
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MainmenuGarage", 3000));
	}

	[Fact]
	public void OlderVersionNumberIsAskedToUpdate()
	{
		string bundleVersion = GameConfig.bundleVersion;
		// An ordinal string compare would put "1.10" before "1.9", so this pair only counts as
		// newer if the parts are compared as numbers, 10 > 9.
		Variables["AndroidVersion"] = "1.10";
		GameConfig.bundleVersion = "1.9";
		try
		{
			Boot();
			Assert.True(EngineLoop.RunUntil(() => GameObject.Find("UpdateGUI") != null, 1000));
		}
		finally { GameConfig.bundleVersion = bundleVersion; }
	}

	[Fact]
	public void ConfigRetryAfterATimeOutWaitsForASlowServer()
	{
		using (var slow = new SlowConfigServer(Server.Url))
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", slow.Url);
			Boot();
			Assert.True(EngineLoop.RunUntil(() => Prime31.EtceteraAndroid.CurrentAlert != null, 2000));
			Assert.True(Prime31.EtceteraAndroid.ClickAlertButton("Try again"));
			// Each frame sleeps 2 ms, so the forwarder threads get wall-clock time between frames
			// while the held config reply waits out its 100 frames.
			Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(2); return Application.loadedLevelName == "MainmenuGarage"; }, 1500));
		}
	}

	// The server stand-in behind a slow link: get_config.jsp is answered 2 s (100 frames) after it is
	// asked, the first one never; every other request at once.
	sealed class SlowConfigServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly HttpClient client = new HttpClient();
		readonly string target;
		int configRequests;
		public readonly string Url;

		public SlowConfigServer(string target)
		{
			this.target = target;
			// Binding to port 0 lets the OS pick a free port; the port is read and released so
			// HttpListener can take it.
			var port = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			port.Start();
			Url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
			port.Stop();
			listener.Prefixes.Add(Url);
			listener.Start();
			// Each request gets its own task, so a held config request doesn't block the others.
			Task.Run(() => { while (listener.IsListening) { var ctx = listener.GetContext(); Task.Run(() => Forward(ctx)); } });
		}

		void Forward(HttpListenerContext ctx)
		{
			if (ctx.Request.Url.AbsolutePath.EndsWith("get_config.jsp"))
			{
				// Requests arrive on parallel tasks, hence the atomic count; the first one returns
				// without a response and is left open.
				if (Interlocked.Increment(ref configRequests) == 1) return;
				// The wait also ends once the listener closes, so Dispose doesn't leave this
				// thread spinning.
				int asked = Time.frameCount;
				while (Time.frameCount < asked + 100 && listener.IsListening) Thread.Sleep(1);
			}
			var request = new HttpRequestMessage(new HttpMethod(ctx.Request.HttpMethod), target.TrimEnd('/') + ctx.Request.Url.PathAndQuery);
			if (ctx.Request.HasEntityBody)
			{
				request.Content = new StreamContent(ctx.Request.InputStream);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", ctx.Request.ContentType);
			}
			HttpResponseMessage reply = client.SendAsync(request).Result;
			byte[] body = reply.Content.ReadAsByteArrayAsync().Result;
			// Only the status and body are copied back to the game, not the reply's headers.
			ctx.Response.StatusCode = (int)reply.StatusCode;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
