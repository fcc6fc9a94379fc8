/*
 * Tyre-burst play-log record; Dump logs its time as a date.
 */
using System;

using UnityEngine;


public class TyreBurstV2 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("TyreBurstV2 , Time = " + DateTime.FromOADate(Time));
    }
}
