// Stand-in for a planar reflection script (custom or asset-store script, not available here): a reflection component that is only switched on and off; nothing is rendered here.
using UnityEngine;

public class Generate2DReflection : MonoBehaviour
{
}
