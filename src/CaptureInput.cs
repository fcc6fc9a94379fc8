/*
 * A press or drag on this object sets CameraRotate.instance.DisableRotating to 0.5 whenever that
 * instance exists.
 */
using UnityEngine;

public class CaptureInput : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	    
	}
	
    void OnPress(bool isPressed)
    {
        if (CameraRotate.instance)
            CameraRotate.instance.DisableRotating = 0.5f;
    }

    void OnDrag(Vector2 delta)
    {
        if (CameraRotate.instance)
            CameraRotate.instance.DisableRotating = 0.5f;
    }
}
