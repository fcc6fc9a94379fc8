/*
 * A play-log record with only ActionV0's fields; Dump logs Time, read as an OLE Automation date.
 */
using System;

using UnityEngine;


public class HatsOffV1 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("HatsOffV1 , Time = " + DateTime.FromOADate(Time));
    }
}
