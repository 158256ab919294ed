// Stand-in for the Unity engine: meshes, materials, shaders, textures, sprites, fonts and GL/Graphics (state only, nothing is drawn).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear }
	public enum RenderTextureFormat { ARGB32 = 0 }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

		/// <summary>
		/// Any name gives a shader here. It is made and cached on first use, so the result is null
		/// only for a null name, whereas Unity returns null when no shader of that name exists.
		/// </summary>
		public static Shader Find(string name)
		{
			if (name == null) return null;
			if (!s_Shaders.TryGetValue(name, out var s)) s_Shaders[name] = s = new Shader { name = name };
			return s;
		}

		public static int PropertyToID(string name)
		{
			lock (s_Ids)
			{
				if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
				return id;
			}
		}
	}

	public sealed class MaterialPropertyBlock
	{
		readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

		public void Clear() { m_Values.Clear(); }
		public void SetColor(string name, Color value) { m_Values[Shader.PropertyToID(name)] = value; }
		public void SetColor(int id, Color value) { m_Values[id] = value; }
		public void SetVector(string name, Vector4 value) { m_Values[Shader.PropertyToID(name)] = value; }
		public void SetTexture(string name, Texture value) { m_Values[Shader.PropertyToID(name)] = value; }
		public void SetTexture(int id, Texture value) { m_Values[id] = value; }
	}

	public class Material : Object
	{
		readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

		Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			mainTextureOffset = source.mainTextureOffset;
			m_Values = new Dictionary<int, object>(source.m_Values);
		}

		public Shader shader { get; set; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get; set; }

		public void SetColor(string name, Color value) { m_Values[Shader.PropertyToID(name)] = value; }
		public Color GetColor(string name) { return m_Values.TryGetValue(Shader.PropertyToID(name), out var v) ? (Color)v : Color.white; }
		public void SetVector(string name, Vector4 value) { m_Values[Shader.PropertyToID(name)] = value; }
		public void SetTexture(string name, Texture value) { m_Values[Shader.PropertyToID(name)] = value; }
		public Texture GetTexture(string name) { return m_Values.TryGetValue(Shader.PropertyToID(name), out var v) ? v as Texture : null; }
		public void SetMatrix(string name, Matrix4x4 value) { m_Values[Shader.PropertyToID(name)] = value; }
		/// <summary>
		/// Always returns true and sets nothing up, whereas Unity activates the pass for rendering
		/// and returns false when it cannot.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0], m_Uv2 = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Vector3[] vertices { get => Copy(m_Vertices); set => m_Vertices = Copy(value); }
		public Vector3[] normals { get => Copy(m_Normals); set => m_Normals = Copy(value); }
		public Vector2[] uv { get => Copy(m_Uv); set => m_Uv = Copy(value); }
		public Vector2[] uv2 { get => Copy(m_Uv2); set => m_Uv2 = Copy(value); }
		public Color[] colors { get => Copy(m_Colors); set => m_Colors = Copy(value); }
		public Bounds bounds { get; set; }

		/// <summary>
		/// The submesh argument is ignored and the array replaces every triangle. Bounds are not
		/// recalculated here, whereas Unity's SetTriangles recalculates them by default.
		/// </summary>
		public void SetTriangles(int[] triangles, int submesh) { m_Triangles = Copy(triangles); }

		public void Clear()
		{
			m_Vertices = new Vector3[0]; m_Normals = new Vector3[0];
			m_Uv = new Vector2[0]; m_Uv2 = new Vector2[0];
			m_Colors = new Color[0]; m_Triangles = new int[0];
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (var v in m_Vertices)
			{
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			var b = new Bounds();
			b.SetMinMax(min, max);
			bounds = b;
		}

		/// <summary>
		/// Normals and uv2 of the sources are not carried into the result here, whereas Unity's
		/// CombineMeshes combines those channels as well.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine)
		{
			var verts = new List<Vector3>(); var uvs = new List<Vector2>(); var cols = new List<Color>(); var tris = new List<int>();
			foreach (var ci in combine)
			{
				if (ci.mesh == null) continue;
				int start = verts.Count;
				foreach (var v in ci.mesh.m_Vertices) verts.Add(ci.transform.MultiplyPoint3x4(v));
				uvs.AddRange(ci.mesh.m_Uv);
				cols.AddRange(ci.mesh.m_Colors);
				foreach (int t in ci.mesh.m_Triangles) tris.Add(t + start);
			}
			Clear();
			m_Vertices = verts.ToArray();
			if (uvs.Count == verts.Count) m_Uv = uvs.ToArray();
			if (cols.Count == verts.Count) m_Colors = cols.ToArray();
			m_Triangles = tris.ToArray();
			RecalculateBounds();
		}
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public int anisoLevel { get; set; } = 1;
	}

	public sealed class Texture2D : Texture
	{
		Color[] m_Pixels;

		Texture2D() : this(1, 1) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			base.width = width;
			base.height = height;
			this.format = format;
		}

		public TextureFormat format { get; private set; }

		Color[] Pixels { get { return m_Pixels ??= new Color[width * height]; } }

		/// <summary>
		/// Out-of-range coordinates are always clamped here, while Unity clamps or repeats them
		/// according to wrapMode.
		/// </summary>
		public Color GetPixel(int x, int y)
		{
			x = Math.Clamp(x, 0, width - 1); y = Math.Clamp(y, 0, height - 1);
			return Pixels[y * width + x];
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color;
		}

		// Nothing is rendered here, so the pixels read from the active render target are blank.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					SetPixel(destX + x, destY + y, new Color(0f, 0f, 0f, 0f));
		}

		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		// Shelf packing into a power-of-two atlas; the atlas takes the needed size, the rects come back in 0..1.
		public Rect[] PackTextures(Texture2D[] textures, int padding)
		{
			int w = 1;
			foreach (var t in textures) while (w < t.width) w <<= 1;
			while (true)
			{
				var rects = new Rect[textures.Length];
				int x = 0, y = 0, row = 0, h = 0;
				bool fits = true;
				for (int i = 0; i < textures.Length; i++)
				{
					var t = textures[i];
					if (x + t.width > w) { x = 0; y += row + padding; row = 0; }
					if (x + t.width > w) { fits = false; break; }
					rects[i] = new Rect(x, y, t.width, t.height);
					x += t.width + padding;
					row = Math.Max(row, t.height);
					h = Math.Max(h, y + t.height);
				}
				if (!fits || h > w * 2) { w <<= 1; continue; }
				int ph = 1;
				while (ph < h) ph <<= 1;
				// Resetting m_Pixels leaves the atlas blank, because the source pixels are not
				// copied into it as Unity does. No maximum atlas size limits w here either.
				width = w; height = ph; m_Pixels = null;
				for (int i = 0; i < rects.Length; i++)
					rects[i] = new Rect(rects[i].x / w, rects[i].y / ph, rects[i].width / w, rects[i].height / ph);
				return rects;
			}
		}

		/// <summary>
		/// Every format is written as four bytes per pixel including alpha, while Unity writes no
		/// alpha channel for RGB24 textures.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = GetPixel(x, y);
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			var idat = new MemoryStream();
			using (var z = new ZLibStream(idat, CompressionLevel.Fastest, true)) raw.WriteTo(z);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new byte[13];
			BE(ihdr, 0, (uint)width); BE(ihdr, 4, (uint)height);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", idat.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BE(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			BE(head, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			uint crc = 0xFFFFFFFFu;
			void Crc(byte[] b, int from) { for (int i = from; i < b.Length; i++) { crc ^= b[i]; for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1)); } }
			Crc(head, 4); Crc(data, 0);
			var tail = new byte[4];
			BE(tail, 0, ~crc);
			s.Write(head); s.Write(data); s.Write(tail);
		}
	}

	public sealed class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			base.width = width;
			base.height = height;
			this.format = format;
		}

		public RenderTextureFormat format { get; }
		public bool useMipMap { get; set; }
		public bool autoGenerateMips { get; set; } = true;
		public bool IsCreated() { return m_Created; }
		public bool Create() { return m_Created = true; }
		public void Release() { m_Created = false; }
		bool m_Created;
	}

	public sealed class Sprite : Object
	{
		Sprite() { }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, m_Pivot = pivot, pixelsPerUnit = pixelsPerUnit };
		}

		Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect => rect;
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds
		{
			get
			{
				var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
				return new Bounds(new Vector3((0.5f - m_Pivot.x) * size.x, (0.5f - m_Pivot.y) * size.y, 0f), size);
			}
		}
	}

	public class Font : Object
	{
	}

	public static class GL
	{
		public const int QUADS = 7;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void TexCoord2(float x, float y) { }
		public static void Color(Color c) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
	}

	public static class Graphics
	{
		public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Fixed strings in this stub, where Unity reports the device the game runs on.
		/// </summary>
		public static string operatingSystem => "Android OS (stand-in)";
		public static string deviceModel => "UnityEngine stand-in";
	}
}
