/*
 * Action recording a session start: after the base fields it stores the mode and the difficulty as
 * one byte each, and Read takes them back in the same order and casts them to their enums.
 */
using System;
using System.IO;

using UnityEngine;


public class SessionStartedV0 : ActionV0
{
	public GameSession.Mode mode;
	public SessionV0.GameDifficulty difficulty;
	
    public SessionStartedV0() : base()
    {
        
    }

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        // The byte cast keeps only the low 8 bits, so only enum values from 0 to 255 come back
        // unchanged.
        writer.Write((byte)mode);
		writer.Write((byte)difficulty);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        
        mode = (GameSession.Mode) reader.ReadByte();
		difficulty = (SessionV0.GameDifficulty) reader.ReadByte();

	}

    public override int GetBytesSize()
    {
        int size = base.GetBytesSize();
        // One byte each for mode and difficulty.
        return size + 1 + 1;
    }

    public override void Dump()
    {
        Debug.Log("SessinStarted , Time = " + DateTime.FromOADate(Time) + " mode = " + mode + " difficulty = " + difficulty);
    }
}
