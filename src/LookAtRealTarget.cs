/*
 * Turns this object toward a target in LateUpdate, easing the rotation with a Slerp factor of real
 * elapsed time times damping, so the motion ignores Time.timeScale.
 */
using UnityEngine;

public class LookAtRealTarget : MonoBehaviour {
	public Transform target;
	float lastRealtime;
	/// <summary>
	/// Returns the unscaled seconds since the previous call and records the current time; Awake
	/// seeds the value so the first gap is small.
	/// </summary>
	float getRealDeltaTime() {
		float timeNow = Time.realtimeSinceStartup;
		float dTime = timeNow - lastRealtime;
		lastRealtime = timeNow;
		return dTime;
	}
	public float damping = 1f;

	// Use this for initialization
	void Awake () 
	{
		lastRealtime = Time.realtimeSinceStartup;
	}

	// Update is called once per frame
	void LateUpdate () 
	{
		if(!target){
			return;
		}

		Quaternion newRotation = Quaternion.LookRotation (target.position - transform.position);

		transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, getRealDeltaTime () * damping);
	}
}
