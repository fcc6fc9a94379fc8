// Stand-in for the Unity engine's Application, Resources and Debug (level loading, paths, placeholder assets, console log); Unity is not available here.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17
	}
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
	}
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		static string s_LoadedLevelName = "";
		static int s_LoadedLevel;
		static string s_PendingLevel;
		static bool s_PendingAdditive;
		static AsyncOperation s_PendingOp;


		internal static void ResetState()
		{
			s_LoadedLevelName = EngineLoop.Levels.Count > 0 ? EngineLoop.Levels[0] : "";
			s_LoadedLevel = 0;
			s_PendingLevel = null;
			s_PendingOp = null;
			s_Quitting = false;
			runInBackground = false;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		/// <summary>
		/// These are fixed here (Android, true, English), unlike Unity, which reports the real
		/// platform, play state and device language.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		// The host or a test may set it to NotReachable to take the game offline.
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool runInBackground { get; set; }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		/// <summary>
		/// Unity gives a per-app folder. Here it is GAME_DATA_PATH, or else PersistentData under
		/// the working directory, and it is created on each read.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		/// <summary>
		/// In Unity these point into the installed game. Here both are folders made under
		/// persistentDataPath.
		/// </summary>
		public static string dataPath { get { string p = Path.Combine(persistentDataPath, "Data"); Directory.CreateDirectory(p); return p; } }
		public static string streamingAssetsPath { get { string p = Path.Combine(persistentDataPath, "StreamingAssets"); Directory.CreateDirectory(p); return p; } }

		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static int loadedLevel { get { return s_LoadedLevel; } }

		public static void LoadLevel(string name) { Request(name, false, null); }
		public static void LoadLevel(int index) { string n = NameOf(index); if (n != null) Request(n, false, null); }
		public static void LoadLevelAdditive(string name) { Request(name, true, null); }
		public static AsyncOperation LoadLevelAsync(string name) { AsyncOperation op = new AsyncOperation(); Request(name, false, op); return op; }

		static string NameOf(int index)
		{
			if (index >= 0 && index < EngineLoop.Levels.Count) return EngineLoop.Levels[index];
			Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
			return null;
		}
		static void Request(string name, bool additive, AsyncOperation op)
		{
			if (s_PendingOp != null && s_PendingOp != op) s_PendingOp.m_Done = true;
			s_PendingLevel = name;
			s_PendingAdditive = additive;
			s_PendingOp = op;
		}

		// Runs at the end of the frame in which a level load was asked for.
		internal static void RunPendingLoad()
		{
			if (s_PendingLevel == null) return;
			string name = s_PendingLevel;
			bool additive = s_PendingAdditive;
			AsyncOperation op = s_PendingOp;
			s_PendingLevel = null;
			s_PendingOp = null;
			if (!additive) Scene.DestroyForLoad();
			int index = EngineLoop.Levels.IndexOf(name);
			// Unity logs an error for a level missing from the build settings. Here the name is
			// added to the list and loaded.
			if (index < 0) { EngineLoop.Levels.Add(name); index = EngineLoop.Levels.Count - 1; }
			s_LoadedLevelName = name;
			s_LoadedLevel = index;
			Time.s_LevelLoadTime = Time.s_Time;
			if (EngineLoop.LevelBuilder != null)
			{
				try { EngineLoop.LevelBuilder(name); }
				catch (Exception e) { Debug.LogException(e); }
			}
			Scene.SendToAll("OnLevelWasLoaded", index);
			if (op != null) op.m_Done = true;
			Debug.Log("Level loaded: " + name);
		}

		static bool s_Quitting;
		public static void Quit()
		{
			if (s_Quitting) return;
			s_Quitting = true;
			Scene.SendToAll("OnApplicationQuit", null);
			EngineLoop.RequestQuit();
		}
	}

	public static class Resources
	{
		static Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

		internal static void Clear() { s_Assets.Clear(); }
		internal static void Add(string path, Object asset) { s_Assets[path + "|" + asset.GetType().FullName] = asset; s_Assets[path] = asset; }
		// The start's level builder registers a prefab or screen under its path: the tree it built (inactive) becomes an asset that Load and Instantiate hand out.
		public static void Register(string path, Object asset)
		{
			GameObject go = asset as GameObject;
			if (go != null) { Scene.MakeAsset(go); go.m_ActiveSelf = true; }
			Add(path, asset);
		}
		internal static string LastPart(string path) { int i = path.LastIndexOf('/'); return i < 0 ? path : path.Substring(i + 1); }

		// Scenes and art are engine assets that are not here: each path gives a blank placeholder of the asked type, kept for later loads.
		public static Object Load(string path) { return Load(path, null); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o;
			if (systemTypeInstance == null)
			{
				if (s_Assets.TryGetValue(path, out o) && o) return o;
				systemTypeInstance = typeof(GameObject);
			}
			string key = path + "|" + systemTypeInstance.FullName;
			if (s_Assets.TryGetValue(key, out o) && o) return o;
			if (s_Assets.TryGetValue(path, out o) && o && systemTypeInstance.IsInstanceOfType(o)) return o;
			o = systemTypeInstance == typeof(TextAsset) ? FromFile(path) : null;
			if (o == null) o = Placeholder(LastPart(path), systemTypeInstance);
			if (o == null) return null;
			Add(path, o);
			return o;
		}
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest r = new ResourceRequest();
			r.m_Asset = Load(path, type == typeof(Object) ? null : type);
			r.m_Done = true;
			return r;
		}

		// A text asset the game ships: the file of that path (any extension) in the Resources folder beside the program.
		static Object FromFile(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
				return new TextAsset(File.ReadAllText(f)) { name = LastPart(path) };
			return null;
		}

		static Object Placeholder(string name, Type type)
		{
			Object o;
			if (type == typeof(GameObject) || type == typeof(Object)) o = new GameObject(name, true);
			else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(8, 8);
			else if (type == typeof(TextAsset)) o = new TextAsset("");
			else if (type == typeof(Material)) o = new Material(Shader.Find("Diffuse"));
			else if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name, true);
				o = go.AddComponent(type);
			}
			else if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
			else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract) o = (Object)Activator.CreateInstance(type, true);
			else return null;
			o.name = name;
			return o;
		}
	}

	public static class Debug
	{
		static readonly object s_Lock = new object();
		static void Write(string text, LogType type)
		{
			// The log type is ignored and every message goes to standard output, while Unity keeps
			// the type for its console.
			lock (s_Lock) Console.Out.WriteLine(text);
		}
		static string Str(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { Write(Str(message), LogType.Log); }
		public static void LogWarning(object message) { Write("Warning: " + Str(message), LogType.Warning); }
		public static void LogError(object message) { Write("Error: " + Str(message), LogType.Error); }
		public static void LogException(Exception exception) { Write("Exception: " + exception, LogType.Exception); }
		/// <summary>
		/// Draws nothing, unlike Unity, which shows the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}
}
