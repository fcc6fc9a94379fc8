/*
 * Button and slider handlers (doAccelerate, doTurn, doBoost and the rest) only store the latest
 * input in fields, and FixedUpdate turns that state into the car's motor, brake, gear, steering
 * and handbrake inputs once per physics step. The NOS and smoke meters are shared state:
 * FixedUpdate drains them, while AddNos and AddSmoke refill them. The car's CarControl and
 * Rigidbody are looked up lazily, so a relay set up before its car exists does nothing until the
 * car is found. Jump and NOS changes are also sent to GameSession as actions whenever a session is
 * live.
 */
using UnityEngine;

/// <summary>
/// Input relay between the on-screen controls (CarControls) and the player's car (CarObject): it
/// turns presses and analog values into the car's CarControl inputs each physics step, and runs the
/// car's NOS tank, drift smoke, jump, jump tilt, stability assist and reset.
/// </summary>
public class RelayGUIInput : MonoBehaviour
{
	public static RelayGUIInput instance;

	public GameObject CarObject;
	public float steerSpeed = 5f;
	public float nosMax = 100f, nosPerSecond = 20f, nosAcceleration = 12f;
	public float smokeMax = 100f, smokePerSecond = 10f;
	public float jumpSpeed = 6f, tiltSpeed = 3f;

	/// <summary>
	/// Fuel meters, from 0 up to nosMax and smokeMax; Awake starts both full.
	/// </summary>
	internal float nos, smoke;

	float accelerate, reverse, steer, analogSteer;
	bool useAnalogSteer, left, right, handbrake, drift, tiltForward, tiltBackward;
	bool nosActive, jumping, stability;
	/// <summary>
	/// jumpTime is when the last jump began; FixedUpdate uses it to end the jump.
	/// </summary>
	float stableSensitivity = 1f, jumpTime;

	CarControl carControl;
	Rigidbody body;

