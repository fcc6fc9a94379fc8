/*
 * Marker action with no fields of its own, so writing, reading and sizing all defer to ActionV0
 * unchanged.
 */
using System;
using System.IO;

using UnityEngine;


public class ApplicationStartedV0 : ActionV0
{
    public ApplicationStartedV0() : base()
    {
        
    }

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
    }

    public override int GetBytesSize()
    {
        int size = base.GetBytesSize();
         return size;
    }

    public override void Dump()
    {
        // Time holds an OLE Automation date and is converted to a DateTime only for this log line.
        Debug.Log("ApplicationStartedV0 , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
