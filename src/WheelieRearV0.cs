/*
 * Adds no fields to ActionV0; Dump logs Time read as an OLE Automation date.
 */
using System;

using UnityEngine;


public class WheelieRearV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("WheelieRearV0 , Time = " + DateTime.FromOADate(Time));
    }
}
