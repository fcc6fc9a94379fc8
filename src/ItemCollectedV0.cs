using System;

using UnityEngine;


/// <summary>
/// The same record as ItemSpawnedV0: position and item id.
/// </summary>
public class ItemCollectedV0 : ItemSpawnedV0
{
    public override void Dump()
    {
        Debug.Log("Item Collected , Time = " + DateTime.FromOADate(Time) + " pos = " + pos.x + " " + pos.y + " " + pos.z + " Item is " + item);
    }
}
