using System;

using UnityEngine;


// Only registered in GameData's type table, as the older version of GoalV2; nothing in the game
// sets fields on it, so its record is the base one.
public class GoalV1 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("GoalV1 , Time = " + DateTime.FromOADate(Time));
    }
}
