using UnityEngine;
using System.Collections;

/// <summary>
/// WWWクラスの挙動を修正したもの.
/// WWW.isDone が true になっていたり,
/// WWW.Dispose を呼んでいないために WWW が消されない問題等進化しております.
/// </summary>
public class KT_WWW
{
#region アクセス関数たち
	// Returns an AssetBundle generated from the downloaded data.
	public AssetBundle assetBundle
	{
		get { return m_cWWW.assetBundle; }
	}

	// Returns an AudioClip generated from the downloaded data.
	public AudioClip audioClip
	{
		get { return m_cWWW.GetAudioClip(); }
	}

	// Returns the contents of the www call as a byte aray.
	public byte[] bytes
	{
		get
		{
			// ダウンロード途中に、バイナリデータの取得をしようとすると、例外が来る。
			try { return m_cWWW.bytes; }
			catch (System.Exception e)
			{
				Debug.LogError("KT_WWW.bytes Exception:" + e.ToString());
				return null;
			}
		}
	}

	// If the download had any errors, the error string will be non-null.
	// Neither the error or text properties will be available if WWW.isDone is false.
	public string error
	{
		// Reports "Timeout" once the stall timer in WaitEnd has fired, even if the underlying WWW
		// never set an error of its own.
		get { return m_isTimeout ? "Timeout" : m_cWWW.error; }
	}

	// A property indicating whether the download has finished.
	// The isDone property is also set to true if there was an error and the download aborted.
	// Use the error string to detect if there was an error on the download.
	public bool isDone
	{
		// falseで通信中
		// trueで処理完了か、中断か、エラーのいずれか。
		get { return m_cWWW!=null && (m_isTimeout || m_cWWW.isDone); }
	}

	// How far has this download progressed (0=just started, 1=finished)?
	// Downloading text or binary data, calculating the progress based on data size.
	// In case of using Movie Texture progress is based on buffer fill.
	public float progress
	{
		get
		{
			// Reads 0 until WaitEnd has created the request. The other accessors read m_cWWW
			// directly and need WaitEnd to have started first.
			return (m_cWWW == null)? 0.0f : m_cWWW.progress;
		}
	}

	// Number of bytes that have been downloaded
	public int size
	{
		get { return m_cWWW.size; }
	}

	// The downloaded data interpreted as a string.
	// Neither the text or error properties will be available if WWW.isDone is false.
	public string text
	{
		get { return m_cWWW.text; }
	}

	// Returns a Texture2D generated from the loaded data.
	// Neither the text or error properties will be available if WWW.isDone is false.
	public Texture2D texture
	{
		get { return m_cWWW.texture; }
	}

	// Same as WWW.texture, except that the texture will be marked as non-readable.
	public Texture2D textureNonReadable
	{
		get { return m_cWWW.textureNonReadable; }
	}

	// How far has the upload progressed (0=just started, 1=finished)?
	public float uploadProgress
	{
		get { return m_cWWW.uploadProgress; }
	}

	// The requested URL.
	public string url
	{
		get { return m_szURL; }
	}
	#endregion

	/// <summary>
	/// 通信優先順位.
	/// 大きい数字のほうを優先する.
	/// </summary>
	public enum Priority
	{
		Low = 0,
		Normal,
		High,

		Num
	}

	/// <summary>
	/// 最大同時アクセス数.
	/// Normalの値がデフォルト値となる.
	/// </summary>
	private static int[] m_nAccessCounter = new int[(int)Priority.Num];
	/// <summary>
	/// A request counts as waiting from the moment it enters WaitEnd until it leaves, including
	/// while it is downloading. Lower priorities check this count.
	/// </summary>
	private static int[] m_nAccessWaitCounter = new int[(int)Priority.Num];
	private static int[] m_nAccessMax = new int[(int)Priority.Num];
	private static bool m_isInitOnce = false;

