/*
 * Extends the V3 layout with a game type byte written last, after the track, so every earlier
 * field sits where SessionStartedV3 puts it.
 */
using System;
using System.IO;

using UnityEngine;


public class SessionStartedV4 : ActionV0
{
	/// <summary>
	/// Declared first but serialized last; Read and GetBytesSize keep it at the end too.
	/// </summary>
	public GameSession.GameType gameType;
	public GameSession.Mode mode;
	public SessionV0.GameDifficulty difficulty;
	public string car;
	public string track;
	
    public SessionStartedV4() : base()
    {
        
    }

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
		writer.Write((byte)mode);
		writer.Write((byte)difficulty);
		// car and track must be non-null, because BinaryWriter.Write(string) throws on null.
		writer.Write(car);
		writer.Write(track);
		writer.Write((byte)gameType);

}

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        
        mode = (GameSession.Mode) reader.ReadByte();
		difficulty = (SessionV0.GameDifficulty) reader.ReadByte();
		car  = reader.ReadString();
		track = reader.ReadString();
		gameType = (GameSession.GameType)reader.ReadByte();
	}

    public override int GetBytesSize()
    {
        int size = base.GetBytesSize();
        // Two enum bytes, the two strings and the trailing game type byte.
        return size + 1 + 1 + GameSessionUtil.GetMemSize(car) + GameSessionUtil.GetMemSize(track) + 1;
    }

    public override void Dump()
    {
        Debug.Log("SessinStarted , Time = " + DateTime.FromOADate(Time) + " mode = " + mode + " difficulty = " + difficulty + " track = " + track);
    }
}
