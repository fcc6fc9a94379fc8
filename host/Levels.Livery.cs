// The livery and decal editor (J8) over the garage: ProjectorNGUI with its tool panels (each slid in
// and out by its Animation clip), the created-decals list, the gizmo on its own UI camera, the
// camera poses, the car's ghost box that decals must stay over, and the TextureProjector on each
// car's body. The catalogue, colour, rim and prop buttons call the editor as the scene's buttons do.
using UnityEngine;

public static partial class Levels
{
	public static readonly string[] DecalImages = { "decal_star", "decal_flame", "decal_number" };
	static readonly string[] PaintNames = { "White", "Red", "Blue", "Black" };
	static readonly Color[] Paints = { Color.white, Color.red, Color.blue, Color.black };

	[Builds(Garage, Order = 60)]
	static void LiveryEditor()
	{
		// Each car's body carries its livery (the cars' prefab is still an asset: its copies wake with it).
		GameObject cars = (GameObject)Resources.Load("GarageCars");
		CarInformations[] infos = cars.GetComponentsInChildren<CarInformations>(true);
		foreach (CarInformations info in infos)
			info.carInstance.AddComponent<TextureProjector>();

		// The garage menu's exit animation (played while editing) and the garage's own animator.
		GameObject gui = GameObject.Find("GuiCamera");
		gui.AddComponent<Animation>().clip = AnimClip("MainMenuExit", 0.5f);
		GameObject garage = Inactive("Garage_Scene");
		garage.AddComponent<Animator>();
		garage.SetActive(true);

		// The preset views around the car's centre (EditDecals puts them there).
		GameObject poses = Inactive("camPoses");
		Pose(poses, "left", new Vector3(-5f, 0f, 0f), new Vector3(0f, 90f, 0f));
		Pose(poses, "front", new Vector3(0f, 0f, 6f), new Vector3(0f, 180f, 0f));
		Pose(poses, "right", new Vector3(5f, 0f, 0f), new Vector3(0f, -90f, 0f));
		Pose(poses, "back", new Vector3(0f, 0f, -6f), Vector3.zero);
		Pose(poses, "top", new Vector3(0f, 6f, 0f), new Vector3(90f, 0f, 0f));
		poses.SetActive(true);

		// The car's box on the ghost layer: decals are kept while their projection falls on it.
		GameObject ghost = Inactive("CarCollider");
		ghost.layer = LayerMask.NameToLayer("ghost");
		ghost.transform.localScale = infos[0].carInstance.GetComponent<BoxCollider>().size;
		ghost.AddComponent<BoxCollider>();
		ghost.SetActive(true);

		GameObject root = Inactive("ProjectorNGUI");
		ProjectorNGUI editor = root.AddComponent<ProjectorNGUI>();
		editor.carCollider = ghost.transform;
		editor.prepareScreenShot = Child(root.transform, "PrepareScreenShot");
		editor.prepareScreenShot.SetActive(false);

		// Customize: the garage's button (shown for unlocked cars once editing is enabled).
		editor.CustomizePanel = GameObject.Find("_Inst_GarageScene").findChildByName("CustomizeButton");
		Send(editor.CustomizePanel, root, "CustomizeClicked");

		// The tools: a toggle a tab (each tab's close button toggles it again), the camera views, clear and back.
		GameObject tools = Panel(root, "Pane(Buttons)", "ProjectorButtons");
		editor.ButtonsPanel = tools;
		editor.EditDecalButton = Toggle(tools, "Decals", root, "ToggleDecalPaint");
		editor.EditBodyColorButton = Toggle(tools, "BodyPaint", root, "ToggleBodyPaint");
		editor.EditRimButton = Toggle(tools, "Rims", root, "ToggleRimPaint");
		editor.EditPropsButton = Toggle(tools, "Props", root, "ToggleProps");
		Send(Child(tools.transform, "SwitchCamera"), root, "SwitchCamera");
		Send(Child(tools.transform, "Clear"), root, "Clear");
		Send(Child(tools.transform, "Back"), root, "StopEdit");

		// Decals: the catalogue (groups, then their decals), the decals on the car, and the selected decal's tools.
		GameObject decals = Panel(root, "DecalsPanel", "ProjectorDecal");
		editor.DecalPanel = decals;
		CloseButton(decals, "CloseDecals", root, "ToggleDecalPaint");
		editor.DecalGroups = Child(decals.transform, "DecalGroups");
		editor.DecalSubGroups = Child(decals.transform, "DecalSubGroups");
		GameObject group = Child(editor.DecalGroups.transform, "Shapes");
		group.AddComponent<Collider>();
		Activates(group, editor.DecalSubGroups, true);
		Activates(group, editor.DecalGroups, false);
		foreach (string image in DecalImages)
			Call(Child(editor.DecalSubGroups.transform, image), editor, "AddDecal", image, false, 0.2f, 3f, true, 0);
		Send(Child(editor.DecalSubGroups.transform, "SubBack"), root, "subBack");
		editor.createdDecalsCountLabel = Child(decals.transform, "CreatedDecalsCount").AddComponent<UILabel>();
		CreatedDecalsList(editor, decals);
		editor.SendDecalBackButton = Send(Child(decals.transform, "SendBack"), root, "SendDecalBack");
		editor.BringDecalFrontButton = Send(Child(decals.transform, "BringFront"), root, "BringDecalFront");
		GameObject paint = Child(decals.transform, "DecalPaint");
		editor.DecalPaintPanel = paint;
		PaintButtons(paint, editor);
		editor.MirrorUI = Toggle(paint, "Mirror", root, "Mirror");
		editor.CloneUI = Toggle(paint, "Clone", root, "CloneDecal");
		editor.FlipXUI = Toggle(paint, "FlipX", root, "FlipX");
		editor.FlipYUI = Toggle(paint, "FlipY", root, "FlipY");
		editor.PaintThroughUI = Toggle(paint, "PaintThrough", root, "PaintThrough");
		editor.DeleteDecalUI = Send(Child(paint.transform, "DeleteDecal"), root, "DeleteDecal").GetComponent<UIButtonMessage>();
		editor.SaveDecalUI = Send(Child(paint.transform, "DecalDone"), root, "SaveDecal").GetComponent<UIButtonMessage>();

		// Body paint: the colours and the two finishes.
		GameObject body = Panel(root, "BodyPaintPanel", "ProjectorBodyPaint");
		editor.BodyPaintPanel = body;
		CloseButton(body, "CloseBodyPaint", root, "ToggleBodyPaint");
		PaintButtons(body, editor);
		editor.MetalCubeButton = Toggle(body, "MetalCube", root, "SwitchToMetalCube");
		editor.MattCubeButton = Toggle(body, "MattCube", root, "SwitchToMattCube");

		// Rims: which wheels, then the rim (the third one locked until bought).
		GameObject rims = Panel(root, "RimPanel", "ProjectorRim");
		editor.RimPanel = rims;
		CloseButton(rims, "CloseRims", root, "ToggleRimPaint");
		editor.frontWheelToggle = Toggle(rims, "FrontWheels", root, "setWheelTypeToFront");
		editor.rearWheelToggle = Toggle(rims, "RearWheels", root, "setWheelTypeToRear");
		editor.bothWheelsToggle = Toggle(rims, "BothWheels", root, "setWheelTypeToBoth");
		for (int i = 0; i < 3; i++)
		{
			GameObject rim = Child(rims.transform, "Rim" + i);
			rim.AddComponent<Collider>();
			WheelButton wheel = rim.AddComponent<WheelButton>();
			wheel.WheelType = i;
			wheel.unlockedByDefault = i < 2;
		}

		// Props: none, or one on the car (the roof box locked: it is only tried on).
		GameObject props = Panel(root, "PropsPanel", "ProjectorProps");
		editor.PropsPanel = props;
		CloseButton(props, "CloseProps", root, "ToggleProps");
		Call(Child(props.transform, "Prop(none)"), editor, "OnPropsPressed", "", true);
		Call(Child(props.transform, "Prop(spoiler)"), editor, "OnPropsPressed", "Spoiler", true);
		Call(Child(props.transform, "Prop(roofbox)"), editor, "OnPropsPressed", "RoofBox", false);

		// The gizmo on its own UI camera, whose view is 0.36 high: the gizmo follows the finger
		// (0.0005 a pixel on the 720-pixel screen). Its handles move, and turn and size, the decal.
		GameObject gizmoCam = Child(root.transform, "GizmoCamera");
		gizmoCam.transform.position = new Vector3(0f, -100f, 0f);
		Camera gc = gizmoCam.AddComponent<Camera>();
		gc.orthographic = true;
		gc.orthographicSize = 0.18f;
		editor.GizmoCamera = gc;
		GameObject gizmo = Child(gizmoCam.transform, "Gizmo");
		gizmo.transform.localPosition = new Vector3(0f, 0f, 1f);
		editor.Gizmo = gizmo.transform;
		UIEventListener move = UIEventListener.Get(Child(gizmo.transform, "GizmoMove"));
		move.gameObject.AddComponent<Collider>();
		move.onDrag = (go, delta) => editor.GizmoMoveDrag(delta);
		move.onPress = (go, pressed) => { if (!pressed) editor.GizmoMoveDragDone(); };
		UIEventListener turn = UIEventListener.Get(Child(gizmo.transform, "GizmoTransform"));
		turn.gameObject.AddComponent<Collider>();
		turn.onDrag = (go, delta) => editor.GizmoTransformDraged(delta);
		turn.onPress = (go, pressed) =>
		{
			if (pressed) editor.GizmoTransformClicked(gc.WorldToScreenPoint(go.transform.position));
			else editor.GizmoTransformDone();
		};

		root.SetActive(true);
	}

