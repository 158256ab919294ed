// Stands in for the game's server: a console program on 127.0.0.1 that answers the game's requests and serves
// the data it downloads after login.
//   GameServer [--port N] [--state FILE] [--cert FILE]
//   --port   the port (default 8642, the one src/Resources/Conf/ReleaseServer.txt names; 0 takes a free one)
//   --state  a JSON file the users are kept in, so they outlive a restart of the server (default: memory only)
//   --cert   the PEM file with the certificate the server's https side shows (made when absent); the game's
//            host (start/) hands it to the engine stand-in's WWW, since the client forces its bundle root to https
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public const int DefaultPort = 8642;

		public static HttpServer Start(int port, string statePath, string certPath)
		{
			var content = new Content(DateTime.Now);
			var api = new Api(new UserStore(statePath), content);
			return new HttpServer(port, HttpServer.LoadOrCreateCertificate(certPath), api, content);
		}

		public static int Main(string[] args)
		{
			int port = DefaultPort;
			string statePath = null;
			string certPath = Path.Combine(Path.GetTempPath(), "gameserver-127.0.0.1.pem");
			for (int i = 0; i < args.Length; i++)
			{
				string next = i + 1 < args.Length ? args[i + 1] : null;
				if (args[i] == "--port" && next != null && int.TryParse(next, out port)) i++;
				else if (args[i] == "--state" && next != null) { statePath = next; i++; }
				else if (args[i] == "--cert" && next != null) { certPath = next; i++; }
				else
				{
					Console.Error.WriteLine("usage: GameServer [--port N] [--state FILE] [--cert FILE]");
					return 2;
				}
			}

			using (HttpServer server = Start(port, statePath, certPath))
			{
				Console.WriteLine("GameServer: listening on 127.0.0.1:" + server.Port + " (http and https; certificate " + Path.GetFullPath(certPath) + ")");
				var stop = new ManualResetEventSlim();
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
				AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
				stop.Wait();
			}
			return 0;
		}
	}
}
