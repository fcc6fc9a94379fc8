/*
 * Marker action with no fields of its own, so serialization and size come entirely from ActionV0,
 * and Dump logs only the timestamp.
 */
using System;
using System.IO;

using UnityEngine;


    public class SaveDecalV0 : ActionV0
    {
        public SaveDecalV0() : base()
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
            Debug.Log("SaveDecalV0, Time = " + DateTime.FromOADate(Time));
        }
    }
