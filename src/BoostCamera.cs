/*
 * Drives camera effects for boost and shake. _BoostCamera and _ShakeCam only set flags and the
 * animator's "shaky" bool, and Update turns those flags into field-of-view, radial blur and
 * animator changes each frame. The camera type reported by SoccerCamera picks the behaviour: a
 * free camera eases its field of view by camSpeed per second, while dash and fixed cameras snap to
 * set values. A shake ends through a delayed StopShake call, which also stops controller rumble.
 */
using UnityEngine;

public class BoostCamera : MonoBehaviour 
{
	/// <summary>
	/// When this is missing, both camera-type checks return false, so the free-camera easing path
	/// is taken.
	/// </summary>
	SoccerCamera cameraControl;
	
	[HideInInspector] Camera _theCamera;		
	[HideInInspector] bool shouldCamBoost;
	[HideInInspector] bool shouldCamShake;
	/// <summary>
	/// Found on a parent. Boost and shake write the same "shaky" bool, and Update also switches the
	/// component itself on and off.
	/// </summary>
	[HideInInspector] Animator thisAnimator;
	/// <summary>
	/// Assigned only in Start and only above quality 50; every later use sits behind the same
	/// quality test.
	/// </summary>
	[HideInInspector] CC_RadialBlur blur;
    [HideInInspector] int deviceQuality;

	public float originalCamFieldValue = 50;		//Current Standard value
	public float finalCamFieldValue = 55;			//Boost Value when camera should stop
	/// <summary>
	/// Degrees per second; with the defaults, easing from 50 to 55 takes five seconds.
	/// </summary>
	public float camSpeed = 1f;						//Speed to Reach final value
    /// <summary>
    /// Blur grows by 0.05 per second, so the default cap of 0.02 is reached after about 0.4
    /// seconds.
    /// </summary>
    public float MaxValue = 0.02f;                  //Max Value at which we can reach  from original value
	public float inCarFOV = 60f;					// In Car FOV value
	// Use this for initialization
    void Start()
    {
        if (_theCamera == null)
        {
            _theCamera = GetComponentInChildren(typeof(Camera)) as Camera;
        }
        if (thisAnimator == null)
        {
            thisAnimator = gameObject.GetComponentInParent<Animator>();
        }

        if (cameraControl == null)
        {
            cameraControl = gameObject.GetComponent<SoccerCamera>();
        }

        deviceQuality = QualityManager.DeviceQuality;

        if (deviceQuality > 50)
        {
            blur = (CC_RadialBlur)EffectsManager.instance.fects[4];
        }
    }

    bool isDashCam()
    {
        if (cameraControl != null && cameraControl.Current == SoccerCamera.CamType.DashCam)
            return true;
        else
            return false;
    }

