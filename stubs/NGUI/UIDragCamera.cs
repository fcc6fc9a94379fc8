// Stand-in for NGUI's UIDragCamera (NGUI is not available here): drags on this object move its draggable camera.
using UnityEngine;

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;

	void OnDrag(Vector2 delta)
	{
		if (enabled && draggableCamera != null) draggableCamera.Drag(delta);
	}
}
