using UnityEngine;

// Watches the car's slide: angle is the signed angle in degrees between where the car points and
// where it moves (positive when it slides to the right), 0 below minSpeed.
public class DetectDonut : MonoBehaviour
{
    public float angle;
    public float minSpeed = 2f;

    void FixedUpdate()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (body == null)
        {
            angle = 0f;
            return;
        }
        Vector3 vel = body.velocity;
        vel.y = 0f;
        Vector3 forward = transform.forward;
        forward.y = 0f;
        if (vel.magnitude < minSpeed || forward.sqrMagnitude < 0.0001f)
        {
            angle = 0f;
            return;
        }
        float unsigned = Vector3.Angle(forward, vel);
        float side = Vector3.Dot(Vector3.Cross(forward, vel), Vector3.up);
        angle = side < 0f ? -unsigned : unsigned;
    }
}
