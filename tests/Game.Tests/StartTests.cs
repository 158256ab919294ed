using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The start (start/, one process per start, as on a device) against the server stand-in hosted here on a
// free port: title, block list, licence, login, data, game data and banners, Home.
public class StartTests
{
	[Fact]
	public void ANewPlayerReachesHomeAndTheSecondStartIsTheSameUser()
	{
		string device = TestGame.Reset(), cert = device + ".pem";
		using (GameServer.HttpServer server = GameServer.Program.Start(0, device + ".json", cert))
		{
			string first = StartGame(server, device, cert);
			Assert.Contains("[start] tap SP_License(Clone) / Button_Agree", first);
			Assert.Contains("[start] load scene Home", first);
			Assert.EndsWith("[start] the game rests in Home as user 100001", first.TrimEnd());

			// The account id kept on the device logs in as the same user; the licence is agreed already.
			string second = StartGame(server, device, cert);
			Assert.DoesNotContain("SP_License", second);
			Assert.EndsWith("[start] the game rests in Home as user 100001", second.TrimEnd());
		}
	}

	[Fact]
	public void AWarnedPlayerGoesOnToHomeAndAStoppedPlayerIsHeldAtTheTitle()
	{
		string device = TestGame.Reset();
		PlayerPrefs.SetString("ACCOUNT_ID", "device-1");
		PlayerPrefs.Save();
		string state = device + ".json", cert = device + ".pem";
		foreach (int block in new[] { 1, 2 })
		{
			File.WriteAllText(state, "{\"next_user_id\":100002,\"users\":[{\"account_id\":\"device-1\",\"user_id\":100001,\"inquiry_user_id\":\"100000001\",\"block\":" + block + ",\"block_messages\":[\"Warned\"]}]}");
			using (GameServer.HttpServer server = GameServer.Program.Start(0, state, cert))
			{
				// The title shows the message; once it is closed a warning (1) lets the game on, a stop (2) keeps it there.
				string run = StartGame(server, device, cert);
				Assert.Contains("[start] tap Blacklist(Clone) / Button_Close", run);
				Assert.EndsWith(block == 1 ? "[start] the game rests in Home as user 100001" : "[start] held at the title by the block list", run.TrimEnd());
			}
		}
	}

	// One start of the game: start/ as a process of its own, with the device's folder, against the server.
	internal static string StartGame(GameServer.HttpServer server, string device, string cert)
	{
		var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
		foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Start.dll"), "--port", server.Port.ToString(), "--data", device, "--cert", cert, "--timeout", "120" })
			info.ArgumentList.Add(arg);
		using (Process process = Process.Start(info))
		{
			Task<string> errors = process.StandardError.ReadToEndAsync();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			Assert.Equal("", errors.Result);
			return output;
		}
	}
}
