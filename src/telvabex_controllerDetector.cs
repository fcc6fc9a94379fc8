/*
 * Settings screen controller that loads stored control, camera and audio settings into its widgets
 * and writes changes back. OnEnable fills the volume and camera sliders, then detect selects the
 * current control type and fills the checkboxes and sensitivity sliders. Most handlers return
 * early until detect has set loadedfromPref, so calls made before loading store nothing. Stored
 * values are saved when the screen is disabled and pushed to the car controls when it is
 * destroyed. The static volume variants apply a level to the scene without saving it.
 */
using UnityEngine;
using System.Xml.Serialization;

public class telvabex_controllerDetector : MonoBehaviour
{
	public bool InGame;
	
	
	public UIRadioButton keyboardButton;
	public UIRadioButton steeringButton;
	public UIRadioButton joypadButton;
	public UIRadioButton joystickButton;
	public UIRadioButton joystickButtonOld;
	public UIRadioButton acceleratingButton;
	
	public UICheckboxDynamic autoAccelerate;
	public UICheckboxDynamic enableMoga;
	public UICheckboxDynamic autoVibration;
	public UICheckboxDynamic showDriftingButton;
	public UICheckboxDynamic flipControl;
	public UICheckboxDynamic stableControl;
	public UICheckboxDynamic fixCam;
	public UICheckboxDynamic driftCam;
	
	
	public UICheckboxDynamic newCamSystem;
	
	
	public UISlider steeringSensitivity;
	public UISlider tiltSensitivity;
	public UISlider joypadSensitivity;
	public UISlider joystickSensitivity;
	public UISlider stableSlider;
	public UISlider musicVolume;
	public UISlider sfxVolume;
	public UISlider voiceVolume;
	
	public UISlider camHeightSlider;
	public UISlider camDistanceSlider;
	
	/// <summary>
	/// Once set by detect, this flag is never cleared, so every later handler call writes to
	/// storage.
	/// </summary>
	private bool loadedfromPref = false;
	
	/// <summary>
	/// These are the fallback sensitivities used when no value has been stored yet.
	/// </summary>
	public static float DefaultSteeringSensitivity = 1;
	public static float DefaultAccelerometerSensitivity = 1f;
	public static float DefaultJoypadSensitivity = 1;
	public static float DefaultJoystickSensitivity = 0.5f;
	public static string DefaultControlType = "Joypad";

	Vector3 temp;

	

	void Start()
	{

		
	}
	
	
	void OnEnable()
	{
		// Each volume defaults to 0.5 and is copied into both Settings and its slider.
		Settings.MusicVolume = PlayerPrefsWrapper.GetFloat("MusicVolume", 0.5f);
		musicVolume.sliderValue = Settings.MusicVolume;
		
		Settings.SFXVolume = PlayerPrefsWrapper.GetFloat("SFXVolume", 0.5f);
		sfxVolume.sliderValue = Settings.SFXVolume;
		
		Settings.VoiceVolume = PlayerPrefsWrapper.GetFloat("VoiceVolume", 0.5f);
		voiceVolume.sliderValue = Settings.VoiceVolume;
		
		// Camera height and distance use PlayerPrefs directly. The handlers called right after
		// write the value back and apply it to the live camera.
		camHeightSlider.sliderValue = PlayerPrefs.GetFloat("CameraHeight", 0.5f);
		OnCameraHeightChange(camHeightSlider.sliderValue);
		
		camDistanceSlider.sliderValue = PlayerPrefs.GetFloat("CameraDistance", 0.5f);
		OnCameraDistanceChange(camDistanceSlider.sliderValue);
		
		DoDetect();
	}
	
	void OnDestroy()
	{
		if(CarControls.instance != null)
		{
			// Hands the edited settings to the active car controls when the screen is destroyed.
			CarControls.instance.UpdateControlSettings();
		}
		
	}

	public void DoDetect()
	{
		detect();
	}

	void OnDisable()
	{
	
		// Saves all stored changes whenever the screen is disabled.
		PlayerPrefsWrapper.Save();
	}

