// Stand-in for the vehicle package's CamSmoothFollow camera (as modified in this project: SetCameraHeight/SetCameraDistance read the player's settings); the package is not available here.
using UnityEngine;

public class CamSmoothFollow : MonoBehaviour
{
	public Transform target;
	public float distance = 10f;
	public float height = 5f;
	public float heightDamping = 2f;
	public float rotationDamping = 3f;

	float baseDistance;
	float baseHeight;

	void Awake()
	{
		baseDistance = distance;
		baseHeight = height;
	}

	// The "CameraHeight" setting runs 0..1; 0.5 keeps the camera's own height, 0 and 1 give none and double.
	public void SetCameraHeight()
	{
		height = baseHeight * 2f * PlayerPrefs.GetFloat("CameraHeight", 0.5f);
	}

	public void SetCameraDistance()
	{
		distance = baseDistance * 2f * PlayerPrefs.GetFloat("CameraDistance", 0.5f);
	}

	void LateUpdate()
	{
		if (target == null) return;
		float dt = Time.deltaTime;
		float yaw = Mathf.LerpAngle(transform.eulerAngles.y, target.eulerAngles.y, rotationDamping * dt);
		float y = Mathf.Lerp(transform.position.y, target.position.y + height, heightDamping * dt);
		Vector3 pos = target.position - Quaternion.Euler(0f, yaw, 0f) * Vector3.forward * distance;
		transform.position = new Vector3(pos.x, y, pos.z);
		transform.LookAt(target);
	}
}
