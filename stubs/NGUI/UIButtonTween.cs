// Stand-in for NGUI's UIButtonTween (NGUI is not available here): on a click, or when Play is called, it plays the tweens of its object forward or back.
using UnityEngine;

public class UIButtonTween : MonoBehaviour
{
	void OnClick()
	{
		if (enabled) Play(true);
	}

	public void Play(bool forward)
	{
		foreach (UITweener tw in GetComponents<UITweener>())
			tw.Play(forward);
	}
}
