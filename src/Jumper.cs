using UnityEngine;

/// <summary>
/// The jump effect under a car (thruster flames, sound): on while the car is in the air after a
/// jump.
/// </summary>
public class Jumper : MonoBehaviour
{
    public GameObject effect;
    public AudioSource sound;

    public void JumpOn()
    {
        if (effect != null)
            effect.SetActive(true);
        if (sound != null)
            sound.Play();
    }

    public void JumpOff()
    {
        if (effect != null)
            effect.SetActive(false);
    }
}
