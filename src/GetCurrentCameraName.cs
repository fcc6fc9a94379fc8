/*
 * Turns the CameraControl's current camera index into a display name and writes it to the
 * UILabelAnimated on this GameObject.
 */
using UnityEngine;

public class GetCurrentCameraName : MonoBehaviour
{
	public CameraControl cameraControl;
	public GetCurrentCameraName()
	{
	}

	public void GetCameraName()
	{
		// A missing CameraControl or an index outside 0 to 4 leaves this empty, which clears the
		// label.
		var text = string.Empty;
		if (cameraControl != null)
		{
			switch(cameraControl.m_currCamera)
			{
			case 0:
				text = "Front cam";
				break;
			case 1:
				text = "Ball cam";
				break;
			case 2:
				text = "Dash cam";
				break;
			case 3:
				text = "Fixed cam";
				break;
			case 4:
				text = "Drift cam";
				break;
			default:
				text = string.Empty;
				break;
			}
		}
		GetComponent<UILabelAnimated>().Text = text;
	}

	/// <summary>
	/// Sets the ball cam name without reading the camera index.
	/// </summary>
	public void ShowBallCamName()
	{
		GetComponent<UILabelAnimated>().Text = "Ball cam";
	}
}
