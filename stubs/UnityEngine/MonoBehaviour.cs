// Stand-in for the Unity engine's MonoBehaviour and ScriptableObject (coroutines, Invoke, life-cycle state); Unity is not available here.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_EnabledState;
		internal bool m_Started;
		internal bool m_StartQueued;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			System.Reflection.MethodInfo m = Messages.Pick(GetType(), methodName, value, value != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator e;
			try { e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { Messages.ArgFor(m, value) }); }
			catch (System.Reflection.TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
			return Coroutines.Start(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { Coroutines.StopByName(this, methodName); }
		public void StopCoroutine(IEnumerator routine) { Coroutines.StopByRoutine(this, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Stop(routine); }
		public void StopAllCoroutines() { Coroutines.StopAll(this); }

		public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, -1f); }
		public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Messages.CallPlain(so, "Awake");
			Messages.CallPlain(so, "OnEnable");
			return so;
		}
	}
}
