// Stand-in for NGUI's UIDraggableCamera (NGUI is not available here): a drag moves the camera against the drag, scaled per axis.
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	public Vector2 scale = Vector2.one;

	public void Drag(Vector2 delta)
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(p.x - delta.x * scale.x, p.y - delta.y * scale.y, p.z);
	}
}
