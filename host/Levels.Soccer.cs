// The soccer parts of the game levels ("SoccerDrift", "SoccerDrift_Night"): the two goals with their
// triggers, the score board, the replay camera's bounds and the goal shutter, the BFG guns, the
// director and its open button, the full-replay controls while a full replay plays; the car and ball
// prefabs on their physics layers; the "ReplaySession" prefab a goal replay plays in.
using UnityEngine;

public static partial class Levels
{
	[Builds(SoccerDrift, SoccerDriftNight, Order = 20)]
	static void SoccerLevel()
	{
		Goal("RedGoal", FootballTeam.Red, 0, -50f);
		Goal("BlueGoal", FootballTeam.Blue, 1, 50f);
		new GameObject("MinObj_Replay").transform.position = new Vector3(-40f, 2f, -60f);
		new GameObject("MaxObj_Replay").transform.position = new Vector3(40f, 30f, 60f);

		GameObject hud = GameObject.Find("HUD");
		GameObject shutter = Child(hud.transform, "GoalShutter");
		shutter.AddComponent<ShutterClass>().panel = Child(shutter.transform, "Panel").transform;
		InitializeFreeMode.instance.ScoreLabel = Child(hud.transform, "ScoreLabel").AddComponent<UILabel>();

		GameSession session = GameObject.Find("GameSession").GetComponent<GameSession>();
		GameObject relay = GameObject.Find("RelayGUIInput");
		session.openReplayButton = Child(hud.transform, "DirectorButton");
		Message(session.openReplayButton, relay, "ToggleDirectorMode");
		relay.GetComponent<RelayGUIInput>().directorObject = DirectorGui(hud.transform);
		BFGGuns(hud.transform);
		// The goal replay shows the scorer's avatar, or the default one (ReplayGUI).
		if (AvatarManager.Instance == null) new GameObject("AvatarManager").AddComponent<AvatarManager>();
		if (GameManager.IsFullReplay)
			FullReplayControls(hud.transform);

		int carBody = LayerMask.NameToLayer("carbody");
		GameObject car = Resources.Load<GameObject>(PlayerPrefsWrapper.GetString("car_body_model", CreateCarAction.defaultCar));
		car.layer = carBody;
		BoxCollider body = car.AddComponent<BoxCollider>();
		body.center = new Vector3(0f, 0.7f, 0f);
		body.size = new Vector3(2f, 1.4f, 4f);
		foreach (string ball in new[] { "SoccerBall", "SoccerBall_MED", "SoccerBall_LOW" })
			Resources.Load<GameObject>(ball).layer = LayerMask.NameToLayer("soccerball");
		ReplaySessionPrefab();
	}

	// A goal at z on the pitch's long axis, defended by team: its trigger on the goal layer, the
	// place the scored ball is parked and its board.
	static void Goal(string name, FootballTeam team, int id, float z)
	{
		GameObject go = Inactive(name);
		go.transform.position = new Vector3(0f, 2f, z);
		go.layer = LayerMask.NameToLayer("goal");
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(14f, 6f, 4f);
		box.isTrigger = true;
		FootballGoal goal = go.AddComponent<FootballGoal>();
		goal.Team = team;
		goal.Id = id;
		goal.freezBallPos = Child(go.transform, "BallPark").transform;
		goal.freezBallPos.localPosition = new Vector3(0f, 0f, Mathf.Sign(z) * 3f);
		goal.Board = Child(go.transform, "Board").AddComponent<UILabel>();
		go.SetActive(true);
	}

	// The prefab a goal replay is played in: its own session, the overlay with countdown, scorer,
	// Save and Skip, and the replay camera.
	static void ReplaySessionPrefab()
	{
		GameObject root = Inactive("ReplaySession");
		root.AddComponent<PhotonView>();
		GameSession replay = root.AddComponent<GameSession>();
		replay.IsReplay = true;
		ReplayGUI gui = root.AddComponent<ReplayGUI>();
		gui.timerLable = Child(root.transform, "ReplayTimer").AddComponent<UILabel>();
		gui.playerLable = Child(root.transform, "ReplayPlayer").AddComponent<UILabel>();
		gui.playerImage = Child(root.transform, "ReplayAvatar").AddComponent<UITexture>();
		gui.playerImage.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		gui.saveButton = Child(root.transform, "Save");
		Message(gui.saveButton, root, "onSaveReplayClicked");
		gui.skipButton = Child(root.transform, "Skip");
		Message(gui.skipButton, root, "onSkipReplayClicked");
		GameObject cam = Child(root.transform, "ReplayCamera");
		cam.transform.position = new Vector3(0f, 15f, 0f);
		cam.AddComponent<Camera>();
		replay.replayCamera = cam.AddComponent<ReplayCamera>();
		cam.SetActive(false);
		Prefab("ReplaySession", root);
	}

	// The BFG mode's guns, each with the trigger cue its shot shows first, and the mode's overlay
	// (camObject). They stand at the blue end either side of the centre line, at the ball's kick-off
	// height, and fire it down the pitch at the player: met by the car it goes back into the blue goal,
	// missed it reaches the red one.
	static void BFGGuns(Transform hud)
	{
		GameObject go = Inactive("BFGManager");
		BFGManager manager = go.AddComponent<BFGManager>();
		manager.camObject = Child(hud, "BFGGui");
		manager.guns = new BFG[2];
		for (int i = 0; i < manager.guns.Length; i++)
		{
			GameObject gun = Child(go.transform, "BFG" + (i + 1));
			BFG bfg = gun.AddComponent<BFG>();
			bfg.muzzle = Child(gun.transform, "Muzzle").transform;
			bfg.muzzle.localPosition = Vector3.forward * 2f;
			gun.transform.position = new Vector3(i == 0 ? -0.5f : 0.5f, 1f, 40f);
			gun.transform.rotation = Quaternion.LookRotation(-Vector3.forward);
			bfg.trigger = Child(manager.camObject.transform, "Trigger" + (i + 1)).AddComponent<BFGTrigger>();
			Child(bfg.trigger.transform, "icon").SetActive(false);
			manager.guns[i] = bfg;
		}
		go.SetActive(true);
	}

