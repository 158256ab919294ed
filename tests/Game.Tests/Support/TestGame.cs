using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Xunit;

// The engine and the game's singletons are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Shared test support: a fresh engine with its own persistent data folder, a GameController to run the
// game's coroutines and requests on, and master-data tables made from rows with the game's own writer.
public static class TestGame
{
	// A fresh engine; returns the persistent data folder (empty).
	public static string Reset()
	{
		EngineHost.Reset();
		// A new process: requests a previous test left in flight no longer hold KT_WWW's access slots.
		typeof(KT_WWW).GetField("m_isInitOnce", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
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

	// Runs frames until done, failing the test on a time-out (game time).
	public static void RunUntil(Func<bool> done, float timeoutSeconds = 60f)
	{
		Assert.True(EngineHost.RunUntil(done, timeoutSeconds), "timed out");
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
