using System;
using System.IO;

using UnityEngine;


public class WallWalkV0 : ActionV0
{
    public float period;

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(period);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        period = reader.ReadSingle();
    }

    public override int GetBytesSize()
    {
        return base.GetBytesSize() + 4;
    }

    public override void Dump()
    {
        Debug.Log("WallWalkV0 , Time = " + DateTime.FromOADate(Time) + " period = " + period);
    }
}
