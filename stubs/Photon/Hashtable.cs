// Stand-in for ExitGames.Client.Photon.Hashtable (Photon client library; not available here).
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	// Photon's Hashtable: a Dictionary whose indexer answers null for a missing key.
	public class Hashtable : Dictionary<object, object>
	{
		public Hashtable() { }
		public Hashtable(int capacity) : base(capacity) { }

		public new object this[object key]
		{
			get { object value; TryGetValue(key, out value); return value; }
			set { base[key] = value; }
		}

		public override string ToString()
		{
			var parts = new List<string>();
			foreach (var pair in this) parts.Add("(" + pair.Key + ")=" + pair.Value);
			return "{" + string.Join(", ", parts) + "}";
		}
	}

	public enum ConnectionProtocol : byte { Udp = 0, Tcp = 1 }

	public enum DebugLevel : byte { OFF = 0, ERROR = 1, WARNING = 2, INFO = 3, ALL = 5 }
}
