// Stand-in for Photon PUN's PhotonStream (the values OnPhotonSerializeView writes or reads, in order).
using System.Collections.Generic;
using UnityEngine;

public class PhotonStream
{
	readonly bool write;
	readonly List<object> data;
	int currentItem;

	public PhotonStream(bool write, object[] incomingData)
	{
		this.write = write;
		data = incomingData == null ? new List<object>() : new List<object>(incomingData);
	}

	public object[] ToArray()
	{
		return data.ToArray();
	}

	public bool isWriting
	{
		get { return write; }
	}

	/// <summary>
	/// The reads use Convert, so any boxed number works, while PUN casts directly and throws on
	/// other types.
	/// </summary>
	public void Serialize(ref int value)
	{
		if (write) data.Add(value);
		else if (data.Count > currentItem) value = System.Convert.ToInt32(data[currentItem++]);
	}

	public void Serialize(ref float value)
	{
		if (write) data.Add(value);
		else if (data.Count > currentItem) value = System.Convert.ToSingle(data[currentItem++]);
	}

	public void Serialize(ref Vector3 value)
	{
		if (write) data.Add(value);
		else if (data.Count > currentItem) value = (Vector3)data[currentItem++];
	}
}