    bool isFixedCam()
    {
        if (cameraControl != null && cameraControl.Current == SoccerCamera.CamType.FixedCam)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Can run before Start, so it resolves the camera and SoccerCamera itself; the animator is not
    /// looked up here.
    /// </summary>
    public void _ShakeCam(bool on)
    {
        if (_theCamera == null)
        {
            _theCamera = GetComponentInChildren(typeof(Camera)) as Camera;
        }

        if (cameraControl == null)
        {
            cameraControl = gameObject.GetComponent<SoccerCamera>();
        }

        shouldCamShake = on;

        if (thisAnimator != null)
        {
            thisAnimator.SetBool("shaky", shouldCamShake);
        }

        // Restarting the timer means repeated shakes extend it; the shake stops 1 second after the
        // last call, or at once after a call with false.
        CancelInvoke("StopShake");
        Invoke("StopShake", on ? 1f : 0f);

        if (on) RelayGUIInput.instance.FFB_StartRumble();
    }

	/// <summary>
	/// Only records the boost state and mirrors it into "shaky"; Update does the field-of-view and
	/// blur work while the flag stays set.
	/// </summary>
	public void _BoostCamera(bool on)
	{
        if (_theCamera == null)
        {
            _theCamera = GetComponentInChildren(typeof(Camera)) as Camera;
        }

        if (cameraControl == null)
        {
            cameraControl = gameObject.GetComponent<SoccerCamera>();
        }
        shouldCamBoost = on;

        if (thisAnimator != null)
        {
            thisAnimator.SetBool("shaky", shouldCamBoost);
        }
	}
	
	/// <summary>
	/// Called by name through Invoke from _ShakeCam, so renaming it breaks the shake timer. It
	/// clears "shaky" even while a boost is still running.
	/// </summary>
	void StopShake()
	{
		shouldCamShake = false;
		thisAnimator.SetBool("shaky", false);

        RelayGUIInput.instance.FFB_StopRumble();
	}
	
    void Update()
    {
        if (!enabled || _theCamera == null)
            return;
		
        if (shouldCamBoost)
        {
            // Free camera only: at 60 frames per second and camSpeed 1, each frame adds about
            // 0.017 degrees until the target is met, then the view snaps to it.
            if (!isDashCam() && !isFixedCam())
            {
                if (_theCamera.fieldOfView < finalCamFieldValue)
                {
                    _theCamera.fieldOfView += Time.deltaTime * camSpeed;
                   
                }
                else
                {
                    _theCamera.fieldOfView = finalCamFieldValue;
                  
                }
            }
            else if (isDashCam())
            {
                _theCamera.fieldOfView = inCarFOV;
            }
            else
            {
                _theCamera.fieldOfView = originalCamFieldValue;
            }

            if (deviceQuality > 50)
            {
                // Enabling resets the amount, so each boost ramps blur from zero; the clamp then
                // keeps it between 0 and MaxValue.
                if (!blur.enabled)
                {
                    blur.enabled = true;
                    blur.amount = 0;
                }

                blur.amount = Mathf.Clamp(blur.amount + Time.deltaTime * 0.05f, 0, MaxValue);
            }

            // The animator stays on while shaking, is turned off on dash or fixed cameras without
            // shake, and is turned on for a free camera.
            if (shouldCamShake && !thisAnimator.enabled)
            {
                thisAnimator.enabled = true;
            }
            else if (!shouldCamShake && (isDashCam() || isFixedCam()) && thisAnimator.enabled)
            {
                thisAnimator.enabled = false;
            }
            else if (!isDashCam() && !isFixedCam() && !thisAnimator.enabled)
            {
                thisAnimator.enabled = true;
            }
        }
        else
        {
            float originalValue = originalCamFieldValue;

            if (isDashCam())
            {
                originalValue = inCarFOV;
            }

            if (deviceQuality > 50)
            {
                // Blur fades at 0.05 per second; once it reaches zero it is switched off and
                // reset.
                if (blur.amount > 0 && blur.enabled)
                {
                    blur.amount -= Time.deltaTime * 0.05f;

                }
                else
                {
                    blur.enabled = false;
                    blur.amount = 0;
                }
            }

            if (_theCamera.fieldOfView > originalValue)
            {
                // Dash and fixed cameras snap to originalCamFieldValue. On the dash camera with
                // inCarFOV 60, a view of 65 drops to 50 here and is raised to 60 by the else
                // branch on the next frame.
                if (!isDashCam() && !isFixedCam())
                {
                    _theCamera.fieldOfView -= Time.deltaTime * camSpeed;
                }
                else
                {
                    _theCamera.fieldOfView = originalCamFieldValue;
                }


                if (shouldCamShake && !thisAnimator.enabled)
                {
                    thisAnimator.enabled = true;
                }
                else if (!shouldCamShake && (isDashCam() || isFixedCam()) && thisAnimator.enabled)
                {
                    thisAnimator.enabled = false;
                }
                else if (!isDashCam() && !isFixedCam() && !thisAnimator.enabled)
                {
                    thisAnimator.enabled = true;
                }

            }
            else
            {
                // At or below the resting value, the view is set straight to it, so a lower view
                // jumps up at once; the animator runs only while shaking.
                _theCamera.fieldOfView = originalCamFieldValue;
                if (isDashCam())
                {
                    _theCamera.fieldOfView = inCarFOV;
                }

                if (shouldCamShake && !thisAnimator.enabled)
                {
                    thisAnimator.enabled = true;
                }
                else
                {
                    thisAnimator.enabled = false;
                }
            }
        }
    }
}

/// <summary>
/// Plain pair of 2D corner points, both starting at zero.
/// </summary>
public class Boundary
{
    public Vector2 min = Vector2.zero;
    public Vector2 max = Vector2.zero;
}
