/*
 * When a car hits this collider, the car is stopped and kept only at its yaw. It is then raised by
 * pushupDistance and left braking.
 */
using UnityEngine;

public class OuterAreaTrigger : MonoBehaviour {

	public float pushupDistance = 2f;

	void OnCollisionEnter(Collision collision)
	{
        // The CarControl is looked up from the hit transform's parents, so a hit on any child part
        // counts.
        CarControl cc = utiles.GetComponetInParent<CarControl>(collision.transform); 
        if(cc != null)
		{
            cc.rigidbody.velocity = Vector3.zero;
            cc.rigidbody.angularVelocity = Vector3.zero;
            cc.transform.localEulerAngles = new Vector3(0, cc.transform.localEulerAngles.y, 0);
            cc.transform.position += new Vector3(0, pushupDistance, 0); 
            cc.brakeInput = 1;
            cc.motorInput = 0;
            cc.steerInput = 0; 
		}
	}
}
