using UnityEngine;

/// <summary>
/// A car of the session, with its session id and owner. The owner's client sends the car's state;
/// the other clients follow it, and snap the car there (teleported) when it is too far off. It also
/// keeps the car's match counters (ball hits, jumps, likes) and can hide, pause and resume the car.
/// </summary>
public class NetworkRigidbody : Photon.MonoBehaviour
{
	public int sessionId;
	public GameSessionPlayer owner;
	public bool NosUsed;
	public bool teleported;
	public float teleportDistance = 5f;

	public bool IsAI;
	public int hitBallCount;
	public int aerialHitBallCount;
	public int likes;
	public int jumpCount;
	public float lastJumpTime;
	public bool IsJumping;
	public Vector3 JumpVector;
	public Vector3 JumpTorqueVector;
	public bool visible = true;

	Vector3 pauseVelocity, pauseAngularVelocity;

	public new Rigidbody rigidbody
	{
		get { return GetComponent<Rigidbody>(); }
	}

	public CarControl carControl
	{
		get { return GetComponent<CarControl>(); }
	}

	public AI4EdyVehiclePhysics ai
	{
		get { return GetComponent<AI4EdyVehiclePhysics>(); }
	}

	/// <summary>
	/// The client that drives the car: its owner's Photon player, null offline.
	/// </summary>
	public PhotonPlayer photonOwner
	{
		get { return owner != null ? owner.realOwner : null; }
	}

	/// <summary>
	/// Offline every car is driven here; online the cars whose view is this client's.
	/// </summary>
	public bool IsMine
	{
		get { return photonView == null || !PhotonNetwork.connected || photonView.isMine; }
	}

	public void setVisible(bool show)
	{
		visible = show;
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
			r.enabled = show;
	}

	/// <summary>
	/// Holds the car where it is, keeping its motion for Resume.
	/// </summary>
	public void Pause()
	{
		Rigidbody body = rigidbody;
		if (body == null)
			return;
		pauseVelocity = body.velocity;
		pauseAngularVelocity = body.angularVelocity;
		body.constraints = RigidbodyConstraints.FreezeAll;
	}

	public void Resume()
	{
		Rigidbody body = rigidbody;
		if (body == null)
			return;
		body.constraints = RigidbodyConstraints.None;
		body.velocity = pauseVelocity;
		body.angularVelocity = pauseAngularVelocity;
	}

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
