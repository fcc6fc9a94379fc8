using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J5: the garage as the builder makes it: hidden, new, locked and chosen cars, the tutorial's
// once-only rule, number plates, photo mode and the garage music.
public class GarageTests : GameTest
{
	/// <summary>
	/// An empty string hides no car, which the end of the first test relies on to bring Beast back.
	/// </summary>
	void HideCars(string cars)
	{
		((Dictionary<string, object>)Server.Data["Variables"])["HideCars"] = cars;
	}

	static UIGridSelected Selector
	{
		// Looked up anew on each access, so it follows the scene rebuilt by Restart.
		get { return GameObject.Find("_Inst_GarageScene").findChildByName<UIGridSelected>("camera"); }
	}

	static string Selected()
	{
		return Selector.Selected.GetComponent<CarInformations>().carName;
	}

	void OpenGarage()
	{
		Boot();
		// Waits for sign-in and a selected car within 3000 frames, then gives the garage five
		// frames to settle.
		Assert.True(EngineLoop.RunUntil(() => SignedIn() && Selector != null && Selector.Selected != null, 3000));
		EngineLoop.RunFrames(5);
	}

	void Restart()
	{
		// The engine is reset before signing out, so the next Boot starts fresh and has to sign in
		// again, as the first start did.
		EngineLoop.Reset();
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		OpenGarage();
	}

	[Fact]
	public void HiddenCarsAreSkippedLockedCarsNotSavedAndNewCarsShownFirst()
	{
		HideCars("Beast");
		OpenGarage();
		// With Beast hidden, the first car is DefaultCar and Beast has no icon, while Tiger is
		// shown with its lock.
		Assert.Equal("DefaultCar", Selected());
		Assert.Null(GameObject.Find("CarIcon Beast"));
		Assert.True(GameObject.Find("CarIcon Tiger").findChildByName("Lock").activeSelf);

		// NextLeft at the first car stays put, and NextRight past Tiger stays on it, so Tiger is
		// the last visible car here.
		Click("NextLeft");
		Assert.Equal("DefaultCar", Selected());
		Click("NextRight");
		Assert.Equal("Tiger", Selected());
		Assert.True(GameObject.Find("LockedGui") != null);
		Assert.False(GameObject.Find("FocusCamera").GetComponent<Camera>().enabled);
		Click("NextRight");
		Click("NextRight");
		Assert.Equal("Tiger", Selected());
		// Selecting the locked Tiger leaves the saved car as DefaultCar.
		Assert.Equal("DefaultCar", PlayerPrefsWrapper.GetString("car_body_model", ""));
		Click("CarIcon DefaultCar");
		Assert.Equal("DefaultCar", Selected());

		// The garage music: the intro, then its loop.
		Assert.True(EngineLoop.RunUntil(() => SoundManager.Instance.audio.clip != null, 100));
		Assert.Equal("GarageStart", SoundManager.Instance.audio.clip.name);
		EngineLoop.RunFrames(300);
		Assert.Equal("GarageLoop", SoundManager.Instance.audio.clip.name);

		// The server shows Beast again: the next garage opens on it, with its car (the config,
		// fetched again before the garage loads, leaves it in NewCars).
		HideCars("");
		// Zero here is what makes the next start fetch the config again.
		PlayerPrefs.SetInt("GetConfigVariables", 0);
		Restart();
		Assert.True(EngineLoop.RunUntil(() => Selected() == "Beast", 500));
		Assert.True(CarInformations.garageCar != null);
		Assert.True(GameObject.Find("CarIcon Beast") != null);
		// Once Beast has been shown, it is taken off NewCars, which ends up empty.
		Assert.Equal("", EncryptedPlayerPrefs.GetString("NewCars", ""));
	}

	[Fact]
	public void TutorialShowsOnceAndOpensTheShutter()
	{
		OpenGarage();
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("TutorialPanel") != null, 200));
		// Continue stays hidden until the third tutorial page has been selected.
		Assert.Null(GameObject.Find("TutorialContinue"));
		GameObject.Find("Page2").SendMessage("OnSelectItem");
		Assert.Null(GameObject.Find("TutorialContinue"));
		GameObject.Find("Page3").SendMessage("OnSelectItem");
		Click("TutorialContinue");
		Assert.Null(GameObject.Find("TutorialPanel"));
		Assert.True(EngineLoop.RunUntil(() => SilderShutter.Instance.isOpen, 100));

		// On the second start the shutter opens with no tutorial, because it is kept as seen.
		Restart();
		Assert.True(EngineLoop.RunUntil(() => SilderShutter.Instance.isOpen, 300));
		Assert.Null(GameObject.Find("TutorialPanel"));
	}

	[Fact]
	public void PlateGoesOnTheSelectedCarAndPhotoModeRestoresTheCamera()
	{
		OpenGarage();
		// Tiger is unlocked after the garage opens; without Beast hidden, Tiger is two NextRight
		// clicks from DefaultCar.
		PlayerPrefsWrapper.SetString("Tiger_locked_status", "false");
		Assert.NotNull(GameObject.Find("HintWheels"));
		Click("NextRight");
		Click("NextRight");
		Click("NumberPlate");
		GameObject.Find("NumberPlateGUI").findChildByName("Dubai").SendMessage("OnSelectItem");
		// The plate goes only on the selected car's body, not on DefaultCar's.
		Assert.NotNull(CarInformations.garageCar.findChildByName("Dubai"));
		Assert.Equal("Tiger Body", CarInformations.garageCar.name);
		Assert.Null(GameObject.Find("DefaultCar Body").findChildByName("Dubai"));
		Click("NumberPlateBack");

		Transform cam = GameObject.Find("MainCamera").transform;
		// The camera's z before photo mode; closing photo mode must put it back exactly and turn
		// both effects off.
		float z = cam.localPosition.z;
		Click("PhotoButton");
		Assert.False(CarInformations.garageCar.findChildByName("Startupobjects").activeSelf);
		Click("ZoomIn");
		Assert.True(cam.localPosition.z > z);
		Click("FocusButton");
		Click("BlurButton");
		Assert.True(cam.GetComponent<DepthOfFieldScatter>().enabled && cam.GetComponent<CC_RadialBlur>().enabled);
		Click("PhotoClose");
		Assert.Equal(z, cam.localPosition.z);
		Assert.False(cam.GetComponent<DepthOfFieldScatter>().enabled || cam.GetComponent<CC_RadialBlur>().enabled);
		Assert.True(CarInformations.garageCar.findChildByName("Startupobjects").activeSelf);
		Assert.NotNull(GameObject.Find("GarageGui"));
		Click("NumberPlate");
		Assert.NotNull(GameObject.Find("NumberPlateGUI"));

		// The garage opens on the chosen car, with its plate.
		Restart();
		Assert.Equal("Tiger", Selected());
		Assert.NotNull(CarInformations.garageCar.findChildByName("Dubai"));
	}
}