	static AnimationClip AnimClip(string name, float length)
	{
		AnimationClip c = new AnimationClip();
		c.name = name;
		c.length = length;
		return c;
	}

	// A panel slid in and out by its clip.
	static GameObject Panel(GameObject root, string name, string clip)
	{
		GameObject panel = Child(root.transform, name);
		panel.AddComponent<Animation>().clip = AnimClip(clip, 0.3f);
		return panel;
	}

	// A tab's close button: its toggle's method again, which closes the open tab and brings the tools back.
	static void CloseButton(GameObject panel, string name, GameObject root, string toggle)
	{
		Send(Child(panel.transform, name), root, toggle);
	}

	static void Pose(GameObject poses, string name, Vector3 position, Vector3 euler)
	{
		GameObject pose = Child(poses.transform, name);
		pose.transform.localPosition = position;
		pose.transform.localRotation = Quaternion.Euler(euler);
	}

	static UIToggle Toggle(GameObject parent, string name, GameObject target, string method)
	{
		return Send(Child(parent.transform, name), target, method).AddComponent<UIToggle>();
	}

	// A button (with its collider) whose click calls method on target with these values.
	static GameObject Call(GameObject button, MonoBehaviour target, string method, params object[] values)
	{
		button.AddComponent<Collider>();
		EventDelegate call = new EventDelegate(target, method);
		call.parameters = new EventDelegate.Parameter[values.Length];
		for (int i = 0; i < values.Length; i++)
			call.parameters[i] = new EventDelegate.Parameter(values[i]);
		button.AddComponent<UIButton>().onClick.Add(call);
		return button;
	}

