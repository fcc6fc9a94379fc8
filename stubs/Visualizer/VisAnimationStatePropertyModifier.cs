// Stand-in for VisAnimationStatePropertyModifier (an asset-store audio-visualiser package, not available here): maps the level of the AudioSource it listens to, taken between minControllerValue and maxControllerValue, onto the normalized time of an animation state. No audio is analysed here, so the level is the source's volume while it plays.
using UnityEngine;

public class VisAnimationStatePropertyModifier : MonoBehaviour
{
	public AudioSource audioSource;
	public Animation targetAnimation;
	public string animationStateName;
	public float minControllerValue = 0f;
	public float maxControllerValue = 1f;

	void Start()
	{
		if (audioSource == null) audioSource = GetComponentInParent<AudioSource>();
		if (targetAnimation == null) targetAnimation = GetComponent<Animation>();
	}

	void Update()
	{
		if (targetAnimation == null || string.IsNullOrEmpty(animationStateName)) return;
		AnimationState state = targetAnimation[animationStateName];
		if (state == null) return;
		float level = audioSource != null && audioSource.isPlaying ? audioSource.volume : 0f;
		float range = maxControllerValue - minControllerValue;
		state.normalizedTime = range != 0f ? Mathf.Clamp01((level - minControllerValue) / range) : 0f;
	}
}
