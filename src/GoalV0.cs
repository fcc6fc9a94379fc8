using System;

using UnityEngine;


/// <summary>
/// The older version of GoalV2's play-log record: the base record, with no fields of its own.
/// </summary>
public class GoalV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("GoalV0 , Time = " + DateTime.FromOADate(Time));
    }
}
