/*
 * A play-log entry with only the base fields; Dump logs its time.
 */
using System;

using UnityEngine;


public class SnowManBurstedV2 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("SnowManBurstedV2 , Time = " + DateTime.FromOADate(Time));
    }
}
