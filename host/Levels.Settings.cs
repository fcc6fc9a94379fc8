// The level builder's part for the settings (J10) and the menu pickers (J11): the "Settings" and
// "Settings_ingame" guis with the "ControlsLayout" they push, the "SelectLanguage" picker, the garage
// buttons that open them, and the single-player pickers (arena grid, time, difficulty, flag).
// Each picker writes a PlayerPrefsWrapper pref: gameType, gameMode, scene and gameTrack (arena),
// gameTime, gameDifficulty, driver_flag_texture.
using UnityEngine;

public static partial class Levels
{
	// The tracks (arenas) of the game: name, players, and whether it is open from the start.
	public static readonly string[] Arenas = { "SoccerDrift", "SoccerDrift_Night", "City" };
	/// <summary>
	/// SinglePlayerPickers reads ArenaOpen[i] for every i below Arenas.Length, so this array needs
	/// at least as many entries as Arenas. Here "City" is the one arena that is locked at the
	/// start.
	/// </summary>
	static readonly bool[] ArenaOpen = { true, true, false };
	/// <summary>
	/// Each code must name a LanguageCode member exactly, because LanguagePicker runs it through
	/// Enum.Parse, which throws on an unknown name. Lowercased, the code also gives the flag
	/// texture names: "RU" becomes "flag_ru" both in the language picker and in the single-player
	/// flag grid.
	/// </summary>
	static readonly string[] Languages = { "EN", "DE", "AR", "RU", "ES", "FR" };

	[Builds(Garage, Order = 40)]
	static void SettingsAndPickers()
	{
		// Both settings guis come from the same method and differ only in the InGame flag handed
		// to telvabex_controllerDetector. Each call makes its own root and registers it as a
		// prefab under its path.
		SettingsPrefab("Settings", false);
		SettingsPrefab("Settings_ingame", true);
		Prefab("ControlsLayout", ControlsLayout());
		Prefab("SelectLanguage", LanguagePicker());

		GameObject gui = SceneGuiManager();
		GuiButton("SettingsButton", gui, "Settings", "Settings");
		GameObject lang = GuiButton("ChangeLanguage", gui, "SelectLanguage", "Language");
		// The language button is hidden before its components are added and shown again at the
		// end. Unity therefore runs Awake and OnEnable of ChangeLanguageButton and
		// UITextureDynamic only after the flag and its File are set.
		lang.SetActive(false);
		GameObject flag = Child(lang.transform, "flag");
		lang.AddComponent<ChangeLanguageButton>().flag = flag.AddComponent<UITextureDynamic>();
		// The flag file follows the current language, so LanguageCode EN gives "flag_en", the same
		// naming the picker's flags use.
		flag.GetComponent<UITextureDynamic>().File = "flag_" + Translations.CurrentLanguage.ToString().ToLower();
		lang.SetActive(true);

		// When TrackListData.Instance is already set, its track list is kept and no second object
		// is made.
		if (TrackListData.Instance == null)
		{
			GameObject t = Inactive("TrackListData");
			TrackListData list = t.AddComponent<TrackListData>();
			// The arenas (LevelInformation.trackIndex counts in them) are the multiplayer tracks too.
			list.tracks = System.Array.ConvertAll(Arenas, t => new TrackData { name = t, maxPlayers = 6, icon = "tracks/" + t });
			// The object is activated only after tracks is filled, so the component's Awake and
			// OnEnable see the list.
			t.SetActive(true);
		}
		SinglePlayerPickers();
	}

	// A garage button that opens a gui by name through GuiManager, with its label.
	static GameObject GuiButton(string name, GameObject guiManager, string gui, string text)
	{
		// The button is made at the scene root with no parent. guiManager is only the message
		// target, and param carries the gui name that OpenGui receives, such as "Settings".
		GameObject b = new GameObject(name);
		UIButtonMessageParam m = b.AddComponent<UIButtonMessageParam>();
		m.target = guiManager;
		m.functionName = "OpenGui";
		m.param = gui;
		Label(b.transform, "label", text).gameObject.AddComponent<UILocalize2>();
		return b;
	}

