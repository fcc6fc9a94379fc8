// Stand-in for Unity's standard-assets DepthOfFieldScatter image effect (not available here): a camera effect keeping its focal length; nothing is rendered here.
using UnityEngine;

public class DepthOfFieldScatter : MonoBehaviour
{
	public float focalLength = 10f;
}
