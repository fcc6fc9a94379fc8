// Stand-in for the FingerGestures input package (asset-store library, not available here): it turns the engine's touches into fingers and raises the finger-move events.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	// The package's FingerPhase; builds differ in spelling the moving phase, so both names are kept.
	public enum FingerPhase { None, Begin, Move, Stationary, Ended, Moved = Move }

	public class Finger
	{
		public int Index;
		public FingerPhase Phase = FingerPhase.None;
		public Vector2 Position;
		public Vector2 PreviousPosition;
		public Vector2 DeltaPosition { get { return Position - PreviousPosition; } }
		internal bool moving;
	}

	public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);

	public static event FingerMoveEventHandler OnFingerMoveBegin;
	public static event FingerMoveEventHandler OnFingerMove;
	public static event FingerMoveEventHandler OnFingerMoveEnd;

	public static FingerGestures Instance { get; private set; }

	// The fingers on the screen now, in the order they touched.
	public static List<Finger> Touches = new List<Finger>();

	readonly Dictionary<int, Finger> fingers = new Dictionary<int, Finger>();

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	void Update()
	{
		Touches.Clear();
		HashSet<int> seen = new HashSet<int>();
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch t = Input.GetTouch(i);
			seen.Add(t.fingerId);
			Finger f;
			if (!fingers.TryGetValue(t.fingerId, out f))
			{
				f = new Finger { Index = t.fingerId, Position = t.position, PreviousPosition = t.position, Phase = FingerPhase.Begin };
				fingers[t.fingerId] = f;
			}
			else
			{
				f.PreviousPosition = f.Position;
				f.Position = t.position;
			}
			bool ended = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
			if (ended)
			{
				f.Phase = FingerPhase.Ended;
				EndMove(f);
				fingers.Remove(t.fingerId);
				continue;
			}
			if (f.Position != f.PreviousPosition)
			{
				f.Phase = FingerPhase.Move;
				if (!f.moving)
				{
					f.moving = true;
					if (OnFingerMoveBegin != null)
						OnFingerMoveBegin(f.Index, f.PreviousPosition);
				}
				if (OnFingerMove != null)
					OnFingerMove(f.Index, f.Position);
			}
			else if (f.Phase != FingerPhase.Begin)
				f.Phase = FingerPhase.Stationary;
			Touches.Add(f);
		}
		foreach (int id in new List<int>(fingers.Keys))
		{
			if (!seen.Contains(id))
			{
				EndMove(fingers[id]);
				fingers.Remove(id);
			}
		}
	}

	static void EndMove(Finger f)
	{
		if (!f.moving)
			return;
		f.moving = false;
		if (OnFingerMoveEnd != null)
			OnFingerMoveEnd(f.Index, f.Position);
	}
}
