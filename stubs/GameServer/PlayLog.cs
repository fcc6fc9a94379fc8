// Stand-in for the game's web server (not available here): PostGameData reads the uploaded play log (records written by the game's ActionV0.Write, each after its ushort type id) and answers the player's totals from it and from what it stored before.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace GameServer
{
	// One parsed record: its type id, its Time (an OADate, or seconds of play for dune and race
	// records) and its fields in written order.
	public class PlayRecord
	{
		public ushort Id;
		public double Time;
		public List<object> Fields = new List<object>();

		public float F(int i) { return (float)Fields[i]; }
		public int I(int i) { return Convert.ToInt32(Fields[i], CultureInfo.InvariantCulture); }
		public bool B(int i) { return (bool)Fields[i]; }
		public string S(int i) { return (string)Fields[i]; }
	}

	public static class PlayLog
	{
		// The payload after Time of each record type, as the game's records write it:
		// d double, f float, i Int32, h Int16, B byte, b bool, s string, v three floats,
		// S Int32 count then that many strings, R Int16 count then that many positions and as many
		// velocities, Y Int32 length then that many bytes.
		static readonly Dictionary<ushort, string> layouts = new Dictionary<ushort, string>
		{
			{ 0, "" }, { 1, "BB" }, { 2, "" }, { 3, "v" }, { 4, "v" }, { 5, "" }, { 6, "" }, { 7, "" },
			{ 8, "" }, { 9, "" }, { 10, "" }, { 11, "" }, { 12, "" }, { 13, "" }, { 14, "" }, { 15, "" },
			{ 16, "" }, { 17, "" }, { 18, "" }, { 19, "" }, { 20, "" }, { 21, "R" }, { 22, "BBs" }, { 23, "" },
			{ 25, "" }, { 26, "" }, { 27, "" }, { 28, "" }, { 29, "" }, { 30, "" }, { 31, "R" },
			{ 32, "" }, { 34, "" }, { 35, "" }, { 36, "" }, { 37, "" }, { 38, "" }, { 39, "" }, { 40, "" },
			{ 41, "" }, { 42, "vi" }, { 43, "vi" }, { 44, "" }, { 45, "" }, { 46, "" }, { 47, "" }, { 48, "f" },
			{ 49, "" }, { 50, "" }, { 51, "ss" }, { 52, "" }, { 53, "R" }, { 54, "f" }, { 55, "" }, { 56, "s" },
			{ 57, "s" }, { 58, "s" }, { 59, "" }, { 60, "" }, { 61, "" }, { 62, "" }, { 63, "" }, { 64, "ff" },
			{ 65, "" }, { 66, "v" }, { 67, "f" }, { 68, "" }, { 69, "f" }, { 73, "" }, { 74, "" }, { 75, "" },
			{ 76, "vvib" }, { 77, "vsiib" }, { 78, "v" }, { 79, "v" }, { 80, "BBss" }, { 82, "i" }, { 84, "s" },
			{ 85, "s" }, { 86, "S" }, { 89, "S" }, { 93, "" }, { 94, "BBssB" }, { 95, "BSBb" }, { 96, "s" },
			{ 102, "BSBbi" }, { 24, "" }, { 33, "sB" }, { 81, "sBs" }, { 92, "sBsBB" }, { 101, "sBsBB" },
			{ 103, "iYYsssdii" }, { 104, "ssi" },
		};

		// Reads records until the data ends or a record of unknown layout stops the reading (the
		// records carry no length, so nothing after it can be read).
		public static List<PlayRecord> Parse(byte[] data, out string error)
		{
			error = null;
			var list = new List<PlayRecord>();
			var r = new BinaryReader(new MemoryStream(data), Encoding.UTF8);
			while (r.BaseStream.Position < r.BaseStream.Length)
			{
				long start = r.BaseStream.Position;
				try
				{
					ushort id = r.ReadUInt16();
					string layout;
					if (!layouts.TryGetValue(id, out layout))
					{
						error = "record type " + id + " at byte " + start + " is not known";
						break;
					}
					var rec = new PlayRecord { Id = id, Time = r.ReadDouble() };
					foreach (char c in layout) ReadField(r, c, rec.Fields);
					list.Add(rec);
				}
				catch (EndOfStreamException)
				{
					error = "record at byte " + start + " is cut short";
					break;
				}
			}
			return list;
		}

		static void ReadField(BinaryReader r, char c, List<object> f)
		{
			switch (c)
			{
				case 'd': f.Add(r.ReadDouble()); break;
				case 'f': f.Add(r.ReadSingle()); break;
				case 'i': f.Add(r.ReadInt32()); break;
				case 'h': f.Add((int)r.ReadInt16()); break;
				case 'B': f.Add((int)r.ReadByte()); break;
				case 'b': f.Add(r.ReadBoolean()); break;
				case 's': f.Add(r.ReadString()); break;
				case 'v': f.Add(new[] { r.ReadSingle(), r.ReadSingle(), r.ReadSingle() }); break;
				case 'S':
					int n = r.ReadInt32();
					var strings = new string[n];
					for (int i = 0; i < n; i++) strings[i] = r.ReadString();
					f.Add(strings);
					break;
				case 'R':
					int count = r.ReadInt16();
					r.ReadBytes(count * 24);
					f.Add(count);
					break;
				case 'Y':
					f.Add(r.ReadBytes(r.ReadInt32()));
					break;
			}
		}
	}
}
