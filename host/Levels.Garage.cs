// The garage (J5): "MainmenuGarage"'s objects as the scene holds them. The cars are the prefab
// "GarageCars": one node a car (CarInformations, named after the car) with the car body as child
// ("<car> Body": renderer, collider, children "center", "Startupobjects", "NumberPlate",
// "DeliveryMan", "DeliveryStand" and a focus area), laid out along x; InstantiateCars puts a copy
// under "_Inst_GarageScene/Cars" and the selector "_Inst_GarageScene/carView/camera" walks its nodes.
// Cars: DefaultCar (unlocked by the menu start), Beast (the one the server's HideCars names),
// Tiger (locked).
using UnityEngine;

public static partial class Levels
{
	public static readonly string[] GarageCarNames = { "DefaultCar", "Beast", "Tiger" };
	public static readonly string[] PlateAreas = { "Default", "Dubai", "AbuDhabi" };

	// Clips are engine assets: a blank clip of the given length.
	static AudioClip Clip(string name, float length)
	{
		AudioClip c = new AudioClip();
		c.name = name;
		c.length = length;
		return c;
	}

	static void Activates(GameObject button, GameObject target, bool state)
	{
		UIButtonActivate a = button.AddComponent<UIButtonActivate>();
		a.target = target;
		a.state = state;
	}

