using System;

using UnityEngine;


// The older version of DonutV2's play-log record: the base record, with no fields of its own.
public class DonutV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("DonutV0 , Time = " + DateTime.FromOADate(Time));
    }
}
