using UnityEngine;

public class RequestManager
{
	public static WWW Get(string url)
	{
		return Get(url, null);
	}

	/// <summary>
	/// A form makes it a POST; without one it is a GET.
	/// </summary>
	public static WWW Get(string url, WWWForm form)
	{
		if (form == null)
			return new WWW(url);
		return new WWW(url, form);
	}
}