	// A full replay's controls: play and pause, three speeds each way, the seek slider and Like.
	static void FullReplayControls(Transform hud)
	{
		GameObject go = Inactive("FullReplayGUI", hud);
		FullReplayGUI gui = go.AddComponent<FullReplayGUI>();
		gui.controls = Child(go.transform, "ReplayControls");
		gui.playButton = DirectorButton(gui.controls, "Play", "Play", go);
		gui.playButton.SetActive(false);
		gui.pauseButton = DirectorButton(gui.controls, "Pause", "Pause", go);
		gui.forward1 = DirectorButton(gui.controls, "ForwardPlay", "ForwardPlay", go);
		gui.forward2 = DirectorButton(gui.controls, "ForwardPlay2", "ForwardPlay2", go);
		gui.forward3 = DirectorButton(gui.controls, "ForwardPlay3", "ForwardPlay3", go);
		gui.backward1 = DirectorButton(gui.controls, "BackPlay", "BackPlay", go);
		gui.backward2 = DirectorButton(gui.controls, "BackPlay2", "BackPlay2", go);
		gui.backward3 = DirectorButton(gui.controls, "BackPlay3", "BackPlay3", go);
		gui.slider = Child(gui.controls.transform, "ReplaySlider").AddComponent<UISlider>();
		gui.slider.eventReceiver = go;
		gui.slider.functionName = "OnSliderChange";
		gui.likeButton = DirectorButton(go, "Like", "Like");
		go.SetActive(true);
	}

	// The director: play/pause and step, the speed (timeXGui), follow/look-at/link, the filters with
	// the depth-of-field slider, and the camera's move, turn and zoom buttons (held).
	static GameObject DirectorGui(Transform hud)
	{
		GameObject go = Inactive("Director", hud);
		Director d = go.AddComponent<Director>();
		d.playpauseButton = DirectorButton(go, "PlayPause", "TogglePlayPause");
		Child(d.playpauseButton.transform, "icon").AddComponent<UISlicedSprite>();
		d.pauseButton = DirectorButton(go, "DirectorPause", "PauseClicked");
		d.stepButton = DirectorButton(go, "Step", "PlayStep");
		d.lookatButton = Icons(DirectorButton(go, "LookAt", "ToggleLookAt"));
		d.followButton = Icons(DirectorButton(go, "Follow", "ToggleFollow"));
		d.linkButton = Icons(DirectorButton(go, "Link", "ToggleLink"));
		d.timeXGui = DirectorButton(go, "TimeX", "ToggleTimeX");
		Child(d.timeXGui.transform, "label").AddComponent<UILabelDynamic>();
		d.effectsPanel = Child(go.transform, "Effects");
		d.defaultEffects = new[]
		{
			Icons(DirectorButton(d.effectsPanel, "Focus", "FocusClicked", go)),
			Icons(DirectorButton(d.effectsPanel, "Blur", "BlurClicked", go)),
			Icons(DirectorButton(d.effectsPanel, "DOF", "DOFClicked", go))
		};
		d.DOFslider = Child(go.transform, "DOFSlider").AddComponent<UISlider>();
		d.DOFslider.eventReceiver = go;
		d.DOFslider.functionName = "DOFChange";
		d.DOFsliderObject = d.DOFslider.gameObject;
		d.dofValueLabel = Child(d.DOFsliderObject.transform, "DOFValue").AddComponent<UILabel>();
		d.moveLeftButton = Hold(go, "MoveLeft", "moveLeft", "moveLeft", true).gameObject;
		d.moveRightButton = Hold(go, "MoveRight", "moveRight", "moveRight", true).gameObject;
		d.moveUpButton = Hold(go, "MoveUp", "moveUp", "moveUp", true).gameObject;
		d.moveDownButton = Hold(go, "MoveDown", "moveDown", "moveDown", true).gameObject;
		d.rotateLeftButton = Hold(go, "RotateLeft", "rotateLeft", "rotateLeft", true).gameObject;
		d.rotateRightButton = Hold(go, "RotateRight", "rotateRight", "rotateRight", true).gameObject;
		d.rotateUpButton = Hold(go, "RotateUp", "rotateUp", "rotateUp", true).gameObject;
		d.rotateDownButton = Hold(go, "RotateDown", "rotateDown", "rotateDown", true).gameObject;
		d.zoomInButton = Hold(go, "ZoomIn", "zoomIn", "zoomIn", true).gameObject;
		d.zoomOutButton = Hold(go, "ZoomOut", "zoomOut", "zoomOut", true).gameObject;
		d.mater = new PhysicMaterial("DirectorCamera");
		return go;
	}

	static GameObject DirectorButton(GameObject parent, string name, string function, GameObject target = null)
	{
		GameObject button = Child(parent.transform, name);
		Message(button, target != null ? target : parent, function);
		return button;
	}

	// The on and off icons a director toggle switches ("icon", "icon_d").
	static GameObject Icons(GameObject button)
	{
		Child(button.transform, "icon");
		Child(button.transform, "icon_d").SetActive(false);
		return button;
	}
}
