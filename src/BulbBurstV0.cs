using System;

using UnityEngine;


/// <summary>
/// The older version of BulbBurstV2's play-log record: the base record, with no fields of its own.
/// </summary>
public class BulbBurstV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("BulbBurstV0 , Time = " + DateTime.FromOADate(Time));
    }
}
