// Stands in for the Unity engine: Application (an Android player whose data folder belongs to the run) and Caching.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		WebGLPlayer = 17,
		PSP2 = 26,
		PS_VITA = 1026,
	}

	public enum SystemLanguage
	{
		English = 10,
		Japanese = 22,
	}

	public static class Application
	{
		public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

		public static RuntimePlatform platform { get { return EngineHost.Platform; } }
		/// <summary>
		/// Fixed at Japanese here; Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string dataPath { get { return EngineHost.DataPath ?? AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		public static string persistentDataPath
		{
			get
			{
				string path = EngineHost.PersistentDataPath ?? Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
					?? Path.Combine(Directory.GetCurrentDirectory(), "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Only records the URL for the host to check; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); }
		public static void Quit() { EngineHost.QuitRequested = true; }
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

		// The device gives no advertising id here.
		public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod) { return false; }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool CleanCache() { return true; }
	}
}
