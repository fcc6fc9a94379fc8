using System;

using UnityEngine;


/// <summary>
/// The older version of WheelieV1's play-log record: the base record, with no fields of its own.
/// </summary>
public class WheelieV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("WheelieV0 , Time = " + DateTime.FromOADate(Time));
    }
}
