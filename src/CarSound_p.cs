/*
 * Drives a car's exhaust-flame effect from speed and throttle. Start caches components and gathers
 * the flame's AudioSource and child emitters, which Update needs. Each frame Update derives km/h,
 * picks a gear from Gears, and toggles flame sound and emitters together. CreateAudioSource adds
 * an AudioSource on a new child object.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarSound_p : MonoBehaviour
{
	public AudioClip engineThrottle;
	public float engineThrottleVolume = 0.35f;
	public float engineThrottlePitchFactor = 1f;

	public AudioClip engineNoThrottle;

	public AudioClip gearChangeSound;

	public float engineNoThrottleVolume = 0.35f;
	public float engineNoThrottlePitchFactor = 1f;

	public float carSpeedDivider = 50;

	public float skidVolume = 1.0f;

	public AudioClip skid;

	public float[] Gears = new float[] { 0, 20, 40, 50 };

	public float carGearSpeed = 10;

	public GameObject fireFlame;

	private CarControl carControl;
	private CarVisuals carVisuals;
	private int carGear;
	private int gearChangeTime;
	private bool gearChanged;
	private Rigidbody _rigidbody;
	
	private List< ParticleEmitter > fireFlame_emitters = new List< ParticleEmitter >();
	private AudioSource fireFlame_audio;
	
	public Rigidbody rigidbody
	{
		get 
		{
			// Looked up once on first access, then cached.
			if( _rigidbody == null ) {
				_rigidbody = GetComponent< Rigidbody >();
			}
			return _rigidbody;
		}
	}
	
	public void Start()
	{
		carControl = (CarControl)GetComponent( typeof(CarControl) );
		carVisuals = (CarVisuals)GetComponent( typeof(CarVisuals) );
		
		fireFlame_audio = fireFlame.GetComponent< AudioSource >();
		// Only direct children are searched; those without a ParticleEmitter are skipped.
		for( int i=0; i<fireFlame.transform.childCount; ++i ) {
			ParticleEmitter emitter = fireFlame.transform.GetChild( i ).GetComponent< ParticleEmitter >();
			if( emitter != null ) {
				fireFlame_emitters.Add( emitter );
			}			
		}				
	}

	public void Update()
	{
		float throttleInput = carControl.motorInput / carControl.motorMax;
		
		// pitch
		float engineForwardSpeed = new Vector2( Vector3.Dot( carControl.rigidbody.velocity, carControl.transform.forward ), Vector3.Dot( carControl.rigidbody.velocity, carControl.transform.right ) ).magnitude;
		// Planar speed from forward and sideways velocity, ignoring vertical; 3.6 converts m/s to
		// km/h.
		float speedKmH = 3.6f * engineForwardSpeed;

		int gearTarget = 0;
		// Bands are strict: with Gears {0,20,40,50}, 45 km/h gives gear 2, while exactly 20 km/h
		// matches none and stays gear 0.
		for( int i=0; i<Gears.Length-1; ++i ) {
			if( speedKmH > Gears[i] && speedKmH < Gears[i+1] ) {
				gearTarget = i;
				break;
			}
		}
		{
			// Above the last threshold the top gear applies, e.g. 60 km/h gives gear 3.
			int i = Gears.Length-1;
			if( speedKmH > Gears[i] ) {
				gearTarget = i;
			}				
		}

		if( gearTarget != carGear ) {
			gearChangeTime = (int)Time.time;
			carGear = gearTarget;
		}

		// At 45 km/h in gear 2 with carGearSpeed 10, (45-40)/10*0.5 gives 0.25; the cap holds it
		// at 0.5.
		float speedPitch = Mathf.Min( ( speedKmH - Gears[carGear] ) / carGearSpeed, 1.0f ) * 0.5f;

		bool emittersEnabled = ( throttleInput > 0.01f && speedPitch < 0.5f );
		// Acting only on a state change keeps Play from restarting every frame.
		if( fireFlame_audio.enabled != emittersEnabled ) {
			fireFlame_audio.enabled = emittersEnabled;
			if( emittersEnabled && fireFlame.activeInHierarchy ) {
				fireFlame_audio.Play();
			}
		}
		for( int i=0; i<fireFlame_emitters.Count; ++i ) {
			fireFlame_emitters[i].emit = emittersEnabled;		
		}
	}

	public AudioSource CreateAudioSource( AudioClip clip, bool loop, bool PlayOnAwake )
	{
		GameObject audioObject = new GameObject( "audio" );
		audioObject.transform.parent = transform;
		audioObject.transform.localPosition = Vector3.zero;
		audioObject.transform.localRotation = Quaternion.identity;

		AudioSource source = audioObject.AddComponent< AudioSource >();
		source.clip = clip;
		source.playOnAwake = PlayOnAwake;
		// Looping sources start playing at volume zero; one-shot sources are returned without
		// playing.
		if( loop ) {
			source.volume = 0;
			source.loop = true;
			source.Play();
		} else {
			source.loop = false;
		}
		return source;
	}
}
