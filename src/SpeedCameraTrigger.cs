/*
 * Passes any collider entering the trigger to the parent's CheckCarSpeed, using the first object
 * up the hierarchy that has a Rigidbody; colliders with no Rigidbody ancestor are ignored.
 */
using UnityEngine;

public class SpeedCameraTrigger : MonoBehaviour {
	private GameObject parent;

	void Start() {
		parent = transform.parent.gameObject;
	}

	void Update() {

	}

	void OnTriggerEnter(Collider other) {
		GameObject go = other.gameObject;
		while (go.rigidbody == null && go.transform.parent != null) {
			go = go.transform.parent.gameObject;
		}
		if (go.rigidbody)
		{
			parent.SendMessage("CheckCarSpeed", go);
		}
	}

	void OnTriggerExit(Collider other) {
	}
}
