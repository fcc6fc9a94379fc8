using System;

using UnityEngine;


/// <summary>
/// The older version of SnowManBurstedV2's play-log record: the base record, with no fields of its own.
/// </summary>
public class SnowManBurstedV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("SnowManBurstedV0 , Time = " + DateTime.FromOADate(Time));
    }
}
