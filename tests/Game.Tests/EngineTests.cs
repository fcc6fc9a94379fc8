using UnityEngine;
using Xunit;

// The engine's part the scenes rest on, seen through the game's scripts: screens the builder
// registers, and trigger volumes that things move into.
public class EngineTests : GameTest
{
	// The country picker registered as its prefab opens through GuiManager.SetGui as a live copy
	// with its scripts and fields: picking a flag cell tells the caller the cell's file and closes it.
	[Fact]
	public void RegisteredScreenOpensWithItsScriptsAndFields()
	{
		GameObject root = Levels.Inactive("CountrySelection");
		root.AddComponent<CountrySelection>();
		Levels.Child(root.transform, "flag_de").AddComponent<flagInformation>().fileName = "flag_de";
		Levels.Prefab("CountrySelection", root);

		GameObject gui = GuiManager.SetGui("CountrySelection", string.Empty);
		string picked = null;
		gui.GetComponent<CountrySelection>().OnSelection = f => picked = f;
		gui.SendMessage("OnSelectItem", gui.transform.Find("flag_de").gameObject);
		EngineLoop.RunFrames(1);

		Assert.Equal("flag_de", picked);
		Assert.True(gui == null);
	}

	// A car driven through a speed camera's trigger box: the trigger's OnTriggerEnter reaches
	// SpeedCameraTrigger, which has the camera check the car's speed and fine it once.
	[Fact]
	public void CarDrivenThroughSpeedCameraTriggerIsFined()
	{
		GameObject camera = Levels.Inactive("SpeedCamera");
		SpeedCamera speedCamera = camera.AddComponent<SpeedCamera>();
		speedCamera.speed = 80;
		speedCamera.light = camera.AddComponent<Light>();
		GameObject trigger = Levels.Child(camera.transform, "Trigger");
		trigger.AddComponent<SpeedCameraTrigger>();
		trigger.AddComponent<BoxCollider>().isTrigger = true;
		camera.SetActive(true);

		GameObject car = new GameObject("Car");
		car.transform.position = new Vector3(0, 0, -5);
		car.AddComponent<BoxCollider>();
		CarSpeedFines fines = car.AddComponent<CarSpeedFines>();
		car.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 30);
		EngineLoop.RunFrames(5);
		Assert.Empty(fines.fines);

		EngineLoop.RunFrames(20);
		Assert.Single(fines.fines);
		Assert.Equal(108f, fines.fines[0].speed, 1);
	}
}
