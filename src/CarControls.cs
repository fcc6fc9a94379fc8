/*
 * Routes on-screen driving controls to RelayGUIInput and decides which control widgets are
 * visible. The forwarding methods pass input on only when Pressable holds and RelayGUIInput has an
 * instance. UpdateControlSettings reads the stored preferences, then SetControlType maps the
 * stored control string to a ControlType. switchControl then hides every widget before showing the
 * set for that type. Init registers the component as either instance or layoutInstance, so a
 * layout copy and the live copy can coexist.
 */
using UnityEngine;
using System.Linq;
public class CarControls : MonoBehaviour
{
  	// There can be only one
    public static CarControls instance;
    /// <summary>
    /// Set by Init for the copy whose IsLayout is true, so both copies can be registered at once.
    /// </summary>
    public static CarControls layoutInstance;

    /// <summary>
    /// SetCamera gives every anchor the same UI camera.
    /// </summary>
    public UIAnchor[] anchors;

    // Buttons
    public ProgressButton nosButton;
    public progressBarGUI ppGuiNos;
    public UIImageButton accelerateButton;
    public UIImageButton reverseButton;
    public UIImageButton leftButton;
    public UIImageButton rightButton;
    public UIImageButton upButton;
    public UIImageButton downButton;
    public ProgressButton driftButtonLeft;
    public ProgressButton driftButtonRight;
    public UIImageButton handbrakeButton;
    public UIImageButton tilthandbrakeButton;
    public UIImageButton boostButton;
    public UISlider accelerateSlider;
    public UIJoystick nguiStick;
    public UISteering nguiSteering;
    public UISlider steeringSlider;
    public ProgressButton jumpButtonLeft;
    public ProgressButton jumpButtonRight;
    
    /// <summary>
    /// A layout copy registers as layoutInstance and makes Pressable false, so its buttons send no
    /// input.
    /// </summary>
    public bool IsLayout = false;

    /// <summary>
    /// Collected in Awake from this transform through utiles.getAllComponents.
    /// </summary>
    internal LayoutCustomizer[] layouts;

    // Sensitivity vars
    internal float accelerometerSensitivity;
    internal float steeringSensitivity;
    internal float keyboardVerticalSensitivity;
    internal float joypadSensitivity;
    internal float joystickSensitivity;
    /// <summary>
    /// The starting value of 10 lasts only until UpdateControlSettings copies steeringSensitivity
    /// over both keyboard values.
    /// </summary>
    internal float keyboardHorizontalSensitivity= 10;

    internal bool controlFlip = false;  // swaps left and right with up and down 
    internal bool autoAccelerate = false;       // enables/disables auto accelerate
    /// <summary>
    /// Copy of autoAccelerate, taken on each UpdateControlSettings call.
    /// </summary>
    internal bool m_autoAccelerate = false;
    
    // Input variables
    internal Vector2 input = Vector2.zero;
    internal Vector2 inputSensitivity = Vector2.zero;
	internal float boostInput = 0f;
    /// <summary>
    /// True only when the stored preference is exactly "true"; it decides whether the drift button
    /// on the active side is shown.
    /// </summary>
    bool showDriftingButton;	

    /// <summary>
    /// Written by SetControlType, switchControl and InitWheel; switchControl uses it to pick which
    /// widgets to show.
    /// </summary>
    public ControlType currentControl;
    public WheelCtrl wheelCtrl;

    /// <summary>
    /// While this is null, enableMotionsStick returns without doing anything.
    /// </summary>
    private motionsStick[] mStick;

    // Use this for initialization
    void Awake()
    {
        layouts = utiles.getAllComponents<LayoutCustomizer>(transform);
    }

    /// <summary>
    /// Awake and Start do not call this, so instance or layoutInstance stays unset until other code
    /// calls it.
    /// </summary>
    public void Init()
    {
        if (IsLayout)
        {
            layoutInstance = this;
        }
        else
        {
            instance = this;
        }
    }

    void Start()
    {
      
    }

    public void SetCamera(Camera cam)
    {
        // Each anchor in the array is pointed at the same camera; an empty array changes nothing.
        for (int i = 0; i < anchors.Length; i++ )
        {
            
            anchors[i].uiCamera = cam;
        }
    }

