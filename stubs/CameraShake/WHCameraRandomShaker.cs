// Stand-in for WHCameraRandomShaker (an asset-store camera-shake package, not available here): while enabled it keeps jittering its object's local position by up to magnitude on each axis, and puts it back when switched off.
using UnityEngine;

public class WHCameraRandomShaker : MonoBehaviour
{
	public float magnitude = 0.05f;

	Vector3 rest;

	void OnEnable()
	{
		rest = transform.localPosition;
	}

	void Update()
	{
		transform.localPosition = rest + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * magnitude;
	}

	void OnDisable()
	{
		transform.localPosition = rest;
	}
}
