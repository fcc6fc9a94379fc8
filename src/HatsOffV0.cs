using System;

using UnityEngine;


/// <summary>
/// The older version of HatsOffV1's play-log record: the base record, with no fields of its own.
/// </summary>
public class HatsOffV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("HatsOffV0 , Time = " + DateTime.FromOADate(Time));
    }
}
