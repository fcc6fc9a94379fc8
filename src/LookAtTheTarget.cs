/*
 * Points this object at a smoothed aim point that trails the target, timed with real, unscaled
 * time. Each Update moves the aim point a fraction of deltaTime times moveSpeed toward the
 * target's position and then looks at it.
 */
using UnityEngine;

public class LookAtTheTarget : MonoBehaviour 
{
	public Transform target;
	Vector3 currentTargetPos;
	float deltaTime;
	float lastRealtime;
	public float moveSpeed = 1f;
	
	float getRealDeltaTime() {
		float timeNow = Time.realtimeSinceStartup;
		float dTime = timeNow - lastRealtime;
		lastRealtime = timeNow;
		return dTime;
	}
	
	
	// Use this for initialization
	void OnAwake () 
	{
		lastRealtime = Time.realtimeSinceStartup;
	}
	
	void Start () 
	{
		if (target == null) {
			// With no target, aim one unit ahead so the first look direction matches the current
			// facing.
			currentTargetPos = transform.position + transform.forward;
		} else {
			currentTargetPos = target.transform.position;
		}
		lastRealtime = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update () 
	{
		float deltaTime =  getRealDeltaTime();
		// A gap over half a second, such as after a pause or a load, skips the frame; lastRealtime
		// has already advanced, so the next frame measures normally.
		if(deltaTime > 0.5f){
			return;
		}
		
		if (target == null) {
			return;
		}

		Vector3 targetPos = target.transform.position;
		Vector3 diff = targetPos - currentTargetPos;
		// With moveSpeed 1 and a 0.02 s frame, the aim point covers 2% of its remaining distance
		// to the target.
		currentTargetPos = currentTargetPos + diff * (deltaTime * moveSpeed);

		transform.LookAt(currentTargetPos);
	}
}
