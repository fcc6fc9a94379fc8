using UnityEngine;

// A car of the session, with its session id and owner. The owner's client sends the car's state;
// the other clients follow it, and snap the car there (teleported) when it is too far off.
public class NetworkRigidbody : Photon.MonoBehaviour
{
	public int sessionId;
	public GameSessionPlayer owner;
	public bool NosUsed;
	public bool teleported;
	public float teleportDistance = 5f;

	Vector3 netPosition, netEuler, netVelocity;
	bool received;

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			Vector3 pos = transform.position;
			Vector3 euler = transform.rotation.eulerAngles;
			Rigidbody body = GetComponent<Rigidbody>();
			Vector3 vel = body != null ? body.velocity : Vector3.zero;
			stream.Serialize(ref pos);
			stream.Serialize(ref euler);
			stream.Serialize(ref vel);
		}
		else
		{
			stream.Serialize(ref netPosition);
			stream.Serialize(ref netEuler);
			stream.Serialize(ref netVelocity);
			received = true;
		}
	}

	void FixedUpdate()
	{
		if (!received || photonView == null || photonView.isMine)
			return;
		Rigidbody body = GetComponent<Rigidbody>();
		Quaternion netRotation = Quaternion.Euler(netEuler);
		teleported = (netPosition - transform.position).magnitude > teleportDistance;
		if (teleported)
		{
			transform.position = netPosition;
			transform.rotation = netRotation;
		}
		else
		{
			transform.position = Vector3.Lerp(transform.position, netPosition, 0.5f);
			transform.rotation = Quaternion.Slerp(transform.rotation, netRotation, 0.5f);
		}
		if (body != null)
			body.velocity = netVelocity;
	}
}
