using UnityEngine;

/// <summary>
/// A ball gun of the BFG mode: Fire shoots the session's ball out of the muzzle along the gun's
/// forward direction.
/// </summary>
public class BFG : MonoBehaviour
{
    public BFGTrigger trigger;
    public Transform muzzle;
    public float shootSpeed = 30f;
    public AudioSource fireSound;

    public void Fire()
    {
        GameSession session = GameSession.Instance;
        if (session == null || session.myBall == null)
            return;
        Transform from = muzzle != null ? muzzle : transform;
        NetworkBall ball = session.myBall;
        ball.SetVisible(true);
        ball.Freez(false);
        ball.transform.position = from.position;
        if (ball.rigidbody != null)
        {
            ball.rigidbody.velocity = from.forward * shootSpeed;
            ball.rigidbody.angularVelocity = Vector3.zero;
        }
        if (fireSound != null)
            fireSound.Play();
    }
}
