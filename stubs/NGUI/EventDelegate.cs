// Stand-in for NGUI's EventDelegate (NGUI is not available here): a method of a target script, called with the values of its parameters.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public class Parameter
	{
		public object value;
		public Parameter() { }
		public Parameter(object value) { this.value = value; }
	}

	public MonoBehaviour target;
	public string methodName;
	public Parameter[] parameters = new Parameter[0];

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	// Calls the method whose parameters take the values (the overload is picked by them).
	public bool Execute()
	{
		if (target == null || !target.enabled) return false;
		object[] args = new object[parameters.Length];
		for (int i = 0; i < args.Length; i++) args[i] = parameters[i].value;
		foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (m.Name != methodName || !Fits(m.GetParameters(), args)) continue;
			m.Invoke(target, args);
			return true;
		}
		Debug.LogError("EventDelegate: no " + methodName + " taking " + args.Length + " values on " + target.GetType().Name);
		return false;
	}

	static bool Fits(ParameterInfo[] ps, object[] args)
	{
		if (ps.Length != args.Length) return false;
		for (int i = 0; i < ps.Length; i++)
			if (args[i] != null ? !ps[i].ParameterType.IsInstanceOfType(args[i]) : ps[i].ParameterType.IsValueType) return false;
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}
