/*
 * Action logged as a football win that carries one id string: Write stores myId after the base
 * fields as a length-prefixed string, and Read restores it from the same position.
 */
using System;
using System.IO;

using UnityEngine;


    public class FootballWinV0 : ActionV0
    {
		public string myId;
        public FootballWinV0() : base()
        {
            
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
			// BinaryWriter.Write(string) throws on null, so a null id is replaced by an empty
			// string, which is written as a single zero length byte; this changes the field itself
			// as well.
			if (string.IsNullOrEmpty(myId)) {
				myId = string.Empty;
			}
				
			writer.Write(myId);
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
			myId = reader.ReadString();
        }

        public override int GetBytesSize()
        {
            int size = base.GetBytesSize();
            return size + GameSessionUtil.GetMemSize(myId);
        }

        public override void Dump()
        {
            Debug.Log("Football Win, Time = " + DateTime.FromOADate(Time));
        }
    }
