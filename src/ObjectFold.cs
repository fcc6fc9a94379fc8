using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The state GamePrfileObject keeps for one object: whether its entry is folded open, and which of
/// its properties take part in the profiles, with their values. A property's value is either one
/// value for every profile or an array with one value per profile (Windows, Mobile, Web).
/// </summary>
[Serializable]
public class ObjectFold
{
	[Serializable]
	public class PropertyState
	{
		public string name;
		public Type type;
		public object value;
		public bool enable;
	}

	public UnityEngine.Object objectId;
	public bool foldValue;
	public List<PropertyState> properties = new List<PropertyState>();

	PropertyState find(string pname, Type ptype)
	{
		return properties.Find(x => x.name == pname && x.type == ptype);
	}

	public bool getPropertyEnable(string pname, object pvalue, Type ptype)
	{
		PropertyState p = find(pname, ptype);
		return p != null && p.enable;
	}

	public void setPropertyEnable(string pname, object pvalue, Type ptype, bool val)
	{
		PropertyState p = find(pname, ptype);
		if (p == null)
		{
			p = new PropertyState();
			p.name = pname;
			p.type = ptype;
			properties.Add(p);
		}
		p.value = pvalue;
		p.enable = val;
	}

	/// <summary>
	/// Writes each enabled property's value for the profile onto the object, as a field or a
	/// property of that name.
	/// </summary>
	public void applyProperties(int profileId)
	{
		if (objectId == null)
			return;
		Type t = objectId.GetType();
		foreach (PropertyState p in properties)
		{
			if (!p.enable)
				continue;
			object v = p.value;
			Array perProfile = v as Array;
			if (perProfile != null && (p.type == null || !p.type.IsArray))
			{
				if (profileId < 0 || profileId >= perProfile.Length)
					continue;
				v = perProfile.GetValue(profileId);
			}
			FieldInfo f = t.GetField(p.name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (f != null)
			{
				f.SetValue(objectId, v);
				continue;
			}
			PropertyInfo pi = t.GetProperty(p.name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (pi != null && pi.CanWrite)
				pi.SetValue(objectId, v, null);
			else
				Debug.LogWarning("ObjectFold: " + t.Name + " has no property " + p.name);
		}
	}
}
