// The game levels ("SoccerDrift", "SoccerDrift_Night"): the session, the player's input relay and
// on-screen controls, the camera rig with its effects and fly-by, the HUD with the pause menu, the
// AI cars the difficulty keeps; the prefabs of the chosen car and of the ball. In the garage: the
// single-player Play button and the loader it shows (LoadSceneOnAnimTime with its shutter).
using UnityEngine;

public static partial class Levels
{
	public const string SoccerDrift = "SoccerDrift", SoccerDriftNight = "SoccerDrift_Night";

	// Play (single player, on the arena panel): shows the loader, whose shutter closes and then loads
	// the picked arena (LevelName left empty: the "scene" preference the arena picker writes).
	[Builds(Garage, Order = 50)]
	static void SinglePlayerStart()
	{
		GameObject loader = Inactive("SinglePlayerLoader");
		loader.AddComponent<LoadSceneOnAnimTime>();
		Child(loader.transform, "Shutter").AddComponent<ShutterClass>();
		SinglePlayerGUI panels = SinglePlayerGUI.Instance;
		GameObject play = Inactive("Play", panels != null && panels.arenaSelection != null ? panels.arenaSelection.transform : null);
		play.AddComponent<UIButtonActivate>().target = loader;
		play.SetActive(true);
	}

	[Builds(SoccerDrift, SoccerDriftNight, Order = 0)]
	static void GameLevel()
	{
		bool multi = PhotonNetwork.inRoom;
		GameObject center = new GameObject("CenterSpawn");
		GameObject spawn = new GameObject("carSpawnPoint");
		spawn.transform.position = new Vector3(0f, 0f, -25f);
		new GameObject("SceneParameters").AddComponent<SceneParameters>();

		// The camera rig: the listener two levels above the camera (pause mutes it there).
		GameObject rig = Inactive("CameraRig");
		rig.AddComponent<AudioListener>();
		GameObject boom = Child(rig.transform, "CameraBoom");
		GameObject camGo = Child(boom.transform, "MainCamera");
		camGo.tag = "MainCamera";
		Camera cam = camGo.AddComponent<Camera>();
		camGo.AddComponent<FlareLayer>();
		camGo.AddComponent<Animator>();
		Animation flyBy = camGo.AddComponent<Animation>();
		flyBy.clip = new AnimationClip { name = "FlyBy", length = 3f };
		camGo.AddComponent<SoccerCamera>();
		CameraControl control = camGo.AddComponent<CameraControl>();
		control.enabled = false;
		EffectsManager effects = camGo.AddComponent<EffectsManager>();
		effects.fects = new Behaviour[10];
		effects.fects[(int)EffectType.Dof] = camGo.AddComponent<DepthOfFieldScatter>();
		// The radial blurs, each at the index its reader takes: 4 BoostCamera, Blur the director's
		// Blur button, 9 JumpBlur and the director's DOF button.
		effects.fects[4] = camGo.AddComponent<CC_RadialBlur>();
		effects.fects[4].enabled = false;
		effects.fects[(int)EffectType.Blur] = camGo.AddComponent<CC_RadialBlur>();
		effects.fects[(int)EffectType.Blur].enabled = false;
		effects.fects[9] = camGo.AddComponent<CC_RadialBlur>();
		effects.fects[9].enabled = false;
		camGo.AddComponent<BoostCamera>();
		GameObject drift = Child(camGo.transform, "DriftCam");
		drift.AddComponent<DriftCam>().camCtrl = control;
		GameObject intro = Child(camGo.transform, "IntroductionCamera");
		intro.AddComponent<Animator>().enabled = false;
		intro.AddComponent<IntroductionCamera>();
		new GameObject("PlayMakerProxy").AddComponent<PlayMakerProxy>().MainCamera = camGo;
		rig.SetActive(true);

		new GameObject("GoalMarker").AddComponent<GoalMarker>();

		GameObject relay = Inactive("RelayGUIInput");
		relay.AddComponent<RelayGUIInput>();
		relay.SetActive(true);

		GameObject hud = Inactive("HUD");
		GUIManager gui = hud.AddComponent<GUIManager>();
		gui.pausebutton = Child(hud.transform, "Pause Button");
		gui.pausebutton.AddComponent<UIButtonTween>();
		Message(gui.pausebutton, hud, "Pause");
		gui.pauseMenu = Child(hud.transform, "PauseMenu");
		Message(Child(gui.pauseMenu.transform, "Resume"), hud, "Resume");
		Message(Child(gui.pauseMenu.transform, "Exit"), hud, "Exit");
		// Its settings button opens the in-game settings over it, as the garage's opens "Settings".
		GuiButton("SettingsButton", SceneGuiManager(), "Settings_ingame", "Settings").transform.parent = gui.pauseMenu.transform;
		gui.pauseMenu.SetActive(false);
		gui.controls = Controls(hud.transform, relay);
		hud.SetActive(true);

		GameObject sessionGo = Inactive("GameSession");
		// The scene's network view of the session (the goal replay's Skip is sent through it).
		sessionGo.AddComponent<PhotonView>().viewID = 2;
		GameSession session = sessionGo.AddComponent<GameSession>();
		session.gameType = multi ? GameSession.GameType.Multiplayer : GameSession.GameType.SinglePlayer;
		// A single-player session plays the mode picked on the mode panel ("gameMode").
		session.mode = !multi ? (PlayerPrefsWrapper.GetString("gameMode") == GameSession.Mode.SingleBFG.ToString() ? GameSession.Mode.SingleBFG : GameSession.Mode.SingleFree)
			: GameManager.modeStr == "captureTheField" ? GameSession.Mode.MultiplayerCaptureTheField : GameSession.Mode.Multiplayer;
		session.CenterSpawn = center.transform;
		session.mainCamera = cam;
		sessionGo.AddComponent<CarMain>();
		sessionGo.AddComponent<InitializeFreeMode>().freemodeTutorials = new GameObject[0];
		TakeThings things = sessionGo.AddComponent<TakeThings>();
		things.mainSession = session;
		things.GUI = gui;
		sessionGo.SetActive(true);

		if (!multi)
			AICars();
		CarPrefab(PlayerPrefsWrapper.GetString("car_body_model", CreateCarAction.defaultCar));
		foreach (string ball in new[] { "SoccerBall", "SoccerBall_MED", "SoccerBall_LOW" })
			BallPrefab(ball);
	}

