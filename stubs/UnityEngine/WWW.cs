// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through HttpClient (GET, form POST), finished in the background; Unity is not available here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		class Result { public byte[] body = new byte[0]; public string error; public Dictionary<string, string> headers = new Dictionary<string, string>(); }

		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };
		internal static List<WWW> Pending = new List<WWW>();

		readonly string m_Url;
		readonly Task<Result> m_Task;
		bool m_Disposed;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			m_Task = Task.Run(() => Fetch(url, postData, headers));
			Pending.Add(this);
		}

		static async Task<Result> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Result r = new Result();
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					r.body = File.ReadAllBytes(new Uri(url).LocalPath);
					return r;
				}
				using (HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
				{
					string contentType = "application/x-www-form-urlencoded";
					if (headers != null)
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
							else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					if (postData != null)
					{
						req.Content = new ByteArrayContent(postData);
						req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
					}
					using (HttpResponseMessage resp = await s_Client.SendAsync(req).ConfigureAwait(false))
					{
						r.body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						int code = (int)resp.StatusCode;
						if (code < 200 || code > 299) r.error = code + " " + resp.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				Exception inner = e;
				while (inner.InnerException != null) inner = inner.InnerException;
				r.error = inner.Message;
			}
			return r;
		}

		// Waits up to ms real milliseconds for any unfinished request, so frames do not spin while the server answers.
		internal static void WaitForAny(int ms)
		{
			if (Pending.Count == 0) return;
			List<Task> open = new List<Task>();
			foreach (WWW w in Pending.ToArray())
			{
				if (w.m_Task.IsCompleted || w.m_Disposed) Pending.Remove(w);
				else open.Add(w.m_Task);
			}
			if (open.Count > 0) Task.WaitAny(open.ToArray(), ms);
		}

		Result Done { get { return m_Task.IsCompleted ? m_Task.Result : null; } }

		public bool isDone { get { return m_Task.IsCompleted; } }
		public int bytesDownloaded { get { Result r = Done; return r == null ? 0 : r.body.Length; } }
		public string error { get { Result r = Done; return r == null ? null : r.error; } }
		public string text
		{
			get
			{
				Result r = Done;
				if (r == null) return "";
				byte[] b = r.body;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				Result r = Done;
				if (r != null && !t.LoadImage(r.body)) t = new Texture2D(8, 8);
				return t;
			}
		}
		/// <summary>
		/// The clip is an empty AudioClip named after the URL's file name, and the downloaded bytes
		/// are not decoded as they are in Unity.
		/// </summary>
		public AudioClip audioClip { get { AudioClip c = new AudioClip(); c.name = Path.GetFileNameWithoutExtension(m_Url); return c; } }
		/// <summary>
		/// Dispose only marks the request and drops it from Pending, so the HTTP request keeps
		/// running, whereas Unity aborts the download.
		/// </summary>
		public void Dispose() { m_Disposed = true; Pending.Remove(this); }

	}

	public class WWWForm
	{
		class Field { public string name; public byte[] value; public string fileName; public string mime; }
		readonly List<Field> m_Fields = new List<Field>();
		bool m_Multipart;
		readonly string m_Boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e) { m_Fields.Add(new Field { name = fieldName, value = e.GetBytes(value ?? "") }); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_Multipart = true;
			m_Fields.Add(new Field { name = fieldName, value = contents ?? new byte[0], fileName = fileName ?? fieldName + ".dat", mime = mimeType ?? "application/octet-stream" });
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				MemoryStream s = new MemoryStream();
				if (!m_Multipart)
				{
					for (int i = 0; i < m_Fields.Count; i++)
					{
						string part = (i > 0 ? "&" : "") + Escape(m_Fields[i].name, Encoding.UTF8) + "=" + EscapeBytes(m_Fields[i].value);
						byte[] b = Encoding.ASCII.GetBytes(part);
						s.Write(b, 0, b.Length);
					}
					return s.ToArray();
				}
				foreach (Field f in m_Fields)
				{
					StringBuilder head = new StringBuilder();
					head.Append("--").Append(m_Boundary).Append("\r\n");
					head.Append("Content-Disposition: form-data; name=\"").Append(f.name).Append('"');
					if (f.fileName != null) head.Append("; filename=\"").Append(f.fileName).Append('"');
					head.Append("\r\n");
					head.Append("Content-Type: ").Append(f.mime ?? "text/plain; charset=\"utf-8\"").Append("\r\n\r\n");
					byte[] hb = Encoding.UTF8.GetBytes(head.ToString());
					s.Write(hb, 0, hb.Length);
					s.Write(f.value, 0, f.value.Length);
					s.Write(new byte[] { 13, 10 }, 0, 2);
				}
				byte[] end = Encoding.ASCII.GetBytes("--" + m_Boundary + "--\r\n");
				s.Write(end, 0, end.Length);
				return s.ToArray();
			}
		}

		internal static string Escape(string s, Encoding e) { return EscapeBytes(e.GetBytes(s)); }
		static string EscapeBytes(byte[] bytes)
		{
			StringBuilder b = new StringBuilder();
			foreach (byte c in bytes)
			{
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') b.Append((char)c);
				else if (c == ' ') b.Append('+');
				else b.Append('%').Append(c.ToString("x2"));
			}
			return b.ToString();
		}
	}
}
