using UnityEngine;

/// <summary>
/// An effect fitted to a car (animated textures, lights). It starts when the car's object enables
/// it; subclasses put their work in StartEffect.
/// </summary>
public class CarEffect : MonoBehaviour
{
    public bool startOnEnable = true;

    protected virtual void Start()
    {
        if (startOnEnable)
            StartEffect();
    }

    public virtual void StartEffect()
    {
    }
}
