/*
 * Plays ball bounce sounds and controls a wind effect on the ball. On each collision it sets
 * volume from impact speed and plays the next clip in audioClips. A hit from a CarVisuals car
 * faster than WindTurnOnVelocity turns on the ball's Wind object, and Update turns it off once the
 * ball slows below WindTurnOffVelocity. During a full replay the component disables itself.
 */
using UnityEngine;

public class SoccerBallBouncer : MonoBehaviour 
{
	AudioSource audio;
	AudioSource windAudio;
	public bool enableBallSound = true;
	public string[] audioClips;
	public int audioIndex = -1;
	public NetworkBall ball;
	public float bounceMultiplier = 1.5f;
	/// <summary>
	/// The gap between the on and off thresholds keeps the wind from flickering: with the defaults
	/// it starts above 40 and stops only below 30.
	/// </summary>
	public float WindTurnOnVelocity = 40.0f;
	public float WindTurnOffVelocity = 30.0f;
	Rigidbody _rigidbody;
	bool enableWind = false;
	public float ballVelocity;
	public Rigidbody rigidbody {
		get {
			if (_rigidbody == null) {
				_rigidbody = GetComponent<Rigidbody>();
			}
			
			return _rigidbody;
		}
	}

	void playRandomAudio ()
	{
		// Clips play in order rather than at random: with three clips the index runs 0, 1, 2, 0,
		// and the starting value of -1 makes the first pick 0.
		if(audioIndex < audioClips.Length-1) {
			audioIndex++;
		} else {
			audioIndex = 0;
		}


		string name = audioClips[audioIndex];
		// Each entry is a Resources path loaded on every bounce; a clip that fails to load is
		// skipped.
		AudioClip clip = Resources.Load<AudioClip>(name);
		if (clip != null && audio != null) {
			audio.clip = clip;
			audio.Play();
		}	
	}


	// Use this for initialization
	void Awake () {
	}

	void Start () 
	{
		audio = GetComponent<AudioSource>();
		
		windAudio = ball.Wind.GetComponent<AudioSource>();
		ball.Wind.SetActive(false);

		// The ball-sound setting is read once, at Start.
		enableBallSound = MobileSettings.isBallSoundEnabled;
	}


	void OnCollisionEnter (Collision collision)
	{
		if(enabled == false) {
			return;
		}
		
		if (collision == null || collision.contacts == null || collision.contacts.Length == 0) {
			return;
		}


		// A hit counts as a car hit only when the collider's root has CarVisuals.
		bool withCarVisual = collision.transform.root.GetComponent<CarVisuals>() ? true : false;

		// relative velocity
		float speed = collision.relativeVelocity.magnitude;
		Vector3 contact = collision.contacts[0].normal;

		if (audio == null) {
			Debug.LogError("audio is null");
		} else if (withCarVisual) {
			// Volume is impact speed over 20: car hits span 0 to 1, so a 10 m/s hit gives 0.5,
			// while other hits are held between 0.1 and 0.5.
			audio.volume = Mathf.Clamp (speed / 20f, 0, 1f);
		} else {
			audio.volume = Mathf.Clamp (speed / 20f, 0.1f, 0.5f);
		}


		// ball sound
		if (enableBallSound) {
			playRandomAudio();
		}

		// wind will call only on player cars not on AI
		if (withCarVisual && speed > WindTurnOnVelocity) {
			// The wind's AudioSource follows the ball-sound setting, while the Wind object is
			// shown either way.
			windAudio.enabled = enableBallSound;
			ball.Wind.SetActive(true);
			enableWind = true;
		}
	}


	void Update () {
		if (GameManager.IsFullReplay) {
			enabled = false;
			return;
		}

		if (rigidbody == null) {
			return;
		}

		ballVelocity = rigidbody.velocity.magnitude;
		if (!enableWind) {
			return;
		}

		// The wind stays on until the ball drops below WindTurnOffVelocity.
		if (rigidbody.velocity.magnitude < WindTurnOffVelocity) {
			enableWind = false;
			ball.Wind.SetActive(false);
		} 

	}
	
}
