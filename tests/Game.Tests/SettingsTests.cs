/*
 * Clicks through the garage's settings and menu pickers and checks each result where other code
 * reads it: the PlayerPrefs text file, the controller type, quality levels, a private field of a
 * fresh RelayGUIInput, translated labels, and the prefs and AI count of the session that Play
 * starts. Every test begins with ToGarage, which boots, waits for sign-in and gives two frames
 * before the first click.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// J10 settings and J11 menu pickers, from the garage's buttons.
public class SettingsTests : GameTest
{
	void ToGarage()
	{
		Boot();
		Assert.True(EngineLoop.RunUntil(SignedIn, 2000));
		EngineLoop.RunFrames(2);
	}

	/// <summary>
	/// Returns null if the object exists but lacks a T component; only a missing or inactive object
	/// fails the test here.
	/// </summary>
	static T Find<T>(string name) where T : Component
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, "no active GameObject " + name);
		return go.GetComponent<T>();
	}

	[Fact]
	public void SettingsAreSavedAndUsedAfterTheGarageReloads()
	{
		ToGarage();
		Click("SettingsButton");
		Click("Keyboard");
		Find<UISlider>("joypadSensitivity").sliderValue = 0.8f;
		Click("stableControl");
		Click("QualityLow");
		Click("SettingsBack");
		Assert.Null(GameObject.Find("Settings"));
		// The file holds lines of key, tab and value, with each key prefixed by the signed-in
		// profile's id.
		string prefs = File.ReadAllText(Path.Combine(DataPath, "PlayerPrefs.txt"));
		Assert.Contains("g0000000001_ControlType\tKeyboard", prefs);
		Assert.Contains("g0000000001_JoypadSensitivity\t0.8", prefs);

		// The garage is reloaded, so the values must come back from storage and not from objects
		// still in memory.
		Application.LoadLevel(Levels.Garage);
		EngineLoop.RunFrames(2);
		Assert.Equal("Keyboard", CarControls.GetControllerType());
		Assert.Equal(50, QualityManager.DeviceQuality);
		// QualityLow gives a device quality of 50 and Unity's Fast level.
		Assert.Equal(QualityLevel.Fast, QualitySettings.currentLevel);
		RelayGUIInput relay = new GameObject("relay").AddComponent<RelayGUIInput>();
		// stability is private, so it is read by reflection; a new component must take it from the
		// saved stable-control choice.
		Assert.True((bool)typeof(RelayGUIInput).GetField("stability", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(relay));

		Click("SettingsButton");
		Assert.NotNull(GameObject.Find("KeyboardPreview"));
		Assert.Null(GameObject.Find("JoypadPreview"));
		Assert.True(Find<UICheckboxDynamic>("stableControl").isChecked);
		Assert.Equal(0.8f, Find<UISlider>("joypadSensitivity").sliderValue);
	}

	[Fact]
	public void SavedVolumesHoldFromTheStart()
	{
		ToGarage();
		PlayerPrefsWrapper.SetFloat("MusicVolume", 0.2f);
		// Selecting the profile again must leave the volume just saved at 0.2.
		PlayerPrefsWrapper.SelectProfile(ConfigFile.UserId);
		Assert.Equal(0.2f, Settings.MusicVolume);
	}

	[Fact]
	public void LanguagePickSwitchesLanguageTextsAndFlag()
	{
		ToGarage();
		Assert.Equal("Settings", Find<UILabel>("SettingsButton/label").text);
		Click("ChangeLanguage");
		Click("DE");
		Assert.Equal(LanguageCode.DE, Translations.CurrentLanguage);
		Assert.Equal("Einstellungen", Find<UILabel>("SettingsButton/label").text);
		// A text the German table lacks falls back to English.
		Assert.Equal("Flipped horizontally", GuiManager.ShowLabelMesasge("FlipX").transform.Find("Message").GetComponent<UILabel>().text);
		// The button's flag follows the language, and the language picker has closed.
		Assert.Equal("flag_de", Find<ChangeLanguageButton>("ChangeLanguage").flag.File);
		Assert.Null(GameObject.Find("SelectLanguage"));
	}

	[Fact]
	public void PickedArenaTimeAndDifficultyReachWhatTheSessionReads()
	{
		ToGarage();
		// 420 is outside the picker's values: entering single player stores 300 and shows "5".
		PlayerPrefsWrapper.SetInt("gameTime", 420);
		Click("Button(single)");
		Assert.Equal("single player", PlayerPrefsWrapper.GetString("gameType"));
		Assert.Equal("SoccerDrift", PlayerPrefsWrapper.GetString("scene"));
		Assert.Equal("5", Find<UILabel>("Time/label").text);
		Assert.Equal(300, PlayerPrefsWrapper.GetInt("gameTime"));
		// Three clicks on Time bring the label round to "5" again.
		Click("Time");
		Click("Time");
		Click("Time");
		Assert.Equal("5", Find<UILabel>("Time/label").text);

		Click("ArenaNext");
		Assert.Equal("SoccerDrift_Night", PlayerPrefsWrapper.GetString("scene"));
		Click("ArenaNext");
		// The second ArenaNext selects City in the grid while the scene pref stays
		// SoccerDrift_Night, and clicking City leaves it there too; the night scene is the one
		// that loads.
		Assert.Equal("City", Find<UIGridSelected>("arenaGrid").Selected.name);
		Assert.Equal("SoccerDrift_Night", PlayerPrefsWrapper.GetString("scene"));
		Click("City");

		Click("Hard");
		Click("Play");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SoccerDrift_Night", 500));
		EngineLoop.RunFrames(2);
		Assert.Equal(SessionV0.GameDifficulty.Hard, GameSession.Difficulty);
		// Hard keeps all three AI cars, where Medium keeps two.
		Assert.Equal(3, GameObject.Find("DifficultyDetector").transform.childCount);

		// The pause menu opens the in-game settings; their Back returns to it.
		Click("Pause Button");
		Click("SettingsButton");
		Click("SettingsBack");
		Assert.NotNull(GameObject.Find("Resume"));
	}
}
