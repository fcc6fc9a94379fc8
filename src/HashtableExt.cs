/*
 * Serializes Photon Hashtables as a count followed by pairs of a key and a type-tagged value. It
 * also provides copy, debug text and size helpers, which the room change action uses. Values of
 * type string, int, byte, bool and double survive a round trip, while any other value is written
 * as a null tag. Keys must be strings: every loop casts them to string, so any other key type
 * throws InvalidCastException.
 */
using UnityEngine;
using System.IO;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class HashtableExt
{
    public static void Write(this Hashtable prop, BinaryWriter w)
    {
        // The count comes first so that Read knows how many pairs follow.
        int count = prop.Keys.Count;
        w.Write(count);
        foreach (string key in prop.Keys)
        {
            GameSessionUtil.WriteString(w, key);
            object value = prop[key];
            w.WriteObject(value);
        }
    }

    public static void Read(this Hashtable prop, BinaryReader r)
    {
        // Pairs are added into the existing table, so entries already there remain unless a read
        // key overwrites them.
        int count = r.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            string key = r.ReadString();
            object value = r.ReadObject();
            prop[key] = value;
        }
    }

    public static Hashtable Copy(this Hashtable prop)
    {
        Hashtable copy = new Hashtable();
        foreach (string key in prop.Keys)
        {
            // A shallow copy: the new table holds the same value objects as the source.
            copy[key] = prop[key];
        }
        return copy;
    }

    public static string WriteDebug(this Hashtable prop)
    {
        string s = string.Empty;
        s += "Hash count : " + prop.Keys.Count + " {";
        foreach (string key in prop.Keys)
        {
            object value = prop[key];
            s += key + " : " + value + " ,";
        }
        s += " }";
        return s;
    }

    public static int GetMemSize(this Hashtable prop)
    {
        int mem = 0;
        mem += 4; // count
        // A null table is sized as empty, giving only the 4-byte count.
        if (prop == null)
            prop = new Hashtable();
        foreach (string key in prop.Keys)
        {
            mem += GameSessionUtil.GetMemSize(key);
            object value = prop[key];
            mem += GameSessionUtil.GetMemSize(value);
        }
        return mem;
    }

    /// <summary>
    /// Tags 1 to 5 stand for string, int, byte, bool and double and must match ReadObject; null and
    /// any other type write tag 0 and no value, which ReadObject reads back as null.
    /// </summary>
    private static void WriteObject(this BinaryWriter w, object obj)
    {
        if (obj is string)
        {
            w.Write((byte)1);
            GameSessionUtil.WriteString(w, obj as string);
            return;
        }
        if (obj is int)
        {
            w.Write((byte)2);
            w.Write((int)obj);
            return;
        }
        if (obj is byte)
        {
            w.Write((byte)3);
            w.Write((byte)obj);
            return;
        }
        if (obj is bool)
        {
            w.Write((byte)4);
            w.Write((bool)obj);
            return;
        }
        if (obj is double)
        {
            w.Write((byte)5);
            w.Write((double)obj);
            return;
        }
        // Null and unsupported types share tag 0, and only a non-null value is logged.
        w.Write((byte)0);
        if (obj != null)
            Debug.LogError("Unknown type " + obj.GetType());
    }

    private static object ReadObject(this BinaryReader r)
    {
        byte type = r.ReadByte();
        // Tags must match WriteObject. An unknown tag is logged and returns null after reading
        // only the tag byte.
        switch (type)
        {
            case 0:
                return null;
            case 1:
                return r.ReadString();
            case 2:
                return r.ReadInt32();
            case 3:
                return r.ReadByte();
            case 4:
                return r.ReadBoolean();
            case 5:
                return r.ReadDouble();
        }
        Debug.LogError("Unknown type " + type);
        return null;
    }
}
