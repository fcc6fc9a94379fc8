using System.Collections.Generic;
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
		Assert.Equal("MainmenuGarage", NetworkChecker.sceneToLoad);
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

		Server.Offline = false;
		Assert.True(Prime31.EtceteraAndroid.ClickAlertButton("Try again"));
		Assert.Equal(1f, Time.timeScale);
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MainmenuGarage", 3000));
	}
}
