using System;

using UnityEngine;


/// <summary>
/// The same record as AirTimeV0: one float period.
/// </summary>
public class WheelieV1 : AirTimeV0
{
    public override void Dump()
    {
        Debug.Log("WheelieV1 , Time = " + DateTime.FromOADate(Time) + " period = " + period);
    }
}
