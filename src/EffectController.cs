/*
 * Each frame, turns the four assigned image effects off when the quality level is below Good and
 * back on otherwise, so a quality change at runtime takes effect on the next frame.
 */
using UnityEngine;

public class EffectController : MonoBehaviour {

	public Generate2DReflection generate2dReflection;
	public GlowEffectThreshold_26 glowEffect;
	public MotionBlurEdge motionBlur;
	public ColorCorrectionEffect colorCorrection;

	// Update is called once per frame
	void Update () {
		// The null checks skip unassigned fields, so any subset of the four effects may be wired
		// up.
		if (QualitySettings.currentLevel < QualityLevel.Good) {
			if (generate2dReflection) {
				generate2dReflection.enabled = false;
			}

			if (glowEffect) {
				glowEffect.enabled = false;
			}

			if (motionBlur) {
				motionBlur.enabled = false;
			}

			if (colorCorrection) {
				colorCorrection.enabled = false;
			}
		} else {
			if (generate2dReflection) {
				generate2dReflection.enabled = true;
			}
			
			if (glowEffect) {
				glowEffect.enabled = true;
			}
			
			if (motionBlur) {
				motionBlur.enabled = true;
			}
			
			if (colorCorrection) {
				colorCorrection.enabled = true;
			}
		}
	
	}
}
