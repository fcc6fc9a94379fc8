using System;
using System.IO;

using UnityEngine;


/// <summary>
/// After the base fields: an Int32 count, then each friend id as a length-prefixed string. A null
/// array is written as count 0 and reads back empty; null ids read back as empty strings.
/// </summary>
public class FacebookInviteV0 : ActionV0
{
    public string[] friends;

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        int count = friends == null ? 0 : friends.Length;
        writer.Write(count);
        for (int i = 0; i < count; i++)
        {
            GameSessionUtil.WriteString(writer, friends[i]);
        }
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        int count = reader.ReadInt32();
        friends = new string[count];
        for (int i = 0; i < count; i++)
        {
            friends[i] = reader.ReadString();
        }
    }

    public override int GetBytesSize()
    {
        int size = base.GetBytesSize() + 4;
        if (friends != null)
        {
            foreach (string friend in friends)
            {
                size += GameSessionUtil.GetMemSize(friend);
            }
        }
        return size;
    }

    public override void Dump()
    {
        Debug.Log("FacebookInviteV0 , Time = " + DateTime.FromOADate(Time) + " friends = " + (friends == null ? 0 : friends.Length));
    }
}
