using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The speeding fines a car got from the speed cameras it passed (km/h each), and when it was last
/// checked (0: never).
/// </summary>
public class CarSpeedFines : MonoBehaviour
{
    public class SpeedFine
    {
        public float speed;
    }

    public float lastFineTime;
    public List<SpeedFine> fines = new List<SpeedFine>();
}
