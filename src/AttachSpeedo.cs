/*
 * Computes the car's horizontal speed in km/h from its rigidbody every frame and feeds it, with
 * engine RPM from CarSound, to a speedometer GUI in the car's children. Start behaves differently
 * by car type: on an AI-driven car it links number plates and removes itself, and when connected
 * it disables itself on cars this client does not own. Update repeats that ownership check for the
 * master client or a network client.
 */
using UnityEngine;

public class AttachSpeedo : MonoBehaviour 
{
	speedMeterGUI speedoMeter;
	CarSound carSound;
	
	Rigidbody _rigidbody;
	public Rigidbody rigidbody {
		get {
			if(_rigidbody == null){
				_rigidbody = GetComponent<Rigidbody>();
			}
			
			return _rigidbody;
		}
	}

	
	public float speed;
	
	/// <summary>
	/// Destroys each FocusAreaClass object in this car's hierarchy, along with the collider on its
	/// parent when there is one.
	/// </summary>
	void CleanNumberPlates() {
		FocusAreaClass[] faClasses = gameObject.GetComponentsInChildren<FocusAreaClass>();
		for (int i = 0; i < faClasses.Length; i++) {
			Collider coll = faClasses[i].transform.parent.collider;
			if(coll){
				Destroy(coll);
			}
			
			DestroyObject(faClasses[i].gameObject);
		}
	}
	
	// Use this for initialization
	void Start() 
	{
		if (GetComponent<AI4EdyVehiclePhysics>()) { 
			NumbersPlatesPrefabs instance =  NumbersPlatesPrefabs.Instance;
			if(instance) {
				instance.LinkToCar(gameObject, "Abu Dhabi", "F", "21997");
			}


			// AI cars never get a speedometer; the component removes itself once the plate link is
			// made.
			Destroy(this);
			return;
		}

		if ((PhotonNetwork.connected)) {
			Photon.MonoBehaviour photon = GetComponent<Photon.MonoBehaviour> ();
			if (photon == null || photon.photonView == null || !photon.photonView.isMine) {
				enabled = false;
				return;
			}
		}

		speedoMeter = GetComponentInChildren<speedMeterGUI>();
		if(speedoMeter != null){
			speedoMeter.speedValue = 0;
		} else {
			Debug.Log("Speedo script is null...");
		}
		
		carSound = GetComponent<CarSound>();
	}
	void Update () 
	{
		Vector2 XZVel =  Vector2.zero;
		// Velocity is projected onto the car's forward and right axes, which drops vertical
		// motion; the magnitude in m/s times 3.6 gives km/h, so 10 m/s reads as 36.
		XZVel.x =  Vector3.Dot(rigidbody.velocity, transform.forward);
		XZVel.y = Vector3.Dot(rigidbody.velocity, transform.right);
		speed = XZVel.magnitude * 3.6f; 
		
		// Speed has already been computed at this point, so the public speed field stays current
		// even on cars the ownership check skips.
		if(PhotonNetwork.isMasterClient || Network.isClient){
			Photon.MonoBehaviour photon = GetComponent<Photon.MonoBehaviour> ();
			if (photon == null || photon.photonView == null) {
				enabled = false;
				return;
			}
			if (!photon.photonView.isMine) {
				return;
			}
		}
		
		if(speedoMeter != null){
			speedoMeter.speedValue = (int)speed;
			if(carSound != null){
				// RPM is shown in hundreds: 6500 engine RPM displays as 65.
				speedoMeter.rpmValue = (int)(carSound.engineRPM/100);
			}
		}

	}
}
