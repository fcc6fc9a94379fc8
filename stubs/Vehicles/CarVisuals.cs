// Stand-in for the vehicle package's CarVisuals as modified in this project (onGrass, tyreBurstable); the vehicle physics package is not available here. Marks a car's root and keeps the surface and tyre settings; nothing is drawn here.
using UnityEngine;

public class CarVisuals : MonoBehaviour
{
	// Whether tyres may burst, for every car of the mode being played.
	public static bool tyreBurstable;

	// The car drives on grass (the skid and dirt look follow it).
	public bool onGrass;
}
