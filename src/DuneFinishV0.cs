using System;

using UnityEngine;


/// <summary>
/// The older version of DuneFinishV1's play-log record: the base record, with no fields of its own.
/// </summary>
public class DuneFinishV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("DuneFinishV0 , Time = " + DateTime.FromOADate(Time));
    }
}
