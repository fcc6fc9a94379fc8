using System;

using UnityEngine;


// GameData fills Time with Time.time (seconds since start) for this record, not an OLE date.
public class Race2StartV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("Race2StartV0 , Time = " + DateTime.FromOADate(Time));
    }
}
