/*
 * Marker action with no payload beyond ActionV0, so Write, Read and GetBytesSize simply defer to
 * the base.
 */
using System;
using System.IO;

using UnityEngine;


public class CreditVisitV0 : ActionV0
{
    public CreditVisitV0() : base()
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
        Debug.Log("CreditVisitV0 , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
