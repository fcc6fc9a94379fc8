using System;

using UnityEngine;


/// <summary>
/// The same record as JumpOnV0: the car position.
/// </summary>
public class JumpOffV0 : JumpOnV0
{
    public override void Dump()
    {
        Debug.Log("JumpOffV0 , Time = " + DateTime.FromOADate(Time) + " postion = " + postion.x + " " + postion.y + " " + postion.z);
    }
}