	void detect()
	{
		
		string currentType = CarControls.GetControllerType();
		
		// activateOnEnable is cleared on every control-type button so that, below, only the
		// current type's button keeps it. Unassigned buttons are skipped.
		if(acceleratingButton)
			acceleratingButton.activateOnEnable = false;
		if(joypadButton)
			joypadButton.activateOnEnable = false;
		if(joystickButton)
			joystickButton.activateOnEnable = false;
		if(joystickButtonOld)
			joystickButtonOld.activateOnEnable = false;
		if(steeringButton)
			steeringButton.activateOnEnable = false;
		if(keyboardButton)
			keyboardButton.activateOnEnable = false;
		
		// A controller type that matches none of these cases leaves every button unselected.
		switch (currentType)
		{
			case "Accelerometer":
			if(acceleratingButton)
			{
				acceleratingButton.Activate ();
				acceleratingButton.activateOnEnable = true;
			}
			
			break;
			
			case "Joypad":
			if(joypadButton)
			{
				joypadButton.Activate ();
				joypadButton.activateOnEnable = true;
			}
			
			break;
			
			case "Joystick":
			if(joystickButton)
			{
				joystickButton.Activate ();
				joystickButton.activateOnEnable = true;
			}
			
			break;
			
			case "OldJoystick":
			if(joystickButtonOld)
			{
				joystickButtonOld.Activate ();
				joystickButtonOld.activateOnEnable = true;
			}
			
			break;
			
			case "Steering":
			if(steeringButton)
			{
				steeringButton.Activate ();
				steeringButton.activateOnEnable = true;
			}
			
			break;
			
			case "Keyboard":
			if(keyboardButton)
			{
				keyboardButton.Activate ();
				keyboardButton.activateOnEnable = true;
			}
			break;
		}

		

		 // Booleans are stored as "true"/"false" strings, and any other text reads as false. The
		 // defaults differ: auto-accelerate and flip default to off; Moga, vibration and the drift
		 // button default to on.
		 string stored = PlayerPrefsWrapper.GetString("AutoAccelerate", "false");
		 autoAccelerate.updateCheckbox(stored == "true", true);
		 
		 stored = PlayerPrefsWrapper.GetString("EnableMoga", "true");
		 enableMoga.updateCheckbox(stored == "true", true);
		 
		 stored = PlayerPrefsWrapper.GetString("Vibration", "true");
		 // isChecked is set directly here as well as through updateCheckbox.
		 autoVibration.isChecked = stored == "true";
		 autoVibration.updateCheckbox(stored == "true", true);
		 
		 stored = PlayerPrefsWrapper.GetString("showDriftingButton", "true");
		 showDriftingButton.isChecked = stored == "true";
		 showDriftingButton.updateCheckbox(stored == "true", true);

		 stored = PlayerPrefsWrapper.GetString("ControlFlip", "false");
		 flipControl.updateCheckbox(stored == "true", true);

		 stored = PlayerPrefsWrapper.GetString("CarStability", "false");
		 stableControl.updateCheckbox(stored == "true", true);
		 
		 // The camera flags are stored as ints, and only 1 counts as enabled.
		 int camEnabled = PlayerPrefsWrapper.GetInt("FixedCamEnabled", 0);
		 fixCam.updateCheckbox(camEnabled == 1, true);

		 camEnabled = PlayerPrefsWrapper.GetInt("DriftCamEnabled", 0);
		 driftCam.updateCheckbox(camEnabled == 1, true);
		 
		 // The new-camera option comes from MobileSettings, not from stored preferences.
		 newCamSystem.updateCheckbox(MobileSettings.isNewCameraSystem, true);

			steeringSensitivity.sliderValue = PlayerPrefsWrapper.GetFloat("SteeringSensitivity", DefaultSteeringSensitivity);

			tiltSensitivity.sliderValue = PlayerPrefsWrapper.GetFloat("AccelerometerSensitivity", DefaultAccelerometerSensitivity);

			joypadSensitivity.sliderValue = PlayerPrefsWrapper.GetFloat("JoypadSensitivity", DefaultJoypadSensitivity);

			joystickSensitivity.sliderValue = PlayerPrefsWrapper.GetFloat("JoystickSensitivity", DefaultJoystickSensitivity);

			stableSlider.sliderValue = PlayerPrefsWrapper.GetFloat("StableSensitivity", 1);
			// Set only after every widget is filled. The three calls below therefore pass the
			// gate, apply their settings and store them.
			loadedfromPref = true;
		 
		OnVibration(autoVibration.isChecked);
		OnFlipControl(flipControl.isChecked);
		ToggleStability(stableControl.isChecked);
		
		
		
		
		
	}
	
