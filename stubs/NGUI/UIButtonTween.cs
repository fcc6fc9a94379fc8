// Stand-in for NGUI's UIButtonTween (NGUI is not available here): on its trigger, or when Play is called, it plays the tweens of tweenTarget (its own object when unset) forward or back.
using UnityEngine;

public class UIButtonTween : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
	}

	public GameObject tweenTarget;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Play(true);
	}

	void OnPress(bool isPressed)
	{
		if (enabled && trigger == Trigger.OnPress) Play(isPressed);
	}

	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
		foreach (UITweener tw in tweens)
			tw.Play(forward);
	}
}