	private string			m_szURL;
	private WWW				m_cWWW;
	private WWWForm			m_cWWWForm;
	private bool			m_isLoadFromCacheOrDownload;
	private bool			m_isTimeout;
	private string			m_szNetFimeName;
	// 処理優先度.
	// constructorでセットすると他は書き換えれないように修正
	private Priority		m_ePriority = Priority.Normal;

	// 通信待機用ダウンロード中.
	private static System.Collections.Generic.List<string> downloadingURLs = new System.Collections.Generic.List<string>();
	// 通信に一度失敗したリスト.
	private static System.Collections.Generic.List<string> errorURLs = new System.Collections.Generic.List<string>();

	/// <summary>
	/// コンストラクタ.
	/// 通信行う用ではない.
	/// RestKitのせいで参照できなくなった関数郡をなんとかするためだけに作った.
	/// 成功失敗も保持しない.
	/// </summary>
	public KT_WWW(Priority priority=Priority.Normal)
	{
		Format();
		// 処理優先度の更新.
		m_ePriority = priority;
	}

	/// <summary>
	/// コンストラクタ.
	/// URLを指定する.
	/// </summary>
	public KT_WWW(string url, Priority priority=Priority.Normal)
	{
		Format();
		m_szURL = url;
		// 処理優先度の更新.
		m_ePriority = priority;
	}

	/// <summary>
	/// コンストラクタ.
	/// URLを指定する(POST).
	/// </summary>
	public KT_WWW(string url, WWWForm form, Priority priority=Priority.Normal)
	{
		Format();
		m_szURL = url;
		m_cWWWForm = form;
		// 処理優先度の更新.
		m_ePriority = priority;
	}

	/// <summary>
	/// データを直接指定してリクエストを行う
	/// </summary>
	public static KT_WWW LoadFromCacheOrDownload(string url, Priority priority=Priority.Normal)
	{
		KT_WWW cKTWWW = new KT_WWW(url, priority);
		cKTWWW.m_isLoadFromCacheOrDownload = true;
		return cKTWWW;
	}

	// 初期化.
	private void Format()
	{
		// The limits are static and shared by every instance, so they are set up only by the first
		// constructor call.
		if (!m_isInitOnce) {
			m_nAccessCounter.Fill(0);
			m_nAccessWaitCounter.Fill(0);
			m_nAccessMax.Fill(1);

			// 各優先度ごとの同時アクセス数を記録しておく.
			m_nAccessMax[(int)Priority.Low] = 2;
			m_nAccessMax[(int)Priority.Normal] = 2;
			m_nAccessMax[(int)Priority.High] = 2;

			m_isInitOnce = true;
		}
	}

