/*
 * A goal-save entry of the play log. Its extra fields are written after the base record's fields
 * and read back in the same order, and GetBytesSize reports the size those writes take.
 */
using System;
using System.IO;

using UnityEngine;


/// <summary>
/// After the base fields: ballPos then ballDir, each as three floats, goal as Int32 and grounded
/// as one byte.
/// </summary>
public class SaveGoalV1 : ActionV0
{
    public Vector3 ballPos;
    public Vector3 ballDir;
    public int goal;
    public bool grounded;

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(ballPos.x);
        writer.Write(ballPos.y);
        writer.Write(ballPos.z);
        writer.Write(ballDir.x);
        writer.Write(ballDir.y);
        writer.Write(ballDir.z);
        writer.Write(goal);
        writer.Write(grounded);
    }

    public override void Read(BinaryReader reader)
    {
        // Read must take the fields in exactly the order Write puts them; swapping any two would
        // shift every later value.
        base.Read(reader);
        ballPos.x = reader.ReadSingle();
        ballPos.y = reader.ReadSingle();
        ballPos.z = reader.ReadSingle();
        ballDir.x = reader.ReadSingle();
        ballDir.y = reader.ReadSingle();
        ballDir.z = reader.ReadSingle();
        goal = reader.ReadInt32();
        grounded = reader.ReadBoolean();
    }

    public override int GetBytesSize()
    {
        // Adds 12 + 12 + 4 + 1 = 29 bytes: three 4-byte floats for each vector, a 4-byte Int32 and
        // one byte for the bool, as Write emits them.
        return base.GetBytesSize() + 12 + 12 + 4 + 1;
    }

    public override void Dump()
    {
        Debug.Log("Save Goal V1 , Time = " + DateTime.FromOADate(Time) + " ballPos = " + ballPos.x + " " + ballPos.y + " " + ballPos.z + " ballDir = " + ballDir.x + " " + ballDir.y + " " + ballDir.z + " goal = " + goal + " grounded = " + grounded);
    }
}
