/*
 * A play-log entry that adds one guid string after the base fields.
 */
using System;
using System.IO;

using UnityEngine;


public class ShareV0 : ActionV0
{
    public string guid;

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        // A null guid is written, and read back, as an empty string.
        GameSessionUtil.WriteString(writer, guid);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        // Read back right after the base fields, in the place where Write stored it.
        guid = reader.ReadString();
    }

    public override int GetBytesSize()
    {
        // Uses the same helper's measure of the guid, so the total stays in step with what Write
        // emits.
        return base.GetBytesSize() + GameSessionUtil.GetMemSize(guid);
    }

    public override void Dump()
    {
        Debug.Log("ShareV0 , Time = " + DateTime.FromOADate(Time) + " guid = " + guid);
    }
}
