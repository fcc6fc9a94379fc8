// Stand-in for the Unify community wiki's DontGoThroughThings script (keeps a fast rigidbody from passing through colliders between physics steps).
using UnityEngine;

public class DontGoThroughThings : MonoBehaviour
{
	public LayerMask layerMask = -1;
	public float skinWidth = 0.1f;

	Vector3 previousPosition;
	Rigidbody body;

	void Start()
	{
		body = GetComponent<Rigidbody>();
		previousPosition = body != null ? body.position : transform.position;
	}

	// When the body moved farther in one step than its size and something lies on the way, it is
	// put back at the hit, short of the collider by skinWidth.
	void FixedUpdate()
	{
		if (body == null)
			return;
		Vector3 move = body.position - previousPosition;
		float distance = move.magnitude;
		if (distance > skinWidth)
		{
			RaycastHit hit;
			if (Physics.Raycast(previousPosition, move / distance, out hit, distance, layerMask.value))
				body.position = hit.point - move / distance * skinWidth;
		}
		previousPosition = body.position;
	}
}
