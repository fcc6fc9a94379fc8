/*
 * Boots the game and checks each way sign-in can end: a verified id and a profile file, a name
 * restored from the server, a forged token, a failed sign-in, sign-out, the beta-tester gate and
 * the player-id label. Each test counts invocations of the static NetworkChecker.SignInCallBack
 * through Count. The constructor subscribes it before any Boot, and Dispose removes it, since
 * xUnit makes a new instance per test and a handler left on the static event would keep counting
 * for later tests.
 */
using System.IO;
using UnityEngine;
using Xunit;

// J2: sign-in, sign-out, player info, the beta-tester gate and ShowPlayerID.
public class SignInTests : GameTest
{
	/// <summary>
	/// Number of sign-in callbacks seen by this test instance.
	/// </summary>
	int callbacks;
	void Count() { callbacks++; }

	public SignInTests() { NetworkChecker.SignInCallBack += Count; }
	public override void Dispose() { NetworkChecker.SignInCallBack -= Count; base.Dispose(); }

	[Fact]
	public void SignInVerifiesSwitchesProfileAndNameComesBackFromServer()
	{
		Boot();
		Assert.True(EngineLoop.RunUntil(SignedIn, 3000));
		Assert.Equal("g0000000001", ConfigFile.UserId);
		Assert.Equal(1, callbacks);
		// A donut record makes GameData write the log file named after the signed-in id.
		GameData.Donut();
		Assert.True(EngineLoop.RunUntil(() => File.Exists(Path.Combine(DataPath, "g0000000001.data")), 500));

		PlayerPrefsWrapper.SetString("playerName", "Drifter");
		NamePoster.UpdateName();
		Assert.True(EngineLoop.RunUntil(() => Server.Users.Find("g0000000001", GameConfig.bundleIdentifier).Name == "Drifter", 500));
		// The local name is cleared, so after the second boot it can only come from the server.
		PlayerPrefsWrapper.SetString("playerName", "");

		// Resetting the loop and signing out makes the next Boot a fresh start that signs in
		// again.
		EngineLoop.Reset();
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		Boot();
		// The garage's menu start names an unnamed player "player" until the server's name arrives.
		Assert.True(EngineLoop.RunUntil(() => PlayerPrefsWrapper.GetString("playerName", "") == "Drifter", 3000));
	}

	[Fact]
	public void ForgedTokenIsRefusedAndTheIdStaysUnproven()
	{
		NetworkChecker checker = Boot();
		// Destroying GetToken keeps the forged token in place; the garage still loads, but the id
		// stays unproven.
		UnityEngine.Object.Destroy(checker.GetComponent<GetToken>());
		ConfigFile.UserToken = "forged";
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MainmenuGarage", 3000));
		Assert.False(ConfigFile.HasProperId);
	}

	[Fact]
	public void FailedSignInKeepsProfileAndStillCallsBack()
	{
		GooglePlayGames.PlayGamesPlatform.FailSignIn = true;
		string deviceUser = ConfigFile.UserId;
		Boot();
		// Even a failed sign-in must fire the callback; the profile stays the device's own and is
		// not authenticated.
		Assert.True(EngineLoop.RunUntil(() => callbacks > 0, 3000));
		EngineLoop.RunFrames(50);
		Assert.Equal(deviceUser, ConfigFile.UserId);
		Assert.False(ConfigFile.HasProperId);
		Assert.False(Social.localUser.authenticated);
	}

	[Fact]
	public void SignOutThenAchievementsButtonAsksToSignIn()
	{
		NetworkChecker checker = Boot();
		Assert.True(EngineLoop.RunUntil(SignedIn, 3000));
		int before = callbacks;

		// SignOut only asks: the user stays authenticated until OK, which fires one more callback
		// and stores 0 for lastTimeLoggedIn, where the default of 1 would show if it were unset.
		checker.SignOut();
		Assert.NotNull(GameObject.Find("SignOutConfirmation"));
		Assert.True(Social.localUser.authenticated);
		Click("OK");
		Assert.False(Social.localUser.authenticated);
		Assert.Equal(before + 1, callbacks);
		Assert.Equal(0, PlayerPrefs.GetInt("lastTimeLoggedIn", 1));

		new GameObject("Achievements").AddComponent<ShowAchievements>();
		Click("Achievements");
		Assert.NotNull(GameObject.Find("YouMustSignIn"));
		Click("Cancel");
		// With no network the button shows a different dialog instead of the sign-in prompt.
		Application.internetReachability = NetworkReachability.NotReachable;
		Click("Achievements");
		Assert.NotNull(GameObject.Find("ConnectThenTryAgain"));
		Assert.Null(GameObject.Find("YouMustSignIn"));
	}

	[Fact]
	public void BetaTesterGateRefusesAndQuitEndsTheRun()
	{
		ConfigFile.BetaTesters = true;
		Boot();
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("BetaTestersMessage") != null, 3000));
		GameObject dialog = GameObject.Find("BetaTestersMessage");
		Assert.Equal("Player Not Authorized!", dialog.transform.Find("Title").GetComponent<UILabel>().text);
		Assert.Equal(new[] { "Title", "Message", "Quit" }, ChildNames(dialog));
		Assert.False(BetaTesterHandler.authorized);
		// A hundred frames later the run is still on the splash scene, so the gate holds back the
		// garage until Quit.
		EngineLoop.RunFrames(100);
		Assert.Equal("SplashScene", Application.loadedLevelName);
		Click("Quit");
		Assert.True(EngineLoop.QuitRequested);
	}

	[Fact]
	public void ShowPlayerIDShowsTheSignedInIdAndName()
	{
		Boot();
		Assert.True(EngineLoop.RunUntil(SignedIn, 3000));
		GameObject go = new GameObject("PlayerID");
		UILabel label = go.AddComponent<UILabel>();
		go.AddComponent<ShowPlayerID>().PlayerID = label;
		EngineLoop.RunFrames(1);
		// Only the start of the text is compared, so anything the label adds after the name line
		// does not matter.
		Assert.StartsWith("Id : g0000000001\nName : Player\n", label.text);
	}

	/// <summary>
	/// Names of the direct children in transform order, for comparing the dialog's layout.
	/// </summary>
	static string[] ChildNames(GameObject go)
	{
		var names = new System.Collections.Generic.List<string>();
		foreach (Transform t in go.transform) names.Add(t.name);
		return names.ToArray();
	}
}
