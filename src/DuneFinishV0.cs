using System;

using UnityEngine;


// The older version of DuneFinishV1's play-log record: the base record, with no fields of its own.
public class DuneFinishV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("DuneFinishV0 , Time = " + DateTime.FromOADate(Time));
    }
}
