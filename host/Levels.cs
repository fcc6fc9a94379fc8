// The start's level builder: plays the part of Unity's scenes and prefabs. For each level the game
// loads it creates the objects that the scene would hold, named as the code finds them, with their
// scripts and the references the inspector would set; prefabs and screens opened by name are
// registered with Resources. Each part of the game has its own file (Levels.*.cs) whose methods
// carry [Builds(level...)]; they run in Order for that level.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Levels
{
	[AttributeUsage(AttributeTargets.Method)]
	public class BuildsAttribute : Attribute
	{
		public readonly string[] Names;
		public int Order;
		public BuildsAttribute(params string[] names) { Names = names; }
	}

	public const string Boot = "SplashScene", Garage = "MainmenuGarage";

	public static void Install() { EngineLoop.LevelBuilder = Build; }

	public static void Build(string level)
	{
		IEnumerable<MethodInfo> builders = typeof(Levels).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
			.Where(m => m.GetCustomAttribute<BuildsAttribute>() != null && m.GetCustomAttribute<BuildsAttribute>().Names.Contains(level))
			.OrderBy(m => m.GetCustomAttribute<BuildsAttribute>().Order);
		foreach (MethodInfo m in builders)
		{
			try { m.Invoke(null, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
	}

	// The boot: the builder installed, then the boot scene loaded, as the player starts.
	public static void StartGame()
	{
		Install();
		Application.LoadLevel(Boot);
		EngineLoop.RunFrames(1);
	}

	[Builds(Boot)]
	static void BootScene()
	{
		new GameObject("QualityManager").AddComponent<QualityManager>();
		new GameObject("GuiManager").AddComponent<GuiManager>();
		GameObject boot = new GameObject("NetworkChecker");
		boot.AddComponent<GetToken>();
		boot.AddComponent<NetworkChecker>();
		new GameObject("BetaTesterHandler").AddComponent<BetaTesterHandler>();
		new GameObject("AdManager").AddComponent<AdManager>();
		new GameObject("ChatManager").AddComponent<ChatManager>();
		new GameObject("InboxManager").AddComponent<InboxManager>();
		new GameObject("DriftClubManager").AddComponent<DriftClubManager>();
		new GameObject("SpeedHackChecker").AddComponent<SpeedHackChecker>();
	}

	// The scene's GuiManager (each scene holds one), made by the first part that needs it.
	static GameObject SceneGuiManager()
	{
		GameObject gui = GameObject.Find("GuiManager");
		if (gui == null) { gui = new GameObject("GuiManager"); gui.AddComponent<GuiManager>(); }
		return gui;
	}

	// An object built inactive (so Awake runs only once its fields are set): the caller fills it, then activates it.
	public static GameObject Inactive(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	// A child that wakes with its parent.
	public static GameObject Child(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	// A label child with its text.
	public static UILabel Label(Transform parent, string name, string text)
	{
		UILabel l = Child(parent, name).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	// On click the button sends function to target (NGUI's UIButtonMessage).
	public static void Message(GameObject button, GameObject target, string function)
	{
		UIButtonMessage m = button.AddComponent<UIButtonMessage>();
		m.target = target;
		m.functionName = function;
	}

	// A button child that, on click, sends function to target.
	public static GameObject MessageButton(Transform parent, string name, GameObject target, string function)
	{
		GameObject b = Child(parent, name);
		Message(b, target, function);
		return b;
	}

	// A prefab or screen: build the tree under an Inactive root, then register it; it stays an asset until instantiated.
	public static GameObject Prefab(string path, GameObject root)
	{
		Resources.Register(path, root);
		return root;
	}
}
