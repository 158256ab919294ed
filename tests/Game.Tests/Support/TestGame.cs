using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Xunit;

// The engine and the game's singletons are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Shared test support: a fresh engine with its own persistent data folder, a GameController to run the
// game's coroutines and requests on, and master-data tables made from rows with the game's own writer.
public static class TestGame
{
	// The game's and the SDK stand-ins' statics as a new process starts with them, read before any test ran: for each,
	// its start value (a value, a text or null), a copy of its start array, or a new object as its initializer made.
	static readonly List<KeyValuePair<FieldInfo, Func<object>>> s_Statics = new List<KeyValuePair<FieldInfo, Func<object>>>();

	// The run's temp folder, removed at the end of the run; each Reset removes what the tests left in it but the folder
	// in use and the files beside it (a test may start the game again on its folder after a Reset).
	static readonly string s_Run = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	[ModuleInitializer]
	internal static void ReadStatics()
	{
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(s_Run, true);
		foreach (Assembly assembly in new[] { typeof(GameController).Assembly, typeof(Prime31.GoogleIAB).Assembly })
			foreach (Type type in assembly.GetTypes())
				if (!type.ContainsGenericParameters && !type.Name.StartsWith("<"))
					foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!field.IsLiteral && !field.IsInitOnly)
						{
							object start = field.GetValue(null);
							Array array = start as Array;
							s_Statics.Add(new KeyValuePair<FieldInfo, Func<object>>(field, start == null || start is ValueType || start is string ? () => start
								: array != null ? () => array.Clone() : () => Activator.CreateInstance(start.GetType(), true)));
						}
	}

	// A fresh engine and the game's statics as a new process has them (they outlive the engine: singletons such as
	// GameData and ConstData, the readers' caches, flags, counters); returns the persistent data folder (empty).
	public static string Reset()
	{
		string inUse = EngineHost.PersistentDataPath;
		foreach (string left in Directory.Exists(s_Run) ? Directory.GetFileSystemEntries(s_Run) : new string[0])
			if (inUse == null || !left.StartsWith(inUse))
			{
				if (Directory.Exists(left)) Directory.Delete(left, true);
				else File.Delete(left);
			}
		EngineHost.Reset();
		foreach (KeyValuePair<FieldInfo, Func<object>> start in s_Statics)
			start.Key.SetValue(null, start.Value());
		string dir = Path.Combine(s_Run, Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		EngineHost.PersistentDataPath = dir;
		return dir;
	}

	// A GameController in the code's own test mode (isAutoTest): Instance, NetConf and a coroutine host.
	public static GameController StartController()
	{
		GameController.isAutoTest = true;
		GameController controller = new GameObject("GameController").AddComponent<GameController>();
		EngineHost.Frame(0f);
		return controller;
	}

	// Runs frames until done, failing the test on a time-out (game time). Work on the game's own threads (files) takes
	// time on the clock: past the time-out, frames go on at the clock's pace until it has passed on the clock too.
	public static void RunUntil(Func<bool> done, float timeoutSeconds = 60f)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		bool ok = EngineHost.RunUntil(done, timeoutSeconds);
		while (!ok && clock.Elapsed.TotalSeconds < timeoutSeconds)
		{
			System.Threading.Thread.Sleep(33);
			ok = EngineHost.RunUntil(done, 1f / 30f);
		}
		Assert.True(ok, "timed out");
	}

	// Runs a coroutine of the game on the controller to its end.
	public static void Run(System.Collections.IEnumerator routine)
	{
		bool done = false;
		GameController.Instance.StartCoroutine(Ended(routine, () => done = true));
		RunUntil(() => done);
	}

	static System.Collections.IEnumerator Ended(System.Collections.IEnumerator routine, Action ended)
	{
		yield return GameController.Instance.StartCoroutine(routine);
		ended();
	}

	// Loads every master-data table into ConstData: the given rows, the rest empty.
	public static void LoadTables(Dictionary<string, ConstBaseData[]> rows)
	{
		MemoryStream ms = new MemoryStream();
		using (ZipOutputStream zip = new ZipOutputStream(ms) { IsStreamOwner = false })
		{
			foreach (string name in GameServer.Content.TableNames)
			{
				ConstBaseData[] tableRows;
				byte[] table = GameServer.Content.Table(rows.TryGetValue(name, out tableRows) ? tableRows : new ConstBaseData[0]);
				zip.PutNextEntry(new ZipEntry(name));
				zip.Write(table, 0, table.Length);
				zip.CloseEntry();
			}
		}
		ConstData.Instance.Reload(new ZipData(ms.ToArray(), null));
	}
}
