/*
 * Same byte layout as FalconSitsOnCarHoodV0, with no fields beyond ActionV0; only the class and
 * its log label differ.
 */
using System;
using System.IO;

using UnityEngine;


public class FalconSitsOnCarHoodV1 : ActionV0
{
    public FalconSitsOnCarHoodV1() : base()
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
        // Nothing is added, because Write and Read add no bytes to the base.
        int size = base.GetBytesSize();
         return size;
    }

    public override void Dump()
    {
        Debug.Log("FalconSitsOnCarHoodV1 , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
