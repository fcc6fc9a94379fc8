// Stand-in for a motion-blur image effect (custom or asset-store script, not available here): a camera effect that is only switched on and off; nothing is rendered here.
using UnityEngine;

public class MotionBlurEdge : MonoBehaviour
{
}
