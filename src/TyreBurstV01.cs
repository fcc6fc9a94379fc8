using System;

using UnityEngine;


// Only registered in GameData's type table, as the older version of TyreBurstV2; nothing in the game
// sets fields on it, so its record is the base one.
public class TyreBurstV01 : ActionV0
{
    public override void Dump()
    {
        Debug.Log("TyreBurstV01 , Time = " + DateTime.FromOADate(Time));
    }
}
