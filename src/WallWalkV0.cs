using System;

using UnityEngine;


// The same record as AirTimeV0: one float period.
public class WallWalkV0 : AirTimeV0
{
    public override void Dump()
    {
        Debug.Log("WallWalkV0 , Time = " + DateTime.FromOADate(Time) + " period = " + period);
    }
}
