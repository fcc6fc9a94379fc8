/*
 * Like SessionStartedV0, but it appends the car name as a length-prefixed string after the mode
 * and difficulty bytes; Read expects exactly that order.
 */
using System;
using System.IO;

using UnityEngine;


public class SessionStartedV1 : ActionV0
{
	public GameSession.Mode mode;
	public SessionV0.GameDifficulty difficulty;
	public string car;

    public SessionStartedV1() : base()
    {
        
    }

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write((byte)mode);
		writer.Write((byte)difficulty);
		// car must be non-null here, because BinaryWriter.Write(string) throws on null and this
		// method does not replace it.
		writer.Write(car);
}

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        
        mode = (GameSession.Mode) reader.ReadByte();
		difficulty = (SessionV0.GameDifficulty) reader.ReadByte();
		car  = reader.ReadString();
	}

    public override int GetBytesSize()
    {
        int size = base.GetBytesSize();
        // Two enum bytes plus whatever GameSessionUtil.GetMemSize counts for the car string.
        return size + 1 + 1 + GameSessionUtil.GetMemSize(car);
    }

    public override void Dump()
    {
        Debug.Log("SessinStarted , Time = " + DateTime.FromOADate(Time) + " mode = " + mode + " difficulty = " + difficulty);
    }
}