	// The single-player panels: Button(single) picks the game type and opens the mode panel (Free or
	// BFG, stored in "gameMode" as the session's mode name) and after it the arena panel, where the
	// arena grid (LevelInformation items), its next buttons, time, difficulty and flag are picked.
	static void SinglePlayerPickers()
	{
		// Root stays inactive until the end of the method, so no component below it wakes before
		// all its fields are wired.
		GameObject root = Inactive("SinglePlayerGUI");
		SinglePlayerGUI sp = root.AddComponent<SinglePlayerGUI>();
		GameObject mode = Inactive("ModeSelection", root.transform);
		sp.modeSelection = mode;
		foreach (GameSession.Mode m in new[] { GameSession.Mode.SingleFree, GameSession.Mode.SingleBFG })
		{
			GameObject b = Child(mode.transform, m == GameSession.Mode.SingleFree ? "Free" : "BFG");
			b.AddComponent<UIRadioButton>().Group = mode;
			UIButtonSetPlayerPref pick = b.AddComponent<UIButtonSetPlayerPref>();
			pick.key = "gameMode";
			// An enum's ToString gives the member name, so the stored "gameMode" is "SingleFree"
			// or "SingleBFG", while the button objects are named "Free" and "BFG".
			pick.val = m.ToString();
		}
		GameObject arena = Inactive("ArenaSelection", root.transform);
		sp.arenaSelection = arena;

		GameObject types = Child(root.transform, "GameTypes");
		GameObject single = Child(types.transform, "Button(single)");
		single.AddComponent<UIRadioButton>().Group = types;
		UIButtonSetPlayerPref type = single.AddComponent<UIButtonSetPlayerPref>();
		type.key = "gameType";
		type.val = "single player";
		// The single-player button carries two UIButtonActivate components, one for the mode panel
		// and one for the arena panel, so one click acts on both.
		single.AddComponent<UIButtonActivate>().target = mode;
		single.AddComponent<UIButtonActivate>().target = arena;
		// ArenaBack gets two UIButtonActivate components, both with state false. The one from
		// ShowButton hides the arena panel and the one added here hides the mode panel, so Back
		// closes both.
		UIButtonActivate back = ShowButton(arena.transform, "ArenaBack", arena, false).AddComponent<UIButtonActivate>();
		back.target = mode;
		back.state = false;

		GameObject setter = Child(arena.transform, "arenaSetter");
		// The setter becomes the arena grid's event receiver further down, so it hears which arena
		// item is picked.
		setter.AddComponent<telvabex_arenaSetter>();
		GameObject grid = Child(arena.transform, "arenaGrid");
		for (int i = 0; i < Arenas.Length; i++)
		{
			GameObject item = Child(grid.transform, Arenas[i]);
			// Items are spaced 10 units apart along x, at 0, 10 and 20 for the three arenas.
			item.transform.localPosition = new Vector3(10f * i, 0f, 0f);
			Child(item.transform, "LockLabel");
			LevelInformation info = item.AddComponent<LevelInformation>();
			info.name = Arenas[i];
			info.trackIndex = i;
			info.unlockAtStart = ArenaOpen[i];
			info.maxPlayers = 6;
		}
		// UIGridSelected is added once all arena items are children of the grid, and its selection
		// events go to the setter.
		grid.AddComponent<UIGridSelected>().eventReceiver = setter;
		Child(arena.transform, "ArenaNext").AddComponent<telvabex_arena_nextButton>().type = telvabex_arena_nextButton.NextType.Right;
		Child(arena.transform, "ArenaPrev").AddComponent<telvabex_arena_nextButton>().type = telvabex_arena_nextButton.NextType.Left;

		GameObject time = Child(arena.transform, "Time");
		// The label starts at "5", which is the first of the times offered below.
		GameObject timeLabel = Label(time.transform, "label", "5").gameObject;
		telvabex_changeTimeButton times = time.AddComponent<telvabex_changeTimeButton>();
		times.times = new[] { 5, 10, 15 };
		times.timeLabel = timeLabel.GetComponent<UILabel>();

		GameObject difficulty = Child(arena.transform, "Difficulty");
		string[] levels = { "Easy", "Medium", "Hard" };
		for (int i = 0; i < levels.Length; i++)
		{
			GameObject b = Child(difficulty.transform, levels[i]);
			b.AddComponent<UIRadioButton>().Group = difficulty;
			difficultyInfo d = b.AddComponent<difficultyInfo>();
			d.diffValue = levels[i];
			// Opponents and laps grow with the level: Easy gives 1 and 1, Medium 2 and 2, Hard 3
			// and 3.
			d.oppValue = i + 1;
			d.lapValue = i + 1;
			b.AddComponent<UIButtonMessage>().functionName = "Activate";
		}

		GameObject flagSetter = Child(arena.transform, "flagSetter");
		flagSetter.AddComponent<telvabex_flagSetter>();
		GameObject flags = Child(arena.transform, "flagGrid");
		for (int i = 0; i < Languages.Length; i++)
		{
			// Flags are named from the language codes, so "DE" gives "flag_de". They are spaced 2
			// units apart, and each flagInformation stores that same name as its file.
			GameObject f = Child(flags.transform, "flag_" + Languages[i].ToLower());
			f.transform.localPosition = new Vector3(2f * i, 0f, 0f);
			f.AddComponent<flagInformation>().fileName = f.name;
		}
		// Picks in the flag grid go to telvabex_flagSetter.
		flags.AddComponent<UIGridSelected>().eventReceiver = flagSetter;
		root.SetActive(true);
	}

