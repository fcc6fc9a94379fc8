using System;

using UnityEngine;


// GameData fills Time with Time.time (seconds since start) for this record, not an OLE date.
public class RaceStartV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("RaceStartV0 , Time = " + DateTime.FromOADate(Time));
    }
}
