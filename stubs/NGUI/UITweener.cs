// Stand-in for NGUI's UITweener (NGUI is not available here): the base of the tweens; Play(forward) runs its factor towards 1 (or back to 0) over duration seconds, and a subclass applies each step.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;

	float mFactor = 0f;
	float mAmountPerDelta = 1f;

	public void Play(bool forward)
	{
		float speed = duration > 0f ? 1f / duration : 1000f;
		mAmountPerDelta = forward ? speed : -speed;
		enabled = true;
	}

	void Update()
	{
		mFactor = Mathf.Clamp01(mFactor + mAmountPerDelta * Time.deltaTime);
		OnUpdate(mFactor);
		if ((mAmountPerDelta > 0f && mFactor >= 1f) || (mAmountPerDelta < 0f && mFactor <= 0f))
			enabled = false;
	}

	protected abstract void OnUpdate(float factor);
}
