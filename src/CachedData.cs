/*
 * Loads named binary data from a local cache file under the persistent data path or by download.
 * Two timestamp tables decide when cached or packaged copies are out of date. InitInstance must
 * run first: it sets the cache base path, loads the package table from a Resources text asset, and
 * loads the network table from the cached "timestamps" file. Read builds a platform-folder URL and
 * hands off to the __ReadInside coroutine. That coroutine lets only one read run per name ID at a
 * time, tries a download up to three times, stores downloads in the cache when local files are
 * enabled, and passes the bytes through RestoreData. UpdateTimeStampThread replaces the network
 * table on a worker thread and deletes cache files whose times changed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;


public class CachedData
{
	/// <summary>
	/// Progress of one read. Each run of __ReadInside that finishes ends at ReadEnd, including
	/// after three failed downloads, passing through Downloading or ReadingCache on the way.
	/// </summary>
	public enum Status
	{
		None = 0,
		WaitReading,
		ReadingCache,
		Downloading,
		ReadEnd,
	};
	
	/// <summary>
	/// Result of the last read. It stays null after a failed download, or for a downloadOnly read
	/// of a file already in the cache.
	/// </summary>
	public  byte[] bytes;
	protected static DataTimeStamp packageTimeStamp = null;		/// パッケージ内リソースタイムスタンプ
	protected static DataTimeStamp networkTimeStamp = null;		/// ダウンロードキャッシュデータのタイムスタンプ（古い場合は新規ダウンロードが必要）
	
	public Status status{get; private set;}

	/// <summary>
	/// Runs from 0 to 1. When a download is also written to the cache, the download fills the first
	/// half and the file write fills the second half.
	/// </summary>
	public float progress;
	
	/// <summary>
	/// Null means success. It is set only when the third download attempt fails, from that
	/// attempt's error.
	/// </summary>
	public string error;
	
	public MonoBehaviour executer;
	
	/// 読み込み成功
	public bool isSuccess{get{return (error == null);}}

	/// キャッシュを見てよいか
	public bool isUseCache = true;

	/// コンストラクタ
	public CachedData()
	{
		this.executer = null;
		this.status = Status.None;
	}
	
	/// コンストラクタ
	public CachedData(MonoBehaviour e)
	{
		this.executer = e;
		this.status = Status.None;
	}
	
	/// ネットワークデータのタイムスタンプパブリック参照
	public DataTimeStamp netTimeStamp{get{return networkTimeStamp;}}
	
	/// リセット
	public void Reset()
	{
		// Leaves error, progress and isUseCache unchanged; __ReadInside resets progress and error
		// itself when it starts.
		this.status = Status.None;
		this.bytes = null;
	}

	
	/// キャッシュデータ有効かどうか
	public static bool isEnableCache()
	{
		// The cache counts as enabled exactly when ThreadedIO allows local files, and GetCachePath
		// returns null otherwise.
		return	ThreadedIO.isEnableLocalFile( );
	}
	
	
	/// キャッシュデータ初期化
	public static void InitInstance()
	{
		// キャッシュデータのベースパス
		if(isEnableCache())
		{
			// ToDirectory turns the persistent data path into the prefix placed before every
			// hashed cache path.
			cacheBasePath = Application.persistentDataPath.ToDirectory();
		}
		
		if(packageTimeStamp == null)
		{
			// The table is created even when the asset is missing, so IsEnableLocalResource can
			// call GetTime on it without a null check.
			packageTimeStamp = new DataTimeStamp();

			byte[] bytes = null;
			// The asset name is "timestamps_" plus the folder of the running platform, e.g.
			// "timestamps_android".
			TextAsset textAsset = Resources.Load( GetPackageTimeStampFile() ) as TextAsset;
			if(textAsset != null)
			{
				bytes = textAsset.bytes;
			}

			if(bytes != null)
			{
				packageTimeStamp.Init(bytes);
			}
		}
		
		// ダウンロード済みデータからキャッシュ情報を初期化
		if(networkTimeStamp == null && isEnableCache())
		{
			networkTimeStamp = new DataTimeStamp();
			// This is the same hashed path that UpdateTimeStampThread writes and deletes.
			string path =  GetCachePath("timestamps");

	
			if(File.Exists(path) == true)
			{
				try
				{
					// If the read fails, the error is logged and networkTimeStamp stays an empty
					// table rather than null.
					FileStream file = File.Open(path, FileMode.Open);
					byte[] bytes = new byte[file.Length];
					file.Read(bytes, 0, bytes.Length);
					file.Close();
					networkTimeStamp.Init(bytes);
				}
				catch (Exception ex)
				{
					Debug.LogError(string.Format("{0} Exception caught.", ex));
				}
			}
		}
	}

	/// ダウンロードしたデータのキャッシュをクリア
	public static ThreadedProcess ClearCache()
	{
		// WWWが管理しているキャッシュを全クリア
		if( !ThreadedIO.isEnableLocalFile() )
		{
			// When local files are off, downloads go through Unity's built-in cache, so it is
			// wiped here; the thread below still resets the timestamp table.
			Caching.CleanCache( );
		}

		// The parameterless constructor sets isClear. With local files on, the thread deletes
		// every cache file and the stored timestamps file; either way networkTimeStamp becomes an
		// empty table. Callers can poll the returned process.
		UpdateTimeStampThread thread = new UpdateTimeStampThread();
		thread.Start(System.Threading.ThreadPriority.Normal);
		
		return thread;
	}
	
	/// ダウンロードしたデータのキャッシュのタイムスタンプを更新
	public static ThreadedProcess UpdateTimeStamps(byte[] bytes)
	{
		// The thread compares the new table with the current one. Only when no table is loaded or
		// listTime differs does it delete changed cache files and save these bytes.
		UpdateTimeStampThread thread = new UpdateTimeStampThread(bytes);
		thread.Start(System.Threading.ThreadPriority.Normal);

		return thread;
	}
	
	/// キャッシュデータのパスを取得
	public static string GetCachePath(string path)
	{
		if(isEnableCache())
		{
			path = CachedAssetBundle.GetHashedPath(path);
			//ファイル名の後ろにつける拡張子を選択
			if(ThreadedIO.isEnableLocalFile() )
			{
				return(cacheBasePath + path + ".dat");
			}
			else
			{
				return(cacheBasePath + path + ".unity3d");
			}
		}
		// A null path makes File.Exists return false, so IsExistCache reports no cache when
		// caching is disabled.
		return null;
	}
	
	/// パッケージ内リソースがダウンロード済みのものより古ければ、パッケージ内リソースは使わない
	public static bool IsEnableLocalResource(string name, bool isForce=false)
	{
		// packageTimeStamp must already be set by InitInstance, or this call throws.
		uint iTimeNew = packageTimeStamp.GetTime(name);			// パッケージ内
		
		// 取っていなかった場合（パッケージ内ファイル単体）
		if(networkTimeStamp == null)
		{
			return true;
		}
		
		// Downloaded times are consulted only when overwriting with web data is allowed or isForce
		// is set. Example: package time 100 and downloaded time 120 return false; 120 against 100
		// return true.
		if( ProgressManager.IsOverwriteWebData()||isForce  )
		{
			uint iTimeOld  = networkTimeStamp.GetTime(name);		// ダウンロード済み
			
			if(iTimeNew < iTimeOld)
			{
				return false;
			}
		}
		return true;
	}
	
	/// キャッシュが存在するかどうか
	public static bool IsExistCache(string name)
	{
		string localPath = GetCachePath(name);
		
		return File.Exists(localPath);
	}
	
	public IEnumerator Read(string name, string url, KT_WWW.Priority priority = KT_WWW.Priority.Normal, bool downloadOnly = false)
	{
		string platformFolder = GetPlatformFolder();
		// The hashed URL is placed under the platform folder, e.g. "android/…"; GetResourceURL
		// adds the server prefix later.
		string actualUrl = platformFolder + "/" + CachedAssetBundle.GetHashedPath(url);
		
		return __ReadInside(name, actualUrl, priority, downloadOnly);
	}

	/// <summary>
	/// Name IDs currently being read, shared by every instance. A second read of the same name
	/// waits, so it never sees a cache file that is only partly written.
	/// </summary>
	private static List<uint> m_ReadingList = new List<uint>( );

	public IEnumerator __ReadInside(string name, string url, KT_WWW.Priority priority = KT_WWW.Priority.Normal, bool downloadOnly = false)
	{
		this.progress = 0;
		this.error = null;
		this.status = Status.WaitReading;

		// Different names that map to the same ID also wait for each other.
		uint	uNameID = DataIDs.Name2ID( name );

		while( m_ReadingList.Contains( uNameID ) )
		{
			yield return null;
		}
		m_ReadingList.Add( uNameID );

		this.bytes = null;

		// データ読み込み
		bool isExistLocalFile = false;
		// This is null when caching is disabled; it is only used on paths where caching is
		// enabled.
		string localPath = GetCachePath(name);
		if(isEnableCache() && isUseCache)
		{
			isExistLocalFile = File.Exists(localPath);
		}
		
		// Download when no cached file exists or the cache is ignored. With isUseCache false, even
		// a present file is downloaded again and not written back.
		if(isExistLocalFile == false || isUseCache == false)
		{
			float progressReadRate = 1.0f;
			float progressWriteRate = 0;
			if(ThreadedIO.isEnableLocalFile() && isUseCache)
			{
				progressReadRate = 0.5f;
				progressWriteRate = 0.5f;
			}
			
			status = Status.Downloading;
			
			// A null url falls back to the name itself.
			if(url == null)
			{
				url = name;
			}
			
			url = GetResourceURL(url);
	
			// Each attempt disposes the previous KT_WWW and builds a new one; the loop leaves only
			// on success or after the third failure.
			int nRetry = 0;
			KT_WWW	www = null;

			while(true)
			{
				if(www!=null)
				{
					www.Dispose( );
				}

				www = new KT_WWW( url, priority );
				IEnumerator wwwIt = www.WaitEnd();

				// The request's coroutine is stepped by hand so progress can be updated every
				// frame.
				while (wwwIt.MoveNext()) 
				{
					this.progress = www.progress*progressReadRate;
					yield return null;
				}
	
				this.progress = progressReadRate;
				
				string wwwError = www.error;
				{
					// A response without bytes counts as a failure even when it reports no error.
					bool isSuccess = (wwwError == null) && (www.bytes != null);

					if(isSuccess)
					{
						break;
					}
					
					nRetry++;

					Debug.LogWarning("CachedData download error '" + (name) +"' (Try:"+nRetry+") = "+www.error);

					// ３度やってもだめならロードエラーとさせる
					if(nRetry >= 3)
					{
						error = wwwError;
						status = Status.ReadEnd;
						// The name is released before yield break, so reads waiting on the same
						// name can continue.
						m_ReadingList.Remove( uNameID );
						if(www!=null)
						{
							www.Dispose( );
						}

						yield break;
					}
				}
			}
			
			// The write finishes before RestoreData runs, so the cache file holds the bytes as
			// downloaded and a later cache read passes them through RestoreData again.
			if(ThreadedIO.isEnableLocalFile() && isUseCache)
			{
				ThreadedIO.Writer io = ThreadedIO.Write(localPath, www.bytes);
				while(io.isDone == false)
				{
					this.progress = progressReadRate + io.progress*progressWriteRate;
					yield return null;
				}
			}
			
			this.progress = 1.0f;
			
			bytes = www.bytes;
			// RestoreData changes the array in place.
			RestoreData(bytes);
			if(www!=null)
			{
				www.Dispose( );
			}
		}
		else if(isEnableCache())
		{
			// With downloadOnly set, an existing cache file is not read and bytes stays null.
			if(downloadOnly == false)
			{
				this.status = Status.ReadingCache;
				ThreadedIO.Reader io = ThreadedIO.Read(localPath);
				while(io.isDone == false)
				{
					this.progress = io.progress;
					yield return null;
				}
				
				this.progress = 1.0f;
				bytes = io.bytes;
				RestoreData(bytes);
			}
			else
			{
				bytes = null;
			}
		}

		// Releases the name so the next waiting read of it can start.
		m_ReadingList.Remove( uNameID );
		status = Status.ReadEnd;
	}

	/// 旧暗号化データから、現行データへ戻す
	private void RestoreData(byte[] bytes)
	{
		// ヘッダの判別。書き換えが無ければスルー
		if ((bytes == null) || (bytes.Length < 112) )
		{
			// Arrays shorter than the 112-byte header are returned unchanged.
			return ;
		}

		// "Nobu201X"
		if( 
			(bytes[0] != 'N') || (bytes[1] != 'o') || (bytes[2] != 'b') || (bytes[3] != 'u') ||
			(bytes[4] != '2') || (bytes[5] != '0') || (bytes[6] != '1') || (bytes[7] != 'X') )		
		{
			// Any other header leaves the data unchanged, so ordinary bundles pass straight
			// through.
			return ;
		}
	
		// "UnityWeb"に戻して先へ進める。
		bytes[0] = (byte)'U';	
		bytes[1] = (byte)'n';
		bytes[2] = (byte)'i';
		bytes[3] = (byte)'t';
		bytes[4] = (byte)'y';
		bytes[5] = (byte)'W';	
		bytes[6] = (byte)'e';
		bytes[7] = (byte)'b';

		



		/// 伸張部をスキップ

		int nDivCount = ((bytes.Length	- 112) / 13);
		// At most 157 blocks of 13 bytes after the header are changed, so offsets 112 to 2152 at
		// most. Example: a 138-byte array gives (138-112)/13 = 2 blocks covering offsets 112 to
		// 137; bytes left over after the last whole block stay as they are.
		if (nDivCount > 157)
		{
			nDivCount = 157;
		};

		// The starting key is built from header bytes before bytes 8 to 11 are zeroed.
		byte key = bytes[10];	
		key ^= bytes[111];
		bytes[8]= 0;
		bytes[9] = 0;
		bytes[10]= 0;
		bytes[11] = 0;

		int	nIndex = 112;

		// Every key byte lies before offset 112, so the loop never changes its own key source
		// while it XORs each block.
		for(int i = 0; i < nDivCount ; i++)
		{
			bytes[nIndex++] ^= 	(key );
			key ^= bytes[105];	key += 35;
			bytes[nIndex++] ^= 	(key );
			key ^= bytes[99];	key += 74;
			bytes[nIndex++] ^= 	(key );
			key ^= bytes[103];	key += 5;
			bytes[nIndex++] ^= 	(key );
			key ^= bytes[98];	key += 52;
			bytes[nIndex++] ^= 	(key );
			key ^= bytes[107];	key += 158;
			bytes[nIndex++] ^= 	(key );
			key ^= bytes[101];	key += 111;
			bytes[nIndex++] ^= 	(key );
			key ^= bytes[104];	key += 161;
			bytes[nIndex++] ^= 	(key );
			key ^= bytes[102];	key += 203;
			bytes[nIndex++] ^= 	(key );
			key ^= bytes[109];	key += 85;
			bytes[nIndex++] ^= 	(key );
			key ^= bytes[110];	key += 27;
			bytes[nIndex++] ^= 	(key );
			key ^= bytes[108];	key += 15;
			bytes[nIndex++] ^= 	(key );
			key ^= bytes[100];	key += 242;
			bytes[nIndex++] ^= 	(key );
			key ^= bytes[106];	key += 220;

		}

	}


	
	/// リソースの取得先URL
	/// @note ここに ページによる分岐を書く
	public static string GetResourceURL(string url)
	{
		// The bundle base URL, the download path, a slash and the given relative URL are joined in
		// that order.
		return NetConf.Instance.BUNDLE_URL + NetConf.DownloadPath + "/" + url;
	}

	private static IEnumerable GetPlatformList(RuntimePlatform? platform)
	{
		// A null platform yields both Android and iPhone; otherwise only the given platform is
		// yielded.
		if(platform == null)
		{
			yield return RuntimePlatform.Android;
			yield return RuntimePlatform.IPhonePlayer;
		}
		else
		{
			yield return platform;
		}
	}
	
	public static string GetPackageTimeStampFile(RuntimePlatform? platform = null)
	{
		return "timestamps_" + GetPlatformFolder(platform);
	}
	
	public static string GetPlatformFolder(RuntimePlatform? platform = null)
	{
		// A null platform means the running one; platforms not listed fall back to "android".
		if(platform == null)
		{
			platform = Application.platform;
		}

		if(platform == RuntimePlatform.Android)
		{
			return "android";
		}
		if(platform == RuntimePlatform.IPhonePlayer)
		{
			return "iphone";
		}
		if(platform == RuntimePlatform.PSP2)
		{
			return "psp2";
		}
		if(platform == RuntimePlatform.WebGLPlayer)
		{
			return "webgl";
		}
		
		return "android";
	}			
	
	public static string GetTimeStampBytesFileName(RuntimePlatform? platform = null)
	{
		if(platform == null)
		{
			platform = Application.platform;
		}

		// Example: "iphone_TimeStampsDst".
		return GetPlatformFolder(platform) + "_TimeStampsDst";
	}
		
	/// リソースキャッシュのベースパス
	private static string cacheBasePath = string.Empty;
	
	public class UpdateTimeStampThread : ThreadedProcess
	{
		/// <summary>
		/// Static, so every instance shares this lock and timestamp updates and clears run one at a
		/// time.
		/// </summary>
		private static object	lockObj	= new object( );

		private bool isClear;
		private byte[] bytes;
		
		public UpdateTimeStampThread()
		{
			isClear = true;
			bytes = null;
		}
		
		public UpdateTimeStampThread(byte[] bytes)
		{
			// isClear stays false, so files are pruned one by one against the new table.
			this.bytes = bytes;
		}
		
		protected override void ThreadFunc()
		{
			DataTimeStamp stamp = null;
			
			// The table is left empty when bytes is null.
			stamp = new DataTimeStamp();
			if(bytes != null)
			{
				stamp.Init(bytes);
			}
			
			if(ThreadedIO.isEnableLocalFile())
			{
				lock( lockObj )
				{
					bool isForceClear = false;
					if(isClear)
					{
						isForceClear = true;
					}
					else if(networkTimeStamp == null)
					{
						isForceClear = true;
					}
					else if(networkTimeStamp.listTime != stamp.listTime)
					{
						isForceClear = true;
					}

					if(isForceClear)
					{
						// キャッシュファイルを削除
						ClearCacheInside(cacheBasePath, (isClear? null: stamp));
						
						if(bytes != null)
						{
							// The new bytes are saved so the next InitInstance loads the same
							// table.
							FileStream file = File.Create( GetCachePath("timestamps") );
							file.Write(bytes, 0, bytes.Length);
							file.Close();
						}
						else
						{
							File.Delete( GetCachePath("timestamps") );
						}

						// This is assigned only after pruning, so ClearCacheInside still reads old
						// times from networkTimeStamp.
						networkTimeStamp = stamp;
					}
				}
			}
			else
			{
				// Without local files there are no cache files to prune, so only the table is
				// replaced.
				networkTimeStamp = stamp;
			}
		}
		
		/// キャッシュ削除
		private void ClearCacheInside(string path, DataTimeStamp newStamp)
		{
			if(ThreadedIO.isEnableLocalFile())
			{
				string[] files = null;
				string[] dirs = null;
				
				try
				{
					files = Directory.GetFiles(path, "*");
					dirs = Directory.GetDirectories(path, "*");
				}
				catch(DirectoryNotFoundException)
				{
					// A missing directory means there is nothing to delete.
					return;
				}
				catch(Exception ex)
				{
					Debug.LogError(string.Format("{0} Exception caught.", ex));
					return;
				}

				if(files != null)
				{
					for(int i=0; i<files.Length; i++)
					{
						bool isDelete;
						if(newStamp != null)
						{
							isDelete = false;
							
							string strID = files[i].ChangeFileExt(string.Empty);	// 拡張子を抜くと、ハッシュ値の末尾にIDが来る
							// The last 8 characters of the name are read as a hexadecimal ID; if
							// they don't parse, the ID stays 0.
							strID = strID.Substring(strID.Length-8);
							uint uiID = 0;
							try
							{
								uiID = uint.Parse(strID, System.Globalization.NumberStyles.AllowHexSpecifier);
							}
							catch(Exception)
							{
							}
							
							uint uiOld = networkTimeStamp.GetTime(uiID);
							uint uiNew = newStamp.GetTime(uiID);
							
							// Example: old time 5 and new time 7 delete the file; a new time of 0
							// (not listed) or an equal time keeps it.
							if(uiNew == 0)		// 削除（ダウンロード）対象に無い
							{}
							else if(uiNew != uiOld)
							{
								isDelete = true;
							}
						}
						else
						{
							isDelete = true;
						}
						if(isDelete)
						{
							File.Delete(files[i]);
						}
					}
				}
				if(dirs != null)
				{
					for(int i=0; i<dirs.Length; i++)
					{
						// Lowercased so the match ignores case; directories containing "/tmprep"
						// or "/lcrep" are kept along with everything in them.
						string tempPath = dirs[i].ToLower();
						// GJ #2424 Application restarts when there's a phone call.
						// tempDirを消さないようにする
						if (tempPath.Contains(@"/tmprep") == true || tempPath.Contains(@"/lcrep") == true)
						{
							continue;
						}
						ClearCacheInside(dirs[i], newStamp);
					}
				}
			}
		}
	}
	
}
