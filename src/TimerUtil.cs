/*
 * Collects actions from any thread and runs them in Update on the main thread, using a persistent
 * instance created on demand. Queued actions run only once Init has been called, or Instance read,
 * on the main thread, since no instance exists until then.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TimerUtil : MonoBehaviour
{
	private static TimerUtil instance = null;
	/// <summary>
	/// runQueue is shared with callers and guarded by its lock; only Update touches execQueue.
	/// </summary>
	private static readonly List<Action> runQueue = new List<Action> ();  // run queue
	private static readonly List<Action> execQueue = new List<Action> (); // execution queue

	public static TimerUtil Instance
	{
		get
		{
			Init ();
			return instance;   
		}
	}
	
	// create instance outter
	public static void Init()
	{
		if (instance == null)
		{
			var go = new GameObject("TimerUtil");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<TimerUtil>();
		}
	}
	
	// run on game thread
	public static void RunOnGameThread(Action action)
	{
		if (action == null)
		{
			return;
		}

		lock (runQueue)
		{
			runQueue.Add(action);
		}
	}

	void Update ()
	{
		execQueue.Clear();
		lock (runQueue)
		{
			if (runQueue.Count <= 0)
			{
				return;
			}
			// Taking a copy under the lock and running it outside lets other threads keep adding
			// while actions run; an action queued by another action runs in the next frame.
			execQueue.AddRange(runQueue);
			runQueue.Clear();
		}
		
		foreach (var action in execQueue)
		{
			// Each action runs in its own try block, so an exception is logged and the remaining
			// actions still run.
			try
			{
				action();
			} catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}
	}
}
