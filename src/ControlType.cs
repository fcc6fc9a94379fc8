/// <summary>
/// The driving control schemes CarControls can show; the saved "ControlType" pref holds the name.
/// </summary>
public enum ControlType
{
	Keyboard,
	Accelerometer,
	Joypad,
	Joystick,
	OldJoystick,
	MotionsStick,
	Steering,
	Moga,
	Thrustmaster
}
