// Stand-in for NGUI's UIAnchor (NGUI is not available here): keeps the camera it anchors to; there is no screen layout here.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}
