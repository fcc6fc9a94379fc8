using System;

using UnityEngine;


/// <summary>
/// The older version of TyreBurstV2's play-log record: the base record, with no fields of its own.
/// </summary>
public class TyreBurstV01 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("TyreBurstV01 , Time = " + DateTime.FromOADate(Time));
    }
}
