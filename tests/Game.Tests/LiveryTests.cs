using System.Threading;
using UnityEngine;
using Xunit;

// J8: the livery and decal editor over the garage, as the start builds it.
public class LiveryTests : GameTest
{
	// The garage, open for use (tutorial seen, shutter open).
	void Garage()
	{
		Boot();
		Assert.True(EngineLoop.RunUntil(() => SignedIn() && GameObject.Find("TutorialPanel") != null, 3000));
		GameObject.Find("Page2").SendMessage("OnSelectItem");
		GameObject.Find("Page3").SendMessage("OnSelectItem");
		Click("TutorialContinue");
		Assert.True(EngineLoop.RunUntil(() => SilderShutter.Instance.isOpen, 200));
		EngineLoop.RunFrames(2);
	}

	static string Count()
	{
		return GameObject.Find("CreatedDecalsCount").GetComponent<UILabel>().text;
	}

	static TextureProjector Livery(string car)
	{
		return CarInformations.all.Find(c => c.carName == car).carInstance.GetComponent<TextureProjector>();
	}

	// As NGUI's UICamera: press, drag, a frame, release.
	static void Drag(string handle, float x, float y)
	{
		GameObject go = GameObject.Find(handle);
		go.SendMessage("OnPress", true);
		go.SendMessage("OnDrag", new Vector2(x, y));
		EngineLoop.RunFrames(1);
		go.SendMessage("OnPress", false);
		EngineLoop.RunFrames(1);
	}

	static void OpenDecals()
	{
		Click("CustomizeButton");
		EngineLoop.RunFrames(60);
		Click("Decals");
		EngineLoop.RunFrames(30);
		Click("Shapes");
	}

	[Fact]
	public void DecalsAddedSavedAndLoadedBackOnTheRightCar()
	{
		Garage();
		PlayerPrefsWrapper.SetString("Beast_locked_status", "false");
		Click("NextRight");
		Assert.Same(Livery("Beast"), TextureProjector.Instance);

		OpenDecals();
		Assert.False(GameObject.Find("GuiCamera").GetComponent<Camera>().enabled);
		Click("decal_star");
		Assert.Equal("1/50", Count());
		Click("Red");
		Assert.Equal(Color.red, Livery("Beast").Decals[0].color);
		// Dragged a little: still on the car, kept. A second decal dragged far off it is deleted.
		Drag("GizmoMove", 30f, 20f);
		Assert.Equal("1/50", Count());
		Click("DecalDone");
		Click("decal_flame");
		Assert.Equal("2/50", Count());
		Drag("GizmoMove", 0f, 400f);
		Assert.Equal("1/50", Count());

		Click("CloseDecals");
		EngineLoop.RunFrames(30);
		Click("Back");
		Click("Save");
		Assert.True(EngineLoop.RunUntil(() => Server.ServerPref(ConfigFile.UserId, "Beast_projector") != null, 200));
		Assert.Equal(TextureProjector.GetLocalTexture("Beast"), Server.ServerPref(ConfigFile.UserId, "Beast_projector"));
		Assert.Equal("", TextureProjector.GetLocalTexture("DefaultCar"));
		Thread.Sleep(300);
		bool done = false;
		GameData.Upload(() => done = true, null);
		Assert.True(EngineLoop.RunUntil(() => done, 1000));
		Assert.Equal(1, Server.Users.Find(ConfigFile.UserId, GameConfig.bundleIdentifier).Progress.Get("save_decal"));

		// The next start: the livery is back on Beast only, and the editor lists it.
		EngineLoop.Reset();
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		Boot();
		Assert.True(EngineLoop.RunUntil(() => SignedIn() && SilderShutter.Instance != null && SilderShutter.Instance.isOpen, 3000));
		Assert.Single(Livery("Beast").Decals);
		Assert.Equal(Color.red, Livery("Beast").Decals[0].color);
		Assert.Empty(Livery("DefaultCar").Decals);
		// The garage opens on Beast, the car last chosen; its Customize button shows a frame later.
		EngineLoop.RunFrames(1);
		OpenDecals();
		Assert.Equal("1/50", Count());
		// Nothing changed since it was loaded: Back leaves without asking.
		Click("CloseDecals");
		EngineLoop.RunFrames(30);
		Click("Back");
		Assert.Null(GameObject.Find("SaveConfirmation"));
	}

	[Fact]
	public void LockedCarOpensNothingAndOnlyConfirmedChangesAreKept()
	{
		Garage();
		Click("NextRight");
		Assert.Null(GameObject.Find("CustomizeButton"));
		GameObject.Find("ProjectorNGUI").SendMessage("CustomizeClicked");
		EngineLoop.RunFrames(60);
		Assert.False(ProjectorNGUI.EditMode);
		Assert.Null(GameObject.Find("Pane(Buttons)"));

		Click("NextLeft");
		OpenDecals();
		Click("decal_star");
		Click("CloseDecals");
		EngineLoop.RunFrames(30);
		Click("Clear");
		Click("Cancel");
		Assert.Single(Livery("DefaultCar").Decals);
		// Leaving without saving: Discard puts back the last saved livery.
		Click("Back");
		Click("Discard");
		Assert.Empty(Livery("DefaultCar").Decals);
		Assert.Equal("", TextureProjector.GetLocalTexture("DefaultCar"));
	}
}
