/*
 * Eases a radial blur in while Blur(true) is in effect and back out after Blur(false). This
 * happens only when QualityManager reports a device quality above 50; otherwise no blur is fetched
 * and Update changes nothing.
 */
using UnityEngine;

public class JumpBlur : MonoBehaviour {
	
	private bool shouldCamBoost;
	
	private CC_RadialBlur blur;
	
	private int deviceQuality;
	
	void Start(){
		deviceQuality = QualityManager.DeviceQuality;
		if(deviceQuality > 50)
			blur = (CC_RadialBlur)EffectsManager.instance.fects[9];
	}
	
	public void Blur(bool on){
		shouldCamBoost = on;
	}
    void Update()
    {
        if (!enabled)
            return;

        if (shouldCamBoost)
        {
            if (deviceQuality > 50)
            {
                if (!blur.enabled)
                {
                    blur.enabled = true;
                    blur.amount = 0;
                }
                if (blur.amount < 0.02f)
                {
                    // The amount rises by 0.01 per second and is clamped at 0.02, so a ramp from 0
                    // takes about two seconds.
                    blur.amount += Time.deltaTime * 0.01f;
                }
                else
                {
                    blur.amount = 0.02f;
                }
            } 
        }
        else
        {
            if (deviceQuality > 50)
            {
                if (blur.amount > 0 && blur.enabled)
                {
                    blur.amount -= Time.deltaTime * 0.01f;
                }
                else
                {
                    // Once the amount has fallen to 0, or if the blur was already off, the effect
                    // is disabled and zeroed.
                    blur.enabled = false;
                    blur.amount = 0;
                }
            } 
        }
    }
}
