/*
 * Defines action records that extend ActionV0. Each one writes its own fields after the base
 * fields with a BinaryWriter and reads them back in the same order with a BinaryReader. The stream
 * carries no field tags, so a class's Write and Read must stay in lockstep; reordering one field
 * shifts every later value. Several records carry nothing beyond the base and differ only in type
 * and Dump label. Dump logs the base Time, read as an OLE Automation date, to the Unity console.
 */
using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Race-finish record with parallel position and velocity arrays. recordCount, not the arrays'
/// lengths, decides how many entries Write emits, so both arrays need at least recordCount
/// elements.
/// </summary>
public class RaceFinishV1 : ActionV0{
	public Vector3[] recordPos = null;
	public Vector3[] recordVel = null;
	public short recordCount = 0;

	public RaceFinishV1(){
	}
	public override void Write(BinaryWriter writer)
	{
		base.Write(writer);
		// Layout is a 16-bit count, then every position as x, y, z floats, then every velocity.
		// For a count of 2 that is 2 + 2×12 + 2×12 = 50 bytes after the base.
		writer.Write(recordCount);
		for (int i=0; i<recordCount; i++) {
			writer.Write(recordPos[i].x);
			writer.Write(recordPos[i].y);
			writer.Write(recordPos[i].z);
		}

		for (int i=0; i<recordCount; i++) {
			writer.Write(recordVel[i].x);
			writer.Write(recordVel[i].y);
			writer.Write(recordVel[i].z);
		}

	}

	public override void Read(BinaryReader reader)
	{
		base.Read(reader);

		// The arrays are sized from the stored count. A count of zero gives empty arrays rather
		// than null, and a negative count makes the allocation throw.
		recordCount = reader.ReadInt16();
		recordPos = new Vector3[recordCount];
		recordVel = new Vector3[recordCount];

		for (int i=0; i<recordCount; i++) {
			recordPos[i].x = reader.ReadSingle();
			recordPos[i].y = reader.ReadSingle();
			recordPos[i].z = reader.ReadSingle();
		}

		for (int i=0; i<recordCount; i++) {
			recordVel[i].x = reader.ReadSingle();
			recordVel[i].y = reader.ReadSingle();
			recordVel[i].z = reader.ReadSingle();
		}
			

	}

	public override void Dump ()
	{
		Debug.Log("Race Finish , Time = "+DateTime.FromOADate(Time)+" ");
	}


}

/// <summary>
/// Same byte layout and rules as RaceFinishV1; only the type and Dump label differ.
/// </summary>
public class Race2FinishV1 : ActionV0{
	public Vector3[] recordPos = null;
	public Vector3[] recordVel = null;
	public short recordCount = 0;

	public Race2FinishV1(){
	}
	public override void Write(BinaryWriter writer)
	{
		base.Write(writer);
		writer.Write(recordCount);
		for (int i=0; i<recordCount; i++) {
			writer.Write(recordPos[i].x);
			writer.Write(recordPos[i].y);
			writer.Write(recordPos[i].z);
		}

		for (int i=0; i<recordCount; i++) {
			writer.Write(recordVel[i].x);
			writer.Write(recordVel[i].y);
			writer.Write(recordVel[i].z);
		}

	}

	public override void Read(BinaryReader reader)
	{
		base.Read(reader);

		recordCount = reader.ReadInt16();
		recordPos = new Vector3[recordCount];
		recordVel = new Vector3[recordCount];

		for (int i=0; i<recordCount; i++) {
			recordPos[i].x = reader.ReadSingle();
			recordPos[i].y = reader.ReadSingle();
			recordPos[i].z = reader.ReadSingle();
		}

		for (int i=0; i<recordCount; i++) {
			recordVel[i].x = reader.ReadSingle();
			recordVel[i].y = reader.ReadSingle();
			recordVel[i].z = reader.ReadSingle();
		}


	}

	public override void Dump ()
	{
		Debug.Log("Race 2 Finish , Time = "+DateTime.FromOADate(Time)+" ");
	}


}

/// <summary>
/// Carries only the base fields, so its payload is exactly the base record.
/// </summary>
public class SupplyUsedV0 : ActionV0{
	

	public SupplyUsedV0(){
	}
	public override void Write(BinaryWriter writer)
	{
		base.Write(writer);
	}

