/*
 * Holds a hit position on top of the ActionV0 fields. Write and Read handle the base fields first,
 * then x, y and z as 4-byte floats, so both must keep that order.
 */
using System;
using System.IO;

using UnityEngine;


public class LongGoalV0 : ActionV0
{
    public Vector3 hitPos;

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(hitPos.x);
        writer.Write(hitPos.y);
        writer.Write(hitPos.z);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        hitPos.x = reader.ReadSingle();
        hitPos.y = reader.ReadSingle();
        hitPos.z = reader.ReadSingle();
    }

    public override int GetBytesSize()
    {
        // The three floats of hitPos add twelve bytes to the base size.
        return base.GetBytesSize() + 4 + 4 + 4;
    }

    public override void Dump()
    {
        Debug.Log("LongGoalV0 , Time = " + DateTime.FromOADate(Time) + " hitPos = " + hitPos.x + " " + hitPos.y + " " + hitPos.z);
    }
}
