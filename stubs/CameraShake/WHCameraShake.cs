// Stand-in for WHCameraShake (an asset-store camera-shake package, not available here): while enabled it jitters its object's local position by up to magnitude on each axis for duration seconds, then puts it back and switches off.
using UnityEngine;

public class WHCameraShake : MonoBehaviour
{
	public float magnitude = 0.2f;
	public float duration = 0.5f;

	Vector3 rest;
	float left;

	void OnEnable()
	{
		rest = transform.localPosition;
		left = duration;
	}

	void Update()
	{
		left -= Time.deltaTime;
		if (left <= 0f)
		{
			enabled = false;
			return;
		}
		transform.localPosition = rest + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * magnitude * (left / duration);
	}

	void OnDisable()
	{
		transform.localPosition = rest;
	}
}
