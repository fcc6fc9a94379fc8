// Stand-in for the game's web server (not available here): the JSON reading and writing its replies need.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace GameServer
{
	// Replies are read by LitJson on the game side, which keeps whole numbers and fractions apart:
	// a double is always written with a point so it comes back as a double.
	public static class Json
	{
		public static string Write(object value)
		{
			var sb = new StringBuilder();
			Write(sb, value);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object value)
		{
			if (value == null) { sb.Append("null"); return; }
			if (value is string) { WriteString(sb, (string)value); return; }
			if (value is bool) { sb.Append((bool)value ? "true" : "false"); return; }
			if (value is double || value is float)
			{
				double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				string s = d.ToString("R", CultureInfo.InvariantCulture);
				if (s.IndexOf('.') < 0 && s.IndexOf('E') < 0) s += ".0";
				sb.Append(s);
				return;
			}
			if (value is int || value is long || value is short || value is byte || value is uint || value is ushort || value is sbyte)
			{
				sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
				return;
			}
			if (value is IDictionary)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in (IDictionary)value)
				{
					if (!first) sb.Append(',');
					first = false;
					WriteString(sb, Convert.ToString(e.Key, CultureInfo.InvariantCulture));
					sb.Append(':');
					Write(sb, e.Value);
				}
				sb.Append('}');
				return;
			}
			if (value is IEnumerable)
			{
				sb.Append('[');
				bool first = true;
				foreach (object o in (IEnumerable)value)
				{
					if (!first) sb.Append(',');
					first = false;
					Write(sb, o);
				}
				sb.Append(']');
				return;
			}
			WriteString(sb, value.ToString());
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		// Objects become Dictionary<string, object>, arrays List<object>; numbers stay int, long or
		// double as written.
		public static object Parse(string text)
		{
			using (JsonDocument doc = JsonDocument.Parse(text))
			{
				return FromElement(doc.RootElement);
			}
		}

		static object FromElement(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var d = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = FromElement(p.Value);
					return d;
				case JsonValueKind.Array:
					var l = new List<object>();
					foreach (JsonElement x in e.EnumerateArray()) l.Add(FromElement(x));
					return l;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Number:
					string raw = e.GetRawText();
					if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0) return e.GetDouble();
					int i;
					if (e.TryGetInt32(out i)) return i;
					return e.GetInt64();
				default: return null;
			}
		}
	}
}
