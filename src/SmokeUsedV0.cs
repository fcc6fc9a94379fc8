/*
 * A play-log entry with only the base fields; Dump logs its time.
 */
using System;

using UnityEngine;


public class SmokeUsedV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("SmokeUsedV0 , Time = " + DateTime.FromOADate(Time));
    }
}
