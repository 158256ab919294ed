// Stands in for the Unity engine: Resources (files under a Resources folder beside the build) and TextAsset.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];

		public byte[] bytes { get { return m_Bytes; } }
		public string text
		{
			get
			{
				using (var reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		internal static TextAsset FromBytes(string name, byte[] bytes) { return new TextAsset { name = name, m_Bytes = bytes }; }
	}

	public static class Resources
	{
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		/// <summary>A file of the Resources folder is a TextAsset, a sound file (.ogg, .wav, .mp3) an AudioClip, an image (.png)
		/// a Texture2D of the size its header gives (an empty file: none); both blank, nothing is played or drawn here. A path
		/// that names no file gives null, as in Unity.</summary>
		public static Object Load(string path)
		{
			string dir = Directory.Exists(Root) ? Root : null;
			string[] parts = path.Replace('\\', '/').Split('/');
			for (int i = 0; i < parts.Length - 1 && dir != null; i++) dir = Match(Directory.GetDirectories(dir), parts[i], false);
			string file = dir == null ? null : Match(Directory.GetFiles(dir), parts[parts.Length - 1], true);
			if (file == null) return null;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (ext == ".ogg" || ext == ".wav" || ext == ".mp3") return Placeholder(typeof(AudioClip), Path.GetFileNameWithoutExtension(file));
			if (ext == ".png")
			{
				byte[] png = File.ReadAllBytes(file);
				bool sized = png.Length >= 24;
				return new Texture2D(sized ? BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)) : 0, sized ? BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)) : 0) { name = Path.GetFileNameWithoutExtension(file) };
			}
			return TextAsset.FromBytes(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
		}

		static string Match(string[] entries, string name, bool dropExtension)
		{
			foreach (var e in entries)
			{
				string n = dropExtension ? Path.GetFileNameWithoutExtension(e) : Path.GetFileName(e);
				if (string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) return e;
			}
			return null;
		}

		public static ResourceRequest LoadAsync(string path)
		{
			var request = new ResourceRequest { m_Asset = Load(path) };
			request.Finish();
			return request;
		}

		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			op.Finish();
			return op;
		}

		/// <summary>A blank stand-in for an asset the engine would decode (art, sound, prefabs).</summary>
		internal static Object Placeholder(Type type, string name)
		{
			Object o;
			if (type == typeof(GameObject))
			{
				Engine.creatingAsset = true;
				try { o = new GameObject(name); }
				finally { Engine.creatingAsset = false; }
				return o;
			}
			try { o = (Object)Activator.CreateInstance(type, true); }
			catch (MissingMethodException)
			{
				o = (Object)RuntimeHelpers.GetUninitializedObject(type);
				o.m_Id = Object.NextId();
			}
			o.name = name;
			return o;
		}
	}
}
