// Stand-in for the Unity engine's coroutines, yield instructions, AsyncOperation and Invoke timers; Unity is not available here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_Method;
		internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal Coroutines.Wait m_Wait;
		internal int m_Frame;
		internal double m_Until;
		internal object m_WaitOn;
		internal Coroutine() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// Progress is only ever 0 or 1 here, while Unity reports values in between as the
		/// operation advances.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
	}

	static class Coroutines
	{
		internal enum Wait { NextFrame, Seconds, Fixed, EndOfFrame, Until }
		internal enum Phase { Fixed, Update, EndOfFrame }
		static List<Coroutine> s_All = new List<Coroutine>();

		internal static void Clear() { s_All.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			co.m_Method = method;
			co.m_Stack.Push(routine);
			s_All.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				if (co.m_Stack.Count == 0) { Finish(co); ResumeWaiters(co); return; }
				IEnumerator e = co.m_Stack.Peek();
				bool moved;
				try { moved = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); Finish(co); return; }
				if (co.m_Done) return;
				if (!moved) { co.m_Stack.Pop(); continue; }
				object y = e.Current;
				IEnumerator inner = y as IEnumerator;
				if (inner != null) { co.m_Stack.Push(inner); continue; }
				co.m_Frame = Time.frameCount;
				co.m_WaitOn = null;
				if (y is WaitForSeconds) { co.m_Wait = Wait.Seconds; co.m_Until = Time.Now + ((WaitForSeconds)y).m_Seconds; }
				else if (y is WaitForFixedUpdate) co.m_Wait = Wait.Fixed;
				else if (y is WaitForEndOfFrame) co.m_Wait = Wait.EndOfFrame;
				else if (y is Coroutine || y is AsyncOperation || y is WWW) { co.m_Wait = Wait.Until; co.m_WaitOn = y; }
				else co.m_Wait = Wait.NextFrame;
				return;
			}
		}

		// A coroutine that waits on a nested one goes on as soon as the nested one ends, in the same frame.
		static void ResumeWaiters(Coroutine done)
		{
			foreach (Coroutine w in s_All.ToArray())
				if (!w.m_Done && w.m_Wait == Wait.Until && w.m_WaitOn == done && Time.frameCount > w.m_Frame
					&& !w.m_Owner.m_Destroyed && w.m_Owner.gameObject.activeInHierarchy) Step(w);
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			co.m_Stack.Clear();
			s_All.Remove(co);
		}

		static bool Ready(Coroutine co, Phase phase)
		{
			switch (co.m_Wait)
			{
				case Wait.Fixed: return phase == Phase.Fixed;
				case Wait.EndOfFrame: return phase == Phase.EndOfFrame;
				case Wait.NextFrame: return phase == Phase.Update && Time.frameCount > co.m_Frame;
				case Wait.Seconds: return phase == Phase.Update && Time.frameCount > co.m_Frame && Time.Now + 1E-05 >= co.m_Until;
				default:
					if (phase != Phase.Update || Time.frameCount <= co.m_Frame) return false;
					object w = co.m_WaitOn;
					if (w is Coroutine) return ((Coroutine)w).m_Done;
					if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
					if (w is WWW) return ((WWW)w).isDone;
					return true;
			}
		}

		internal static void RunPhase(Phase phase)
		{
			foreach (Coroutine co in s_All.ToArray())
			{
				if (co.m_Done) continue;
				if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy) { Finish(co); continue; }
				if (Ready(co, phase)) Step(co);
			}
		}

		internal static void Stop(Coroutine co) { if (!co.m_Done) Finish(co); }
		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_All.ToArray()) if (co.m_Owner == (object)owner) Finish(co);
		}
		internal static void StopByName(MonoBehaviour owner, string method)
		{
			foreach (Coroutine co in s_All.ToArray()) if (co.m_Owner == (object)owner && co.m_Method == method) Finish(co);
		}
		internal static void StopByRoutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in s_All.ToArray()) if (co.m_Owner == (object)owner && co.m_Routine == routine) Finish(co);
		}
	}

	static class Invokes
	{
		class Entry { public MonoBehaviour owner; public string method; public double due; public float repeat; }
		static List<Entry> s_All = new List<Entry>();

		internal static void Clear() { s_All.Clear(); }
		internal static void Add(MonoBehaviour owner, string method, float time, float repeat)
		{
			s_All.Add(new Entry { owner = owner, method = method, due = Time.Now + time, repeat = repeat });
		}
		internal static void Cancel(MonoBehaviour owner, string method)
		{
			s_All.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
		}
		internal static void Run()
		{
			double now = Time.Now;
			foreach (Entry e in s_All.ToArray())
			{
				if (!s_All.Contains(e)) continue;
				if (e.owner.m_Destroyed) { s_All.Remove(e); continue; }
				if (e.due > now + 1E-05) continue;
				if (e.repeat > 0f) e.due += e.repeat;
				else s_All.Remove(e);
				MethodInfoCall(e.owner, e.method);
			}
		}
		static void MethodInfoCall(MonoBehaviour owner, string method)
		{
			System.Reflection.MethodInfo m = Messages.Pick(owner.GetType(), method, null, false);
			if (m == null || m.GetParameters().Length != 0) { Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called."); return; }
			Messages.Send(owner, method, null, false);
		}
	}
}
