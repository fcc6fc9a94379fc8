/*
 * A log record with only ActionV0's base fields; Dump prints its time.
 */
using System;

using UnityEngine;


public class FireDriftV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("FireDriftV0 , Time = " + DateTime.FromOADate(Time));
    }
}
