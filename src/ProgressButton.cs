using UnityEngine;

/// <summary>
/// On-screen hold button of the driving controls (NOS, drift, jump). A press sends pressFunction
/// to target and a release sends releaseFunction; an empty name sends nothing.
/// </summary>
public class ProgressButton : MonoBehaviour
{
	public GameObject target;
	public string pressFunction = string.Empty;
	public string releaseFunction = string.Empty;

	void OnPress(bool isPressed)
	{
		// Disabled components still receive OnPress through SendMessage.
		if(!enabled)
			return;
		
		string function = isPressed ? pressFunction : releaseFunction;
		if(target != null && !string.IsNullOrEmpty(function))
			target.SendMessage(function, SendMessageOptions.DontRequireReceiver);
	}
}
