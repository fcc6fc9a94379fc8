/*
 * Dump logs the record's Time, converted from an OLE Automation date.
 */
using System;

using UnityEngine;


public class DonutV2 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("DonutV2 , Time = " + DateTime.FromOADate(Time));
    }
}
