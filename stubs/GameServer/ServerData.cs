// Stand-in for the game's web server (not available here): its own data file, server-data.json next to the assembly.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
	public class ServerData
	{
		public Dictionary<string, object> Root;

		public static string DefaultPath
		{
			get
			{
				string dir = Path.GetDirectoryName(typeof(ServerData).Assembly.Location);
				if (string.IsNullOrEmpty(dir)) dir = AppContext.BaseDirectory;
				string p = Path.Combine(dir, "GameServer", "server-data.json");
				if (!File.Exists(p)) p = Path.Combine(AppContext.BaseDirectory, "GameServer", "server-data.json");
				return p;
			}
		}

		// GAME_SERVER_VARIABLES ("Key=Value;Key2=Value2") sets config variables over the data file's.
		public static ServerData Load(string path)
		{
			var data = new ServerData { Root = (Dictionary<string, object>)Json.Parse(File.ReadAllText(path)) };
			var vars = data["Variables"] as Dictionary<string, object>;
			string set = Environment.GetEnvironmentVariable("GAME_SERVER_VARIABLES");
			if (vars != null && !string.IsNullOrEmpty(set))
				foreach (string kv in set.Split(';'))
				{
					int eq = kv.IndexOf('=');
					if (eq > 0) vars[kv.Substring(0, eq).Trim()] = kv.Substring(eq + 1);
				}
			return data;
		}

		public object this[string key]
		{
			get
			{
				object v;
				return Root.TryGetValue(key, out v) ? v : null;
			}
		}

		// The config variables as the game's ConfigVariable list: [{key, value}], values as text.
		public List<object> Variables()
		{
			var list = new List<object>();
			var vars = this["Variables"] as Dictionary<string, object>;
			if (vars == null) return list;
			foreach (var kv in vars)
				list.Add(new Dictionary<string, object> { { "key", kv.Key }, { "value", kv.Value == null ? null : Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture) } });
			return list;
		}

		public Dictionary<string, object> CountryOf(string ip)
		{
			var ranges = this["Countries"] as List<object>;
			if (ranges == null) return null;
			uint a;
			if (!TryIp(ip, out a)) return null;
			foreach (object o in ranges)
			{
				var r = o as Dictionary<string, object>;
				uint s, e;
				if (r == null || !TryIp(r["start_ip"] as string, out s) || !TryIp(r["end_ip"] as string, out e)) continue;
				if (a >= s && a <= e) return r;
			}
			return null;
		}

		static bool TryIp(string ip, out uint value)
		{
			value = 0;
			if (ip == null) return false;
			if (ip.StartsWith("::ffff:")) ip = ip.Substring(7);
			if (ip == "::1") ip = "127.0.0.1";
			string[] p = ip.Split('.');
			if (p.Length != 4) return false;
			foreach (string b in p)
			{
				byte x;
				if (!byte.TryParse(b, out x)) return false;
				value = (value << 8) | x;
			}
			return true;
		}
	}
}
