using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LitJson;

// The game server for a test: an HTTP server on 127.0.0.1 that answers each form POST (protocol, value) with the
// reply JSON the test set for that protocol, and keeps the requests it got; a GET gets the bundle the test set for its
// path (404 else). It points NetConf's URL and bundle root at itself.
public sealed class ReplyServer : IDisposable
{
	readonly HttpListener m_Listener = new HttpListener();
	readonly Dictionary<E_PROTOCOL, Queue<string>> m_Replies = new Dictionary<E_PROTOCOL, Queue<string>>();
	readonly Dictionary<string, byte[]> m_Bundles = new Dictionary<string, byte[]>();
	readonly List<KeyValuePair<E_PROTOCOL, JsonData>> m_Requests = new List<KeyValuePair<E_PROTOCOL, JsonData>>();

	public ReplyServer()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string url = "http://127.0.0.1:" + port + "/";
		m_Listener.Prefixes.Add(url);
		m_Listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
		NetConf.Instance.SetURL(url);
		NetConf.Instance.SaveDownloadRoot(url);
	}

	// The bundle the readers ask for by this name (CachedAssetBundle's hashed path), holding these assets (blank: the
	// engine stand-in makes a placeholder of the asked type, as the server stand-in serves its art).
	public void Bundle(string name, params string[] assets)
	{
		MemoryStream ms = new MemoryStream();
		using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			foreach (string asset in assets) zip.CreateEntry(asset);
		lock (m_Bundles) m_Bundles["/" + CachedAssetBundle.GetHashedPath(name) + ".unity3d"] = ms.ToArray();
	}

	// The next request of this protocol gets this reply (JSON as the server writes it); replies queue up.
	public void Reply(E_PROTOCOL protocol, string json)
	{
		lock (m_Replies)
		{
			if (!m_Replies.ContainsKey(protocol)) m_Replies[protocol] = new Queue<string>();
			m_Replies[protocol].Enqueue(json);
		}
	}

	// The requests of this protocol so far (their value JSON), oldest first.
	public List<JsonData> Requests(E_PROTOCOL protocol)
	{
		lock (m_Requests) return m_Requests.FindAll(r => r.Key == protocol).ConvertAll(r => r.Value);
	}

	void Serve()
	{
		while (m_Listener.IsListening)
		{
			HttpListenerContext context;
			try { context = m_Listener.GetContext(); }
			catch (Exception) { return; }
			if (context.Request.HttpMethod == "GET")
			{
				byte[] bundle = null;
				lock (m_Bundles)
					foreach (KeyValuePair<string, byte[]> b in m_Bundles)
						if (context.Request.Url.AbsolutePath.EndsWith(b.Key)) bundle = b.Value;
				if (bundle == null) context.Response.StatusCode = 404;
				else context.Response.OutputStream.Write(bundle, 0, bundle.Length);
				context.Response.Close();
				continue;
			}
			string body = new StreamReader(context.Request.InputStream).ReadToEnd();
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0) form[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			E_PROTOCOL protocol = (E_PROTOCOL)int.Parse(form["protocol"]);
			lock (m_Requests) m_Requests.Add(new KeyValuePair<E_PROTOCOL, JsonData>(protocol, JsonMapper.ToObject(form["value"])));
			string reply;
			lock (m_Replies)
			{
				Queue<string> queue;
				// No reply set: the server's "temporarily disabled" error.
				reply = m_Replies.TryGetValue(protocol, out queue) && queue.Count > 0 ? queue.Dequeue() : "{\"errorCode\":" + (int)E_ERROR.TEMP_DISABLE + "}";
			}
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(reply);
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	public void Dispose()
	{
		m_Listener.Close();
	}
}

// Parts of replies and rows as the server and the data hold them.
public static class Replies
{
	// Self data (SelfData takes its formation arrays as they come).
	public static string Self(string fields)
	{
		return "\"slf\":{" + fields + ",\"pfs\":[false,false,false,false],\"afs\":[0,0,0,0]}";
	}

	// A time as the server sends it: seconds from now (ao) and the date (dt), which must agree (the game takes the
	// server's clock offset from them).
	public static string Time(int secondsFromNow)
	{
		return "{\"ao\":" + secondsFromNow + ",\"dt\":\"" + DateTime.Now.AddSeconds(secondsFromNow).ToString("yyyy/MM/dd HH:mm:ss") + "\"}";
	}

	public static string Now { get { return Time(0); } }

	// A row: text fields empty, not absent.
	public static T Row<T>(T row) where T : ConstBaseData
	{
		foreach (System.Reflection.PropertyInfo p in typeof(T).GetProperties())
			if (p.PropertyType == typeof(string) && p.CanWrite && p.GetValue(row) == null) p.SetValue(row, string.Empty);
		return row;
	}

	// A fresh game with its main scene, the server for the test, this game data (JSON) and these rows.
	public static ReplyServer Start(string gd = "{}", Dictionary<string, ConstBaseData[]> rows = null)
	{
		TestGame.Reset();
		TestGame.StartController();
		ReplyServer server = new ReplyServer();
		TestUI.Start();
		TestGame.LoadTables(rows ?? new Dictionary<string, ConstBaseData[]>());
		GameData.Instance.RecieveData(JsonMapper.ToObject<GameData.NetworkData>(gd));
		return server;
	}
}
