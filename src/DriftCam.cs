/*
 * Eases this object's local yaw toward the side reported by the camera target's DetectDonut angle,
 * but only while CameraControl is in third-person mode; in any other mode the local rotation is
 * snapped to zero. currentVelocity carries the damping state between frames.
 */
using UnityEngine;

public class DriftCam : MonoBehaviour {
	public CameraControl camCtrl;
	private DetectDonut detectDonut;
	public float smoothTime = 0.3f;
	public float maxSpeed = 1.0f;
	public float maxSpeedIdle = 1.0f;
	public float maxAngle = 20.0f;
	public Vector3 angleAxis;

	public float currentVelocity =0;
	public static DriftCam instance;

	void Start () {
		
	}

	void Awake(){
		instance = this;
	}
	
	// Update is called once per frame
	void Update () {
		if(camCtrl == null)
			return;
		angleAxis = gameObject.transform.localEulerAngles;
		if (camCtrl.m_currCamera != CameraControl.CamTypeEnum.ThirdPersonCam )
		{
			angleAxis.x = 0;
			angleAxis.y = 0;
			angleAxis.z = 0;
			gameObject.transform.localEulerAngles = angleAxis;
			return;
		}

		if (camCtrl.Target == null )
			return;

		// The DetectDonut lookup is cached and repeated only when the camera's target changes.
		if (detectDonut == null || detectDonut.transform != camCtrl.Target)
			detectDonut = camCtrl.Target.GetComponent<DetectDonut> ();
		if (detectDonut == null)
			return;
		angleAxis.x = 0;
		angleAxis.z = 0;

		// Angles within ±1 ease yaw back to 0. With maxAngle 20, a positive angle aims at 20 and a
		// negative one at 340, which SmoothDampAngle treats as -20.
		if (detectDonut.angle > 1) {
			angleAxis.y = 
				Mathf.SmoothDampAngle(angleAxis.y, maxAngle, ref currentVelocity, smoothTime, maxSpeed, Time.smoothDeltaTime);
		} else if (detectDonut.angle < -1) {
			angleAxis.y =
				Mathf.SmoothDampAngle(angleAxis.y,360- maxAngle, ref currentVelocity, smoothTime, maxSpeed, Time.smoothDeltaTime);
		}else {
				angleAxis.y =
					Mathf.SmoothDampAngle (angleAxis.y, 0, ref currentVelocity, smoothTime, maxSpeed, Time.smoothDeltaTime);
			} 
		
		gameObject.transform.localEulerAngles = angleAxis;
	}
}
