using UnityEngine;

/// <summary>
/// The garage's sliding shutter. While it is closed its collider catches the touches meant for the
/// garage; open_now slides it open (its animation), lets the touches through and enables the
/// livery editor.
/// </summary>
public class SilderShutter : MonoBehaviour
{
	public static SilderShutter Instance;

	public float openningDuration = 1f;
	public bool isOpen;

	void Awake()
	{
		Instance = this;
		ProjectorNGUI.EnableEdit = false;
	}

	void OnDestroy()
	{
		if(Instance == this)
			Instance = null;
	}

	void open_now()
	{
		if(isOpen)
			return;
		isOpen = true;
		Animation anim = GetComponent<Animation>();
		if(anim != null)
			anim.Play();
		if(collider != null)
			collider.enabled = false;
		ProjectorNGUI.EnableEdit = true;
		Debug.Log("SilderShutter : open");
	}
}
