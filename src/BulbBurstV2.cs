/*
 * A play-log record with no fields beyond the base Time.
 */
using System;

using UnityEngine;


public class BulbBurstV2 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("BulbBurstV2 , Time = " + DateTime.FromOADate(Time));
    }
}
