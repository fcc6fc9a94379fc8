using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

// J6 shop, J7 video ads, J9 sharing, in the garage as the start builds it.
public class ShopTests : GameTest
{
	void Garage()
	{
		Boot();
		Assert.True(EngineLoop.RunUntil(SignedIn, 2000));
		EngineLoop.RunFrames(5);
	}

	static string Text(string name)
	{
		return GameObject.Find(name).GetComponentInChildren<UILabel>().text;
	}

	static bool Shown(string dialog)
	{
		return GameObject.Find(dialog) != null;
	}

	GameServer.Progress ServerProgress()
	{
		return Server.Users.Find(ConfigFile.UserId, GameConfig.bundleIdentifier).Progress;
	}

	// The log is written by GameData's worker every 100 ms of real time; then it is uploaded.
	static void Upload()
	{
		Thread.Sleep(300);
		bool done = false;
		GameData.Upload(() => done = true, null);
		Assert.True(EngineLoop.RunUntil(() => done, 1000));
		EngineLoop.RunFrames(60);
	}

	[Fact]
	public void NosIsBoughtWithCoinsAtTheServersPriceAndRefusedWithTooFew()
	{
		Garage();
		Click("Button(coins)");
		Click("WatchCoinsAd");
		Assert.True(EngineLoop.RunUntil(() => Shown("YouGotCoinsFromVideoAd"), 50));
		Click("OK");
		Assert.Equal("25", Text("CoinCount"));

		Click("Button(nos)");
		Assert.Equal("20", Text("Nos25"));
		Click("Nos75");
		Assert.Equal("You don't have enough coins.", Text("CustomLabelMessage"));
		Click("OK");
		Assert.Equal("0", Text("NosCount"));
		Assert.Equal("25", Text("CoinCount"));

		Click("Nos25");
		Assert.Equal("25", Text("NosCount"));
		Assert.Equal("5", Text("CoinCount"));
		// The server takes the price off its count too, and its reply keeps the balance.
		Upload();
		Assert.Equal(5, ServerProgress().Coins);
		Assert.Equal("5", Text("CoinCount"));
	}

	[Fact]
	public void SubscriptionIsRefusedByBillingAndBalancesStay()
	{
		Garage();
		Click("Button(coins)");
		Click("Button(subscription)");
		Click("Buy");
		Assert.True(EngineLoop.RunUntil(() => Shown("CustomLabelMessage"), 20));
		Assert.Contains("not paid", Text("CustomLabelMessage"));
		Assert.False(ToggleUnlockButton.Subscribed);
		Assert.True(GameObject.Find("Button(nos)").GetComponent<BuyNos>().nosObj.activeSelf);
		Assert.Equal("0", Text("CoinCount"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void FreeNosAdGivesNosOrSaysNoAdIsAvailable(bool networks)
	{
		if (!networks)
			Server.Data.Root["AdPriority"] = new List<object>();
		Garage();
		Click("Button(nos)");
		Click("FreeNos");
		Click("WatchAd");
		EngineLoop.RunFrames(10);
		Assert.Equal(networks, Shown("YouGotNosFromVideoAd"));
		Assert.Equal(!networks, Shown("NoAdAvailable"));
		Assert.Equal(networks ? 5 : 0, PlayerPrefsWrapper.GetInt("NOS"));
	}

	[Fact]
	public void OutOfFuelTheMultiplayerButtonOffersTheFuelVideo()
	{
		Garage();
		ServerProgress().Fuel = 0;
		Upload();
		Click("MultiplayerButton");
		Assert.True(EngineLoop.RunUntil(() => Shown("FuelRefill"), 50));
		Click("Watch video");
		Assert.True(EngineLoop.RunUntil(() => Shown("YouGotFuelFromVideoAd"), 20));
		Assert.True(GameData.Current.hasFuel());
	}

	[Fact]
	public void CoinAdsStopAtTheDailyLimit()
	{
		Garage();
		AdManager.MaxCoinAdsPerDay = 1;
		Click("Button(coins)");
		Click("WatchCoinsAd");
		Assert.True(EngineLoop.RunUntil(() => Shown("YouGotCoinsFromVideoAd"), 50));
		// The upload the ad starts waits for the ad's record in the log (quick frames end its 0.2 s
		// before the writer's 100 ms sleep), so the server's reply keeps the day's count.
		EngineLoop.RunFrames(15);
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(5); return !Shown("uploader"); }, 500));
		Click("Button(coins)");
		Click("WatchCoinsAd");
		EngineLoop.RunFrames(10);
		Assert.Equal("You have watched all coin videos for today.", Text("CustomLabelMessage"));
		Assert.Equal("25", Text("CoinCount"));
	}

