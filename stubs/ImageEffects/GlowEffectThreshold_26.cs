// Stand-in for a glow image effect with a threshold (custom or asset-store script, not available here): a camera effect that is only switched on and off; nothing is rendered here.
using UnityEngine;

public class GlowEffectThreshold_26 : MonoBehaviour
{
}
