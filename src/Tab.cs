using UnityEngine;

/// <summary>
/// A tab button: a click shows its page, hides the pages of the other tabs beside it and tells the
/// objects above it through OnTabSelect. A tab with activateOnStart selects itself on Start.
/// </summary>
public class Tab : MonoBehaviour
{
	public GameObject page;
	public bool activateOnStart;

	void Start()
	{
		if (activateOnStart)
			OnClick();
	}

	void OnClick()
	{
		if (transform.parent != null)
		{
			foreach (Tab other in transform.parent.GetComponentsInChildren<Tab>(true))
			{
				if (other != this && other.page != null)
					other.page.SetActive(false);
			}
		}
		if (page != null)
			page.SetActive(true);
		SendMessageUpwards("OnTabSelect", gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