	// A button that shows (state true) or hides target.
	static GameObject ShowButton(Transform parent, string name, GameObject target, bool state)
	{
		UIButtonActivate a = Child(parent, name).AddComponent<UIButtonActivate>();
		a.target = target;
		a.state = state;
		// The method returns the button object rather than the component, so callers can add more
		// to it, as the arena Back button does.
		return a.gameObject;
	}

	// The settings gui: controls (radio buttons that set "ControlType" and show its preview),
	// checkboxes and sliders joined to telvabex_controllerDetector's handlers, the quality buttons
	// (QualityManager), the controls layout button and Back.
	static void SettingsPrefab(string path, bool inGame)
	{
		GameObject root = Inactive(path);
		telvabex_controllerDetector panel = root.AddComponent<telvabex_controllerDetector>();
		panel.InGame = inGame;

		GameObject controls = Child(root.transform, "Controls");
		ActivateControl preview = controls.AddComponent<ActivateControl>();
		preview.keyboard = Child(controls.transform, "KeyboardPreview");
		preview.joypad = Child(controls.transform, "JoypadPreview");
		preview.joystick = Child(controls.transform, "JoystickPreview");
		preview.accelerometer = Child(controls.transform, "AccelerometerPreview");
		panel.keyboardButton = ControlButton(controls, "Keyboard", "activateKeyboard");
		// Steering, Joystick and OldJoystick all call activateJoystick. Only the ControlType value
		// each one stores ("Steering", "Joystick" or "OldJoystick") tells them apart.
		panel.steeringButton = ControlButton(controls, "Steering", "activateJoystick");
		panel.joypadButton = ControlButton(controls, "Joypad", "activateJoypad");
		panel.joystickButton = ControlButton(controls, "Joystick", "activateJoystick");
		panel.joystickButtonOld = ControlButton(controls, "OldJoystick", "activateJoystick");
		panel.acceleratingButton = ControlButton(controls, "Accelerometer", "activateAccelerometer");

		// The handler names are method names sent to the settings root, which carries
		// telvabex_controllerDetector.
		panel.autoAccelerate = Checkbox(root, "autoAccelerate", "OnAutoAccelerate");
		panel.enableMoga = Checkbox(root, "enableMoga", "OnEnableMoga");
		panel.autoVibration = Checkbox(root, "autoVibration", "OnVibration");
		panel.showDriftingButton = Checkbox(root, "showDriftingButton", "OnShowDriftingButton");
		panel.flipControl = Checkbox(root, "flipControl", "OnFlipControl");
		panel.stableControl = Checkbox(root, "stableControl", "ToggleStability");
		panel.fixCam = Checkbox(root, "fixCam", "OnFixedCamEnabled");
		panel.driftCam = Checkbox(root, "driftCam", "OnDriftCamEnabled");
		panel.newCamSystem = Checkbox(root, "newCamSystem", "OnNewCameraSystem");

		// Sliders report to the same root by handler name, just as the checkboxes do.
		panel.steeringSensitivity = Slider(root, "steeringSensitivity", "OnSteeringSensitivityChange");
		panel.tiltSensitivity = Slider(root, "tiltSensitivity", "OnTiltSensitivityChange");
		panel.joypadSensitivity = Slider(root, "joypadSensitivity", "OnJoypadSensitivityChange");
		panel.joystickSensitivity = Slider(root, "joystickSensitivity", "OnJoystickSensitivityChange");
		panel.stableSlider = Slider(root, "stableSlider", "OnStabilityChange");
		panel.musicVolume = Slider(root, "musicVolume", "OnMusicVolumeChange");
		panel.sfxVolume = Slider(root, "sfxVolume", "OnSFXVolumeChange");
		panel.voiceVolume = Slider(root, "voiceVolume", "OnVoiceVolumeChange");
		panel.camHeightSlider = Slider(root, "camHeightSlider", "OnCameraHeightChange");
		panel.camDistanceSlider = Slider(root, "camDistanceSlider", "OnCameraDistanceChange");

		GameObject quality = Child(root.transform, "Quality");
		quality.AddComponent<QualityManager>();
		// This makes "QualityLow", "QualityMedium" and "QualityHigh", radio buttons grouped under
		// the QualityManager object and labelled with the bare level name.
		foreach (string q in new[] { "Low", "Medium", "High" })
		{
			GameObject b = Child(quality.transform, "Quality" + q);
			UIRadioButton2 r = b.AddComponent<UIRadioButton2>();
			r.Group = quality;
			r.label = Label(b.transform, "label", q);
			r.icon_active = Child(b.transform, "icon_active").AddComponent<UITextureDynamic>();
			r.icon_inactive = Child(b.transform, "icon_inactive").AddComponent<UITextureDynamic>();
			r.icon_selected = Child(b.transform, "icon_selected").AddComponent<UITextureDynamic>();
		}

		// The click target is set by looking the new child up again by name, so both strings must
		// stay equal. If Find returns null, GetComponent throws a NullReferenceException.
		Child(root.transform, "ShowLayout").AddComponent<UIButtonMessage>().functionName = "ShowLayout";
		root.transform.Find("ShowLayout").GetComponent<UIButtonMessage>().target = root;
		Child(root.transform, "SettingsBack").AddComponent<BackWhenClicked>();
		// The finished root is registered as a prefab under the same path it was named with.
		Prefab(path, root);
	}