	public override void Read(BinaryReader reader)
	{
		base.Read(reader);


	}

	public override void Dump ()
	{
		Debug.Log("Supply Used , Time = "+DateTime.FromOADate(Time)+" ");
	}




}

/// <summary>
/// id and bundle use BinaryWriter's length-prefixed strings, which ReadString mirrors. The empty
/// defaults keep an unset record writable, since BinaryWriter rejects null strings.
/// </summary>
public class LikeUsedV0 : ActionV0{
	public string id = string.Empty;
	public string bundle = string.Empty;

	public LikeUsedV0(){

	}
	public override void Write(BinaryWriter writer)
	{
		base.Write(writer);

		writer.Write(id);
		writer.Write(bundle);
	}

	public override void Read(BinaryReader reader)
	{
		base.Read(reader);

		id = reader.ReadString();
		bundle = reader.ReadString();
	}

	public override void Dump ()
	{
		Debug.Log("Like Used , Time = "+DateTime.FromOADate(Time)+"  id == "+id+" bundle == "+bundle);
	}


}

/// <summary>
/// No payload beyond the base, and GetBytesSize reports just the base size.
/// </summary>
public class DeductFuelV0 : ActionV0{


	public DeductFuelV0(){
	}

	public  override void Write(BinaryWriter writer)
	{
		base.Write(writer);
	}

	public  override void Read(BinaryReader reader)
	{
		base.Read(reader);

	}

	public override int GetBytesSize ()
	{
		int size = base.GetBytesSize ();
		 
		return size;
	}

	public override void Dump ()
	{
		Debug.Log("DeductFuelV0 , Time = "+DateTime.FromOADate(Time));
	}






}

/// <summary>
/// Replay upload record. Each byte array is written as a 32-bit length followed by its bytes, and a
/// length of 0 stands for null or empty.
/// </summary>
public class UploadReplayV0 : ActionV0{
	public int crc;
	public byte[] file;
	public byte[] thumbnail;
	public string replayName;
	public string arenaName;
	public string mode;
	public double date;
	public int period;
	public int fileSize;
	public UploadReplayV0(){
		
	}

	public  override void Write(BinaryWriter writer)
	{
		base.Write(writer);
		writer.Write(crc);

		if(null==file || file.Length<=0) {
			writer.Write(0);
		} else {
			writer.Write(file.Length);
			writer.Write(file);
		}

		if(null==thumbnail || thumbnail.Length<=0) {
			writer.Write(0);
		} else {
			writer.Write(thumbnail.Length);
			writer.Write(thumbnail);
		}

		// Read decodes these three with BinaryReader.ReadString, so this helper's encoding has to
		// match that length-prefixed format.
		GameSessionUtil.WriteString(writer, replayName);
		GameSessionUtil.WriteString(writer, arenaName);
		GameSessionUtil.WriteString(writer, mode);

		// fileSize is stored on its own, apart from the file array's length prefix.
		writer.Write(date);
		writer.Write(period);
		writer.Write(fileSize);

	}

	public  override void Read(BinaryReader reader)
	{
		base.Read(reader);
		crc = reader.ReadInt32();
		// A length of zero or less skips the read and leaves the array null, so an empty array
		// written here reads back as null.
		int size = reader.ReadInt32();
		if(size>0) {
			file = reader.ReadBytes(size);
		}
		size = reader.ReadInt32();
		if(size>0){
			thumbnail = reader.ReadBytes(size);
		}

		replayName = reader.ReadString();
		arenaName  = reader.ReadString();
		mode = reader.ReadString();
		date = reader.ReadDouble();
		period = reader.ReadInt32();
		fileSize = reader.ReadInt32();




	}

	/// <summary>
	/// Reports the base size plus four bytes, one int.
	/// </summary>
	public override int GetBytesSize ()
	{
		int size = base.GetBytesSize ();
		size+=sizeof(int);
		return size;
	}




}

/// <summary>
/// Writes id and bundle through GameSessionUtil.WriteString, then a 32-bit crc. Read takes the
/// strings back with ReadString, and the record keeps the base Dump and GetBytesSize.
/// </summary>
public class LikeReplayV0:ActionV0{
	public string id;
	public string bundle;
	public int crc;
	public LikeReplayV0(){
		
	}
	
