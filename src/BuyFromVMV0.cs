/*
 * A play-log record holding productId: the base Time, then productId as a string, which Read takes
 * back with ReadString.
 */
using System;
using System.IO;

using UnityEngine;


public class BuyFromVMV0 : ActionV0
{
    public string productId;

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        // A null productId is written, and read back, as an empty string.
        GameSessionUtil.WriteString(writer, productId);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        productId = reader.ReadString();
    }

    public override int GetBytesSize()
    {
        // GetMemSize has to count the bytes WriteString puts out for productId, or this size stops
        // matching what Write writes.
        return base.GetBytesSize() + GameSessionUtil.GetMemSize(productId);
    }

    public override void Dump()
    {
        Debug.Log("BuyFromVMV0 , Time = " + DateTime.FromOADate(Time) + " productId = " + productId);
    }
}
