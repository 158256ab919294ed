// Stands in for the game's server: a small HTTP/1.1 server on 127.0.0.1 (TcpListener). One port speaks both
// plain HTTP and HTTPS (told apart by the first byte, a TLS handshake being 0x16), because the client forces its
// bundle root (login's d_root) to https. The certificate is a self-signed one for 127.0.0.1, kept in a PEM file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	public sealed class HttpServer : IDisposable
	{
		const int MaxHead = 64 * 1024;
		const int MaxBody = 16 * 1024 * 1024;

		readonly TcpListener m_Listener;
		readonly X509Certificate2 m_Certificate;
		readonly Api m_Api;
		readonly Content m_Content;
		readonly CancellationTokenSource m_Stop = new CancellationTokenSource();

		public int Port { get; private set; }

		public HttpServer(int port, X509Certificate2 certificate, Api api, Content content)
		{
			m_Certificate = certificate;
			m_Api = api;
			m_Content = content;
			m_Listener = new TcpListener(IPAddress.Loopback, port);
			m_Listener.Start();
			Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
			Task.Run(AcceptLoop);
		}

		public void Dispose()
		{
			m_Stop.Cancel();
			m_Listener.Stop();
		}

		async Task AcceptLoop()
		{
			while (!m_Stop.IsCancellationRequested)
			{
				TcpClient client;
				try { client = await m_Listener.AcceptTcpClientAsync(m_Stop.Token); }
				catch (Exception) { return; }
				_ = Task.Run(() => Serve(client));
			}
		}

		async Task Serve(TcpClient client)
		{
			using (client)
			using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(m_Stop.Token))
			{
				timeout.CancelAfter(TimeSpan.FromSeconds(30));
				try
				{
					var first = new byte[1];
					if (await client.Client.ReceiveAsync(first, SocketFlags.Peek, timeout.Token) == 0) return;
					Stream stream = client.GetStream();
					if (first[0] == 0x16)
					{
						var ssl = new SslStream(stream);
						try { await ssl.AuthenticateAsServerAsync(new SslServerAuthenticationOptions { ServerCertificate = m_Certificate }, timeout.Token); }
						catch (Exception e) when (e is IOException || e is AuthenticationException)
						{
							Console.WriteLine("GameServer: TLS handshake failed (the client must trust the certificate file): " + e.Message);
							return;
						}
						stream = ssl;
					}
					using (stream)
						await Exchange(stream, timeout.Token);
				}
				catch (Exception e) when (e is IOException || e is OperationCanceledException || e is SocketException || e is AuthenticationException)
				{
				}
			}
		}

		// One request, one response, then the connection closes.
		async Task Exchange(Stream stream, CancellationToken token)
		{
			var head = new MemoryStream();
			var buffer = new byte[8192];
			int end = -1;
			while (end < 0)
			{
				int n = await stream.ReadAsync(buffer, token);
				if (n == 0) return;
				head.Write(buffer, 0, n);
				end = IndexOfHeadEnd(head.GetBuffer(), (int)head.Length);
				if (end < 0 && head.Length > MaxHead) { await Respond(stream, 431, "text/plain", Encoding.ASCII.GetBytes("head too large"), token); return; }
			}
			byte[] raw = head.ToArray();
			string[] lines = Encoding.ASCII.GetString(raw, 0, end).Split("\r\n");
			string[] requestLine = lines[0].Split(' ');
			if (requestLine.Length < 2) { await Respond(stream, 400, "text/plain", new byte[0], token); return; }
			var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			for (int i = 1; i < lines.Length; i++)
			{
				int colon = lines[i].IndexOf(':');
				if (colon > 0) headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
			}

			// Only Content-Length sizes the body here. A request sent with Transfer-Encoding:
			// chunked is read as having an empty body, so a POST sent that way gets 400 "no
			// protocol". HTTP/1.1 requires a server to accept chunked bodies.
			int length = 0;
			string value;
			if (headers.TryGetValue("Content-Length", out value) && (!int.TryParse(value, out length) || length < 0 || length > MaxBody))
			{
				await Respond(stream, 413, "text/plain", new byte[0], token);
				return;
			}
			var body = new byte[length];
			int have = Math.Min(length, raw.Length - (end + 4));
			Array.Copy(raw, end + 4, body, 0, have);
			while (have < length)
			{
				int n = await stream.ReadAsync(body.AsMemory(have, length - have), token);
				if (n == 0) return;
				have += n;
			}

			string method = requestLine[0];
			string path = requestLine[1];
			int query = path.IndexOf('?');
			if (query >= 0) path = path.Substring(0, query);
			string host;
			if (!headers.TryGetValue("Host", out host)) host = "127.0.0.1:" + Port;

			if (method == "POST")
			{
				Dictionary<string, string> form = ParseForm(Encoding.UTF8.GetString(body));
				string protocolText;
				int protocol;
				if (!form.TryGetValue("protocol", out protocolText) || !int.TryParse(protocolText, out protocol))
				{
					await Respond(stream, 400, "text/plain", Encoding.ASCII.GetBytes("no protocol"), token);
					return;
				}
				string valueText;
				form.TryGetValue("value", out valueText);
				int errorCode;
				string json;
				try { json = m_Api.Handle(protocol, valueText, host, out errorCode); }
				catch (Exception e)
				{
					Console.WriteLine("GameServer: POST protocol " + protocol + " failed: " + e);
					await Respond(stream, 500, "text/plain", new byte[0], token);
					return;
				}
				Console.WriteLine("GameServer: POST protocol " + protocol + " (" + (E_PROTOCOL)protocol + ") -> errorCode " + errorCode);
				await Respond(stream, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json), token);
			}
			else if (method == "GET")
			{
				byte[] file = m_Content.Get(path);
				Console.WriteLine("GameServer: GET " + path + " -> " + (file != null ? "200, " + file.Length + " bytes" : "404"));
				if (file != null) await Respond(stream, 200, "application/octet-stream", file, token);
				else await Respond(stream, 404, "text/plain", Encoding.ASCII.GetBytes("not found"), token);
			}
			else
			{
				// HEAD also gets 405 here, whereas a general-purpose HTTP/1.1 server must support
				// both GET and HEAD.
				await Respond(stream, 405, "text/plain", new byte[0], token);
			}
		}

		static int IndexOfHeadEnd(byte[] data, int length)
		{
			for (int i = 0; i + 3 < length; i++)
				if (data[i] == '\r' && data[i + 1] == '\n' && data[i + 2] == '\r' && data[i + 3] == '\n') return i;
			return -1;
		}

		static Dictionary<string, string> ParseForm(string body)
		{
			var form = new Dictionary<string, string>(StringComparer.Ordinal);
			foreach (string pair in body.Split('&'))
			{
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				form[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return form;
		}

		static async Task Respond(Stream stream, int status, string type, byte[] body, CancellationToken token)
		{
			string reason = status == 200 ? "OK" : status == 404 ? "Not Found" : "Error";
			string head = "HTTP/1.1 " + status + " " + reason + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
			await stream.WriteAsync(Encoding.ASCII.GetBytes(head), token);
			await stream.WriteAsync(body, token);
			await stream.FlushAsync(token);
		}

		// The certificate in the PEM file (certificate and key), made anew when the file is absent or expired.
		// The game trusts it through the file (start/ hands it to the engine stand-in's WWW).
		public static X509Certificate2 LoadOrCreateCertificate(string path)
		{
			X509Certificate2 existing = LoadCertificate(path);
			if (existing != null) return existing;
			bool replace = File.Exists(path);
			using (ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
			{
				var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256);
				var names = new SubjectAlternativeNameBuilder();
				names.AddIpAddress(IPAddress.Loopback);
				names.AddDnsName("localhost");
				request.CertificateExtensions.Add(names.Build());
				request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
				X509Certificate2 created = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
				string temp = path + "." + Environment.ProcessId + ".tmp";
				File.WriteAllText(temp, created.ExportCertificatePem() + "\n");
				if (!OperatingSystem.IsWindows()) File.SetUnixFileMode(temp, UnixFileMode.UserRead | UnixFileMode.UserWrite);
				File.AppendAllText(temp, key.ExportPkcs8PrivateKeyPem() + "\n");
				// A server starting at the same time may have made the file first: then both use that one.
				try { File.Move(temp, path, replace); }
				catch (IOException) { File.Delete(temp); }
				return X509Certificate2.CreateFromPemFile(path);
			}
		}

		// null when the file is absent, unreadable or about to expire.
		static X509Certificate2 LoadCertificate(string path)
		{
			if (!File.Exists(path)) return null;
			try
			{
				X509Certificate2 cert = X509Certificate2.CreateFromPemFile(path);
				return cert.HasPrivateKey && cert.NotAfter > DateTime.Now.AddDays(1) ? cert : null;
			}
			catch (CryptographicException)
			{
				return null;
			}
		}
	}
}
