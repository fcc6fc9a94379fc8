using System;

using UnityEngine;


/// <summary>
/// The same record as RaceFinishV1 (count, positions, velocities), logged for the dune track.
/// </summary>
public class DuneFinishV1 : RaceFinishV1
{
    public override void Dump()
    {
        Debug.Log("Dune Finish , Time = " + DateTime.FromOADate(Time) + " recordCount = " + recordCount);
    }
}
