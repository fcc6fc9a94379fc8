/*
 * Deactivates its GameObject at Start when the running platform is in the platforms list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HideForPlatform : MonoBehaviour
{
    public List<RuntimePlatform> platforms;
    
    void Start()
    {
        if (platforms.Contains(Application.platform))
            gameObject.SetActive(false);
    }
}
