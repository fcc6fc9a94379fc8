/*
 * Extends the V0 rewards record with a club id written as a 32-bit int after every V0 field, so
 * Read must run the base first to reach it.
 */
using System.IO;

using UnityEngine;


    public class MultiplayerSessionFinishedRewardsV1 : MultiplayerSessionFinishedRewardsV0
    {		
		public int clubId;
		
        public MultiplayerSessionFinishedRewardsV1() : base()
        {
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
			
			writer.Write(clubId);
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
			
			clubId = reader.ReadInt32();
        }

        public override int GetBytesSize()
        {
            int size = base.GetBytesSize();
			
			// The club id adds 4 bytes.
			size+=4;//clubId
			
            return size;
        }
    }
