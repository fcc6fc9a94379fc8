/*
 * Marker action with no fields of its own, so Write, Read and GetBytesSize defer to ActionV0, and
 * Dump logs only the timestamp.
 */
using System;
using System.IO;

using UnityEngine;


    public class SessionClosedByUserV0 : ActionV0
    {
        public SessionClosedByUserV0() : base()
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
             // Nothing is added, because Write and Read add no bytes to the base.
             return size;
        }

        public override void Dump()
        {
            Debug.Log("Session Closed By User , Time = " + DateTime.FromOADate(Time) + " ");
        }
    }
