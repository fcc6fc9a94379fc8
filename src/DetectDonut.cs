using UnityEngine;

/// <summary>
/// Watches the car's slide: angle is the signed angle in degrees between where the car points and
/// where it moves (positive when it slides to the right), 0 below minSpeed. A slide beyond
/// driftAngle is a drift: the player's own car logs a donut for each full turn it makes while
/// drifting, and a fire drift once for a drift made with the boost on.
/// </summary>
public class DetectDonut : MonoBehaviour
{
    public float angle;
    public float minSpeed = 2f;
    public float driftAngle = 20f;

    float turned, lastYaw;
    bool fireDrift;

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
            angle = 0f;
        else
        {
            float unsigned = Vector3.Angle(forward, vel);
            float side = Vector3.Dot(Vector3.Cross(forward, vel), Vector3.up);
            angle = side < 0f ? -unsigned : unsigned;
        }
        float yaw = transform.eulerAngles.y;
        if (Mathf.Abs(angle) <= driftAngle)
        {
            turned = 0f;
            fireDrift = false;
        }
        else if (IsPlayerCar())
        {
            turned += Mathf.DeltaAngle(lastYaw, yaw);
            if (Mathf.Abs(turned) >= 360f)
            {
                turned -= Mathf.Sign(turned) * 360f;
                GameData.Donut();
            }
            NetworkRigidbody car = GetComponent<NetworkRigidbody>();
            if (!fireDrift && car != null && car.NosUsed)
            {
                fireDrift = true;
                GameData.FireDrift();
            }
        }
        lastYaw = yaw;
    }

    /// <summary>
    /// Only the player's car of the live session counts (not AI cars or replay copies).
    /// </summary>
    bool IsPlayerCar()
    {
        GameSession session = GameSession.Instance;
        return session != null && !session.IsReplay && !GameManager.IsFullReplay && session.playerCar == gameObject;
    }
}
