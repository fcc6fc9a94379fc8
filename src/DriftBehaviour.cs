/*
 * Exposes the attached Rigidbody through a property that fetches it only while the cached
 * reference is null; Start only writes an error to the log.
 */
using UnityEngine;

public class DriftBehaviour : MonoBehaviour
{
	private Rigidbody _rigidbody;
	
	public new Rigidbody rigidbody{
		get{
			if(_rigidbody == null)
				_rigidbody = GetComponent<Rigidbody>();
			return _rigidbody;
		}
	}

	// Use this for initialization
	void Start()
	{
		Debug.LogError ("Is this used??");
	}
	
}
