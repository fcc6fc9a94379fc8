// Stand-in for NGUI's UIDraggableCamera as modified in this project (IsOutOfBounds by axis); NGUI is not available here. A drag moves the camera against the drag, scaled per axis; the camera's view is kept inside the widgets under rootForBounds (an NGUI widget's size is its scale).
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	public Transform rootForBounds;
	public Vector2 scale = Vector2.one;
	public bool constrainToBounds = true;

	public void Press(bool isPressed)
	{
		if (!isPressed && constrainToBounds) ConstrainToBounds(false);
	}

	public void Drag(Vector2 delta)
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(p.x - delta.x * scale.x, p.y - delta.y * scale.y, p.z);
	}

	// partially: any edge of the view past the content; otherwise the view has left the content altogether.
	public bool IsOutOfBounds(ConstraintAxis axis, bool partially)
	{
		Bounds content, view;
		if (!GetBounds(out content, out view)) return false;
		bool outX = partially ? (view.min.x < content.min.x || view.max.x > content.max.x) : (view.max.x < content.min.x || view.min.x > content.max.x);
		bool outY = partially ? (view.min.y < content.min.y || view.max.y > content.max.y) : (view.max.y < content.min.y || view.min.y > content.max.y);
		if (axis == ConstraintAxis.X) return outX;
		if (axis == ConstraintAxis.Y) return outY;
		return outX || outY;
	}

	// Moves the camera so its view lies inside the content; a view larger than the content keeps the content's top left corner in view. There is no spring here, so both ways move at once.
	public bool ConstrainToBounds(bool immediate)
	{
		Bounds content, view;
		if (!GetBounds(out content, out view)) return false;
		Vector3 offset = Vector3.zero;
		offset.x = Offset(view.min.x, view.max.x, content.min.x, content.max.x, true);
		offset.y = Offset(view.min.y, view.max.y, content.min.y, content.max.y, false);
		if (offset == Vector3.zero) return false;
		transform.position += offset;
		return true;
	}

	static float Offset(float vMin, float vMax, float cMin, float cMax, bool keepMin)
	{
		if (vMax - vMin > cMax - cMin) return keepMin ? cMin - vMin : cMax - vMax;
		if (vMin < cMin) return cMin - vMin;
		if (vMax > cMax) return cMax - vMax;
		return 0f;
	}

	bool GetBounds(out Bounds content, out Bounds view)
	{
		content = new Bounds();
		view = new Bounds();
		if (rootForBounds == null) return false;
		content = new Bounds(rootForBounds.position, Vector3.zero);
		bool first = true;
		foreach (UIWidget w in rootForBounds.GetComponentsInChildren<UIWidget>())
		{
			Bounds b = new Bounds(w.transform.position, w.transform.lossyScale);
			if (first) content = b; else content.Encapsulate(b);
			first = false;
		}
		Camera cam = GetComponent<Camera>();
		float h = cam != null ? cam.orthographicSize : 0f;
		float wd = cam != null ? h * cam.aspect : 0f;
		view = new Bounds(transform.position, new Vector3(wd * 2f, h * 2f, 0f));
		return true;
	}
}
