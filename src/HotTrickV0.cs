/*
 * A play-log record with only ActionV0's fields; Dump logs Time, read as an OLE Automation date.
 */
using System;

using UnityEngine;


public class HotTrickV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("HotTrickV0 , Time = " + DateTime.FromOADate(Time));
    }
}
