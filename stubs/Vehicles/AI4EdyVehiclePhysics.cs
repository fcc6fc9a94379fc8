// Stand-in for the AI4EdyVehiclePhysics driver (an AI add-on of the vehicle physics package, not available here): drives the car's CarControl along its waypoints, steering towards the next one and throttling up to topSpeed.
using UnityEngine;

public class AI4EdyVehiclePhysics : MonoBehaviour
{
	public Transform[] waypoints = new Transform[0];
	public float topSpeed = 20f;       // m/s
	public float reachDistance = 5f;   // a waypoint closer than this counts as passed

	int current;
	CarControl carControl;

	void Start()
	{
		carControl = GetComponent<CarControl>();
	}

	// Told by the game when this car hit the ball: the hit counts as reaching the current waypoint.
	public void OnBallHit()
	{
		if (waypoints != null && waypoints.Length > 0)
			current = (current + 1) % waypoints.Length;
	}

	void FixedUpdate()
	{
		if (carControl == null || waypoints == null || waypoints.Length == 0) return;
		Transform target = waypoints[current % waypoints.Length];
		if (target == null) return;
		Vector3 local = transform.InverseTransformPoint(target.position);
		if (new Vector2(local.x, local.z).magnitude < reachDistance)
		{
			current = (current + 1) % waypoints.Length;
			return;
		}
		Rigidbody rb = GetComponent<Rigidbody>();
		float speed = rb != null ? Vector3.Dot(rb.velocity, transform.forward) : 0f;
		carControl.gearInput = 1;
		carControl.steerInput = Mathf.Clamp(Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg / 45f, -1f, 1f);
		carControl.motorInput = speed < topSpeed ? carControl.motorMax : 0f;
		carControl.brakeInput = speed > topSpeed * 1.1f ? 1f : 0f;
	}
}
