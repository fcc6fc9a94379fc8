// Stand-in helper shared by the service stand-ins (ads, sign-in, share sheet): runs their callbacks on later frames of the engine's loop, as the real SDKs answer asynchronously.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class ServiceQueue : MonoBehaviour
{
	static ServiceQueue runner;
	readonly List<KeyValuePair<Func<bool>, Action>> items = new List<KeyValuePair<Func<bool>, Action>>();

	static ServiceQueue Runner
	{
		get
		{
			// EngineLoop.Reset destroys the runner and so drops what was queued on it.
			if (runner == null)
			{
				GameObject go = new GameObject("ServiceQueue");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<ServiceQueue>();
			}
			return runner;
		}
	}

	// Runs action on the update of the frame that comes `frames` frames from now (1 = next frame).
	internal static void Later(int frames, Action action)
	{
		int due = Time.frameCount + Math.Max(1, frames);
		Runner.items.Add(new KeyValuePair<Func<bool>, Action>(() => Time.frameCount >= due, action));
	}

	// Runs action on the first later frame on which condition holds.
	internal static void When(Func<bool> condition, Action action)
	{
		Runner.items.Add(new KeyValuePair<Func<bool>, Action>(condition, action));
	}

	void Update()
	{
		List<Action> due = new List<Action>();
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].Key())
			{
				due.Add(items[i].Value);
				items.RemoveAt(i--);
			}
		}
		foreach (Action action in due)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
