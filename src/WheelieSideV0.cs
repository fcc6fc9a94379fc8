/*
 * Adds no fields to ActionV0; Dump logs Time converted from an OLE Automation date.
 */
using System;

using UnityEngine;


public class WheelieSideV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("WheelieSideV0 , Time = " + DateTime.FromOADate(Time));
    }
}
