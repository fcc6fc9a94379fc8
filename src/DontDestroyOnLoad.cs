using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		// Keeps this object and its children across scene loads. Unity applies this only to root
		// objects.
		DontDestroyOnLoad(gameObject);
	}
}
