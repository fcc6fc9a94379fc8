using System;
using System.IO;

using UnityEngine;


/// <summary>
/// Base of the play-log records. Its own record is Time only, an 8-byte double holding an OLE
/// Automation date (the Dune and Race records put Time.time in it). GameData writes the record's
/// ushort type id, from its type table, before the payload, so the record does not carry the id.
/// </summary>
public class ActionV0
{
    public double Time;

    public ActionV0()
    {

    }

    public virtual void Write(BinaryWriter writer)
    {
        writer.Write(Time);
    }

    public virtual void Read(BinaryReader reader)
    {
        Time = reader.ReadDouble();
    }

    public virtual int GetBytesSize()
    {
        return sizeof(double);
    }

    public virtual void Dump()
    {
        Debug.Log("Action , Time = " + DateTime.FromOADate(Time));
    }
}