	public  override void Write(BinaryWriter writer)
	{
		base.Write(writer);
		GameSessionUtil.WriteString(writer, id);
		GameSessionUtil.WriteString(writer, bundle);
		writer.Write(crc);
		
	}
	
	public  override void Read(BinaryReader reader)
	{
		
		base.Read(reader);

		id = reader.ReadString();
		bundle = reader.ReadString();
		crc = reader.ReadInt32();
		
		
	}
	
}


/// <summary>
/// TigerHitsV0 and TigerHitsV1 both carry only the base fields and differ in type and Dump label.
/// </summary>
public class TigerHitsV0 : ActionV0{
	
	public TigerHitsV0(){
		
	}
	
	public  override void Write(BinaryWriter writer)
	{
		base.Write(writer);
		
	}
	
	public   override void Read(BinaryReader reader)
	{
		base.Read(reader);
		
	}
	
	public override int GetBytesSize ()
	{
		int size = base.GetBytesSize ();
		
		return size;
	}

	public override void Dump ()
	{
		Debug.Log("TigerHitsV0 , Time = "+DateTime.FromOADate(Time)+" ");
	}
	
}

public class TigerHitsV1 : ActionV0{
	
	public TigerHitsV1(){
		
	}
	
	public  override void Write(BinaryWriter writer)
	{
		base.Write(writer);
		
	}
	
	public   override void Read(BinaryReader reader)
	{
		base.Read(reader);
		
	}
	
	public override int GetBytesSize ()
	{
		int size = base.GetBytesSize ();
		
		return size;
	}

	public override void Dump ()
	{
		Debug.Log("TigerHitsV1 , Time = "+DateTime.FromOADate(Time)+" ");
	}
}

/// <summary>
/// No payload beyond the base fields.
/// </summary>
public class VideoAdWatchedV0 : ActionV0{
	
	public VideoAdWatchedV0(){
		
	}
	
	public  override void Write(BinaryWriter writer)
	{
		base.Write(writer);
		
	}
	
	public   override void Read(BinaryReader reader)
	{
		base.Read(reader);
		
	}
	
	public override int GetBytesSize ()
	{
		int size = base.GetBytesSize ();
		
		return size;
	}

	public override void Dump ()
	{
		Debug.Log("VideoAdWatched , Time = "+DateTime.FromOADate(Time)+" ");
	}
}

/// <summary>
/// Adds a car string and one reward flag. A null or empty car is written as an empty string, so
/// Read returns empty rather than null.
/// </summary>
public class VideoAdWatchedV1 : ActionV0{
	public string car = string.Empty;
	public bool nosReward = false;
	
	public VideoAdWatchedV1(){
		
	}
	
	public  override void Write(BinaryWriter writer)
	{
		base.Write(writer);

		if(string.IsNullOrEmpty(car)) {
			writer.Write(string.Empty);
		} else {
			writer.Write(car);
		}

		// Each flag is a single byte, 1 or 0. Read treats only 1 as true, so any other byte reads
		// as false.
		if(nosReward) {
			writer.Write((byte)1);
		} else {
			writer.Write((byte)0);
		}
	}
	
	public   override void Read(BinaryReader reader)
	{
		base.Read(reader);
	
		car = reader.ReadString();
		nosReward = (reader.ReadByte()==1);
		
	}
	
	public override int GetBytesSize ()
	{
		int size = base.GetBytesSize ();
		
		return size;
	}

	public override void Dump ()
	{
		Debug.Log("VideoAdWatched V1 , Time = "+DateTime.FromOADate(Time)+" ");
	}
}

/// <summary>
/// Extends V1's layout with an adNetwork string after the flag. adNetwork starts null and is
/// written directly, so it must be non-null when Write runs, because BinaryWriter.Write(string)
/// throws on null.
/// </summary>
public class VideoAdWatchedV2 : ActionV0{
	public string car = string.Empty;
	public bool nosReward = false;
	public string adNetwork = null;
	
	public VideoAdWatchedV2(){
		
	}
	
	public  override void Write(BinaryWriter writer)
	{
		base.Write(writer);
		
		if(string.IsNullOrEmpty(car)) {
			writer.Write(string.Empty);
		} else {
			writer.Write(car);
		}
		
		if(nosReward) {
			writer.Write((byte)1);
		} else {
			writer.Write((byte)0);
		}

		writer.Write(adNetwork);
	}
	
