/*
 * Holds the camera rotator off by setting its DisableRotating to 0.5 on every press, release or
 * drag this object receives.
 */
using UnityEngine;

public class DragDummy : MonoBehaviour
{
	////////////////////////////////////////////////

	void OnPress(bool isPressed)
	{
		CameraRotate.instance.DisableRotating = 0.5f;
	}

	void OnDrag(Vector2 delta)
	{
		CameraRotate.instance.DisableRotating = 0.5f;
	}
}
