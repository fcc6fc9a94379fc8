/*
 * Turns this object like a gauge needle in proportion to the car's speed. Each frame, Update
 * converts the car's forward and sideways velocity to km/h, scales it to an angle and adds it to
 * the rotation saved in Start.
 */
using UnityEngine;

public class SpeedoMeter : MonoBehaviour
{
    Rigidbody car_rigid;
    public GameObject car;
    public GameObject Car{
	set{
		car=value;
		if(car!=null)car_rigid=car.rigidbody;
	}	
	}

    public int maxAngle;
    public int maxSpeed;
    public enum Axis { X, Y, Z };
    public Axis axis;
    Vector2 vel;
    public Vector3 angles;
    public Vector3 startAngle;

    void Start()
    {
        angles = Vector3.zero;
        startAngle = transform.localEulerAngles;
    }

    // Update is called once per frame
    void Update()
    {
		if(car==null)return;
		// The field may be set without the Car property, which fills car_rigid.
		if(car_rigid==null)car_rigid=car.rigidbody;
        vel.x = Vector3.Dot(car_rigid.velocity, car.transform.forward);
        // Vertical velocity is left out.
        vel.y = Vector3.Dot(car_rigid.velocity, car.transform.right);

        float speed = vel.magnitude * 3.6f;
        
        switch (axis)
        {
            // Example: 20 m/s gives 72 km/h, so with maxAngle 180 and maxSpeed 240 the needle
            // turns 54 degrees.
            case Axis.X: angles.x = maxAngle * (speed / maxSpeed); break;
            case Axis.Y: angles.y = maxAngle * (speed / maxSpeed); break;
            case Axis.Z: angles.z = maxAngle * (speed / maxSpeed); break;
            default: break;
        }

        // Adding to startAngle keeps the needle's resting pose as zero speed.
        transform.localEulerAngles = startAngle + angles;
    }
}
