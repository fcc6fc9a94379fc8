// Stand-in for the vehicle package's CamSmoothLookAtFromPos camera (as modified in this project: SetCameraHeight/SetCameraDistance read the player's settings); the package is not available here.
using UnityEngine;

public class CamSmoothLookAtFromPos : MonoBehaviour
{
	public Transform target;
	public float Damping = 6f;
	public float PositionY = 2f;
	public float PositionZ = -8.5f;

	float baseY;
	float baseZ;

	void Awake()
	{
		baseY = PositionY;
		baseZ = PositionZ;
	}

	// The settings run 0..1; 0.5 keeps the camera's own offset, 0 and 1 give none and double.
	public void SetCameraHeight()
	{
		PositionY = baseY * 2f * PlayerPrefs.GetFloat("CameraHeight", 0.5f);
	}

	public void SetCameraDistance()
	{
		PositionZ = baseZ * 2f * PlayerPrefs.GetFloat("CameraDistance", 0.5f);
	}

	// Sits at the offset behind and above the target and turns smoothly towards it.
	void LateUpdate()
	{
		if (target == null) return;
		transform.position = target.TransformPoint(new Vector3(0f, PositionY, PositionZ));
		Quaternion look = Quaternion.LookRotation(target.position - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, look, Damping * Time.deltaTime);
	}
}
