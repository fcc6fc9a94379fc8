/*
 * Places this object at a given position plus a fixed offset whenever SetPos is called.
 */
using UnityEngine;

public class FollowBallOnActive : MonoBehaviour
{
	////////////////////////////////////////////
	
	public Vector3 offset = Vector3.zero;
	
	////////////////////////////////////////////

	void OnEnable()
	{
	}
	
	internal void SetPos ( Vector3 pos )
	{
		transform.position = pos + offset;
	}
	
}
