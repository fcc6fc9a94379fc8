// Stand-in for Unity's legacy standard-assets ColorCorrectionEffect image effect (not available here): a camera effect that is only switched on and off; nothing is rendered here.
using UnityEngine;

public class ColorCorrectionEffect : MonoBehaviour
{
}