	// URLの通信が終了するまで待ち続ける。
	//      通信前に保持していた WWWResponse 内容は破棄される。
	//      通信終了後（もしくは失敗後）に、読み出せる。
	public IEnumerator WaitEnd()
	{
		m_isTimeout = false;

		// 上位の優先度の処理が完了するのを待つ.
		m_nAccessWaitCounter[(int)m_ePriority]++;
		bool isWait;
		do {
			isWait = false;
			if (m_nAccessCounter[(int)m_ePriority] >= m_nAccessMax[(int)m_ePriority]) {
				isWait = true;
			} else {
				for (int i = (int)m_ePriority+1; i < (int)Priority.Num; i++) {
					if (m_nAccessWaitCounter[i] > 0) {
						isWait = true;
						break;
					}
				}
			}
			if (isWait) {
				yield return null;
			}
		} while (isWait);

		m_nAccessCounter[(int)m_ePriority]++;

		if (m_isLoadFromCacheOrDownload) {
			CachedData cacheTimeVersion = new CachedData();
			// The cache version comes from the name given to SetNetFileName, so that call must
			// come before WaitEnd.
			uint fileID = DataIDs.Name2ID(m_szNetFimeName);
			int fileTimeStamp = 0;
			if (cacheTimeVersion != null && cacheTimeVersion.netTimeStamp != null) {
				// The timestamp is passed as the cache version. It stays 0 when there is no stamp.
				fileTimeStamp = (int)cacheTimeVersion.netTimeStamp.GetTime(fileID);
			}
			// An error allows 30 retries, which is 31 attempts in all. A URL that failed before
			// gets no retries: one attempt, then a 1 second pause before giving up.
			int nRetry = 30;

			bool bErrorContains = false;
			if (errorURLs.Contains(m_szURL)) {
				nRetry = 0;
				bErrorContains = true;
			}

			while (true) {
				// Only one request per URL downloads at a time across all instances. Others poll
				// once a second until it is free.
				while (downloadingURLs.Contains(m_szURL))
				{
					yield return GameController.Instance.StartCoroutine(GameFuncs.WaitForSeconds(1.0f));
				}
				downloadingURLs.Add(m_szURL);

				// 状況に合わせて処理を開始する
				if( m_cWWW != null ) {
					m_cWWW.Dispose();
				}

				while(!Caching.ready) yield return null;
				// Waits until Caching.ready, so the first attempt does not start before the cache
				// is usable.
				m_cWWW = WWW.LoadFromCacheOrDownload( m_szURL, fileTimeStamp );

				float fTimeStart = Time.time;
				float progressPrev = 0.0f;
				// This is a stall timeout, not a total timeout. Any progress gain above 0.0001
				// restarts the 15 second clock. For example, if progress sits at 0.4 for 15
				// seconds, the attempt is abandoned.
				while( !m_cWWW.isDone ) {
					if (progressPrev < m_cWWW.progress - 0.0001f) {
						progressPrev = m_cWWW.progress;
						fTimeStart = Time.time;
					}
					if (Time.time > fTimeStart + 15.0f) {
						m_isTimeout = true;
						break;
					}
					yield return null;
				}
				// The URL is released before the result is checked, so a waiting request with the
				// same URL can start during the retry pause.
				downloadingURLs.Remove(m_szURL);
				if (m_cWWW.error != null) {
					nRetry--;
					if (nRetry < 0) {
						if (bErrorContains) {
							yield return GameController.Instance.StartCoroutine(GameFuncs.WaitForSeconds(1.0f));
						} else {
							errorURLs.Add(m_szURL);
						}
						break;
					}
				} else if (m_isTimeout) {
					nRetry--;
					if (nRetry < 0) {
						break;
					}
					m_isTimeout = false;
				} else {
					break;
				}
				// Pause one second between attempts.
				yield return GameController.Instance.StartCoroutine(GameFuncs.WaitForSeconds(1.0f));
			}
		} else if (m_szURL != null) {
			if (m_cWWW != null) {
				m_cWWW.Dispose();
			}
			if (m_cWWWForm != null) {
				m_cWWW = new WWW(this.m_szURL, m_cWWWForm);
			} else {
				m_cWWW = new WWW(this.m_szURL);
			}
			float fTimeStart = Time.time;
			float progressPrev = 0.0f;
			while (!m_cWWW.isDone) {
				if (progressPrev < m_cWWW.progress - 0.0001f) {
					progressPrev = m_cWWW.progress;
					fTimeStart = Time.time;
				}
				// This path makes a single attempt with no retry. After a stall, m_isTimeout stays
				// set, so error reports "Timeout".
				if (Time.time > fTimeStart + 15.0f) {
					m_isTimeout = true;
					break;
				}
				yield return null;
			}
			if (m_cWWW.error != null) {
				Debug.LogWarning("WWW:Error:" + m_cWWW.error + "\nURL:" + this.m_szURL + "\nDetail=" + m_cWWW.responseHeaders.ToString());
			}
		}

		// Both counters are released together. This frees a slot at this priority and unblocks
		// lower priorities.
		m_nAccessWaitCounter[(int)m_ePriority]--;
		m_nAccessCounter[(int)m_ePriority]--;
	}

	public void SetNetFileName(string name)
	{
		m_szNetFimeName = name;
	}

	// 明示的に開放したい場合使用.
	// 使用は推奨しないが。
	public void Dispose()
	{
		if (m_cWWW != null) {
			m_cWWW.Dispose();
			m_cWWW = null;
		}
	}
}
