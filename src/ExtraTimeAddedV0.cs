using System;

using UnityEngine;


// The same record as AirTimeV0: one float period.
public class ExtraTimeAddedV0 : AirTimeV0
{
    public override void Dump()
    {
        Debug.Log("ExtraTimeAddedV0 , Time = " + DateTime.FromOADate(Time) + " period = " + period);
    }
}