	/// <summary>
	/// False for a layout copy and during a full replay, which blocks every forwarding method
	/// below.
	/// </summary>
	private bool Pressable
	{
		get
		{
			return !IsLayout && !GameManager.IsFullReplay;
		}
	}
    /// <summary>
    /// Analog accelerate value. Like every forwarding method, it drops the input when not Pressable
    /// or when RelayGUIInput has no instance.
    /// </summary>
    public void doAccelerate(float aValue)
    {
		if (!Pressable)
			return;
		
		if (RelayGUIInput.instance == null)
			return;
		
		RelayGUIInput.instance.doAccelerate(aValue);
	}

    /// <summary>
    /// Button form of accelerate, passing a pressed or released flag instead of an analog amount.
    /// </summary>
    public void doAccelerate(bool flag)
    {
		if (!Pressable)
			return;
		
		if (RelayGUIInput.instance == null)
            return;
		
        RelayGUIInput.instance.doAccelerate(flag);
    }

    /// <summary>
    /// The analog and button forms of reverse use the same two guards as accelerate.
    /// </summary>
    public void doReverse(float aValue)
    {
		if (!Pressable)
			return;
		
		if (RelayGUIInput.instance == null)
			return;
		
        RelayGUIInput.instance.doReverse(aValue);
    }

    public void doReverse(bool flag)
    {
		if (!Pressable)
			return;
		
		if (RelayGUIInput.instance == null)
			return;
		
        RelayGUIInput.instance.doReverse(flag);
    }

    public void doTurnLeft(bool flag)
    {
		if (!Pressable)
			return;
		
		if (RelayGUIInput.instance == null)
			return;
		
        RelayGUIInput.instance.doTurnLeft(flag);
    }

    /// <summary>
    /// Analog steering, separate from the left and right button calls and from the slider value
    /// sent by doSliderTurn.
    /// </summary>
    public void doTurn(float aValue)
    {
		if (!Pressable)
			return;
		
		if (RelayGUIInput.instance == null)
			return;
		
        RelayGUIInput.instance.doTurn(aValue);
    }

    public void doTurnRight(bool flag)
    {
		
		if (!Pressable)
			return;
		
		if (RelayGUIInput.instance == null)
			return;
		
        RelayGUIInput.instance.doTurnRight(flag);
    }

    public void doSliderTurn(float aValue)
    {
		if (!Pressable)
			return;
		
		if (RelayGUIInput.instance == null)
			return;
		
        RelayGUIInput.instance.doSliderTurn(aValue);
    }

    public void doHandbrake(bool flag)
    {
		if (!Pressable)
			return;
		
		if (RelayGUIInput.instance == null)
			return;
		
        RelayGUIInput.instance.doHandbrake(flag);
    }

    public void doBoost(bool flag)
    {
		if (!Pressable)
			return;
		
		if (RelayGUIInput.instance == null)
			return;
		
		RelayGUIInput.instance.doBoost( flag );
    }

    /// <summary>
    /// Sends a single jump request with no pressed or released state.
    /// </summary>
    public void CarJump()
    {
		if (!Pressable)
			return;
		
		if (RelayGUIInput.instance == null)
			return;
		
        RelayGUIInput.instance.CarJump();
    }

    private void doJumpTiltForward(bool flag)
    {
		if (!Pressable)
			return;
		
		if (RelayGUIInput.instance == null)
			return;
		
        RelayGUIInput.instance.doJumpTiltForward(flag);
    }

    private void doJumpTiltBackward(bool flag)
    {
		if (!Pressable)
			return;
		
		if (RelayGUIInput.instance == null)
			return;
		
        RelayGUIInput.instance.doJumpTiltBackward(flag);
    }

    /// <summary>
    /// Forwards to ResetCarButton on RelayGUIInput, not to a method of the same name.
    /// </summary>
    public void ResetCar()
    {
		if (!Pressable)
			return;
		
		if (RelayGUIInput.instance == null)
			return;
		
        RelayGUIInput.instance.ResetCarButton();
    }

    /// <summary>
    /// NosOn, NosRelease and NosOff are forwarded separately, so RelayGUIInput receives press,
    /// release and off as three events.
    /// </summary>
    public void NosOn()
    {
		if (!Pressable)
			return;
        if (RelayGUIInput.instance == null)
            return;
		
        RelayGUIInput.instance.NosOn();
    }

	public void NosRelease()
	{
		if (!Pressable)
			return;
		if (RelayGUIInput.instance == null)
			return;
		
        RelayGUIInput.instance.NosRelease();
	}
	
    public void NosOff()
    {
		if (!Pressable)
			return;
        if (RelayGUIInput.instance == null)
            return;
		
        RelayGUIInput.instance.NosOff();
    }