	[Fact]
	public void AdsPlaylistUnlocksItsOwnCarWhateverCarIsShown()
	{
		Garage();
		// Once the livery editor's start has shown the garage's buttons, the list hides them.
		EngineLoop.RunFrames(100);
		Click("Button(videoCars)");
		Click("VideoCar Tiger");
		Assert.True(EngineLoop.RunUntil(() => Shown("AdsPlaylist (UI)"), 20));
		Assert.Equal("5", Text("Countdown"));
		// Another car is shown during the countdown.
		EngineLoop.RunFrames(50);
		CarInformations other = CarInformations.all.Find(c => c.carName == "DefaultCar");
		GameObject.Find("_Inst_GarageScene").findChildByName<UIGridSelected>("camera").ForceSelected(other.gameObject);
		Assert.True(EngineLoop.RunUntil(() => PlayerPrefsWrapper.GetString("Tiger_locked_status", "true") == "false", 400));
		Assert.Equal(2, GameData.Current.ad_video_watched_cars["Tiger"]);
		// The playlist's end gives the garage its buttons back.
		Assert.Equal("Unlocked", Text("UnlockButton"));
		Assert.Equal("freecar_d", VideoCarsButton.Instance.gameObject.findChildByName<UITextureDynamic>("icon").File);
	}

	[Fact]
	public void SharesAreCountedByTheServerAndShownOnTheLockedCar()
	{
		Garage();
		Click("Button(share)");
		EngineLoop.RunFrames(2);
		Click("CarIcon Beast");
		Assert.Equal("0/3", Text("ShareCount"));
		Click("Button(shareCar)");
		Upload();
		Assert.Equal(1, ServerProgress().Shares["Beast"]);
		Assert.Equal(2, ServerProgress().Shares.Count);
		Assert.Equal("1/3", Text("ShareCount"));
		// The third share unlocks the car.
		Click("Button(shareCar)");
		Upload();
		Click("Button(shareCar)");
		Upload();
		Assert.Equal("Unlocked", Text("UnlockButton"));
		// An unlocked car offers no share.
		Click("CarIcon DefaultCar");
		Assert.Null(GameObject.Find("Button(shareCar)"));
	}

	// An AdMob ad pauses the garage music while it plays; closed before MinAdDuration it counts as
	// skipped, and the music comes back.
	[Fact]
	public void MusicStaysPausedDuringAnAdAndResumesWhenItIsClosedEarly()
	{
		Server.Data.Root["AdPriority"] = new List<object> { "AdMob" };
		float playSeconds = GoogleMobileAds.Api.InterstitialAd.PlaySeconds;
		GoogleMobileAds.Api.InterstitialAd.PlaySeconds = 1f;
		try
		{
			Garage();
			AudioSource music = SoundManager.Instance.audio;
			Assert.True(EngineLoop.RunUntil(() => music.isPlaying, 200));
			Click("Button(nos)");
			Click("FreeNos");
			Click("WatchAd");
			EngineLoop.RunFrames(10);
			Assert.False(music.isPlaying);
			Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(5); return Shown("DontSkipVideoAd"); }, 1000));
			Assert.True(music.isPlaying);
		}
		finally { GoogleMobileAds.Api.InterstitialAd.PlaySeconds = playSeconds; }
	}
}
