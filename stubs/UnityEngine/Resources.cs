// Stands in for the Unity engine: Resources (files under a Resources folder beside the build) and TextAsset.
using System;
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

		/// <summary>A file of the Resources folder is a TextAsset; a path that names no file gives null, as in Unity.</summary>
		public static Object Load(string path)
		{
			string dir = Directory.Exists(Root) ? Root : null;
			string[] parts = path.Replace('\\', '/').Split('/');
			for (int i = 0; i < parts.Length - 1 && dir != null; i++) dir = Match(Directory.GetDirectories(dir), parts[i], false);
			string file = dir == null ? null : Match(Directory.GetFiles(dir), parts[parts.Length - 1], true);
			return file == null ? null : TextAsset.FromBytes(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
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
