// Stand-in for the vehicle package's CarControl (the vehicle physics package is not available here): holds the driver inputs and moves the car's Rigidbody plainly on a flat ground (sliding sideways while the handbrake is pulled).
using UnityEngine;

public class CarControl : MonoBehaviour
{
	// Driver inputs, as the game's input relay and replays set them. motorInput / motorMax is the throttle.
	public float steerInput;
	public float motorInput;
	public float brakeInput;
	public float handbrakeInput;
	public int gearInput = 1;
	public float motorMax = 1f;

	// Wheel contact, worked out each physics step.
	public bool grounded = true;
	public bool wheelFlOnGround = true;
	public bool wheelFrOnGround = true;
	public bool wheelRlOnGround = true;
	public bool wheelRrOnGround = true;
	// Wheels touching a wall and whether the car drives on one; the ground here is flat with no walls.
	public int wheelWallCount;
	public bool wallWalk;

	const float Acceleration = 10f;      // m/s^2 at full throttle
	const float BrakeDeceleration = 15f; // m/s^2 at full brake
	const float HandbrakeDeceleration = 5f;  // the handbrake holds the rear wheels only
	const float SteerRate = 60f;         // degrees per second at full lock
	const float Gravity = 9.81f;
	const float Grip = 50f;              // per second: how fast sideways motion dies out
	const float SlideGrip = 1f;          // the same with the handbrake pulled

	float groundY;

	void Start()
	{
		groundY = transform.position.y;
	}

	void FixedUpdate()
	{
		float dt = Time.fixedDeltaTime;
		Rigidbody rb = GetComponent<Rigidbody>();
		Vector3 velocity = rb != null ? rb.velocity : Vector3.zero;
		Vector3 position = transform.position;

		grounded = position.y <= groundY + 0.01f && velocity.y <= 0f;
		wheelFlOnGround = wheelFrOnGround = wheelRlOnGround = wheelRrOnGround = grounded;
		wheelWallCount = 0;
		wallWalk = wheelWallCount > 0;

		if (grounded)
		{
			Vector3 forward = transform.forward;
			float speed = Vector3.Dot(velocity, forward);
			// Sideways motion fades as the tyres grip; the handbrake lets the rear slide.
			Vector3 lateral = velocity - forward * speed;
			lateral.y = 0f;
			lateral *= Mathf.Clamp01(1f - (handbrakeInput > 0.5f ? SlideGrip : Grip) * dt);
			float throttle = motorMax != 0f ? Mathf.Clamp(motorInput / motorMax, -1f, 1f) : 0f;
			float gear = gearInput > 0 ? 1f : (gearInput < 0 ? -1f : 0f);
			speed += throttle * gear * Acceleration * dt;
			float slow = (Mathf.Clamp01(brakeInput) * BrakeDeceleration + Mathf.Clamp01(handbrakeInput) * HandbrakeDeceleration) * dt;
			speed = Mathf.MoveTowards(speed, 0f, slow);

			float turn = Mathf.Clamp(steerInput, -1f, 1f) * SteerRate * dt * Mathf.Clamp(speed / 5f, -1f, 1f);
			velocity = forward * speed + lateral;
			if (turn != 0f)
				transform.rotation = Quaternion.AngleAxis(turn, Vector3.up) * transform.rotation;
			if (position.y < groundY)
				transform.position = new Vector3(position.x, groundY, position.z);
		}
		else
		{
			velocity.y -= Gravity * dt;
		}

		if (rb != null)
			rb.velocity = velocity;
		else
			transform.position += velocity * dt;
	}
}
