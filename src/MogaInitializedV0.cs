/*
 * Marker action whose Write and Read defer to ActionV0 and add no bytes.
 */
using System.IO;

using UnityEngine;

public class MogaInitializedV0 : ActionV0
{
    public MogaInitializedV0() : base()
    {
        
    }

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
    }
}
