using System;

using UnityEngine;


/// <summary>
/// The older version of RaceFinishV1's play-log record: the base record, with no fields of its own.
/// </summary>
public class RaceFinishV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("RaceFinishV0 , Time = " + DateTime.FromOADate(Time));
    }
}
