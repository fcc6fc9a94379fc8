/*
 * A play-log record holding coinCount: the base 8-byte Time, then a 4-byte int, so GetBytesSize
 * gives 8 + 4 = 12.
 */
using System;
using System.IO;

using UnityEngine;


public class AddCoinV0 : ActionV0
{
    public int coinCount;

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(coinCount);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        // Fields are read back in Write's order, Time first and then the int.
        coinCount = reader.ReadInt32();
    }

    public override int GetBytesSize()
    {
        return base.GetBytesSize() + 4;
    }

    public override void Dump()
    {
        Debug.Log("AddCoinV0 , Time = " + DateTime.FromOADate(Time) + " coinCount = " + coinCount);
    }
}
