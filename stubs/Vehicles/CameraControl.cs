// Stand-in for the vehicle package's CameraControl camera switcher (the package is not available here): m_currCamera picks one of the camera scripts in cameras and enables only that one, aimed at Target.
using UnityEngine;

public class CameraControl : MonoBehaviour
{
	// The camera indices; m_currCamera is compared with these and switched over as an int.
	public static class CamTypeEnum
	{
		public const int ThirdPersonCam = 0;
	}

	public Transform Target;
	public int m_currCamera = CamTypeEnum.ThirdPersonCam;
	public Behaviour[] cameras = new Behaviour[0];

	void OnEnable()
	{
		Apply();
	}

	// Sent by the intro camera when it hands over.
	void SwitchToDefaultCam()
	{
		m_currCamera = CamTypeEnum.ThirdPersonCam;
		Apply();
	}

	void LateUpdate()
	{
		Apply();
	}

	void Apply()
	{
		for (int i = 0; i < cameras.Length; i++)
		{
			Behaviour cam = cameras[i];
			if (cam == null) continue;
			cam.enabled = i == m_currCamera;
			CamSmoothFollow follow = cam as CamSmoothFollow;
			if (follow != null) follow.target = Target;
			CamSmoothLookAtFromPos look = cam as CamSmoothLookAtFromPos;
			if (look != null) look.target = Target;
		}
	}
}
