/*
 * Adds no fields to ActionV0; Dump logs Time as an OLE Automation date.
 */
using System;

using UnityEngine;


public class NosOnV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("NosOnV0 , Time = " + DateTime.FromOADate(Time));
    }
}
