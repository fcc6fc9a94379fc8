using System;
using System.IO;

using UnityEngine;


public class JumpOffV0 : ActionV0
{
    public Vector3 postion;

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(postion.x);
        writer.Write(postion.y);
        writer.Write(postion.z);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        postion.x = reader.ReadSingle();
        postion.y = reader.ReadSingle();
        postion.z = reader.ReadSingle();
    }

    public override int GetBytesSize()
    {
        return base.GetBytesSize() + 4 + 4 + 4;
    }

    public override void Dump()
    {
        Debug.Log("JumpOffV0 , Time = " + DateTime.FromOADate(Time) + " postion = " + postion.x + " " + postion.y + " " + postion.z);
    }
}
