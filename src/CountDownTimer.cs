using UnityEngine;
using System;

/// <summary>
/// Counts a label down to an end time (Unix milliseconds): "2d 5h 3m 9s" while time is left.
/// onStart is called on the first frame, onEnd once when the time is up. One timer per object:
/// Init again replaces the end time and the callbacks.
/// </summary>
public class CountDownTimer : MonoBehaviour
{
	public UILabel label;
	public long endTime;
	Action onStart;
	Action onEnd;
	bool started;
	bool ended;

	public static CountDownTimer Init(GameObject go, UILabel label, long endTime, Action onStart, Action onEnd)
	{
		CountDownTimer timer = go.GetComponent<CountDownTimer>();
		if (timer == null)
			timer = go.AddComponent<CountDownTimer>();
		timer.label = label;
		timer.endTime = endTime;
		timer.onStart = onStart;
		timer.onEnd = onEnd;
		timer.started = false;
		timer.ended = false;
		timer.enabled = true;
		return timer;
	}

	void Update()
	{
		if (!started)
		{
			started = true;
			if (onStart != null) onStart();
		}
		long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		TimeSpan left = TimeSpan.FromMilliseconds(Math.Max(0, endTime - now));
		if (label != null)
			label.text = left.Days + "d " + left.Hours + "h " + left.Minutes + "m " + left.Seconds + "s";
		if (left.Ticks == 0 && !ended)
		{
			ended = true;
			if (onEnd != null) onEnd();
		}
	}
}
