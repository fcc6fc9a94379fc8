using System;

using UnityEngine;


/// <summary>
/// The older version of DonutV2's play-log record: the base record, with no fields of its own.
/// </summary>
public class DonutV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("DonutV0 , Time = " + DateTime.FromOADate(Time));
    }
}
