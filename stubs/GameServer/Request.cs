// Stand-in for the game's web server (not available here): one request's fields, read from the query string and a url-encoded or multipart body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace GameServer
{
	public class Request
	{
		public readonly string Path;
		public readonly string Endpoint;
		public readonly string RemoteAddress;
		public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
		public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
		public byte[] Body = new byte[0];

		public Request(HttpListenerRequest r)
		{
			Path = r.Url.AbsolutePath;
			string[] parts = Path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			Endpoint = parts.Length > 0 ? parts[parts.Length - 1] : string.Empty;
			RemoteAddress = r.RemoteEndPoint != null ? r.RemoteEndPoint.Address.ToString() : "127.0.0.1";
			ParseUrlEncoded(r.Url.Query.TrimStart('?'));
			if (!r.HasEntityBody) return;
			using (var ms = new MemoryStream())
			{
				r.InputStream.CopyTo(ms);
				Body = ms.ToArray();
			}
			string type = r.ContentType ?? string.Empty;
			if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
				ParseMultipart(type);
			else if (type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
				ParseUrlEncoded(Encoding.UTF8.GetString(Body));
		}

		public string this[string name]
		{
			get
			{
				string v;
				return Fields.TryGetValue(name, out v) ? v : null;
			}
		}

		// The first of the names that was posted, e.g. Get("userID", "userId", "user").
		public string Get(params string[] names)
		{
			foreach (string n in names)
			{
				string v = this[n];
				if (v != null) return v;
			}
			return null;
		}

		void ParseUrlEncoded(string s)
		{
			if (string.IsNullOrEmpty(s)) return;
			foreach (string pair in s.Split('&'))
			{
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string k = eq < 0 ? pair : pair.Substring(0, eq);
				string v = eq < 0 ? string.Empty : pair.Substring(eq + 1);
				Fields[WebUtility.UrlDecode(k)] = WebUtility.UrlDecode(v);
			}
		}

		void ParseMultipart(string contentType)
		{
			string boundary = null;
			foreach (string p in contentType.Split(';'))
			{
				string t = p.Trim();
				if (t.StartsWith("boundary=", StringComparison.OrdinalIgnoreCase))
					boundary = t.Substring(9).Trim('"');
			}
			if (boundary == null) return;
			byte[] delim = Encoding.ASCII.GetBytes("--" + boundary);
			int pos = IndexOf(Body, delim, 0);
			while (pos >= 0)
			{
				int start = pos + delim.Length;
				if (start + 1 < Body.Length && Body[start] == '-' && Body[start + 1] == '-') break;
				start = SkipLine(start);
				int next = IndexOf(Body, delim, start);
				if (next < 0) break;
				int headerEnd = IndexOf(Body, new byte[] { 13, 10, 13, 10 }, start);
				int sepLen = 4;
				if (headerEnd < 0 || headerEnd > next)
				{
					headerEnd = IndexOf(Body, new byte[] { 10, 10 }, start);
					sepLen = 2;
				}
				if (headerEnd >= 0 && headerEnd < next)
				{
					string headers = Encoding.UTF8.GetString(Body, start, headerEnd - start);
					int dataStart = headerEnd + sepLen;
					int dataEnd = next;
					if (dataEnd >= 2 && Body[dataEnd - 1] == 10) dataEnd--;
					if (dataEnd > dataStart && Body[dataEnd - 1] == 13) dataEnd--;
					if (dataEnd < dataStart) dataEnd = dataStart;
					byte[] data = new byte[dataEnd - dataStart];
					Buffer.BlockCopy(Body, dataStart, data, 0, data.Length);
					string name = HeaderParam(headers, "name");
					if (name != null)
					{
						if (HeaderParam(headers, "filename") != null) Files[name] = data;
						else Fields[name] = Encoding.UTF8.GetString(data);
					}
				}
				pos = next;
			}
		}

		int SkipLine(int i)
		{
			while (i < Body.Length && Body[i] != 10) i++;
			return i + 1;
		}

		static string HeaderParam(string headers, string param)
		{
			foreach (string line in headers.Split('\n'))
			{
				if (!line.TrimStart().StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase)) continue;
				foreach (string p in line.Split(';'))
				{
					string t = p.Trim();
					if (t.StartsWith(param + "=", StringComparison.OrdinalIgnoreCase))
						return t.Substring(param.Length + 1).Trim().Trim('"');
				}
			}
			return null;
		}

		static int IndexOf(byte[] hay, byte[] needle, int from)
		{
			for (int i = Math.Max(from, 0); i <= hay.Length - needle.Length; i++)
			{
				int j = 0;
				while (j < needle.Length && hay[i + j] == needle[j]) j++;
				if (j == needle.Length) return i;
			}
			return -1;
		}
	}
}