	static void PaintButtons(GameObject panel, ProjectorNGUI editor)
	{
		for (int i = 0; i < PaintNames.Length; i++)
			Call(Child(panel.transform, PaintNames[i]), editor, "OnColorPressed", Paints[i]);
	}

	// The decals on the car: a button each, copied from the template into a table that a camera scrolls.
	static void CreatedDecalsList(ProjectorNGUI editor, GameObject panel)
	{
		GameObject cam = Child(panel.transform, "CreatedDecalsCamera");
		cam.AddComponent<Camera>().orthographic = true;
		UIDraggableCamera drag = cam.AddComponent<UIDraggableCamera>();
		editor.orginalCreatedDecalsCamPos = Child(panel.transform, "CreatedDecalsCamPos").transform;
		GameObject table = Child(panel.transform, "CreatedDecals");
		table.AddComponent<UITable>();
		drag.rootForBounds = table.transform;
		editor.createdDecalCam = table;
		GameObject template = Child(table.transform, "CreatedDecalButton");
		template.AddComponent<Collider>();
		template.AddComponent<UIDragCamera>().draggableCamera = drag;
		CreatedDecalButtonNGUI button = template.AddComponent<CreatedDecalButtonNGUI>();
		button.background = Child(template.transform, "Background").AddComponent<UITextureDynamic>();
		button.image = Child(template.transform, "Image").AddComponent<UITextureDynamic>();
		template.SetActive(false);
		editor.CreatedDecalButtonTemplate = button;
	}
}
