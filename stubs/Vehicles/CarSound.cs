// Stand-in for the vehicle package's CarSound (the vehicle physics package is not available here): works out the engine RPM from the car's speed and throttle each frame and pitches the car's engine AudioSource by it.
using UnityEngine;

public class CarSound : MonoBehaviour
{
	public float idleRPM = 800f;
	public float maxRPM = 7000f;
	public float rpmPerSpeed = 150f; // RPM per m/s of forward speed
	public float throttleRPM = 1500f; // RPM a full throttle adds at standstill

	public float engineRPM;

	CarControl carControl;
	AudioSource engineAudio;

	void Start()
	{
		carControl = GetComponent<CarControl>();
		engineAudio = GetComponent<AudioSource>();
		engineRPM = idleRPM;
	}

	void Update()
	{
		Rigidbody rb = GetComponent<Rigidbody>();
		float speed = rb != null ? Mathf.Abs(Vector3.Dot(rb.velocity, transform.forward)) : 0f;
		float throttle = carControl != null && carControl.motorMax != 0f ? Mathf.Clamp01(Mathf.Abs(carControl.motorInput / carControl.motorMax)) : 0f;
		engineRPM = Mathf.Clamp(idleRPM + speed * rpmPerSpeed + throttle * throttleRPM, idleRPM, maxRPM);
		if (engineAudio != null)
			engineAudio.pitch = engineRPM / idleRPM;
	}
}
