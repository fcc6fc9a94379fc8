using System;

using UnityEngine;


/// <summary>
/// The older version of SaveGoalV1's play-log record: the base record, with no fields of its own.
/// </summary>
public class SaveGoalV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("SaveGoalV0 , Time = " + DateTime.FromOADate(Time));
    }
}