	// The on-screen driving controls: every button CarControls switches, each sending its press to
	// CarControls (which hands it to the relay).
	static GameObject Controls(Transform hud, GameObject relay)
	{
		GameObject go = Inactive("Controls", hud);
		CarControls c = go.AddComponent<CarControls>();
		c.anchors = new UIAnchor[0];
		c.accelerateButton = Hold(go, "Accelerate", "doAccelerate", "doAccelerate", true).gameObject.AddComponent<UIImageButton>();
		c.reverseButton = Hold(go, "Reverse", "doReverse", "doReverse", true).gameObject.AddComponent<UIImageButton>();
		c.leftButton = Hold(go, "Left", "doTurnLeft", "doTurnLeft", true).gameObject.AddComponent<UIImageButton>();
		c.rightButton = Hold(go, "Right", "doTurnRight", "doTurnRight", true).gameObject.AddComponent<UIImageButton>();
		c.upButton = Hold(go, "TiltForward", "doJumpTiltForward", "doJumpTiltForward", true).gameObject.AddComponent<UIImageButton>();
		c.downButton = Hold(go, "TiltBackward", "doJumpTiltBackward", "doJumpTiltBackward", true).gameObject.AddComponent<UIImageButton>();
		c.handbrakeButton = Hold(go, "Handbrake", "doHandbrake", "doHandbrake", true).gameObject.AddComponent<UIImageButton>();
		c.tilthandbrakeButton = Child(go.transform, "TiltHandbrake").AddComponent<UIImageButton>();
		c.boostButton = Hold(go, "Boost", "doBoost", "doBoost", true).gameObject.AddComponent<UIImageButton>();
		c.nosButton = Hold(go, "NOS", "NosOn", "NosRelease", false);
		GameObject gauge = Child(go.transform, "NosGauge");
		c.ppGuiNos = gauge.AddComponent<progressBarGUI>();
		c.ppGuiNos.bar = Child(gauge.transform, "Bar").transform;
		c.driftButtonLeft = Hold(go, "DriftLeft", "DriftOn", "DriftOff", false);
		c.driftButtonRight = Hold(go, "DriftRight", "DriftOn", "DriftOff", false);
		c.jumpButtonLeft = Hold(go, "JumpLeft", "CarJump", "", false);
		c.jumpButtonRight = Hold(go, "JumpRight", "CarJump", "", false);
		c.accelerateSlider = Child(go.transform, "AccelerateSlider").AddComponent<UISlider>();
		c.accelerateSlider.eventReceiver = go;
		c.accelerateSlider.functionName = "doAccelerate";
		c.steeringSlider = Child(go.transform, "SteeringSlider").AddComponent<UISlider>();
		c.steeringSlider.eventReceiver = go;
		c.steeringSlider.functionName = "doSliderTurn";
		c.nguiStick = Child(go.transform, "Joystick").AddComponent<UIJoystick>();
		c.nguiStick.target = go;
		c.nguiSteering = Child(go.transform, "Steering").AddComponent<UISteering>();
		c.nguiSteering.target = go;
		go.SetActive(true);
		return go;
	}

