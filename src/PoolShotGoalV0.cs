/*
 * Extends the ActionV0 record with two float hit times, written after the base fields and read
 * back in that same order.
 */
using System;
using System.IO;

using UnityEngine;


public class PoolShotGoalV0 : ActionV0
{
    public float carHitTime;
    public float ballHitTime;

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(carHitTime);
        writer.Write(ballHitTime);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        // Must read in the order Write wrote, or the two times swap.
        carHitTime = reader.ReadSingle();
        ballHitTime = reader.ReadSingle();
    }

    public override int GetBytesSize()
    {
        // Each float is 4 bytes in a BinaryWriter, so this adds 8 to the base size.
        return base.GetBytesSize() + 4 + 4;
    }

    public override void Dump()
    {
        Debug.Log("PoolShotGoalV0 , Time = " + DateTime.FromOADate(Time) + " carHitTime = " + carHitTime + " ballHitTime = " + ballHitTime);
    }
}
