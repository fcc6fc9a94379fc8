using System;
using System.IO;

using UnityEngine;


// Same layout as ItemSpawnedV0: position as three floats, then the item id as an Int32.
public class ItemCollectedV0 : ActionV0
{
    public Vector3 pos;
    public int item;

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(pos.x);
        writer.Write(pos.y);
        writer.Write(pos.z);
        writer.Write(item);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        pos.x = reader.ReadSingle();
        pos.y = reader.ReadSingle();
        pos.z = reader.ReadSingle();
        item = reader.ReadInt32();
    }

    public override int GetBytesSize()
    {
        return base.GetBytesSize() + 4 + 4 + 4 + 4;
    }

    public override void Dump()
    {
        Debug.Log("Item Collected , Time = " + DateTime.FromOADate(Time) + " pos = " + pos.x + " " + pos.y + " " + pos.z + " Item is " + item);
    }
}
