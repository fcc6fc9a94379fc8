/*
 * Fines cars that a trigger reports. CheckCarSpeed measures a car's speed in the plane of its
 * forward and right axes, converts it to km/h, and adds a fine to the car's CarSpeedFines list
 * when it is over the limit. It also flashes the light for about 0.1 s and, if takePhoto is set,
 * captures the screen into view through a coroutine, while Update turns the light off once that
 * time has passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpeedCamera : MonoBehaviour {
	public float speed;
	public Light light;
	public Camera camera;

	private float onTime;
	public bool takePhoto;

	public List<Texture2D> view;

	void Start() {
		light.enabled = false;
		view = new List<Texture2D>();
	}

	void Update() {
		if (light.enabled) {
			onTime += Time.deltaTime;

			// CheckCarSpeed resets onTime to 0 whenever it issues a fine, so a new fine restarts
			// the flash.
			if (onTime > 0.1f) {
				light.enabled = false;
			}
		}
	}

	IEnumerator TakeTemporaryScreenshot() {
		float startTime = Time.time; 
		
		// ReadPixels copies from the current render target, so waiting for the end of the frame
		// makes sure the frame has finished drawing.
		yield return new WaitForEndOfFrame(); 
		
		Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false); 
		texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0); 
		texture.Apply(); 
		
		float endTime = Time.time - startTime; 
		Debug.Log("Taking screenshot took " + endTime.ToString("0.000") + " seconds"); 

		view.Add(texture);
		camera.enabled = false;
	}

	void CheckCarSpeed(GameObject obj) {
		CarSpeedFines spFines = obj.GetComponent<CarSpeedFines>();
		if (spFines == null)  return;
		if (!spFines.enabled)  return;
		// A zero lastFineTime means the car has never been checked; otherwise, checks within 0.2 s
		// of the last one are ignored, and the window starts even when that check found no
		// speeding.
		if (spFines.lastFineTime != 0  &&  Time.time < spFines.lastFineTime + 0.2f) {  
			// too often over speed
			return;
		}
		spFines.lastFineTime = Time.time;
		
		// The velocity is projected onto the car's forward and right axes, which drops the
		// vertical part; for example, 20 m/s forward and 5 m/s sideways gives about 20.6 m/s, or
		// 74.2 km/h after the 3.6 factor.
		float forwardSpeed = Vector3.Dot(obj.rigidbody.velocity, obj.transform.forward);
		float sideSpeed = Vector3.Dot(obj.rigidbody.velocity, obj.transform.right);
		Vector2 vel = new Vector2(forwardSpeed, sideSpeed);
		float velocity = vel.magnitude;

		float kph = velocity*3.6f;
		// speed is the limit in km/h.
		if (kph > speed) {
			CarSpeedFines.SpeedFine fine = new CarSpeedFines.SpeedFine();
			fine.speed = kph;

			spFines.fines.Add(fine);
			light.enabled = true;
			onTime = 0;
			if (takePhoto) {
				camera.enabled = true;
				StartCoroutine(TakeTemporaryScreenshot());
			}
		}
	}
}
