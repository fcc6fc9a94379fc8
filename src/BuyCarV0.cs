/*
 * Action that stores a car name after the base fields as a length-prefixed string, which Read
 * takes back from the same position.
 */
using System.IO;

using UnityEngine;


public class BuyCarV0 : ActionV0
{
    private string car;
    
    public BuyCarV0() : base()
    {
        
    }

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(car);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        car = reader.ReadString();
    }
}
