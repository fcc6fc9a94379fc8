// Stand-in for the Unity engine's rendering types (Renderer, Material, Shader, Texture2D with in-memory pixels, Camera, Light, Projector, particles, Screen, QualitySettings, Gizmos); Unity is not available here, nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }
	public enum QualityLevel { Fastest = 0, Fast = 1, Simple = 2, Good = 3, Beautiful = 4, Fantastic = 5 }

	public class Shader : Object
	{
		static Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		static Dictionary<string, object> s_Globals = new Dictionary<string, object>();
		/// <summary>
		/// Any name gives a new Shader in this stub, unlike Unity, where Shader.Find returns null
		/// for a shader that is not found.
		/// </summary>
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
		public static int PropertyToID(string name)
		{
			int id;
			if (!s_Ids.TryGetValue(name, out id)) s_Ids[name] = id = s_Ids.Count + 1;
			return id;
		}
		internal static string IDToName(int id)
		{
			foreach (KeyValuePair<string, int> kv in s_Ids) if (kv.Value == id) return kv.Key;
			return "#" + id;
		}
		/// <summary>
		/// Global values are only stored in this stub, whereas in Unity a global float is seen by
		/// every shader that declares that property.
		/// </summary>
		public static void SetGlobalFloat(string propertyName, float value) { s_Globals[propertyName] = value; }
	}

	public class Material : Object
	{
		Dictionary<string, object> m_Props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			m_Props = new Dictionary<string, object>(source.m_Props);
		}
		public Shader shader { get; set; }
		T Get<T>(string key, T def) { object v; return m_Props.TryGetValue(key, out v) && v is T ? (T)v : def; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		/// <summary>
		/// `_Color` and `_MainTex` count as present whatever the shader. In Unity, HasProperty
		/// answers from the properties the material's shader actually declares.
		/// </summary>
		public bool HasProperty(string propertyName) { return m_Props.ContainsKey(propertyName) || propertyName == "_Color" || propertyName == "_MainTex"; }
		public void SetColor(string propertyName, Color color) { m_Props[propertyName] = color; }
		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetFloat(string propertyName, float value) { m_Props[propertyName] = value; }
		public void SetTexture(string propertyName, Texture texture) { m_Props[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTexture(int nameID, Texture texture) { SetTexture(Shader.IDToName(nameID), texture); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Props[propertyName + "_ST_offset"] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_Props[propertyName + "_ST_scale"] = scale; }
	}

	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public class Texture2D : Texture
	{
		Color32[] m_Pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.format = format;
			// Here mipmapCount is 1 with mipmaps and 0 without. In Unity it counts every mip
			// level, so a texture without mipmaps reports 1.
			mipmapCount = mipmap ? 1 : 0;
			Alloc(width, height);
		}
		void Alloc(int w, int h)
		{
			m_Width = Math.Max(w, 0);
			m_Height = Math.Max(h, 0);
			m_Pixels = new Color32[m_Width * m_Height];
			for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = new Color32(205, 205, 205, 255);
		}
		public TextureFormat format { get; private set; }
		public int mipmapCount { get; private set; }

		public Color GetPixel(int x, int y)
		{
			if (m_Width == 0 || m_Height == 0) return Color.clear;
			x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1);
			return m_Pixels[y * m_Width + x];
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			m_Pixels[y * m_Width + x] = color;
		}
		public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }
		public void SetPixels32(Color32[] colors) { Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); }
		/// <summary>
		/// Apply does nothing in this stub, while in Unity it uploads the changed pixels to the
		/// graphics card.
		/// </summary>
		public void Apply() { }
		// Nothing is rendered here: the screen reads back as the blank colour it was cleared to.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.black);
		}

		// PNG of the pixels (8-bit RGBA, top row first as PNG stores it).
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = m_Height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < m_Width; x++)
				{
					Color32 c = m_Pixels[y * m_Width + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) { raw.Position = 0; raw.CopyTo(zs); }
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			Be(ihdr, 0, m_Width); Be(ihdr, 4, m_Height);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		// No JPEG codec here: the pixels are given in the PNG format instead.
		public byte[] EncodeToJPG() { return EncodeToPNG(); }

		// Reads PNG (8-bit grey, RGB, grey+alpha, RGBA, not interlaced) fully; other PNG or JPEG data give the image size with blank pixels.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (data == null || data.Length < 24) return false;
			if (data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71)
			{
				w = ReadBe(data, 16); h = ReadBe(data, 20);
				if (w <= 0 || h <= 0) return false;
				Alloc(w, h);
				try { DecodePng(data); } catch (Exception) { }
				return true;
			}
			if (data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length)
				{
					if (data[i] != 0xFF) { i++; continue; }
					byte marker = data[i + 1];
					int len = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (data[i + 5] << 8) | data[i + 6];
						w = (data[i + 7] << 8) | data[i + 8];
						Alloc(w, h);
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		void DecodePng(byte[] data)
		{
			int depth = data[24], type = data[25], interlace = data[28];
			int channels = type == 0 ? 1 : type == 2 ? 3 : type == 4 ? 2 : type == 6 ? 4 : 0;
			if (depth != 8 || channels == 0 || interlace != 0) return;
			MemoryStream idat = new MemoryStream();
			int p = 8;
			while (p + 8 <= data.Length)
			{
				int len = ReadBe(data, p);
				string kind = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
				if (kind == "IDAT") idat.Write(data, p + 8, len);
				if (kind == "IEND") break;
				p += 12 + len;
			}
			idat.Position = 0;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
			byte[] b = raw.ToArray();
			int stride = m_Width * channels;
			byte[] prev = new byte[stride], cur = new byte[stride];
			for (int row = 0; row < m_Height; row++)
			{
				int off = row * (stride + 1);
				int filter = b[off];
				for (int i = 0; i < stride; i++)
				{
					int a = i >= channels ? cur[i - channels] : 0, up = prev[i], c = i >= channels ? prev[i - channels] : 0;
					int x = b[off + 1 + i];
					switch (filter)
					{
						case 1: x += a; break;
						case 2: x += up; break;
						case 3: x += (a + up) / 2; break;
						case 4:
							int pa = Math.Abs(up - c), pb = Math.Abs(a - c), pc = Math.Abs(a + up - 2 * c);
							x += pa <= pb && pa <= pc ? a : pb <= pc ? up : c;
							break;
					}
					cur[i] = (byte)x;
				}
				int y = m_Height - 1 - row;
				for (int i = 0; i < m_Width; i++)
				{
					int k = i * channels;
					byte r = cur[k], g = channels >= 3 ? cur[k + 1] : r, bl = channels >= 3 ? cur[k + 2] : r;
					byte al = channels == 4 ? cur[k + 3] : channels == 2 ? cur[k + 1] : (byte)255;
					m_Pixels[y * m_Width + i] = new Color32(r, g, bl, al);
				}
				byte[] t = prev; prev = cur; cur = t;
			}
		}

		static int ReadBe(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }
		static void Be(byte[] d, int o, int v) { d[o] = (byte)(v >> 24); d[o + 1] = (byte)(v >> 16); d[o + 2] = (byte)(v >> 8); d[o + 3] = (byte)v; }
		static uint[] s_Crc;
		static uint Crc(byte[] bytes, int offset, int count)
		{
			if (s_Crc == null)
			{
				s_Crc = new uint[256];
				for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; s_Crc[n] = c; }
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = offset; i < offset + count; i++) crc = s_Crc[(crc ^ bytes[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
		static void Chunk(Stream s, string kind, byte[] body)
		{
			byte[] head = new byte[8];
			Be(head, 0, body.Length);
			System.Text.Encoding.ASCII.GetBytes(kind, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(body, 0, body.Length);
			byte[] all = new byte[4 + body.Length];
			Array.Copy(head, 4, all, 0, 4);
			Array.Copy(body, 0, all, 4, body.Length);
			byte[] crc = new byte[4];
			Be(crc, 0, (int)Crc(all, 0, all.Length));
			s.Write(crc, 0, 4);
		}
	}

	public class TextAsset : Object
	{
		byte[] m_Bytes;
		public TextAsset() : this("") { }
		internal TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
		public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		bool m_Instanced;
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>
		/// Bounds here is a zero-size box at the transform's position, unlike Unity, where it
		/// encloses the rendered geometry in world space.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Instanced = false; }
		}
		// Reading material gives this renderer its own copies, as in Unity.
		public Material material
		{
			get { Instance(); return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { sharedMaterial = value; m_Instanced = true; }
		}
		public Material[] materials { get { Instance(); return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])(value ?? new Material[0]).Clone(); m_Instanced = true; } }
		void Instance()
		{
			if (m_Instanced) return;
			if (m_Materials.Length == 0) m_Materials = new Material[] { new Material(Shader.Find("Diffuse")) };
			for (int i = 0; i < m_Materials.Length; i++)
				if (m_Materials[i] != null) { Material m = new Material(m_Materials[i]); m.name = m_Materials[i].name + " (Instance)"; m_Materials[i] = m; }
			m_Instanced = true;
		}
	}
	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer
	{
	}
	public class Camera : Behaviour
	{
		public Camera() { fieldOfView = 60f; nearClipPlane = 0.3f; farClipPlane = 1000f; orthographicSize = 5f; rect = new Rect(0f, 0f, 1f, 1f); }
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Scene.Objects)
					if (go.activeInHierarchy && go.tag == "MainCamera")
						foreach (Component c in go.m_Components)
							if (c is Camera && ((Camera)c).enabled && !c.m_Destroyed) return (Camera)c;
				return null;
			}
		}

		public float fieldOfView { get; set; }
		public float nearClipPlane { get; set; }
		public float farClipPlane { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; }
		public Rect rect { get; set; }
		public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect { get { float h = pixelHeight; return h > 0f ? pixelWidth / h : 1f; } }

		float HalfHeightAt(float z) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			float hh = HalfHeightAt(p.z), hw = hh * aspect;
			Vector3 local = new Vector3((p.x * 2f - 1f) * hw, (p.y * 2f - 1f) * hh, p.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float z = local.z;
			float hh = orthographic ? orthographicSize : HalfHeightAt(Mathf.Abs(z) > 1E-06f ? z : 1E-06f), hw = hh * aspect;
			return new Vector3((local.x / hw + 1f) * 0.5f, (local.y / hh + 1f) * 0.5f, z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Ray ViewportPointToRay(Vector3 p)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane + 1f));
			return new Ray(near, far - near);
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
	}

	public class Light : Behaviour
	{
	}

	// The camera's lens-flare layer (scripts find it by name, GetComponent("FlareLayer")).
	public sealed class FlareLayer : Behaviour { }

	public class Projector : Behaviour
	{
		public Material material { get; set; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1280 by 720 here, whereas in Unity it follows the actual
		/// window or display.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class QualitySettings
	{
		static int s_Level = 3;
		public static QualityLevel currentLevel { get { return (QualityLevel)s_Level; } set { s_Level = (int)value; } }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		/// <summary>
		/// These draw calls do nothing in this stub, while in Unity they draw in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
