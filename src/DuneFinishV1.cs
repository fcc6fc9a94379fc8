using System;
using System.IO;

using UnityEngine;


// Same layout as RaceFinishV1: a 2-byte count, then every position, then every velocity, each as
// three floats. recordPos and recordVel must hold at least recordCount entries. GameData fills
// Time with Time.time for this record, not an OLE date.
public class DuneFinishV1 : ActionV0
{
    public Vector3[] recordPos = null;
    public Vector3[] recordVel = null;
    public short recordCount = 0;

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(recordCount);
        for (int i = 0; i < recordCount; i++)
        {
            writer.Write(recordPos[i].x);
            writer.Write(recordPos[i].y);
            writer.Write(recordPos[i].z);
        }
        for (int i = 0; i < recordCount; i++)
        {
            writer.Write(recordVel[i].x);
            writer.Write(recordVel[i].y);
            writer.Write(recordVel[i].z);
        }
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        recordCount = reader.ReadInt16();
        recordPos = new Vector3[recordCount];
        recordVel = new Vector3[recordCount];
        for (int i = 0; i < recordCount; i++)
        {
            recordPos[i].x = reader.ReadSingle();
            recordPos[i].y = reader.ReadSingle();
            recordPos[i].z = reader.ReadSingle();
        }
        for (int i = 0; i < recordCount; i++)
        {
            recordVel[i].x = reader.ReadSingle();
            recordVel[i].y = reader.ReadSingle();
            recordVel[i].z = reader.ReadSingle();
        }
    }

    public override int GetBytesSize()
    {
        return base.GetBytesSize() + 2 + recordCount * (12 + 12);
    }

    public override void Dump()
    {
        Debug.Log("Dune Finish , Time = " + DateTime.FromOADate(Time) + " recordCount = " + recordCount);
    }
}
