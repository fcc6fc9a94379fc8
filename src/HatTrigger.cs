/*
 * Unity component holding a private car field and a public snowman base transform.
 */
using UnityEngine;

public class HatTrigger : MonoBehaviour {
	
	private CarMain carMain = null;
	public Transform SnowManBase;
}
