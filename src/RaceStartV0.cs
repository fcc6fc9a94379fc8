using System;

using UnityEngine;


/// <summary>
/// GameData fills Time with Time.time (seconds since start) for this record, not an OLE date.
/// </summary>
public class RaceStartV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("RaceStartV0 , Time = " + DateTime.FromOADate(Time));
    }
}