	void OnVibration(bool c)
	{
		if(!loadedfromPref) return;
		// The vibration option switches Input.gyro.enabled, the gyroscope.
		Input.gyro.enabled = c;
		PlayerPrefsWrapper.SetString("Vibration", c ? "true":"false");
	}
	
	void OnShowDriftingButton(bool c)
	{
		if(!loadedfromPref) return;
		PlayerPrefsWrapper.SetString("showDriftingButton", c ? "true":"false");
	}

	void OnAutoAccelerate(bool c)
	{
		if(!loadedfromPref) return;
		PlayerPrefsWrapper.SetString("AutoAccelerate", c ? "true":"false");
		
	}

	void OnFixedCamEnabled(bool c)
	{
		if(!loadedfromPref) return;
		// Stored as 1 or 0 in both the wrapper and PlayerPrefs, then the camera's list is rebuilt
		// so a running camera picks up the change.
		int e = c ? 1 : 0;
		PlayerPrefsWrapper.SetInt("FixedCamEnabled", e);
		PlayerPrefs.SetInt("FixedCamEnabled", e);
		if(SoccerCamera.Instance != null)
			SoccerCamera.Instance.BuildCamList();
	}
	
	void OnNewCameraSystem(bool c)
	{
		if(!loadedfromPref) return;
		MobileSettings.isNewCameraSystem = c;
		// OldCameraSystem is set to the opposite of the checkbox.
		if(SoccerCamera.Instance != null)
			SoccerCamera.Instance.OldCameraSystem = !c;
	}

	void OnEnableBallSound(bool c)
	{
		if(!loadedfromPref) return;
		MobileSettings.isBallSoundEnabled = c;
		
		// Applies the ball sound flag to the current ball's bouncer when a ball exists.
		if(GameSession.Instance.myBall != null)
		{
			SoccerBallBouncer s = GameSession.Instance.myBall.GetComponent<SoccerBallBouncer>();
			if(s)
			{
				s.enableBallSound = c;
			}
		}
	}

	void OnDriftCamEnabled(bool c)
	{
		if(!loadedfromPref) return;
		int e = c ? 1 : 0;
		PlayerPrefsWrapper.SetInt("DriftCamEnabled", e);
		PlayerPrefs.SetInt("DriftCamEnabled", e);
		if(SoccerCamera.Instance != null)
			SoccerCamera.Instance.BuildCamList();
	}
	
	void OnEnableMoga(bool c)
	{
		if(!loadedfromPref) return;
		PlayerPrefsWrapper.SetString("EnableMoga", c ? "true":"false");
		
	}

	void OnFlipControl(bool c)
	{
		if(!loadedfromPref) return;
		PlayerPrefsWrapper.SetString("ControlFlip", c ? "true":"false");
	
	}

	void OnJoypadSensitivityChange(float val)
	{
		if(!loadedfromPref) return;
		PlayerPrefsWrapper.SetFloat("JoypadSensitivity", val);
		Debug.Log("OnJoypadSensitivityChange " + val);
	}

	void OnJoystickSensitivityChange(float val)
	{
		if(!loadedfromPref) return;
		PlayerPrefsWrapper.SetFloat("JoystickSensitivity", val);
		Debug.Log("OnJoystickSensitivityChange " + val);
	}

	void OnSteeringSensitivityChange(float val)
	{
		if(!loadedfromPref) return;
		PlayerPrefsWrapper.SetFloat("SteeringSensitivity", val);
		Debug.Log("OnSteeringSensitivityChange " + val);

	}

	void OnTiltSensitivityChange(float val)
	{
		if(!loadedfromPref) return;
		PlayerPrefsWrapper.SetFloat("AccelerometerSensitivity", val);
		Debug.Log("OnTiltSensitivityChange " + val);
	}
	void OnStabilityChange(float val)
	{
		if(!loadedfromPref) return;
		PlayerPrefsWrapper.SetFloat("StableSensitivity", val);
		Debug.Log("OnStableSensitivityChange " + val);
		// Any change to the stability slider also turns stability on.
		ToggleStability(true);
	}