	public   override void Read(BinaryReader reader)
	{
		base.Read(reader);
		
		car = reader.ReadString();
		nosReward = (reader.ReadByte()==1);
		adNetwork = reader.ReadString();
	}
	
	public override int GetBytesSize ()
	{
		int size = base.GetBytesSize ();
		
		return size;
	}

	public override void Dump ()
	{
		Debug.Log("VideoAdWatched V2 , Time = "+DateTime.FromOADate(Time)+" ");
	}
}

/// <summary>
/// Order is car, nos byte, adNetwork, then the fuel and coins bytes. The first three fields share
/// V2's order, and the two new flags follow adNetwork.
/// </summary>
public class VideoAdWatchedV3 : ActionV0{
	public string car = string.Empty;
	public bool nosReward = false;
	public bool fuelReward = false;
	public bool coinsReward = false;
	public string adNetwork = null;
	
	public VideoAdWatchedV3(){
		
	}
	
	public  override void Write(BinaryWriter writer)
	{
		base.Write(writer);
		
		if(string.IsNullOrEmpty(car)) {
			writer.Write(string.Empty);
		} else {
			writer.Write(car);
		}
		
		if(nosReward) {
			writer.Write((byte)1);
		} else {
			writer.Write((byte)0);
		}
		
		writer.Write(adNetwork);

		if(fuelReward) {
			writer.Write((byte)1);
		} else {
			writer.Write((byte)0);
		}
		
		if(coinsReward) {
			writer.Write((byte)1);
		} else {
			writer.Write((byte)0);
		}

	}
	
	public   override void Read(BinaryReader reader)
	{
		base.Read(reader);
		
		car = reader.ReadString();
		nosReward = (reader.ReadByte()==1);
		adNetwork = reader.ReadString();
		fuelReward = (reader.ReadByte()==1);
		coinsReward = (reader.ReadByte()==1);
	}
	
	public override int GetBytesSize ()
	{
		int size = base.GetBytesSize ();
		
		return size;
	}

	public override void Dump ()
	{
		Debug.Log("VideoAdWatched V3 , Time = "+DateTime.FromOADate(Time)+" ");
	}
}

/// <summary>
/// Inherits V3's fields and byte layout unchanged; only the type and Dump label differ.
/// </summary>
public class VideoAdWatchedV4 : VideoAdWatchedV3{
	
	public VideoAdWatchedV4(){
		
	}
	
	public  override void Write(BinaryWriter writer)
	{
		base.Write(writer);
	}
	
	public   override void Read(BinaryReader reader)
	{
		base.Read(reader);
	}
	
	public override int GetBytesSize ()
	{
		int size = base.GetBytesSize ();
		
		return size;
	}
	
	public override void Dump ()
	{
		Debug.Log("VideoAdWatched V4 , Time = "+DateTime.FromOADate(Time)+" ");
	}
}

/// <summary>
/// VideoRecordedV0 and VideoRecordedV1 carry only the base fields and differ in type and Dump
/// label.
/// </summary>
public class VideoRecordedV0 : ActionV0{
	
	public VideoRecordedV0(){
		
	}
	
	public  override void Write(BinaryWriter writer)
	{
		base.Write(writer);
		
	}
	
	public   override void Read(BinaryReader reader)
	{
		base.Read(reader);
		
	}
	
	public override int GetBytesSize ()
	{
		int size = base.GetBytesSize ();
		
		return size;
	}

	public override void Dump ()
	{
		Debug.Log("VideoRecorded , Time = "+DateTime.FromOADate(Time)+" ");
	}
	
}

/// <summary>
/// Same empty payload as VideoRecordedV0; GetBytesSize returns the base size.
/// </summary>
public class VideoRecordedV1 : ActionV0{
	
	public VideoRecordedV1(){
		
	}
	
	public  override void Write(BinaryWriter writer)
	{
		base.Write(writer);
		
	}
	
	public   override void Read(BinaryReader reader)
	{
		base.Read(reader);
		
	}
	
	public override int GetBytesSize ()
	{
		int size = base.GetBytesSize ();
		
		return size;
	}
	
	public override void Dump ()
	{
		Debug.Log("VideoRecordedV1 , Time = "+DateTime.FromOADate(Time)+" ");
	}	
	
}
