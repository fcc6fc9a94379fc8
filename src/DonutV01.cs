using System;

using UnityEngine;


/// <summary>
/// The older version of DonutV2's play-log record: the base record, with no fields of its own.
/// </summary>
public class DonutV01 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("DonutV01 , Time = " + DateTime.FromOADate(Time));
    }
}
