using UnityEngine;

/// <summary>
/// Only holds a racer prefab reference; it has no behaviour of its own.
/// </summary>
public class AttachRacer : MonoBehaviour 
{
	public GameObject racerPrefab;

	// Use this for initialization
	void Start () 
	{	
		
	}
}