	void Awake()
	{
		instance = this;
		if (CarObject == null)
			CarObject = gameObject;
		nos = nosMax;
		smoke = smokeMax;
		// The pref holds the text "true" or "false", read under the current profile's prefix.
		EnableStability(PlayerPrefsWrapper.GetString("CarStability", "false") == "true");
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// Looks the components up only while carControl is still null; after that the cached
	/// CarControl is returned without looking again.
	/// </summary>
	bool FindCar()
	{
		if (carControl == null && CarObject != null)
		{
			carControl = CarObject.GetComponent<CarControl>();
			body = CarObject.GetComponent<Rigidbody>();
		}
		return carControl != null;
	}

	public void doAccelerate(float aValue) { accelerate = Mathf.Clamp01(aValue); }
	public void doAccelerate(bool flag) { accelerate = flag ? 1f : 0f; }
	public void doReverse(float aValue) { reverse = Mathf.Clamp01(aValue); }
	public void doReverse(bool flag) { reverse = flag ? 1f : 0f; }
	public void doTurnLeft(bool flag) { left = flag; useAnalogSteer = false; }
	public void doTurnRight(bool flag) { right = flag; useAnalogSteer = false; }
	/// <summary>
	/// Whichever steering call came last decides the mode: doTurn switches to analog steering, and
	/// doTurnLeft or doTurnRight switches back to the buttons.
	/// </summary>
	public void doTurn(float aValue) { analogSteer = Mathf.Clamp(aValue, -1f, 1f); useAnalogSteer = true; }
	/// <summary>
	/// The steering slider runs from 0 (full left) to 1 (full right).
	/// </summary>
	public void doSliderTurn(float aValue) { doTurn(aValue * 2f - 1f); }
	public void doHandbrake(bool flag) { handbrake = flag; }
	public void doJumpTiltForward(bool flag) { tiltForward = flag; }
	public void doJumpTiltBackward(bool flag) { tiltBackward = flag; }

	public void doBoost(bool flag)
	{
		if (flag)
			NosOn();
		else
			NosRelease();
	}

	public void CarJump()
	{
		// A jump starts only on the ground and not while one is already running; FixedUpdate
		// clears jumping once the car is grounded more than 0.2 s after the jump began.
		if (!FindCar() || body == null || !carControl.grounded || jumping)
			return;
		jumping = true;
		jumpTime = Time.time;
		// The session's jump action gives the impulse, the jump effect and the log records, and
		// replays show it.
		NetworkRigidbody car = SessionCar();
		if (car != null)
			GameSession.Instance.AddAction(new JumpAction() { CarId = car.sessionId, JumpVector = Vector3.up * jumpSpeed * body.mass });
	}

	/// <summary>
	/// The relay's car when a live session records it, else null.
	/// </summary>
	NetworkRigidbody SessionCar()
	{
		NetworkRigidbody car = CarObject != null ? CarObject.GetComponent<NetworkRigidbody>() : null;
		// Null when no session exists, even if the car has a NetworkRigidbody, so offline play
		// records no actions.
		return GameSession.Instance != null ? car : null;
	}

	/// <summary>
	/// Puts the car back on its wheels where it stands, facing the way it faced.
	/// </summary>
	public void ResetCarButton()
	{
		if (CarObject == null)
			return;
		Transform t = CarObject.transform;
		// Keeps only the heading, dropping pitch and roll, then lifts the car one unit.
		t.rotation = Quaternion.Euler(0f, t.rotation.eulerAngles.y, 0f);
		t.position += Vector3.up;
		FindCar();
		if (body != null)
		{
			body.velocity = Vector3.zero;
			body.angularVelocity = Vector3.zero;
		}
	}

	public void NosOn()
	{
		// Does nothing if NOS is already on or the tank is empty.
		if (nosActive || nos <= 0f)
			return;
		nosActive = true;
		GameData.NosOn();
		GameData.NosUsed();
		NetworkRigidbody car = SessionCar();
		if (car != null)
			GameSession.Instance.AddAction(new NosOnAction() { CarId = car.sessionId });
	}

	/// <summary>
	/// The NOS button was let go.
	/// </summary>
	public void NosRelease()
	{
		NosOff();
	}

	public void NosOff()
	{
		// Does nothing if NOS is already off, so ResetInputVariables and the empty-tank check can
		// call it at any time.
		if (!nosActive)
			return;
		nosActive = false;
		GameData.NosOff();
		NetworkRigidbody car = SessionCar();
		if (car != null)
			GameSession.Instance.AddAction(new NosOffAction() { CarId = car.sessionId });
	}

	public void DriftOn()
	{
		if (drift)
			return;
		drift = true;
		// Smoke use is counted only when a drift starts with smoke left; the drift still works
		// with an empty meter.
		if (smoke > 0f)
			GameData.SmokeUsed();
	}

	public void DriftOff()
	{
		drift = false;
	}

	public void AddNos(int amount)
	{
		nos = Mathf.Min(nosMax, nos + amount);
	}

	public void AddSmoke(int amount)
	{
		smoke = Mathf.Min(smokeMax, smoke + amount);
	}

	/// <summary>
	/// Gamepad rumble while boosting.
	/// </summary>
	public void FFB_StartRumble()
	{
	}

	public void FFB_StopRumble()
	{
	}

	/// <summary>
	/// The director (spectator camera) object of the scene: ToggleDirectorMode opens it or closes it.
	/// </summary>
	public GameObject directorObject;

	public void ToggleDirectorMode()
	{
		if (directorObject == null)
			return;
		bool open = !directorObject.activeSelf;
		// The object is activated first so it can receive the message, and is deactivated again
		// only after Close has been sent.
		directorObject.SetActive(true);
		directorObject.SendMessage(open ? "Open" : "Close", SendMessageOptions.DontRequireReceiver);
		if (!open)
			directorObject.SetActive(false);
	}

	public void EnableStability(bool enable)
	{
		stability = enable;
		// The sensitivity is read again each time stability is switched.
		stableSensitivity = PlayerPrefsWrapper.GetFloat("StableSensitivity", 1f);
	}

	public void ResetInputVariables()
	{
		accelerate = reverse = steer = analogSteer = 0f;
		useAnalogSteer = left = right = handbrake = tiltForward = tiltBackward = false;
		DriftOff();
		NosOff();
	}

	void FixedUpdate()
	{
		if (!FindCar())
			return;
		float dt = Time.fixedDeltaTime;
		Transform t = CarObject.transform;

		// Button steering moves toward its target at steerSpeed per second: at 5 with a 0.02 s
		// step that is 0.1 per step, so full lock takes 0.2 s. Holding both buttons aims at 0.
		if (useAnalogSteer)
			steer = analogSteer;
		else
			steer = Mathf.MoveTowards(steer, (right ? 1f : 0f) - (left ? 1f : 0f), steerSpeed * dt);

		float throttle = accelerate;
		// Auto-accelerate gives full throttle unless reverse is held.
		if (reverse <= 0f && CarControls.instance != null && CarControls.instance.m_autoAccelerate)
			throttle = 1f;

		float forwardSpeed = body != null ? Vector3.Dot(body.velocity, t.forward) : 0f;
		if (throttle > 0f)
		{
			carControl.gearInput = 1;
			carControl.motorInput = throttle * carControl.motorMax;
			carControl.brakeInput = 0f;
		}
		else if (reverse > 0f && forwardSpeed > 0.5f)
		{
			carControl.motorInput = 0f;
			carControl.brakeInput = reverse;
		}
		else if (reverse > 0f)
		{
			carControl.gearInput = -1;
			carControl.motorInput = reverse * carControl.motorMax;
			carControl.brakeInput = 0f;
		}
		else
		{
			carControl.motorInput = 0f;
			carControl.brakeInput = 0f;
		}
		carControl.steerInput = steer;
		carControl.handbrakeInput = handbrake || drift ? 1f : 0f;

		// At 10 per second a full meter of 100 lasts 10 s of drifting.
		if (drift && smoke > 0f)
			smoke = Mathf.Max(0f, smoke - smokePerSecond * dt);

		if (nosActive)
		{
			// At 20 per second a full tank lasts 5 s, during which the car gains nosAcceleration
			// (12) speed per second along its forward direction.
			nos = Mathf.Max(0f, nos - nosPerSecond * dt);
			if (body != null)
				body.velocity += t.forward * nosAcceleration * dt;
			if (nos <= 0f)
				NosOff();
		}
		if (CarControls.instance != null && CarControls.instance.ppGuiNos != null)
			CarControls.instance.ppGuiNos.progress = (int)(nos / nosMax * 100f);

		if (body == null)
			return;
		if (!carControl.grounded)
		{
			// Tilting in the air works only when exactly one tilt button is held.
			if (tiltForward != tiltBackward)
				body.angularVelocity += t.right * (tiltForward ? tiltSpeed : -tiltSpeed) * dt;
			if (stability)
			{
				Vector3 av = body.angularVelocity;
				// Stability eases pitch and roll spin toward zero by stableSensitivity * dt each
				// step (1 * 0.02 = 2%), keeping the yaw spin.
				body.angularVelocity = Vector3.Lerp(av, new Vector3(0f, av.y, 0f), Mathf.Clamp01(stableSensitivity * dt));
			}
		}
		else if (jumping && Time.time - jumpTime > 0.2f)
			jumping = false;
	}
}
