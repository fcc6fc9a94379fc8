/*
 * A log record that adds the player's Facebook id after ActionV0's fields; Write, Read and
 * GetBytesSize must agree on this layout.
 */
using System;
using System.IO;

using UnityEngine;


public class FacebookLoginV0 : ActionV0
{
    public string fb_id;

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        // A null fb_id is written, and read back, as an empty string.
        GameSessionUtil.WriteString(writer, fb_id);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        // BinaryReader.ReadString reads back the length-prefixed string that WriteString wrote.
        fb_id = reader.ReadString();
    }

    public override int GetBytesSize()
    {
        // The base size plus the id's stored size, matching what Write puts out.
        return base.GetBytesSize() + GameSessionUtil.GetMemSize(fb_id);
    }

    public override void Dump()
    {
        Debug.Log("FacebookLoginV0 , Time = " + DateTime.FromOADate(Time) + " fb_id = " + fb_id);
    }
}
