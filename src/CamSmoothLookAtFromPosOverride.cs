/*
 * Exposes damping and Y and Z position values, and at start compares the session's player car with
 * this object.
 */
using UnityEngine;

public class CamSmoothLookAtFromPosOverride : MonoBehaviour
{
	public float Damping = 6.0f;
	public float PositionZ = -8.5f;
	public float PositionY = 2.0f;

    // Use this for initialization
    void Start()
    {
		if(GameSession.Instance.playerCar == this.gameObject)
		{
		}
    }
}
