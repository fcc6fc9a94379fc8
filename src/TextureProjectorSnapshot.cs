/*
 * Turns a TextureProjector's livery into newline-separated text and back. From writes a body line,
 * a wheels line, a props line and one line per decal. ApplyTo reads each line's first word as its
 * kind and sets those values on a projector, rebuilding its decal list. Floats use round-trip
 * format in the invariant culture, so parsing gives back the same values. Equality and hashing
 * compare only the string.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The livery of a car as one string: body colour and finish, wheels, prop and every decal. Two
/// snapshots are equal when their strings are.
/// </summary>
public class TextureProjectorSnapshot
{
	readonly string data;

	public TextureProjectorSnapshot(string data)
	{
		// A null string is stored as empty, so Equals and GetHashCode never see null.
		this.data = data ?? string.Empty;
	}

	public string GetString()
	{
		return data;
	}

	public override bool Equals(object obj)
	{
		TextureProjectorSnapshot o = obj as TextureProjectorSnapshot;
		return !ReferenceEquals(o, null) && o.data == data;
	}

	public override int GetHashCode()
	{
		return data.GetHashCode();
	}

	public static bool operator ==(TextureProjectorSnapshot a, TextureProjectorSnapshot b)
	{
		// A null left side is checked here, because calling Equals on it would throw; two nulls
		// are equal.
		if (ReferenceEquals(a, null))
			return ReferenceEquals(b, null);
		return a.Equals(b);
	}

	public static bool operator !=(TextureProjectorSnapshot a, TextureProjectorSnapshot b)
	{
		return !(a == b);
	}

	/// <summary>
	/// Lines: "body r g b a type", "wheels front rear", "props id", then one "decal ..." line each.
	/// </summary>
	internal static TextureProjectorSnapshot From(TextureProjector p)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("body ").Append(F(p.bodyColor.r)).Append(' ').Append(F(p.bodyColor.g)).Append(' ').Append(F(p.bodyColor.b)).Append(' ').Append(F(p.bodyColor.a)).Append(' ').Append((int)p.bodyType).Append('\n');
		sb.Append("wheels ").Append(p.wheelTypeFront).Append(' ').Append(p.wheelTypeRear).Append('\n');
		sb.Append("props ").Append(p.propId ?? string.Empty).Append('\n');
		foreach (TextureDecal d in p.Decals)
		{
			Quaternion q = d.rotation;
			Quaternion lq = d.localRotation;
			sb.Append("decal");
			// Indexes 0 to 20, which ApplyTo reads back in this order: position 3, rotation 4,
			// localRotation 4, localScale 3, minScale, maxScale, aspect, colour 4.
			foreach (float f in new float[] { d.position.x, d.position.y, d.position.z, q.x, q.y, q.z, q.w, lq.x, lq.y, lq.z, lq.w,
				d.localScale.x, d.localScale.y, d.localScale.z, d.minScale, d.maxScale, d.aspect, d.color.r, d.color.g, d.color.b, d.color.a })
				sb.Append(' ').Append(F(f));
			// groupId is index 21, and the six flags form one unspaced token such as "100101" at
			// index 22.
			sb.Append(' ').Append(d.groupId).Append(' ').Append(B(d.isText)).Append(B(d.colored)).Append(B(d.flipX)).Append(B(d.flipY)).Append(B(d.mirror)).Append(B(d.paintThrough));
			// imageFile comes last so it may hold spaces: ApplyTo splits into at most 24 pieces,
			// so index 23 keeps the rest of the line.
			sb.Append(' ').Append(d.imageFile).Append('\n');
		}
		return new TextureProjectorSnapshot(sb.ToString());
	}

	internal void ApplyTo(TextureProjector p)
	{
		p.Decals.Clear();
		foreach (string line in data.Split('\n'))
		{
			// The line's first word is its kind; a line with no space is skipped, such as the
			// empty one after the final newline.
			string[] w = line.Split(new char[] { ' ' }, 2);
			if (w.Length < 2)
				continue;
			string[] v = w[1].Split(' ');
			switch (w[0])
			{
				case "body":
					p.bodyColor = new Color(P(v[0]), P(v[1]), P(v[2]), P(v[3]));
					p.bodyType = (TextureProjector.BodyType)int.Parse(v[4], CultureInfo.InvariantCulture);
					break;
				case "wheels":
					p.wheelTypeFront = int.Parse(v[0], CultureInfo.InvariantCulture);
					p.wheelTypeRear = int.Parse(v[1], CultureInfo.InvariantCulture);
					break;
				case "props":
					// The whole remainder is used, not v, so a prop id with spaces stays whole.
					p.propId = w[1];
					break;
				case "decal":
					string[] parts = w[1].Split(new char[] { ' ' }, 24);
					TextureDecal d = new TextureDecal();
					d.position = new Vector3(P(parts[0]), P(parts[1]), P(parts[2]));
					d.rotation = new Quaternion(P(parts[3]), P(parts[4]), P(parts[5]), P(parts[6]));
					d.localRotation = new Quaternion(P(parts[7]), P(parts[8]), P(parts[9]), P(parts[10]));
					d.localScale = new Vector3(P(parts[11]), P(parts[12]), P(parts[13]));
					d.minScale = P(parts[14]);
					d.maxScale = P(parts[15]);
					d.aspect = P(parts[16]);
					d.color = new Color(P(parts[17]), P(parts[18]), P(parts[19]), P(parts[20]));
					d.groupId = int.Parse(parts[21], CultureInfo.InvariantCulture);
					string flags = parts[22];
					d.isText = flags[0] == '1';
					d.colored = flags[1] == '1';
					d.flipX = flags[2] == '1';
					d.flipY = flags[3] == '1';
					d.mirror = flags[4] == '1';
					d.paintThrough = flags[5] == '1';
					// A decal line with no image field at all gets an empty file name.
					d.imageFile = parts.Length > 23 ? parts[23] : string.Empty;
					// Numbers decals from zero in line order.
					d.index = p.Decals.Count;
					p.Decals.Add(d);
					break;
			}
		}
	}

	static string F(float f)
	{
		// In any locale 0.1f is written as "0.1", and P parses it back to the same float.
		return f.ToString("R", CultureInfo.InvariantCulture);
	}

	static float P(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static string B(bool b)
	{
		return b ? "1" : "0";
	}
}
