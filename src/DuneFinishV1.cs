using System;

using UnityEngine;


// The same record as RaceFinishV1 (count, positions, velocities), logged for the dune track.
public class DuneFinishV1 : RaceFinishV1
{
    public override void Dump()
    {
        Debug.Log("Dune Finish , Time = " + DateTime.FromOADate(Time) + " recordCount = " + recordCount);
    }
}
