using System;

using UnityEngine;


/// <summary>
/// GameData fills Time with Time.time (seconds since start) for this record, not an OLE date.
/// </summary>
public class DuneStartV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("DuneStartV0 , Time = " + DateTime.FromOADate(Time));
    }
}