	static UIRadioButton ControlButton(GameObject group, string type, string function)
	{
		GameObject b = Child(group.transform, type);
		UIRadioButton r = b.AddComponent<UIRadioButton>();
		r.Group = group;
		// Each control button both calls its activate function and stores its own type under
		// "ControlType". For example, the "Joypad" button calls activateJoypad and stores
		// "Joypad".
		r.function = function;
		r.icon_active = Child(b.transform, "icon_active").AddComponent<UITextureDynamic>();
		r.icon_inactive = Child(b.transform, "icon_inactive").AddComponent<UITextureDynamic>();
		UIButtonSetPlayerPref pref = b.AddComponent<UIButtonSetPlayerPref>();
		pref.key = "ControlType";
		pref.val = type;
		return r;
	}

	static UICheckboxDynamic Checkbox(GameObject panel, string name, string handler)
	{
		GameObject b = Child(panel.transform, name);
		UICheckboxDynamic c = b.AddComponent<UICheckboxDynamic>();
		c.checkmark = Child(b.transform, "checkmark").AddComponent<UITextureDynamic>();
		c.eventReceiver = panel;
		c.functionName = handler;
		return c;
	}

	static UISlider Slider(GameObject panel, string name, string handler)
	{
		UISlider s = Child(panel.transform, name).AddComponent<UISlider>();
		s.eventReceiver = panel;
		s.functionName = handler;
		return s;
	}

	// The controls layout screen ShowLayout pushes; Back returns to the settings.
	static GameObject ControlsLayout()
	{
		GameObject root = Inactive("ControlsLayout");
		Child(root.transform, "LayoutBack").AddComponent<BackWhenClicked>();
		return root;
	}

	// The language picker: a LanguageButton a language, each with its flag and its "selected" marker.
	static GameObject LanguagePicker()
	{
		GameObject root = Inactive("SelectLanguage");
		SelectLanguageGui gui = root.AddComponent<SelectLanguageGui>();
		GameObject cont = Child(root.transform, "Continue");
		// Continue sends OnContinueClicked to the picker's own root, where SelectLanguageGui sits.
		UIButtonMessage m = cont.AddComponent<UIButtonMessage>();
		m.target = root;
		m.functionName = "OnContinueClicked";
		gui.continueButton = cont;
		foreach (string code in Languages)
		{
			GameObject b = Child(root.transform, code);
			LanguageButton lb = b.AddComponent<LanguageButton>();
			lb.language = (LanguageCode)System.Enum.Parse(typeof(LanguageCode), code);
			lb.selected = Child(b.transform, "selected");
			lb.selected.SetActive(false);
			Child(b.transform, "flag").AddComponent<UITextureDynamic>().File = "flag_" + code.ToLower();
			// Buttons are appended in the order of Languages.
			gui.buttons.Add(lb);
		}
		return root;
	}
}
