using UnityEngine;

public static class utiles
{
	/// <summary>
	/// Depth-first search below parent (parent itself excluded). activeOnly skips inactive objects
	/// and everything under them; otherwise inactive children are found too.
	/// </summary>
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

	/// <summary>
	/// Inactive children are found too, unless activeOnly.
	/// </summary>
	public static T findChildByName<T>(Component parent, string name, bool activeOnly = false) where T : Component
	{
		return findChildByName<T>(parent.gameObject, name, activeOnly);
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

	/// <summary>
	/// Every T on root and below it, inactive objects included.
	/// </summary>
	public static T[] getAllComponents<T>(GameObject root) where T : Component
	{
		return root.GetComponentsInChildren<T>(true);
	}

	public static T[] getAllComponents<T>(Component root) where T : Component
	{
		return root.GetComponentsInChildren<T>(true);
	}

	/// <summary>
	/// Every T on root and below it, inactive objects included (a gui about to be shown is still
	/// inactive).
	/// </summary>
	public static T[] GetComponentsBy<T>(Transform root) where T : Component
	{
		return root.GetComponentsInChildren<T>(true);
	}

	/// <summary>
	/// Seconds since 1970 (UTC) as local time.
	/// </summary>
	public static System.DateTime UnixTimeStampToDateTime(long unixTimeStamp)
	{
		return new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds(unixTimeStamp).ToLocalTime();
	}

	/// <summary>
	/// A player id without the "_#$_bundle" tail that ConfigFile.UserIDWithBundle adds.
	/// </summary>
	public static string GetFirstPartId(string id)
	{
		if (id == null)
			return string.Empty;
		int i = id.IndexOf("_#$_");
		return i < 0 ? id : id.Substring(0, i);
	}

	public static bool NotNullOrEmpty(string s)
	{
		return !string.IsNullOrEmpty(s);
	}

	/// <summary>
	/// Shows or hides every object named name below parent, inactive ones included.
	/// </summary>
	public static void enableChildrenByName(this Transform parent, bool enable, string name)
	{
		foreach (Transform child in parent)
		{
			if (child.name == name)
				child.gameObject.SetActive(enable);
			enableChildrenByName(child, enable, name);
		}
	}

	/// <summary>
	/// Looks on t, then up its parents.
	/// </summary>
	public static T GetComponetInParent<T>(Transform t) where T : Component
	{
		for (; t != null; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c != null)
				return c;
		}
		return null;
	}

	public static T GetComponentBy<T>(Transform t) where T : Component
	{
		T c = t.GetComponent<T>();
		return c != null ? c : t.GetComponentInChildren<T>();
	}

	static bool isArabicChar(char c)
	{
		return (c >= '\u0600' && c <= '\u06FF') || (c >= '\u0750' && c <= '\u077F') || (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
	}

	public static bool IsArabic(this string s)
	{
		if (string.IsNullOrEmpty(s))
			return false;
		foreach (char c in s)
			if (isArabicChar(c))
				return true;
		return false;
	}

	/// <summary>
	/// Right-to-left text in the order a left-to-right label draws it: the runs are laid out from
	/// the right, Arabic runs with their letters reversed, runs of Latin letters and digits kept as
	/// they read. Each line on its own.
	/// </summary>
	public static string ToArabic(this string s)
	{
		if (string.IsNullOrEmpty(s))
			return s;
		string[] lines = s.Split('\n');
		for (int l = 0; l < lines.Length; l++)
		{
			var runs = new System.Collections.Generic.List<string>();
			var run = new System.Text.StringBuilder();
			bool runLtr = false;
			foreach (char c in lines[l])
			{
				bool ltr = char.IsLetterOrDigit(c) && !isArabicChar(c);
				if (run.Length > 0 && char.IsLetterOrDigit(c) && ltr != runLtr)
				{
					runs.Add(runLtr ? run.ToString() : Reverse(run.ToString()));
					run.Length = 0;
				}
				if (run.Length == 0)
					runLtr = ltr;
				run.Append(c);
			}
			if (run.Length > 0)
				runs.Add(runLtr ? run.ToString() : Reverse(run.ToString()));
			runs.Reverse();
			lines[l] = string.Concat(runs.ToArray());
		}
		return string.Join("\n", lines);
	}

	static string Reverse(string s)
	{
		char[] a = s.ToCharArray();
		System.Array.Reverse(a);
		return new string(a);
	}

	public static bool IsNullOrEmpty(this string s)
	{
		return string.IsNullOrEmpty(s);
	}

	/// <summary>
	/// Whether item is one of array's elements.
	/// </summary>
	public static bool Find<T>(T[] array, T item)
	{
		return array != null && System.Array.IndexOf(array, item) >= 0;
	}

	/// <summary>
	/// Switches the T component of go on or off, when it has one.
	/// </summary>
	public static void SetCompnentEnable<T>(GameObject go, bool enable) where T : Behaviour
	{
		if (go == null)
			return;
		T c = go.GetComponent<T>();
		if (c != null)
			c.enabled = enable;
	}
}
