using System;

using UnityEngine;


// Only registered in GameData's type table, as the older version of SnowManBurstedV2; nothing in the game
// sets fields on it, so its record is the base one.
public class SnowManBurstedV01 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("SnowManBurstedV01 , Time = " + DateTime.FromOADate(Time));
    }
}
