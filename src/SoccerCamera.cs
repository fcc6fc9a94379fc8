using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The in-game chase camera. It cycles through the cameras the settings allow (the fixed and drift
/// cameras only when switched on) and keeps the height and distance chosen with the settings sliders
/// (PlayerPrefs "CameraHeight" and "CameraDistance", 0..1).
/// </summary>
public class SoccerCamera : MonoBehaviour
{
	public enum CamType { FollowCam, DriftCam, FixedCam, DashCam }

	public static SoccerCamera Instance;

	public Transform target;
	public bool OldCameraSystem;
	public float minHeight = 1.5f, maxHeight = 5f;
	public float minDistance = 4f, maxDistance = 10f;

	/// <summary>
	/// The director's free camera; made beside this camera when the scene has none.
	/// </summary>
	public Transform DirectorObj;
	public float shakeAmount = 0.15f;
	bool shaking;

	internal List<CamType> camList = new List<CamType>();
	int current;
	float height, distance;

	public CamType Current
	{
		get { return camList.Count > 0 ? camList[current] : CamType.FollowCam; }
	}

	void Awake()
	{
		Instance = this;
		if (DirectorObj == null)
		{
			DirectorObj = new GameObject("DirectorObj").transform;
			DirectorObj.position = transform.position;
			DirectorObj.rotation = transform.rotation;
		}
		OldCameraSystem = !MobileSettings.isNewCameraSystem;
		BuildCamList();
		SetCamHeight();
		SetCamDistance();
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public void BuildCamList()
	{
		CamType was = Current;
		camList.Clear();
		camList.Add(CamType.FollowCam);
		if (PlayerPrefs.GetInt("DriftCamEnabled", 0) == 1)
			camList.Add(CamType.DriftCam);
		if (PlayerPrefs.GetInt("FixedCamEnabled", 0) == 1)
			camList.Add(CamType.FixedCam);
		camList.Add(CamType.DashCam);
		current = Mathf.Max(0, camList.IndexOf(was));
	}

	public void SetCamHeight()
	{
		height = Mathf.Lerp(minHeight, maxHeight, PlayerPrefs.GetFloat("CameraHeight", 0.5f));
	}

	public void SetCamDistance()
	{
		distance = Mathf.Lerp(minDistance, maxDistance, PlayerPrefs.GetFloat("CameraDistance", 0.5f));
	}

	/// <summary>
	/// Shakes the view (a jump's landing) until called with false.
	/// </summary>
	public void ShakeCam(bool on)
	{
		shaking = on;
	}

	void LateUpdate()
	{
		if (target == null)
			return;
		switch (Current)
		{
			case CamType.DashCam:
				transform.position = target.position + target.up * 1f + target.forward * 0.5f;
				transform.rotation = target.rotation;
				break;
			case CamType.FixedCam:
				transform.LookAt(target);
				break;
			default:
				Vector3 back = Current == CamType.DriftCam ? -new Vector3(target.forward.x, 0f, target.forward.z).normalized : -target.forward;
				transform.position = target.position + back * distance + Vector3.up * height;
				transform.LookAt(target);
				break;
		}
		if (shaking)
			transform.position += Random.insideUnitSphere * shakeAmount;
	}
}
