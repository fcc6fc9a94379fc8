/*
 * Marker action with no fields of its own, so serialization and size come entirely from ActionV0.
 */
using System;
using System.IO;

using UnityEngine;


public class FalconSitsOnCarHoodV0 : ActionV0
{
    public FalconSitsOnCarHoodV0() : base()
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
        // Time is an OLE Automation date and becomes a DateTime only for this log line.
        Debug.Log("FalconSitsOnCarHoodV0 , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
