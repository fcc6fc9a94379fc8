using System;
using System.IO;

using UnityEngine;


/// <summary>
/// After the base fields: pos as three floats, byPlayer as a length-prefixed string (null reads
/// back empty), team and goal as Int32, grounded as one byte.
/// </summary>
public class GoalV2 : ActionV0
{
    public Vector3 pos;
    public string byPlayer;
    public int team;
    public int goal;
    public bool grounded;

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(pos.x);
        writer.Write(pos.y);
        writer.Write(pos.z);
        GameSessionUtil.WriteString(writer, byPlayer);
        writer.Write(team);
        writer.Write(goal);
        writer.Write(grounded);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        pos.x = reader.ReadSingle();
        pos.y = reader.ReadSingle();
        pos.z = reader.ReadSingle();
        byPlayer = reader.ReadString();
        team = reader.ReadInt32();
        goal = reader.ReadInt32();
        grounded = reader.ReadBoolean();
    }

    public override int GetBytesSize()
    {
        return base.GetBytesSize() + 4 + 4 + 4 + GameSessionUtil.GetMemSize(byPlayer) + 4 + 4 + 1;
    }

    public override void Dump()
    {
        Debug.Log("Goal V2 , Time = " + DateTime.FromOADate(Time) + " pos = " + pos.x + " " + pos.y + " " + pos.z + " byPlayer = " + byPlayer + " team = " + team + " goal = " + goal + " grounded = " + grounded);
    }
}
