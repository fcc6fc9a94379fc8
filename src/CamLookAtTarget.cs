using UnityEngine;

public class CamLookAtTarget : MonoBehaviour {
	public Transform target;
	public float distance = 10f;
	public float height = 5f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if(!target){
			return;
		}
		
		transform.rotation = target.rotation;
		// Copies the target's rotation and sits at a fixed world offset: +distance on x and z,
		// +height on y, whatever way the target faces.
		transform.position = new Vector3(target.position.x + distance,target.position.y + height,target.position.z + distance);
		
	}
}
