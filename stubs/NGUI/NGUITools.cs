// Stand-in for NGUI's NGUITools helpers (NGUI is not available here): only the lookups the scripts use.
using UnityEngine;

public static class NGUITools
{
	// The component T on go or on the nearest parent that has one.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}
