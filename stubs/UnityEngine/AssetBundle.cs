// Stands in for the Unity engine: AssetBundle, here a zip of named entries (the stand-in's own container format).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		readonly List<Object> m_Loaded = new List<Object>();

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			var bundle = new AssetBundle();
			try
			{
				using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
					foreach (var entry in zip.Entries)
					{
						if (entry.FullName.EndsWith("/")) continue;
						var ms = new MemoryStream();
						using (var s = entry.Open()) s.CopyTo(ms);
						bundle.m_Entries[entry.FullName] = ms.ToArray();
					}
			}
			catch (InvalidDataException)
			{
				Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
				return null;
			}
			return bundle;
		}

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			// The request is already done when returned; in Unity it completes on a later frame.
			var request = new AssetBundleCreateRequest { m_Bundle = LoadFromMemory(binary) };
			request.Finish();
			return request;
		}

		public string[] GetAllAssetNames()
		{
			var names = new List<string>();
			foreach (var key in m_Entries.Keys) names.Add(key.ToLowerInvariant());
			return names.ToArray();
		}

		// An asset is found by its full entry name, its file name, or its file name without extension.
		string Find(string name)
		{
			foreach (var key in m_Entries.Keys)
				if (string.Equals(key, name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileName(key), name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileNameWithoutExtension(key), name, StringComparison.OrdinalIgnoreCase))
					return key;
			return null;
		}

		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public Object LoadAsset(string name, Type type)
		{
			string key = Find(name);
			if (key == null) return null;
			string assetName = Path.GetFileNameWithoutExtension(key);
			// Only a TextAsset gets the entry's bytes; any other type yields a blank placeholder,
			// unlike Unity, which deserializes the stored object.
			Object asset = type.IsAssignableFrom(typeof(TextAsset)) ? TextAsset.FromBytes(assetName, m_Entries[key]) : Resources.Placeholder(type, assetName);
			m_Loaded.Add(asset);
			return asset;
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			var request = new AssetBundleRequest { m_Asset = LoadAsset(name, type) };
			request.Finish();
			return request;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (var o in m_Loaded) Object.DestroyImmediate(o);
			m_Loaded.Clear();
			m_Destroyed = true;
		}
	}
}
