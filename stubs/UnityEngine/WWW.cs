// Stands in for the Unity engine: WWW (a real HTTP request through HttpClient; https trusts the system's roots and
// those the host hands EngineHost.TrustCertificate) and WWWForm (urlencoded fields).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		internal byte[] data
		{
			get
			{
				var sb = new StringBuilder();
				foreach (var f in m_Fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(WebUtility.UrlEncode(f.Key)).Append('=').Append(WebUtility.UrlEncode(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public sealed class WWW : IDisposable
	{
		static readonly X509Certificate2Collection s_Trusted = new X509Certificate2Collection();
		static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { SslOptions = { RemoteCertificateValidationCallback = Validate } });
		internal static int s_InFlight;
		static readonly List<WWW> s_Open = new List<WWW>();
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		// The request ends on its own thread (m_Completed); the game sees it done from the next frame on (m_Done),
		// as in Unity, where a request's state changes only between frames.
		volatile bool m_Completed;
		bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();

		public WWW(string url) { Start(url, null); }
		public WWW(string url, WWWForm form) { Start(url, form); }

		/// <summary>
		/// The version is ignored and nothing is cached: every call downloads anew, unlike Unity,
		/// which serves the bundle from its cache when the version matches.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		void Start(string url, WWWForm form)
		{
			var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (form != null)
			{
				request.Content = new ByteArrayContent(form.data);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			Interlocked.Increment(ref s_InFlight);
			lock (s_Open) s_Open.Add(this);
			Task.Run(async () =>
			{
				try
				{
					using (var response = await s_Client.SendAsync(request, m_Cancel.Token))
					{
						m_Bytes = await response.Content.ReadAsByteArrayAsync();
						lock (m_Headers)
						{
							m_Headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
							foreach (var h in response.Headers) m_Headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
							foreach (var h in response.Content.Headers) m_Headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						}
						if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (Exception e)
				{
					m_Error = e is OperationCanceledException ? "Aborted" : e.Message;
				}
				m_Completed = true;
				Interlocked.Decrement(ref s_InFlight);
			});
		}

		internal static void Latch() { lock (s_Open) s_Open.RemoveAll(w => w.m_Done = w.m_Completed); }

		internal static void Trust(X509Certificate2 certificate) { lock (s_Trusted) s_Trusted.Add(certificate); }

		// The system's validation, and a chain that only fails for want of a root is taken when it ends in a trusted certificate.
		static bool Validate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
		{
			if (errors != SslPolicyErrors.RemoteCertificateChainErrors) return errors == SslPolicyErrors.None;
			using (var custom = new X509Chain())
			{
				custom.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
				custom.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
				lock (s_Trusted) custom.ChainPolicy.CustomTrustStore.AddRange(s_Trusted);
				return custom.Build(X509CertificateLoader.LoadCertificate(certificate.GetRawCertData()));
			}
		}

		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// Jumps from 0 to 1 once the request is seen done, unlike Unity, which reports fractional
		/// download progress.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
		public float uploadProgress { get { return m_Done ? 1f : 0f; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		public int size { get { return bytes.Length; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Dictionary<string, string> responseHeaders { get { lock (m_Headers) return new Dictionary<string, string>(m_Headers); } }
		public AssetBundle assetBundle { get { return AssetBundle.LoadFromMemory(bytes); } }
		/// <summary>
		/// Gives a placeholder and ignores the downloaded bytes, unlike Unity, which decodes the
		/// response into the texture.
		/// </summary>
		public Texture2D texture { get { return (Texture2D)Resources.Placeholder(typeof(Texture2D), ""); } }
		public Texture2D textureNonReadable { get { return texture; } }
		/// <summary>
		/// The same for audio: a placeholder, not a clip built from the bytes as in Unity.
		/// </summary>
		public AudioClip GetAudioClip() { return (AudioClip)Resources.Placeholder(typeof(AudioClip), ""); }

		public void Dispose() { m_Cancel.Cancel(); }

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		public static string EscapeURL(string s, Encoding e) { return HttpUtility.UrlEncode(s, e); }
		public static string UnEscapeURL(string s) { return HttpUtility.UrlDecode(s, Encoding.UTF8); }
	}
}
