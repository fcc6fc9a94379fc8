using System;

using UnityEngine;


// The older version of GoalV2's play-log record: the base record, with no fields of its own.
public class GoalV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("GoalV0 , Time = " + DateTime.FromOADate(Time));
    }
}
