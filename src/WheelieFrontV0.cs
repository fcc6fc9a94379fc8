/*
 * Only overrides Dump, which logs Time converted from an OLE Automation date.
 */
using System;

using UnityEngine;


public class WheelieFrontV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("WheelieFrontV0 , Time = " + DateTime.FromOADate(Time));
    }
}
