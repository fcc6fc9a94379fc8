/*
 * A log record with only ActionV0's fields; Dump prints its time.
 */
using System;

using UnityEngine;


public class EffectUsedV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("EffectUsedV0 , Time = " + DateTime.FromOADate(Time));
    }
}