	// The car prefab InstantiateCars copies.
	static GameObject GarageCarsPrefab()
	{
		GameObject root = Inactive("GarageCars");
		for (int i = 0; i < GarageCarNames.Length; i++)
		{
			string car = GarageCarNames[i];
			GameObject node = Child(root.transform, car);
			node.transform.localPosition = new Vector3(10f * i, 0f, 0f);
			GameObject body = Child(node.transform, car + " Body");
			body.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
			body.AddComponent<BoxCollider>().size = new Vector3(2f, 1.4f, 4.4f);
			Child(body.transform, "center").transform.localPosition = new Vector3(0f, 0.3f, 0f);
			Child(body.transform, "Startupobjects");
			GameObject plate = Child(body.transform, "NumberPlate");
			plate.transform.localPosition = new Vector3(0f, 0.4f, -2f);
			plate.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.15f, 0.05f);
			plate.AddComponent<NumberPlateClass>();
			GameObject shown = Child(plate.transform, "Plate");
			Label(shown.transform, "label(code)", "");
			Label(shown.transform, "label(number)", "");
			Child(body.transform, "DeliveryMan");
			Child(body.transform, "DeliveryStand");
			GameObject wheel = Child(body.transform, "Focus(Wheels)");
			wheel.transform.localPosition = new Vector3(1.2f, 0.3f, 1.4f);
			FocusAreaClass area = wheel.AddComponent<FocusAreaClass>();
			area.hintText = "HintWheels";
			area.hintAlign = FocusAreaClass.HintAlign.Top;
			Child(wheel.transform, "Min").transform.localPosition = new Vector3(-0.3f, -0.3f, -0.3f);
			Child(wheel.transform, "Max").transform.localPosition = new Vector3(0.3f, 0.3f, 0.3f);
			CarInformations info = node.AddComponent<CarInformations>();
			info.carID = car;
			info.carName = car;
			info.carInstance = body;
		}
		return Prefab("GarageCars", root);
	}

	// The plates NumbersPlatesPrefabs puts on a car, one a plate area (the first one stands for the rest).
	static GameObject[] PlatePrefabs()
	{
		GameObject[] plates = new GameObject[PlateAreas.Length];
		for (int i = 0; i < PlateAreas.Length; i++)
		{
			GameObject p = Inactive(PlateAreas[i]);
			Label(p.transform, "label(code)", "");
			Label(p.transform, "label(number)", "");
			plates[i] = Prefab("NumberPlates/" + PlateAreas[i], p);
		}
		return plates;
	}

	// "NumberPlateGUI", pushed by CameraRotate.ShowNumberPlateGUI: a plate-area item a plate
	// (NumberPlateSelect, its area as the label's key; the list's centring sends it OnSelectItem),
	// and a back button.
	static void NumberPlateGuiPrefab()
	{
		GameObject root = Inactive("NumberPlateGUI");
		GameObject list = Child(root.transform, "PlateAreas");
		for (int i = 0; i < PlateAreas.Length; i++)
		{
			GameObject item = Child(list.transform, PlateAreas[i]);
			item.transform.localPosition = new Vector3(200f * i, 0f, 0f);
			item.AddComponent<NumberPlateSelect>();
			GameObject text = Child(item.transform, "Label");
			text.AddComponent<UILabel>();
			text.AddComponent<UILabelDynamic>().TextKey = PlateAreas[i];
		}
		Child(root.transform, "NumberPlateBack").AddComponent<BackWhenClicked>();
		Prefab("NumberPlateGUI", root);
	}

	[Builds(Garage, Order = 10)]
	static void GarageScene()
	{
		GameObject carsPrefab = GarageCarsPrefab();
		GameObject[] plates = PlatePrefabs();
		NumberPlateGuiPrefab();

		// The menu start (it activates "Button(single)", which the pickers' part builds).
		new GameObject("MainMenuInit").AddComponent<telvabex_mainMenu_init>();

		GameObject scene = Inactive("_Inst_GarageScene");
		GameObject carView = Child(scene.transform, "carView");
		// The selector comes up once InstantiateCars has given it the cars (its Awake hides it too).
		GameObject selector = Child(carView.transform, "camera");
		selector.SetActive(false);
		UIGridSelected carGrid = selector.AddComponent<UIGridSelected>();
		carGrid.alighnment = UIGridSelected.Alighnment.Horizontal;

		// The garage camera orbits the selected car: its pivot rides on the selector.
		GameObject pivot = Child(selector.transform, "CameraPivot");
		GameObject mainCamera = Child(pivot.transform, "MainCamera");
		mainCamera.tag = "MainCamera";
		mainCamera.transform.localPosition = new Vector3(0f, 1.5f, -6f);
		Camera cam = mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<AudioListener>();
		Behaviour[] fects = new Behaviour[9];
		fects[0] = mainCamera.AddComponent<ColorCorrectionEffect>();
		fects[1] = mainCamera.AddComponent<GlowEffectThreshold_26>();
		fects[2] = mainCamera.AddComponent<MotionBlurEdge>();
		fects[(int)EffectType.Dof] = mainCamera.AddComponent<DepthOfFieldScatter>();
		fects[(int)EffectType.Blur] = mainCamera.AddComponent<CC_RadialBlur>();
		fects[(int)EffectType.Dof].enabled = false;
		fects[(int)EffectType.Blur].enabled = false;
		fects[2].enabled = false;
		mainCamera.AddComponent<EffectsManager>().fects = fects;

		// The cars come first: the buttons' Start reads the selection InstantiateCars.Start makes.
		GameObject cars = Child(scene.transform, "Cars");
		InstantiateCars inst = cars.AddComponent<InstantiateCars>();

		// The garage's own buttons (hidden while the plate gui or photo mode is open).
		GameObject garageGui = Child(scene.transform, "GarageGui");
		GameObject customize = Child(garageGui.transform, "CustomizeButton");
		GameObject unlock = Child(garageGui.transform, "UnlockButton");
		ToggleUnlockButton toggle = unlock.AddComponent<ToggleUnlockButton>();
		toggle.lockedGui = Child(unlock.transform, "LockedGui");
		toggle.unlockedGui = Child(unlock.transform, "UnlockedGui");
		Label(toggle.lockedGui.transform, "LockedLabel", "Locked");
		Label(toggle.unlockedGui.transform, "UnlockedLabel", "Unlocked");

		CameraRotate rotate = pivot.AddComponent<CameraRotate>();
		rotate.target = selector.transform;
		rotate.cameraObject = mainCamera;
		rotate.garageGui = new GameObject[] { garageGui };

		inst.Prefab = carsPrefab;
		inst.camera = carGrid;
		inst.unlockButton = toggle;
		inst.HideGuiObjects = new GameObject[] { customize };

		NumbersPlatesPrefabs platesOwner = Child(scene.transform, "NumberPlates").AddComponent<NumbersPlatesPrefabs>();
		platesOwner.plates = plates;

		// The scroller buttons step the car selector.
		foreach (scrollerNextButton.NextType t in new[] { scrollerNextButton.NextType.Left, scrollerNextButton.NextType.Right })
		{
			scrollerNextButton next = Child(garageGui.transform, "Next" + t).AddComponent<scrollerNextButton>();
			next.type = t;
			next.grid = carGrid;
			next.boarderShift = 0.5f;
		}

		// The car icons: a grid of CarButton under a draggable camera, wrapped by EndLessList.
		GameObject carsPanel = Child(garageGui.transform, "CarsPanel");
		GameObject iconCamera = Child(carsPanel.transform, "CarsListCamera");
		iconCamera.AddComponent<Camera>().orthographic = true;
		UIDraggableCamera drag = iconCamera.AddComponent<UIDraggableCamera>();
		GameObject list = Child(carsPanel.transform, "CarsList");
		UIGrid iconGrid = list.AddComponent<UIGrid>();
		drag.rootForBounds = list.transform;
		foreach (string car in GarageCarNames)
		{
			GameObject icon = Child(list.transform, "CarIcon " + car);
			icon.AddComponent<DragDummy>();
			CarButton b = icon.AddComponent<CarButton>();
			b.carID = car;
			b.grid = carGrid;
			b.lockIcon = Child(icon.transform, "Lock");
		}
		iconGrid.Reposition();
		list.AddComponent<EndLessList>().draggableCamera = drag;
		UIGridSelected iconSelector = iconCamera.AddComponent<UIGridSelected>();
		iconSelector.nodesParent = list;
		SelectCarGrid selectCars = carsPanel.AddComponent<SelectCarGrid>();
		selectCars.carsList = iconGrid;
		selectCars.gridCarButton = iconSelector;

		// Focus hints: corners on the hint camera around the nearest focus area, with its hint label.
		GameObject hintCamera = Child(scene.transform, "FocusCamera");
		Camera hintCam = hintCamera.AddComponent<Camera>();
		hintCam.orthographic = true;
		GameObject corner = Inactive("FocusCorner");
		corner.AddComponent<UISprite>();
		DrawFocuseArea focus = Child(scene.transform, "FocusArea").AddComponent<DrawFocuseArea>();
		focus.cam = cam;
		focus.targetCam = hintCam;
		focus.prefabCorner = Prefab("FocusCorner", corner);
		focus.maxDistance = 10f;
		GameObject hint = Child(hintCamera.transform, "HintWheels");
		hint.AddComponent<UILabel>().text = "Wheels";
		UILabelAnimated hintLabel = hint.AddComponent<UILabelAnimated>();
		hint.SetActive(false);
		focus.textHint = new UILabelAnimated[] { hintLabel };

		// Touches on the garage's widgets hold the camera's orbit.
		Child(garageGui.transform, "TouchArea").AddComponent<CaptureInput>();

		// The shutter, opened once the tutorial is done or skipped.
		GameObject shutterGo = Child(scene.transform, "SilderShutter");
		shutterGo.AddComponent<BoxCollider>().size = new Vector3(20f, 10f, 0.1f);
		shutterGo.AddComponent<Animation>();
		shutterGo.AddComponent<SilderShutter>();

		// The tutorial: its pages on a selector, Continue shown once every page was seen.
		GameObject tutorial = Child(scene.transform, "Tutorial");
		GameObject panel = Child(tutorial.transform, "TutorialPanel");
		GameObject pages = Child(panel.transform, "TutorialPages");
		EventListener[] pageItems = new EventListener[3];
		for (int i = 0; i < pageItems.Length; i++)
		{
			GameObject page = Child(pages.transform, "Page" + (i + 1));
			page.transform.localPosition = new Vector3(400f * i, 0f, 0f);
			page.AddComponent<UILabel>().text = "Tutorial page " + (i + 1) + " of " + pageItems.Length;
			pageItems[i] = page.AddComponent<EventListener>();
			if (i > 0)
			{
				pageItems[i].left = pageItems[i - 1];
				pageItems[i - 1].right = pageItems[i];
			}
		}
		UIGridSelected pageGrid = pages.AddComponent<UIGridSelected>();
		GameObject cont = Child(panel.transform, "TutorialContinue");
		cont.AddComponent<UILabel>().text = "Continue";
		cont.SetActive(false);
		ShowTutorial show = tutorial.AddComponent<ShowTutorial>();
		show.tutorialPanel = panel;
		show.continueButton = cont.AddComponent<EventListener>();
		show.Pages = pageItems;
		show.grid = pageGrid;

		// Photo mode: a screen the garage's photo button opens and tells to Open; its close button takes
		// it down, and DirectorGarage closes as it goes (so its instance is gone).
		GameObject photo = Inactive("PhotoGui");
		GameObject effects = Child(photo.transform, "EffectsPanel");
		GameObject focusButton = MessageButton(effects.transform, "FocusButton", photo, "FocusClicked");
		GameObject blurButton = MessageButton(effects.transform, "BlurButton", photo, "BlurClicked");
		foreach (GameObject b in new[] { focusButton, blurButton })
		{
			Child(b.transform, "icon");
			Child(b.transform, "icon_d").SetActive(false);
		}
		MessageButton(photo.transform, "ZoomIn", photo, "ZoomIn");
		MessageButton(photo.transform, "ZoomOut", photo, "ZoomOut");
		DirectorGarage director = photo.AddComponent<DirectorGarage>();
		director.effectsPanel = effects;
		director.defaultEffects = new GameObject[] { focusButton, blurButton };
		director.enableGui = new GameObject[] { garageGui };
		director.maxZoomIn = -2f;
		director.maxZoomOut = -12f;
		Child(photo.transform, "PhotoClose").AddComponent<BackWhenClicked>();
		Prefab("PhotoGui", photo);
		GameObject open = Child(garageGui.transform, "PhotoButton");
		UIEventListener.Get(open).onClick = go => GuiManager.PushGui("PhotoGui", string.Empty).SendMessage("Open");
		Activates(open, garageGui, false);

		scene.SetActive(true);

		// The garage music: its intro, then its loop, at the music volume. The manager is kept across
		// scenes, so a later garage load finds it there and makes no second one.
		if (SoundManager.Instance != null) return;
		GameObject music = Inactive("SoundManager");
		AudioSource source = music.AddComponent<AudioSource>();
		source.playOnAwake = false;
		SoundManager sound = music.AddComponent<SoundManager>();
		sound.GarageStart = Clip("GarageStart", 4f);
		sound.GarageLoop = Clip("GarageLoop", 20f);
		sound.EditingMode = Clip("EditingMode", 20f);
		// It holds the game levels' music too.
		sound.GameStart = Clip("GameStart", 4f);
		sound.GameCount = Clip("GameCount", 3f);
		sound.GameLoop = Clip("GameLoop", 20f);
		sound.GameHalfTime = Clip("GameHalfTime", 3f);
		sound.GameEndTime = Clip("GameEndTime", 3f);
		music.AddComponent<ControlAudioVolume>().audioType = ControlAudioVolume.AudioType.Music;
		music.SetActive(true);
	}
}
