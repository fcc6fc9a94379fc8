/*
 * While the parent car uses NOS, finds where this object's forward axis meets the ground plane y =
 * 0 and moves ProjectedObject there, with its particle emitters on. The emitters are switched only
 * when their state changes.
 */
using UnityEngine;

public class GroundEmitterProjector : MonoBehaviour {

    public GameObject ProjectedObject;
	public float DisableDistance = 25;
    ParticleEmitter[] emitters;
    bool isOn;
	NetworkRigidbody car;

	void Start ()
    {
        emitters = ProjectedObject.GetComponentsInChildren<ParticleEmitter>();
        switchParticles(false);
		car = GetComponentInParent<NetworkRigidbody>();
		// Without a NetworkRigidbody above it the component switches itself off.
		if(car == null) enabled = false;
	}

    void switchParticles(bool state)
    {
        isOn = state;
        for (int i = 0; i < emitters.Length; ++i)
        {
            emitters[i].emit = state;
        }
	}
    
    void Update ()
    {
		if(car == null) return;

		// check only when using nos (forwards), when backwards is used, disable
        float dist = 0;
		// 100 stands in for no hit; with the default DisableDistance of 25 it turns the particles
		// off.
		if(!car.NosUsed) dist = 100;
		else if(Mathf.Abs(transform.forward.y) < 0.1f) dist = 100;
		else dist = -transform.position.y / transform.forward.y;
        
        if (dist > 0 && dist < DisableDistance)
        {
		    if (!isOn) switchParticles(true);
            Vector3 ProjectPos = transform.position + transform.forward * dist;
            ProjectedObject.transform.position = ProjectPos;
        }
        else
        {
			if (isOn) switchParticles(false);
        }
	}
}
