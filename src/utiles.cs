using UnityEngine;

public static class utiles
{
	// Depth-first search below parent (parent itself excluded). activeOnly skips inactive objects
	// and everything under them; otherwise inactive children are found too.
	public static GameObject findChildByName(this GameObject parent, string name, bool activeOnly = false)
	{
		Transform t = findTransform(parent.transform, name, activeOnly);
		return t != null ? t.gameObject : null;
	}

	public static T findChildByName<T>(this GameObject parent, string name, bool activeOnly = false) where T : Component
	{
		Transform t = findTransform(parent.transform, name, activeOnly);
		return t != null ? t.GetComponent<T>() : null;
	}

	// Inactive children are found too.
	public static T findChildByName<T>(Component parent, string name) where T : Component
	{
		return findChildByName<T>(parent.gameObject, name, false);
	}

	static Transform findTransform(Transform parent, string name, bool activeOnly)
	{
		foreach (Transform child in parent)
		{
			if (activeOnly && !child.gameObject.activeSelf)
				continue;
			if (child.name == name)
				return child;
			Transform found = findTransform(child, name, activeOnly);
			if (found != null)
				return found;
		}
		return null;
	}

	// Every T on root and below it, inactive objects included.
	public static T[] getAllComponents<T>(GameObject root) where T : Component
	{
		return root.GetComponentsInChildren<T>(true);
	}

	public static T[] getAllComponents<T>(Component root) where T : Component
	{
		return root.GetComponentsInChildren<T>(true);
	}

	public static bool IsNullOrEmpty(this string s)
	{
		return string.IsNullOrEmpty(s);
	}
}
