/*
 * Session start record with mode and difficulty bytes followed by car and track as length-prefixed
 * strings; Write, Read and GetBytesSize all follow that order.
 */
using System;
using System.IO;

using UnityEngine;


public class SessionStartedV3 : ActionV0
{
	public GameSession.Mode mode;
	public SessionV0.GameDifficulty difficulty;
	public string car;
	public string track;
	
    public SessionStartedV3() : base()
    {
        
    }

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write((byte)mode);
		writer.Write((byte)difficulty);
		// Both strings must be non-null before writing, because BinaryWriter.Write(string) throws
		// on null.
		writer.Write(car);
		writer.Write(track);
}

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        
        mode = (GameSession.Mode) reader.ReadByte();
		difficulty = (SessionV0.GameDifficulty) reader.ReadByte();
		car  = reader.ReadString();
		// The track is read after the car, because it is written after it; swapping the two would
		// exchange their values.
		track = reader.ReadString();
	}

    public override int GetBytesSize()
    {
        int size = base.GetBytesSize();
        // Two enum bytes plus GetMemSize for each of the two strings.
        return size + 1 + 1 + GameSessionUtil.GetMemSize(car) + GameSessionUtil.GetMemSize(track);
    }

    public override void Dump()
    {
        Debug.Log("SessinStarted , Time = " + DateTime.FromOADate(Time) + " mode = " + mode + " difficulty = " + difficulty + " track = " + track);
    }
}