	static ProgressButton Hold(GameObject controls, string name, string press, string release, bool passState)
	{
		ProgressButton b = Child(controls.transform, name).AddComponent<ProgressButton>();
		b.target = controls;
		b.pressFunction = press;
		b.releaseFunction = release;
		b.passState = passState;
		return b;
	}

	// The AI opponents, each listed under the difficulties that keep it (Easy one, Medium two, Hard three).
	static void AICars()
	{
		Transform[] points = new Transform[4];
		for (int i = 0; i < points.Length; i++)
		{
			points[i] = new GameObject("Waypoint" + i).transform;
			points[i].position = new Vector3(i % 2 == 0 ? -30f : 30f, 0f, i < 2 ? -40f : 40f);
		}
		GameObject detector = Inactive("DifficultyDetector");
		DifficultyDetector d = detector.AddComponent<DifficultyDetector>();
		Transform[] ai = new Transform[3];
		for (int i = 0; i < ai.Length; i++)
		{
			GameObject car = Child(detector.transform, "AICar" + (i + 1));
			car.transform.position = new Vector3(-10f + 10f * i, 0f, 30f);
			car.AddComponent<Rigidbody>().mass = 1000f;
			car.AddComponent<CarControl>();
			car.AddComponent<AI4EdyVehiclePhysics>().waypoints = points;
			ai[i] = car.transform;
		}
		d.Levels = new DifficultyDetector.CarsInluded[3];
		for (int level = 0; level < 3; level++)
			d.Levels[level] = new DifficultyDetector.CarsInluded { cars = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Take(ai, level + 1)) };
		detector.SetActive(true);
	}

	// The car prefab of a body model: its physics and input, the speedometer on its dashboard, the
	// jump effect, engine sound, slide detection and the air/wall grip.
	static void CarPrefab(string model)
	{
		GameObject car = Inactive(model);
		car.AddComponent<Rigidbody>().mass = 1000f;
		car.AddComponent<CarControl>();
		car.AddComponent<NetworkRigidbody>();
		car.AddComponent<AudioSource>();
		car.AddComponent<CarSound>();
		car.AddComponent<ConstantForce>();
		car.AddComponent<GravityPull>();
		car.AddComponent<DetectDonut>();
		car.AddComponent<AttachSpeedo>();
		GameObject speedo = Child(car.transform, "Speedometer");
		speedMeterGUI meter = speedo.AddComponent<speedMeterGUI>();
		meter.speedLabel = Child(speedo.transform, "SpeedLabel").AddComponent<UILabel>();
		meter.rpmLabel = Child(speedo.transform, "RpmLabel").AddComponent<UILabel>();
		meter.needle = Child(speedo.transform, "Needle").transform;
		Jumper jumper = Child(car.transform, "Jumper").AddComponent<Jumper>();
		jumper.effect = Child(jumper.transform, "Flames");
		jumper.effect.SetActive(false);
		Prefab(model, car);
	}

	// The ball prefab (one per quality): network view, physics, team labels, glow, wind trail and shadow.
	static void BallPrefab(string path)
	{
		GameObject ball = Inactive(path);
		ball.transform.position = new Vector3(0f, 1f, 0f);
		ball.AddComponent<PhotonView>();
		ball.AddComponent<Rigidbody>().mass = 1f;
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<AudioSource>();
		NetworkBall nb = ball.AddComponent<NetworkBall>();
		nb.teamName1 = Child(ball.transform, "TeamName1").AddComponent<UILabel>();
		nb.teamName2 = Child(ball.transform, "TeamName2").AddComponent<UILabel>();
		nb.glow = Child(ball.transform, "Glow").AddComponent<MeshRenderer>();
		nb.Wind = Child(ball.transform, "Wind");
		nb.Wind.AddComponent<TrailRenderer>();
		nb.shadow = Child(ball.transform, "Shadow").AddComponent<Projector>();
		Prefab(path, ball);
	}
}
