/*
 * Action that stores a position and an item number after the base fields: x, y and z as floats,
 * then the item as a 32-bit int, with Read taking them back in the same order.
 */
using System;
using System.IO;

using UnityEngine;


    public class ItemSpawnedV0 : ActionV0
    {
		public Vector3 pos = new Vector3();
		public int item;
        public ItemSpawnedV0() : base()
        {
           
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
			
			writer.Write(pos.x);
			writer.Write(pos.y);
			writer.Write(pos.z);
			writer.Write(item);
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
			
			pos.x = reader.ReadSingle() ;
			pos.y = reader.ReadSingle();
			pos.z = reader.ReadSingle();
			// The int must be read after the three floats, because it is written after them.
			item = reader.ReadInt32();
			
        }

        public override int GetBytesSize()
        {
            int size = base.GetBytesSize();
			// Three 4-byte floats plus a 4-byte int add 16 bytes to the base size.
			return size + 4 + 4 + 4 + 4;
        }

        public override void Dump()
        {
            Debug.Log("Item Spawned , Time = " + DateTime.FromOADate(Time) + " pos = " + pos.x + " " + pos.y + " " + pos.z + " Item is "+ item);
        }
    }
