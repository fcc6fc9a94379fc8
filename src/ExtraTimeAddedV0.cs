using System;

using UnityEngine;


/// <summary>
/// The same record as AirTimeV0: one float period.
/// </summary>
public class ExtraTimeAddedV0 : AirTimeV0
{
    public override void Dump()
    {
        Debug.Log("ExtraTimeAddedV0 , Time = " + DateTime.FromOADate(Time) + " period = " + period);
    }
}
