using UnityEngine;

/// <summary>
/// On-screen hold button of the driving controls (NOS, drift, jump). A press sends pressFunction
/// to target and a release sends releaseFunction; an empty name sends nothing. With passState the
/// function gets the press state (true pressed, false let go), for receivers such as doAccelerate(bool).
/// </summary>
public class ProgressButton : MonoBehaviour
{
	public GameObject target;
	public string pressFunction = string.Empty;
	public string releaseFunction = string.Empty;
	public bool passState;

	void OnPress(bool isPressed)
	{
		// Disabled components still receive OnPress through SendMessage.
		if(!enabled)
			return;
		
		string function = isPressed ? pressFunction : releaseFunction;
		if(target == null || string.IsNullOrEmpty(function))
			return;
		if(passState)
			target.SendMessage(function, isPressed, SendMessageOptions.DontRequireReceiver);
		else
			target.SendMessage(function, SendMessageOptions.DontRequireReceiver);
	}
}
