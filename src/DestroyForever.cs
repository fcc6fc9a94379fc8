/*
 * Keeps the first instance that reaches Start; later ones see the static flag already set and
 * destroy their GameObject.
 */
using UnityEngine;

public class DestroyForever : MonoBehaviour {

    private static bool createdBefore = false;
    void Awake()
    {
        if (!Application.isPlaying)
            createdBefore = false;
    }

    void Start() 
    {
        if (createdBefore)
            DestroyObject(gameObject);
        createdBefore = true;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
