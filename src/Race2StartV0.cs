using System;

using UnityEngine;


/// <summary>
/// GameData fills Time with Time.time (seconds since start) for this record, not an OLE date.
/// </summary>
public class Race2StartV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("Race2StartV0 , Time = " + DateTime.FromOADate(Time));
    }
}
