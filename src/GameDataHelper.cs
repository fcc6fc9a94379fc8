using System;
using UnityEngine;


using Random = UnityEngine.Random;

/// <summary>
/// Component with empty Start and Update; attaching it changes no behaviour.
/// </summary>
public class GameDataHelper : MonoBehaviour
{
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