	void ToggleStability(bool c)
	{
		
		// Not gated: the slider's visibility and the RelayGUIInput update happen even before
		// loading. Only the stored value waits for loadedfromPref.
		stableSlider.gameObject.SetActive(c);
		if(loadedfromPref) PlayerPrefsWrapper.SetString("CarStability", c ? "true":"false");
		
		RelayGUIInput steering = GameObject.FindObjectOfType(typeof(RelayGUIInput)) as RelayGUIInput;
		if(steering != null)
		{
			steering.EnableStability(c);
		}
	}
	void OnMasterVolumChange(float val)
	{
		// Saved under "MasterVolum" but applied as the SFX volume and to every ControlAudioVolume,
		// whatever its type. None of the volume handlers are gated by loadedfromPref.
		PlayerPrefsWrapper.SetFloat("MasterVolum", val);
		Settings.SFXVolume = val;
		Debug.Log("OnMasterVolumChange " + val);
		
		ControlAudioVolume[] bgs = GameObject.FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];
		if(bgs != null && bgs.Length > 0)
		{
			foreach(ControlAudioVolume bg in bgs)
			{		
				bg.SetVolume(val);
			}
		}
	}
	void OnMusicVolumeChange(float val)
	{
		
		// Music volume is saved and the chat button is told. Only audio controls of Music type, in
		// both control kinds, are changed.
		Settings.MusicVolume = val;
		PlayerPrefsWrapper.SetFloat("MusicVolume", val);
		
		ChatButton chat = GameObject.FindObjectOfType(typeof(ChatButton)) as ChatButton;
		if(chat)
		{
			chat.OnVolumeChanged();
		}
		
		ControlAudioVolume[] bgs = GameObject.FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];
		if(bgs != null && bgs.Length > 0)
		{
			foreach(ControlAudioVolume bg in bgs)
			{		
				if(bg.audioType == ControlAudioVolume.AudioType.Music)
					bg.SetVolume(val);
			}
		}
		  
	   ControlAudioVolumeJava[] bgsj = GameObject.FindObjectsOfType(typeof(ControlAudioVolumeJava)) as ControlAudioVolumeJava[];
		if(bgsj != null && bgsj.Length > 0)
		{
			foreach(ControlAudioVolumeJava bg in bgsj)
			{		
				if(bg.audioType == AudioTypeJava.Music)
					bg.SetVolume(val);
			}
		}
	}

	public static void _OnMusicVolumeChange(float val)
	{
		
		// Static form of the music handler. It applies the level and notifies chat but does not
		// save the value, and it needs no instance.
		Settings.MusicVolume = val;

		ChatButton chat = GameObject.FindObjectOfType(typeof(ChatButton)) as ChatButton;
		if(chat)
		{
			chat.OnVolumeChanged();
		}
		
		ControlAudioVolume[] bgs = GameObject.FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];
		if(bgs != null && bgs.Length > 0)
		{
			foreach(ControlAudioVolume bg in bgs)
			{		
				if(bg.audioType == ControlAudioVolume.AudioType.Music)
					bg.SetVolume(val);
			}
		}
		 
		 ControlAudioVolumeJava[] bgsj = GameObject.FindObjectsOfType(typeof(ControlAudioVolumeJava)) as ControlAudioVolumeJava[];
		 if(bgsj != null && bgsj.Length > 0)
		 {
			 foreach(ControlAudioVolumeJava bg in bgsj)
			 {		
				 if(bg.audioType == AudioTypeJava.Music)
					 bg.SetVolume(val);
			 }
		}
	}

	void OnSFXVolumeChange(float val)
	{
		
		// SFX volume is saved, and only SFX-type audio controls in both control kinds are changed.
		Settings.SFXVolume = val;
		PlayerPrefsWrapper.SetFloat("SFXVolume", val);
		
		ChatButton chat = GameObject.FindObjectOfType(typeof(ChatButton)) as ChatButton;
		if(chat)
		{
			chat.OnVolumeChanged();
		}
		
		ControlAudioVolume[] bgs = GameObject.FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];
		if(bgs != null && bgs.Length > 0)
		{
			foreach(ControlAudioVolume bg in bgs)
			{
				if(bg.audioType == ControlAudioVolume.AudioType.SFX)
					bg.SetVolume(val);
			}
		}
		
		 ControlAudioVolumeJava[] bgsj = GameObject.FindObjectsOfType(typeof(ControlAudioVolumeJava)) as ControlAudioVolumeJava[];
		 if(bgsj != null && bgsj.Length > 0)
		 {
			 foreach(ControlAudioVolumeJava bg in bgsj)
			 {
				if(bg.audioType == AudioTypeJava.SFX)
					bg.SetVolume(val);
			 }
		 }
	}

	public static void _OnSFXVolumeChange(float val)
	{
		
		// Static form of the SFX handler. It applies the level without saving it.
		Settings.SFXVolume = val;
		
		ChatButton chat = GameObject.FindObjectOfType(typeof(ChatButton)) as ChatButton;
		if(chat)
		{
			chat.OnVolumeChanged();
		}
		
		Debug.Log("OnSFXVolumeChange " + val);
		
		ControlAudioVolume[] bgs = GameObject.FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];
		if(bgs != null && bgs.Length > 0)
		{
			foreach(ControlAudioVolume bg in bgs)
			{
				if(bg.audioType == ControlAudioVolume.AudioType.SFX)
					bg.SetVolume(val);
			}
		}
		
		 ControlAudioVolumeJava[] bgsj = GameObject.FindObjectsOfType(typeof(ControlAudioVolumeJava)) as ControlAudioVolumeJava[];
		 if(bgsj != null && bgsj.Length > 0)
		 {
			 foreach(ControlAudioVolumeJava bg in bgsj)
			 {
				if(bg.audioType == AudioTypeJava.SFX)
					bg.SetVolume(val);
			 }
		 }
	}

	void OnVoiceVolumeChange(float val)
	{
		
		// Voice volume is saved and only the chat button is told. No audio control is filtered for
		// voice.
		Settings.VoiceVolume = val;
		PlayerPrefsWrapper.SetFloat("VoiceVolume", val);
		
		ChatButton chat = GameObject.FindObjectOfType(typeof(ChatButton)) as ChatButton;
		if(chat)
		{
			chat.OnVolumeChanged();
		}
	}
	
	void OnCameraHeightChange(float val)
	{
		// The value is saved before the camera calls, which receive no argument. The change is
		// then applied to the camera, its look-at component and every CamSmoothFollow on the same
		// object.
		PlayerPrefs.SetFloat("CameraHeight", val);
		if(SoccerCamera.Instance != null)
		{
			SoccerCamera.Instance.SetCamHeight();

			GameObject g = SoccerCamera.Instance.gameObject;
			if(g)
			{
				CamSmoothLookAtFromPos cam = g.GetComponent<CamSmoothLookAtFromPos>();
				if(cam)
				{
					cam.SetCameraHeight();
				}
				CamSmoothFollow[] camList = g.GetComponents<CamSmoothFollow>();
				foreach (CamSmoothFollow camSmo in camList)
				{
					camSmo.SetCameraHeight();
				}
			}
			
		}
	}
	

	void OnCameraDistanceChange(float val)
	{
		// Same order as for height: save first, then SoccerCamera, the look-at component and each
		// CamSmoothFollow set their distance.
		PlayerPrefs.SetFloat("CameraDistance", val);
		if(SoccerCamera.Instance != null)
		{
			SoccerCamera.Instance.SetCamDistance();

			GameObject g = SoccerCamera.Instance.gameObject;
			if(g)
			{
				CamSmoothLookAtFromPos cam = g.GetComponent<CamSmoothLookAtFromPos>();
				if(cam)
				{
					cam.SetCameraDistance();
				}
				CamSmoothFollow[] camList = g.GetComponents<CamSmoothFollow>();
				foreach (CamSmoothFollow camSmo in camList)
				{
					camSmo.SetCameraDistance();
				}
			}
			
		}
		
		
	}
	
	void ShowLayout()
	{
		// Pushes the "ControlsLayout" screen, passing "Settings_ingame" or "Settings" depending on
		// InGame.
		if(InGame)
		{
			GuiManager.PushGui("ControlsLayout", "Settings_ingame");
		}
		else
		{
			GuiManager.PushGui("ControlsLayout", "Settings");
		}
		
	}
	
}
