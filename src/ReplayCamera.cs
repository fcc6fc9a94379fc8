/*
 * Drives a replay camera that looks at a smoothed aim point following the target. While the
 * football goal nearest the target is farther away than MinDistance, the camera drifts
 * horizontally toward that point, and its position is then limited with the MinObj_Replay and
 * MaxObj_Replay markers. Timing uses unscaled real time. Start records the start position and
 * finds both markers; Prepare moves the camera back to that position and snaps the aim point onto
 * the target, so it needs target to be set.
 */
using UnityEngine;

public class ReplayCamera : MonoBehaviour {
	public Transform target;
	public float moveSpeed = 3f;
	public float MinDistance = 25f;
	Vector3 currentTargetPos;
	
	Transform minObj;
	Transform maxObj;

	Vector3 startPos;
	private Camera _camera;
	
	public Camera camera {
		get {
			if(_camera == null){
				_camera = GetComponent<Camera>();
			}
			
			return _camera;
		}
	}

	float deltaTime;
	float lastRealtime;
	
	// Use this for initialization
	void Start () 
	{
		startPos = transform.position;

		if (target == null) {
			currentTargetPos = transform.position + transform.forward;
		} else {
			currentTargetPos = target.transform.position;
		}

		lastRealtime = Time.realtimeSinceStartup;
		// moveSpeed is forced to 3 here, overriding any inspector value.
		moveSpeed = 3f;

		minObj = GameObject.Find("MinObj_Replay").transform;
		maxObj = GameObject.Find("MaxObj_Replay").transform;
	}

	public void Prepare() {
		transform.position = startPos;
		currentTargetPos = target.transform.position;
	}
	
	float getRealDeltaTime() {
		float timeNow = Time.realtimeSinceStartup;
		float dTime = timeNow - lastRealtime;
		lastRealtime = timeNow;
		return dTime;
	}

	/// <summary>
	/// Scans FootballGoal.all by squared distance, which ranks goals the same as true distance
	/// without a square root; an empty list returns null.
	/// </summary>
	FootballGoal getNearestGoal(Vector3 to) {
		float minDist = float.MaxValue;
		FootballGoal nearestGoal = null;

		for (int i = 0; i < FootballGoal.all.Count; i++) {
			FootballGoal goal = FootballGoal.all[i];
			float dist = (goal.transform.position - to).sqrMagnitude;
			if (dist < minDist) {
				nearestGoal = goal;
				minDist = dist;
			}
		}

		return nearestGoal;
	}
	
	// Update is called once per frame
	void Update () 
	{
		float deltaTime =  getRealDeltaTime();
		if(deltaTime > 0.5f){
			return;
		}
		
		if (target == null) {
			return;
		}

		// keep camera looking to target smoothly.
		Vector3 targetPos = target.transform.position;
		Vector3 diff = targetPos - currentTargetPos;
		currentTargetPos = currentTargetPos + diff * (deltaTime * moveSpeed);

		// automatically keep distance from ball
		Vector3 posDiff = currentTargetPos - transform.position;
		// Zeroing y keeps the camera at its height, so it moves only across the ground.
		posDiff.y = 0;
		FootballGoal goal = getNearestGoal(targetPos);
		float distToGoal = (goal.transform.position - transform.position).magnitude;
		// The distance tested runs from the camera to the goal nearest the target, not to the
		// target itself.
		if (distToGoal > MinDistance) {
			// The step grows with the square of the horizontal gap: at a 20-unit gap and a 0.02 s
			// frame it moves 20 × 0.025 × 0.02 × 20 = 0.2 units.
			transform.position += posDiff * 0.025f * deltaTime * posDiff.magnitude;
			LimitPosition();
		}
		
		
		transform.LookAt(currentTargetPos);
		
	}


	/// <summary>
	/// Shows the current aim point as a red sphere in the editor scene view.
	/// </summary>
	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(currentTargetPos, 1f);
	}

	void LimitPosition()
	{
		// Passes the position and the two marker positions to mathUtiles.Clamp.
		transform.position = mathUtiles.Clamp(transform.position, minObj.position, maxObj.position);
	}

}
