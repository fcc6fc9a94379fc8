/*
 * Adds no fields to ActionV0; Dump logs Time as an OLE Automation date.
 */
using System;

using UnityEngine;


public class OvertimeGoalV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("OvertimeGoalV0 , Time = " + DateTime.FromOADate(Time));
    }
}
