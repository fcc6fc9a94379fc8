/*
 * Action recording the end of a multiplayer session. After the base fields, Write emits a team
 * count byte, then a 32-bit player count followed by each id as a length-prefixed string, then a
 * rank byte and a one-byte winner flag. Read rebuilds the list in that same order, and
 * GetBytesSize adds the same pieces one by one.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;


    public class MultiplayerSessionFinishedRewardsV0 : ActionV0
    {		
		public byte maxTeamCount;
		public List<string> playersIds = new List<string>();
		public byte playerRank;
		public bool isWinner;

        public MultiplayerSessionFinishedRewardsV0() : base()
        {
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
			
			writer.Write(maxTeamCount);
			
			// A null list is written as count 0, so Read later produces an empty list instead of
			// null.
			if (playersIds != null)
			{
				writer.Write(playersIds.Count);
				
				foreach (string id in playersIds)
				{
					// Null ids are written as empty strings, because BinaryWriter.Write(string)
					// throws on null.
					if (string.IsNullOrEmpty(id))
					{
						writer.Write(string.Empty);
					}
					else
					{
						writer.Write(id);
					}
				}
			}
			else
			{
				writer.Write(0);
			}
			
			writer.Write(playerRank);
			writer.Write(isWinner);
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
			
			maxTeamCount = reader.ReadByte();
			
			// The stored count drives the loop; a count of 0 gives an empty list, and a fresh list
			// replaces any earlier contents.
			int playersCount = reader.ReadInt32();
			playersIds = new List<string>();
			for (int index = 0; index < playersCount; index++)
			{
				string playerId = reader.ReadString();
				playersIds.Add(playerId);
			}
			
			playerRank = reader.ReadByte();
			isWinner = reader.ReadBoolean();
        }

        public override int GetBytesSize()
        {
            int size = base.GetBytesSize();
			
			size++; //maxTeamCount
			
			size += 4; //playersIdsCount
			
			// A null list adds nothing here, matching the count-only record that Write emits for
			// it.
			if (playersIds != null)
			{
				foreach (string playerId in playersIds)
				{
					// Each id counts its 7-bit length prefix plus its UTF-8 bytes, so "abc" adds 4.
					size += GameSessionUtil.GetMemSize(playerId);//playerId length and message
				}
			}
			
			size++; //playerRank
			
			size++; //isWinner
			
            return size;
        }

        public override void Dump()
        {
            Debug.Log("MultiplayerSessionFinishedRewards , Time = " + DateTime.FromOADate(Time) + " ");
        }
    }
