using UnityEngine;

// The garage camera: it slowly orbits the shown car. Menus and dialogs stop the orbit for a while
// by setting DisableRotating (seconds left); DisableGUI hides the garage's own buttons.
public class CameraRotate : MonoBehaviour
{
	public static CameraRotate instance;

	public Transform target;
	public float rotateSpeed = 6f;
	public GameObject[] garageGui;

	public float DisableRotating;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	void Update()
	{
		if (DisableRotating > 0f)
		{
			DisableRotating -= Time.deltaTime;
			return;
		}
		if (target != null)
			transform.RotateAround(target.position, Vector3.up, rotateSpeed * Time.deltaTime);
	}

	public void DisableGUI()
	{
		if (garageGui == null)
			return;
		foreach (GameObject go in garageGui)
		{
			if (go != null)
				go.SetActive(false);
		}
	}
}
