/*
 * Action that stores a position after the base fields as three 4-byte floats in x, y, z order;
 * Read mirrors that order exactly.
 */
using System;
using System.IO;

using UnityEngine;


    public class ConeSpawnedV0 : ActionV0
    {
		/// <summary>
		/// Vector3 is a struct, so the assignments to pos.x, pos.y and pos.z in Read change this
		/// field directly.
		/// </summary>
		public Vector3 pos = new Vector3();
        public ConeSpawnedV0() : base()
        {
           
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
			
			writer.Write(pos.x);
			writer.Write(pos.y);
			writer.Write(pos.z);
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
			
			pos.x = reader.ReadSingle() ;
			pos.y = reader.ReadSingle();
			pos.z = reader.ReadSingle();
        }

        public override int GetBytesSize()
        {
            int size = base.GetBytesSize();
			// Three floats of 4 bytes each add 12 to the base size.
			return size + 4 + 4 + 4;
        }

        public override void Dump()
        {
            Debug.Log("Cone Spawned , Time = " + DateTime.FromOADate(Time) + " pos = " + pos.x + " " + pos.y + " " + pos.z);
        }
    }
