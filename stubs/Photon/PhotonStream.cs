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

	public bool isWriting
	{
		get { return write; }
	}

	public bool isReading
	{
		get { return !write; }
	}

	public int Count
	{
		get { return data.Count; }
	}

	public object ReceiveNext()
	{
		if (write)
		{
			Debug.LogError("Error: you cannot read this stream that you are writing!");
			return null;
		}
		object obj = data[currentItem];
		currentItem++;
		return obj;
	}

	public void SendNext(object obj)
	{
		if (!write)
		{
			Debug.LogError("Error: you cannot write/send to this stream that you are reading!");
			return;
		}
		data.Add(obj);
	}

	public object[] ToArray()
	{
		return data.ToArray();
	}

	public void Serialize(ref int value)
	{
		if (write) data.Add(value);
		else if (data.Count > currentItem) value = (int)data[currentItem++];
	}

	public void Serialize(ref float value)
	{
		if (write) data.Add(value);
		else if (data.Count > currentItem) value = (float)data[currentItem++];
	}

	public void Serialize(ref Vector3 value)
	{
		if (write) data.Add(value);
		else if (data.Count > currentItem) value = (Vector3)data[currentItem++];
	}
}
