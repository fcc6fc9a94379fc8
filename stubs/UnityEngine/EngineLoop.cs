// Stand-in for the Unity engine's player loop, Time, scene registry and message dispatch; EngineLoop is the stand-in's own driver (not a Unity API) for the host and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>
		/// Every frame moves time forward by this fixed step, whereas Unity's frame length follows
		/// the real time each frame took.
		/// </summary>
		public static float FrameStep = 0.02f;
		// Build-settings list of level names: a level's index is its place here (names loaded that are missing get appended).
		public static List<string> Levels = new List<string>();
		// Called with the level name while a level loads, after the old objects are gone and before OnLevelWasLoaded: the host creates the level's objects here.
		public static Action<string> LevelBuilder;

		static bool s_Quit;
		public static bool QuitRequested { get { return s_Quit; } }
		internal static void RequestQuit() { s_Quit = true; }

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !s_Quit; i++) Frame();
		}
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			if (condition()) return true;
			for (int i = 0; i < maxFrames && !s_Quit; i++)
			{
				Frame();
				if (condition()) return true;
			}
			return false;
		}

		// Sends OnApplicationPause(paused) to every script, as a device does when the app goes to the background and back.

		public static void Reset()
		{
			foreach (GameObject go in Scene.Objects.ToArray())
				if (!go.m_Destroyed && go.transform.m_Parent == null) Scene.DestroyNow(go);
			Scene.Objects.Clear();
			Scene.Behaviours.Clear();
			Scene.PendingStart.Clear();
			Scene.Destroys.Clear();
			Coroutines.Clear();
			Invokes.Clear();
			WWW.Pending.Clear();
			Resources.Clear();
			Physics.Reset();
			Time.Reset();
			Application.ResetState();
			Input.ResetState();
			s_Quit = false;
			PlayerPrefs.Reload();
		}

		internal static void Frame()
		{
			// While a request is pending a frame lasts at most its own step of real time, so the
			// game's time limits on requests hold in real time too.
			WWW.WaitForAny((int)(FrameStep * 1000));
			Time.BeginFrame();
			Scene.RunStarts();
			float step = Time.fixedDeltaTime;
			int fixedSteps = 0;
			// At most 8 fixed steps run in one frame, and any time beyond them stays in the
			// accumulator for later frames; Unity instead limits the time a frame can add through
			// Time.maximumDeltaTime.
			while (step > 0f && Time.s_FixedAccum >= step - 1E-06 && fixedSteps < 8)
			{
				Time.s_FixedAccum -= step;
				Time.s_FixedTime += step;
				fixedSteps++;
				Time.s_InFixed = true;
				try
				{
					Scene.CallAll("FixedUpdate");
					Physics.Step(step);
					Coroutines.RunPhase(Coroutines.Phase.Fixed);
				}
				finally { Time.s_InFixed = false; }
			}
			Scene.RunStarts();
			Scene.CallAll("Update");
			Coroutines.RunPhase(Coroutines.Phase.Update);
			Invokes.Run();
			Scene.CallAll("LateUpdate");
			Coroutines.RunPhase(Coroutines.Phase.EndOfFrame);
			Scene.RunDestroys();
			Application.RunPendingLoad();
		}
	}

	public static class Time
	{
		// Kept in double so that many small frame steps add up without drift.
		internal static double s_Time, s_Real, s_FixedTime, s_FixedAccum, s_LevelLoadTime;
		internal static float s_Delta, s_FixedDelta = 0.02f, s_TimeScale = 1f;
		internal static int s_FrameCount;
		internal static bool s_InFixed;

		internal static void Reset()
		{
			s_Time = s_Real = s_FixedTime = s_FixedAccum = s_LevelLoadTime = 0.0;
			s_Delta = 0f;
			s_FixedDelta = 0.02f;
			s_TimeScale = 1f;
			s_FrameCount = 0;
			s_InFixed = false;
		}
		internal static void BeginFrame()
		{
			s_FrameCount++;
			// Real time here grows by the fixed frame step, so realtimeSinceStartup does not
			// follow the wall clock as Unity's does.
			s_Real += EngineLoop.FrameStep;
			s_Delta = EngineLoop.FrameStep * s_TimeScale;
			s_Time += (double)EngineLoop.FrameStep * s_TimeScale;
			s_FixedAccum += (double)EngineLoop.FrameStep * s_TimeScale;
		}
		// Scaled time as a double, for the engine's own timers (coroutine waits, Invoke, delayed Destroy).
		internal static double Now { get { return s_InFixed ? s_FixedTime : s_Time; } }

		public static float time { get { return (float)Now; } }
		public static float deltaTime { get { return s_InFixed ? s_FixedDelta : s_Delta; } }
		/// <summary>
		/// Gives the plain frame delta with no smoothing, while Unity averages recent deltas; the
		/// two agree only while the frame step and time scale stay the same.
		/// </summary>
		public static float smoothDeltaTime { get { return s_Delta; } }
		public static float realtimeSinceStartup { get { return (float)s_Real; } }
		public static float fixedDeltaTime { get { return s_FixedDelta; } set { s_FixedDelta = Mathf.Max(value, 0.0001f); } }
		public static float timeScale
		{
			get { return s_TimeScale; }
			set
			{
				if (value < 0f || value > 100f) { Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); return; }
				s_TimeScale = value;
			}
		}
		public static int frameCount { get { return s_FrameCount; } }
	}

	// The live scene: its GameObjects and scripts, life-cycle calls, pending Starts and Destroys.
	static class Scene
	{
		internal static List<GameObject> Objects = new List<GameObject>();
		internal static List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		internal static List<MonoBehaviour> PendingStart = new List<MonoBehaviour>();
		internal static List<KeyValuePair<Object, double>> Destroys = new List<KeyValuePair<Object, double>>();

		internal static void Register(GameObject go) { Objects.Add(go); }
		internal static void RegisterBehaviour(MonoBehaviour mb) { Behaviours.Add(mb); }

		internal static T[] Cast<T>(Component[] cs)
		{
			T[] r = new T[cs.Length];
			for (int i = 0; i < cs.Length; i++) r[i] = (T)(object)cs[i];
			return r;
		}

		// Unity gives GetComponentsInChildren/InParent(Type) an array of the asked type when it is a component type.
		internal static Component[] Typed(List<Component> r, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type)) return r.ToArray();
			Array a = Array.CreateInstance(type, r.Count);
			for (int i = 0; i < r.Count; i++) a.SetValue(r[i], i);
			return (Component[])a;
		}

		internal static void AwakeComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) WakeAndEnable(mb);
		}
		static void WakeAndEnable(MonoBehaviour mb)
		{
			if (mb.m_Destroyed) return;
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Messages.CallLifecycle(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_EnabledState && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.m_EnabledState = true;
				Messages.CallLifecycle(mb, "OnEnable");
				QueueStart(mb);
			}
		}
		static void QueueStart(MonoBehaviour mb)
		{
			if (mb.m_Started || mb.m_StartQueued) return;
			mb.m_StartQueued = true;
			PendingStart.Add(mb);
		}
		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.m_Awoken || mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
			if (mb.m_Enabled && !mb.m_EnabledState)
			{
				mb.m_EnabledState = true;
				Messages.CallLifecycle(mb, "OnEnable");
				QueueStart(mb);
			}
			else if (!mb.m_Enabled && mb.m_EnabledState)
			{
				mb.m_EnabledState = false;
				Messages.CallLifecycle(mb, "OnDisable");
			}
		}

		internal static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) WakeAndEnable(mb);
				if (!go.activeInHierarchy) return;
			}
			foreach (Transform t in go.transform.m_Children.ToArray())
				if (t.gameObject.m_ActiveSelf) Activate(t.gameObject);
		}
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				if (mb.m_EnabledState)
				{
					mb.m_EnabledState = false;
					Messages.CallLifecycle(mb, "OnDisable");
				}
				Coroutines.StopAll(mb);
			}
			foreach (Transform t in go.transform.m_Children.ToArray())
				if (t.gameObject.m_ActiveSelf) Deactivate(t.gameObject);
		}

		internal static void RunStarts()
		{
			for (int guard = 0; PendingStart.Count > 0 && guard < 16; guard++)
			{
				MonoBehaviour[] list = PendingStart.ToArray();
				PendingStart.Clear();
				foreach (MonoBehaviour mb in list)
				{
					mb.m_StartQueued = false;
					if (mb.m_Started || !mb.m_EnabledState || mb.m_Destroyed) continue;
					mb.m_Started = true;
					Messages.CallLifecycle(mb, "Start");
				}
			}
		}

		internal static void CallAll(string method)
		{
			foreach (MonoBehaviour mb in Behaviours.ToArray())
				if (mb.m_Started && mb.m_EnabledState && !mb.m_Destroyed) Messages.CallFrame(mb, method);
		}
		internal static void SendToAll(string method, object arg)
		{
			foreach (MonoBehaviour mb in Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy) Messages.Send(mb, method, arg, true);
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			Destroys.Add(new KeyValuePair<Object, double>(obj, Time.Now + t));
		}
		internal static void RunDestroys()
		{
			if (Destroys.Count == 0) return;
			double now = Time.Now;
			List<KeyValuePair<Object, double>> due = new List<KeyValuePair<Object, double>>();
			for (int i = 0; i < Destroys.Count; i++)
				if (Destroys[i].Value <= now + 1E-05) { due.Add(Destroys[i]); Destroys.RemoveAt(i); i--; }
			foreach (KeyValuePair<Object, double> d in due) DestroyNow(d.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) { DestroyGameObject(go); return; }
			Component c = obj as Component;
			if (c != null) { DestroyComponent(c); return; }
			obj.m_Destroyed = true;
		}
		static void DestroyGameObject(GameObject go)
		{
			if (go.activeInHierarchy) Deactivate(go);
			SendDestroy(go);
			if (go.m_Destroyed) return;
			Transform p = go.transform.m_Parent;
			if (p != null) p.m_Children.Remove(go.transform);
			MarkDestroyed(go);
		}
		static void SendDestroy(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_Awoken && !mb.m_Destroyed) Messages.CallLifecycle(mb, "OnDestroy");
			}
			foreach (Transform t in go.transform.m_Children.ToArray()) SendDestroy(t.gameObject);
		}
		static void MarkDestroyed(GameObject go)
		{
			foreach (Transform t in go.transform.m_Children.ToArray()) MarkDestroyed(t.gameObject);
			foreach (Component c in go.m_Components)
			{
				c.m_Destroyed = true;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) Forget(mb);
			}
			go.m_Destroyed = true;
			Objects.Remove(go);
		}
		static void Forget(MonoBehaviour mb)
		{
			Coroutines.StopAll(mb);
			Invokes.Cancel(mb, null);
			Behaviours.Remove(mb);
			PendingStart.Remove(mb);
		}
		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_EnabledState)
				{
					mb.m_EnabledState = false;
					Messages.CallLifecycle(mb, "OnDisable");
				}
				if (mb.m_Awoken && !mb.m_Destroyed) Messages.CallLifecycle(mb, "OnDestroy");
				Forget(mb);
			}
			if (c.gameObject != null) c.gameObject.m_Components.Remove(c);
			c.m_Destroyed = true;
		}

		internal static void MakeAsset(GameObject go)
		{
			go.m_IsAsset = true;
			Objects.Remove(go);
			foreach (Component c in go.m_Components) { MonoBehaviour mb = c as MonoBehaviour; if (mb != null) Forget(mb); }
			foreach (Transform t in go.transform.m_Children) MakeAsset(t.gameObject);
		}

		// Level load: everything not kept by DontDestroyOnLoad goes.
		internal static void DestroyForLoad()
		{
			foreach (GameObject go in Objects.ToArray())
				if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go);
		}
	}

	// Finds and calls script methods by name (private ones too), as Unity's messages do.
	static class Messages
	{
		static Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_Cache.TryGetValue(type, out byName)) s_Cache[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] r;
			if (byName.TryGetValue(name, out r)) return r;
			List<MethodInfo> l = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
					bool overridden = false;
					foreach (MethodInfo k in l) if (k.GetBaseDefinition() == m.GetBaseDefinition() && m.IsVirtual) overridden = true;
					if (!overridden) l.Add(m);
				}
			}
			return byName[name] = l.ToArray();
		}

		internal static MethodInfo Pick(Type type, string name, object arg, bool hasArg)
		{
			MethodInfo none = null, one = null, anyOne = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; continue; }
				if (anyOne == null) anyOne = m;
				Type pt = ps[0].ParameterType;
				if (one == null && (arg == null ? !pt.IsValueType || !hasArg : pt.IsInstanceOfType(arg))) one = m;
			}
			if (hasArg) return one ?? none ?? anyOne;
			return none ?? one ?? anyOne;
		}

		internal static object ArgFor(MethodInfo m, object arg)
		{
			Type pt = m.GetParameters()[0].ParameterType;
			if (arg == null) return pt.IsValueType ? Activator.CreateInstance(pt) : null;
			if (pt.IsInstanceOfType(arg)) return arg;
			try { return Convert.ChangeType(arg, pt); } catch (Exception) { return pt.IsValueType ? Activator.CreateInstance(pt) : null; }
		}

		static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogError("Failed to call function " + m.Name + " of class " + target.GetType().Name + ": " + e.Message); }
			return null;
		}

		// Sends a message with an optional argument; a method that returns IEnumerator runs as a coroutine.
		internal static bool Send(MonoBehaviour target, string name, object arg, bool hasArg)
		{
			MethodInfo m = Pick(target.GetType(), name, arg, hasArg);
			if (m == null) return false;
			object r = Call(target, m, m.GetParameters().Length == 0 ? null : new object[] { ArgFor(m, arg) });
			IEnumerator e = r as IEnumerator;
			if (e != null && !target.m_Destroyed) Coroutines.Start(target, e, name);
			return true;
		}
		internal static bool SendToObject(GameObject go, string name, object arg)
		{
			bool got = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_Destroyed && Send(mb, name, arg, arg != null)) got = true;
			}
			return got;
		}
		internal static void CallLifecycle(MonoBehaviour target, string name) { Send(target, name, null, false); }

		static Dictionary<Type, Dictionary<string, MethodInfo>> s_FrameCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		internal static void CallFrame(MonoBehaviour target, string name)
		{
			Type type = target.GetType();
			Dictionary<string, MethodInfo> byName;
			if (!s_FrameCache.TryGetValue(type, out byName)) s_FrameCache[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (!byName.TryGetValue(name, out m))
			{
				m = null;
				foreach (MethodInfo k in Methods(type, name)) if (k.GetParameters().Length == 0) { m = k; break; }
				byName[name] = m;
			}
			if (m == null) return;
			object r = Call(target, m, null);
			IEnumerator e = r as IEnumerator;
			// An Update, FixedUpdate or LateUpdate that returns IEnumerator is started here as a
			// new coroutine on every call, whereas Unity does not accept these methods as
			// coroutines.
			if (e != null && !target.m_Destroyed) Coroutines.Start(target, e, name);
		}
		internal static void CallPlain(object target, string name)
		{
			foreach (MethodInfo m in Methods(target.GetType(), name))
				if (m.GetParameters().Length == 0) { Call(target, m, null); return; }
		}
	}
}