    /// <summary>
    /// Drift start and stop are separate calls, with no state kept here.
    /// </summary>
    public void DriftOn()
    {
		if (!Pressable)
			return;
        if (RelayGUIInput.instance == null)
            return;
		
        RelayGUIInput.instance.DriftOn();            
    }

    public void DriftOff()
    {
		if (!Pressable)
			return;
        if (RelayGUIInput.instance == null)
            return;
		
        RelayGUIInput.instance.DriftOff();
    }

    public void EffectOn()
    {
		if (!Pressable)
			return;
    }

    /// <summary>
    /// Example: with no saved ControlType, an Android or iPhone build gets
    /// telvabex_controllerDetector.DefaultControlType and any other platform gets "Keyboard"; a
    /// saved value is returned unchanged.
    /// </summary>
    public static string GetControllerType()
    {
        string ctString = PlayerPrefsWrapper.GetString("ControlType", string.Empty);

        if (ctString == string.Empty)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                ctString = telvabex_controllerDetector.DefaultControlType;
            else
                ctString = "Keyboard";
        }

        return ctString;
    }

    /// <summary>
    /// Reads the drift, flip and auto-accelerate flags before calling SetControlType, because the
    /// enable methods it triggers read autoAccelerate and showDriftingButton; reading them
    /// afterwards would show the old button set.
    /// </summary>
    public void UpdateControlSettings()
    {
        Debug.Log("update controls....");

        string s = PlayerPrefsWrapper.GetString("showDriftingButton", "true");
        showDriftingButton = s == "true" ? true : false;

        // set control flip
        string CtrlFlipString = PlayerPrefsWrapper.GetString("ControlFlip", "false");

        // Like the other flags, any stored text other than "true" counts as false.
        if (CtrlFlipString == "true")
            controlFlip = true;
        else
            controlFlip = false;

        // set auto accelerate
        string autoAccelerateString = PlayerPrefsWrapper.GetString("AutoAccelerate", "false");

        if (autoAccelerateString == "true")
            autoAccelerate = true;
        else
            autoAccelerate = false;

        m_autoAccelerate = autoAccelerate;

        // set Input SEnsitivities
        accelerometerSensitivity = PlayerPrefsWrapper.GetFloat("AccelerometerSensitivity", telvabex_controllerDetector.DefaultAccelerometerSensitivity);
        steeringSensitivity = PlayerPrefsWrapper.GetFloat("SteeringSensitivity", telvabex_controllerDetector.DefaultSteeringSensitivity);
        joypadSensitivity = PlayerPrefsWrapper.GetFloat("JoypadSensitivity", telvabex_controllerDetector.DefaultJoypadSensitivity);
        joystickSensitivity = PlayerPrefsWrapper.GetFloat("JoystickSensitivity", telvabex_controllerDetector.DefaultJoystickSensitivity);

        // hack - make keyboard steering same as others and treat as analog device
        keyboardVerticalSensitivity = keyboardHorizontalSensitivity = steeringSensitivity;

        // set control type
        string ctString = GetControllerType();
        // Widgets are switched before the UILayout components under this transform are told to fix
        // themselves.
        SetControlType(ctString); // sets enum based on string read from player prefs
        foreach (UILayout uil in utiles.getAllComponents<UILayout>(transform))
        {
            uil.fix();
        }
    }

    // Set control type
    public void SetControlType(string ctString)
    {
        PlayerPrefsWrapper.SetString("ControlType", ctString);

        RelayMoga mogaController = RelayMoga.instance;
        if ((mogaController != null ) && mogaController.connected && mogaController.mogaFound)
        {
            ctString = "Moga";
        }

        if (ctString == "Keyboard")
        {
            currentControl = ControlType.Keyboard;
        }
        else if (ctString == "Accelerometer")
        {
            currentControl = ControlType.Accelerometer;
        }
        else if (ctString == "Joypad")
        {
            currentControl = ControlType.Joypad;
        }
        else if (ctString == "Joystick")
        {
            currentControl = ControlType.Joystick;
        }
        else if (ctString == "OldJoystick")
        {
            currentControl = ControlType.OldJoystick;
        }
        else if (ctString == "MotionsStick")
        {
            currentControl = ControlType.MotionsStick;
        }
        else if (ctString == "Steering")
        {
            currentControl = ControlType.Steering;
        }
        else if (ctString == "Moga")
        {
            currentControl = ControlType.Moga;
        }
        else
        {
            currentControl = ControlType.Keyboard;
        }

        switchControl(currentControl);
    }

    // Initialize wheel
    private void InitWheel()
    {
        // get wheel object
        wheelCtrl = WheelCtrl.instance();

        // override current control
        if (wheelCtrl != null && wheelCtrl.IsConnected())
        {
            currentControl = ControlType.Thrustmaster;
        }
    }
	
    // Switch between different controls
    public void switchControl(ControlType ct)
    {
        currentControl = ct;
        enableAllButtons(false);

        // Disable all controls
        enableKeyboard(false);
        enableJoypad(false);
        enableOldJoystick(false);
        enableJoystick(false);
        enableAccelerometer(false);
        enableMotionsStick(false);
        // Disabling still sets the drift and jump buttons. This last call leaves the left jump
        // button shown, the left drift button hidden and the right drift button set by
        // showDriftingButton.
        enableSteering(false);

        switch (currentControl)
        {
            // Enable keyboard
            case ControlType.Keyboard:
                enableKeyboard(true);
                break;

            // Thrustmaster
            case ControlType.Thrustmaster:
                enableThrustmaster(true);
                break;

            // Enable joystick
            case ControlType.Joystick:
                enableJoystick(true);
                break;
                
            // Old joystick
            case ControlType.OldJoystick:
                enableOldJoystick(true);
                break;
                
            // Enable device sensor
            case ControlType.Accelerometer:
                enableAccelerometer(true);
                break;

            // enable joypad
            case ControlType.Joypad:
                enableJoypad(true);
                break;

            case ControlType.MotionsStick:
                enableMotionsStick(true);
                break;

            // NGUI steering wheel
            case ControlType.Steering:
                enableSteering(true);
                break;

            case ControlType.Moga:
                enableMoga(true);
                break;

            // Reached by any ControlType value without a case here; the widgets stay as the
            // disable pass left them.
            default:
                Debug.Log("RelayInput::switchControl() -> Unidentified control type.");
                break;
        }
    }
	
	
    // Enable/Disable Thrustmaster Control
    private void enableThrustmaster(bool flag)
    {
    }

    // Enable/Disable Keyboard Control
    private void enableKeyboard(bool flag)
    {
    }


    // Enable/Disable Joystick Control
    private void enableOldJoystick(bool flag)
    {
        // With auto-accelerate on, the accelerate button stays hidden by the earlier
        // enableAllButtons(false); the same holds in every mode.
        if (!autoAccelerate)
        {
            accelerateButton.gameObject.SetActiveRecursively(flag);
        }
        reverseButton.gameObject.SetActiveRecursively(flag);

        // This mode hides the direction and handbrake buttons whatever the flag, and puts jump on
        // the right.
        leftButton.gameObject.SetActiveRecursively(false);
        rightButton.gameObject.SetActiveRecursively(false);

        upButton.gameObject.SetActiveRecursively(false);
        downButton.gameObject.SetActiveRecursively(false);

        handbrakeButton.gameObject.SetActiveRecursively(false);
        tilthandbrakeButton.gameObject.SetActiveRecursively(false);
        driftButtonLeft.gameObject.SetActive(false);
        driftButtonRight.gameObject.SetActive(showDriftingButton);
        jumpButtonLeft.gameObject.SetActive(false);
        jumpButtonRight.gameObject.SetActive(true);

        // The stick may be unassigned in this mode; the buttons above are still set.
        if (nguiStick == null)
            return;

        nguiStick.gameObject.SetActiveRecursively(flag);
    }

    // Enable/Disable Joystick Control
    private void enableJoystick(bool flag)
    {
        if (!autoAccelerate)
        {
            accelerateButton.gameObject.SetActiveRecursively(flag);
        }
        reverseButton.gameObject.SetActiveRecursively(flag);

        // All four direction buttons follow the flag, and jump sits on the right, as in the old
        // joystick mode.
        leftButton.gameObject.SetActiveRecursively(flag);
        rightButton.gameObject.SetActiveRecursively(flag);

        upButton.gameObject.SetActiveRecursively(flag);
        downButton.gameObject.SetActiveRecursively(flag);

        handbrakeButton.gameObject.SetActiveRecursively(false);
        tilthandbrakeButton.gameObject.SetActiveRecursively(false);
        driftButtonLeft.gameObject.SetActive(false);
        driftButtonRight.gameObject.SetActive(showDriftingButton);
        jumpButtonLeft.gameObject.SetActive(false);
        jumpButtonRight.gameObject.SetActive(true);
    }

    // Enable/Disable Joypad Control
    private void enableJoypad(bool flag)
    {
        if (!autoAccelerate)
        {
            accelerateButton.gameObject.SetActiveRecursively(flag);
        }
        reverseButton.gameObject.SetActiveRecursively(flag);

        leftButton.gameObject.SetActiveRecursively(flag);
        rightButton.gameObject.SetActiveRecursively(flag);

        // Joypad shows left and right only, keeping up and down hidden, and moves jump to the
        // left.
        upButton.gameObject.SetActiveRecursively(false);
        downButton.gameObject.SetActiveRecursively(false);

        handbrakeButton.gameObject.SetActiveRecursively(false);
        tilthandbrakeButton.gameObject.SetActiveRecursively(false);
        driftButtonLeft.gameObject.SetActive(false);
        driftButtonRight.gameObject.SetActive(showDriftingButton);
        jumpButtonLeft.gameObject.SetActive(true);
        jumpButtonRight.gameObject.SetActive(false);
    }

    // Enable/Disable Steering wheel (NGUI) control
    private void enableSteering(bool flag)
    {
        if (!autoAccelerate)
        {   
            accelerateButton.gameObject.SetActiveRecursively(flag);
        }
        reverseButton.gameObject.SetActiveRecursively(flag);

        handbrakeButton.gameObject.SetActiveRecursively(false);
        tilthandbrakeButton.gameObject.SetActiveRecursively(false);
        
        driftButtonLeft.gameObject.SetActive(false);
        driftButtonRight.gameObject.SetActive(showDriftingButton);
        jumpButtonLeft.gameObject.SetActive(true);
        jumpButtonRight.gameObject.SetActive(false);

        // The on-screen wheel is optional; without it, only the pedal buttons follow the flag.
        if (nguiSteering == null)
            return;

        nguiSteering.gameObject.SetActiveRecursively(flag);
    }

    // Enable/Disable Device Sensors Control
    private void enableAccelerometer(bool flag)
    {
        if (!autoAccelerate)
        {
            accelerateButton.gameObject.SetActiveRecursively(flag);
        }
        reverseButton.gameObject.SetActiveRecursively(flag);

        tilthandbrakeButton.gameObject.SetActiveRecursively(false);
        handbrakeButton.gameObject.SetActiveRecursively(false);
        // Accelerometer is the only mode that puts the drift button on the left.
        driftButtonLeft.gameObject.SetActive(showDriftingButton);
        driftButtonRight.gameObject.SetActive(false);
        jumpButtonLeft.gameObject.SetActive(true);
        jumpButtonRight.gameObject.SetActive(false);
    }

    // Enable/Disable Motions Stick control
    private void enableMotionsStick(bool flag)
    {
        if (mStick == null)
            return;

        // Turns each motionsStick component on or off; no button visibility changes in this mode.
        foreach (motionsStick m in mStick)
        {
            m.enabled = flag;
        }
    }

    private void enableMoga(bool flag)
    {
    }

    // enable or disable all buttons
    public void enableAllButtons(bool flag)
    {    
        accelerateButton.gameObject.SetActiveRecursively(flag);
        reverseButton.gameObject.SetActiveRecursively(flag);

        leftButton.gameObject.SetActiveRecursively(flag);
        rightButton.gameObject.SetActiveRecursively(flag);

        upButton.gameObject.SetActiveRecursively(flag);
        downButton.gameObject.SetActiveRecursively(flag);
        handbrakeButton.gameObject.SetActiveRecursively(false);
        tilthandbrakeButton.gameObject.SetActiveRecursively(false);

        boostButton.gameObject.SetActiveRecursively(flag);

        accelerateSlider.gameObject.SetActiveRecursively(flag);
        steeringSlider.gameObject.SetActiveRecursively(flag);

        driftButtonLeft.gameObject.SetActive(false);
        driftButtonRight.gameObject.SetActive(showDriftingButton);
        jumpButtonLeft.gameObject.SetActive(true);
        jumpButtonRight.gameObject.SetActive(false);

        nguiStick.gameObject.SetActiveRecursively(flag);
        nguiSteering.gameObject.SetActiveRecursively(flag);

        enableMotionsStick(flag);

        // Hiding everything also resets RelayGUIInput's inputs, so nothing held under the previous
        // control carries over; showing does not reset them.
        if (!flag)
        {
            ResetInputVariables();
        }
    }

    /// <summary>
    /// Does nothing when RelayGUIInput has no instance.
    /// </summary>
    internal void ResetInputVariables()
    {
        if (RelayGUIInput.instance)
        {
            RelayGUIInput.instance.ResetInputVariables();
        }
    }   
}
