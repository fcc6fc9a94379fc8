/*
 * A MonoBehaviour whose Start and Update are both empty, so it adds no behavior of its own.
 */
using UnityEngine;

public class telvabex_single : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
