/*
 * Keeps one of four assigned input-control objects active: each activate method first turns all
 * four off through disableAllControls, then turns its own one back on.
 */
using UnityEngine;

public class ActivateControl : MonoBehaviour
{
	public GameObject keyboard;
	public GameObject joypad;
	public GameObject joystick;
	public GameObject accelerometer;
	
	/// <summary>
	/// Every activate method calls this first, so at most one of the four stays active afterwards.
	/// </summary>
	private void disableAllControls()
	{
		keyboard.active = false;
		joypad.active = false;
		joystick.active = false;
		accelerometer.active = false;
	}
	
	private void activateKeyboard()
	{
		disableAllControls();
		keyboard.active = true;
	}
	
	
	private void activateJoypad()
	{
		disableAllControls();
		joypad.active = true;
	}
	
	
	private void activateJoystick()
	{
		disableAllControls();
		joystick.active = true;
	}
	
	
	private void activateAccelerometer()
	{
		disableAllControls();
		accelerometer.active = true;
	}
	
	
}
