/*
 * Attaches this object to the object named "MainCamera" at zero local position and rotation. It
 * retries every frame until that object exists, then removes this component so the search stops.
 */
using UnityEngine;

public class MoveToMainCamera : MonoBehaviour {

    void Awake()
    {
        GameObject _cam = GameObject.Find("MainCamera");
        if (_cam)
        {
            transform.parent = _cam.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            Destroy(this);
        }
    }

	void Update () {
        GameObject _cam = GameObject.Find("MainCamera");
        if (_cam)
        {
            transform.parent = _cam.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            Destroy(this);
        }
	}
}
