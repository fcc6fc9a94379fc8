// Stand-in for NGUI's UITable (NGUI is not available here): setting repositionNow stacks the active children top to bottom on the next Update, each as tall as its tallest widget (an NGUI widget's size is its scale) plus padding.
using UnityEngine;

public class UITable : MonoBehaviour
{
	public Vector2 padding = Vector2.zero;
	public bool repositionNow = false;

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		float y = 0f;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float height = 0f;
			foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>())
				height = Mathf.Max(height, Mathf.Abs(w.transform.localScale.y));
			t.localPosition = new Vector3(padding.x, y - padding.y, t.localPosition.z);
			y -= height + padding.y * 2f;
		}
	}
}
