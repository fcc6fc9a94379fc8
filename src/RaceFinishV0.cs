using System;

using UnityEngine;


// Only registered in GameData's type table, as the older version of RaceFinishV1; nothing in the game
// sets fields on it, so its record is the base one.
public class RaceFinishV0 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("RaceFinishV0 , Time = " + DateTime.FromOADate(Time));
    }
}
