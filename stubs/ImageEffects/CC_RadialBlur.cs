// Stand-in for the CC_RadialBlur image effect (an asset-store image-effects package, not available here): a camera effect keeping its blur amount; nothing is rendered here.
using UnityEngine;

public class CC_RadialBlur : MonoBehaviour
{
	public float amount = 0.1f;
}
