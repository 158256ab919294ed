/*
 * Fetches an asset bundle by resource name, reporting progress and building its URL from a hashed
 * path. When CachedData caching is enabled, Read runs CachedData.__ReadInside to get the bytes and
 * then creates the bundle from memory, retrying on failure; otherwise it downloads through KT_WWW.
 * Static state shared by all instances caps concurrent reads at two and lets only one memory load
 * run at a time. Results land in assetBundle, error and progress.
 */
using System;
using System.Collections;
using UnityEngine;

public class CachedAssetBundle
{
	public bool isUseCache = true;
	private CachedData cachedData;
	public const string File_Datas		= "data/datas";						// アプリケーションデータ
	public const string File_Scripts	= "data/scripts";					// シナリオデータ
	public const string File_TimeStamps = "timestamps";						// アセットのタイムスタンプ

	/*! アセットバンドル */
	public AssetBundle	assetBundle;
  
	/*! エラー内容 */
	public string		error;

	/*! ユーザデータ */
	public object		userData;

	/*! 読み込み進捗度合い(0.0f〜1.0f) */
	public float		progress;
  
	/*!
	 * コンストラクタ
	 */
	public CachedAssetBundle()
	{
		cachedData	= new CachedData();
	}
  
	/*!
	 * コンストラクタ
	 */
	public CachedAssetBundle(MonoBehaviour e)
	{
		cachedData	= new CachedData(e);
	}
  
	/*!
	 * 成功判定
	 * @return	true		成功
	 * @return	false		失敗
	 */
	public bool     isSuccess { get { return error == null; } }

	/*!
	 * cachedData.status値の取得
	 */
	public CachedData.Status status { get { return cachedData.status; } }

	/*!
	 * 処理有無判定
	 * @return	true		中
	 * @return	false		終了/失敗
	 */
	public bool     isProcessing 
	{ 
		get 
		{ 
			// Any status other than None or ReadEnd counts as processing.
			return	( cachedData.status != CachedData.Status.None ) && 
					!( cachedData.status == CachedData.Status.ReadEnd );
		}
	}

	/// <summary>
	/// Shared by all instances: the number of reads in flight; Read waits while it is two or more.
	/// </summary>
	static int nReadInsideExecNum = 0;

	/*!
	 * 再生成処理
	 */
	public void Reset()
	{
		cachedData.Reset();
		progress = 0.0f;
	}

	/// <summary>
	/// Static flag that lets only one LoadFromMemoryAsync run at a time across instances.
	/// </summary>
	static private bool		isCreateFromMemoryExec	= false;

	/*!
	 * 読み込み(コルーチン)
	 * @param	name		リソース名
	 */
	public IEnumerator Read(string name, KT_WWW.Priority priority = KT_WWW.Priority.Normal, bool downloadOnly=false)
	{
		progress = 0.0f;

		string url = GetResourceURL(name);

		assetBundle	= null;
		error		= null;

		cachedData.isUseCache	= isUseCache;
		if(CachedData.isEnableCache()){
			// Progress is weighted 90% download and 10% bundle creation, so a half-finished
			// download reports 0.45.
			float fProgressDownloadRate = 0.9f;
			float fProgressCreateRate	= 0.1f;

			if(downloadOnly)
			{
				fProgressDownloadRate	= 1.0f;
				fProgressCreateRate		= 0.0f;
			}
			else
			{
				// Download-only reads skip this cap and never touch the counter.
				while(nReadInsideExecNum >= 2)
				{
					yield return null;
				}
				nReadInsideExecNum++;
			}

			IEnumerator cReadEnumerator = cachedData.__ReadInside(name, url, priority, downloadOnly);
			
			while(cReadEnumerator.MoveNext())
			{
				progress = cachedData.progress * fProgressDownloadRate;
				yield return null;
			}

			progress = fProgressDownloadRate;

			if(cachedData.isSuccess){

				if(!downloadOnly)
				{
					// Creation from memory is tried up to 10 times, with a frame between failures;
					// null bytes end the loop with no bundle.
					int retryMax = 10;
					int retryCnt = 0;

					while(retryCnt < retryMax)
					{
						if(cachedData.bytes == null)
						{
							assetBundle	= null;
							break;
						}

						while(isCreateFromMemoryExec)
						{
							yield return null;
						}

						isCreateFromMemoryExec	= true;

						AssetBundleCreateRequest create = AssetBundle.LoadFromMemoryAsync(cachedData.bytes);

						while(!create.isDone)
						{
							progress = fProgressDownloadRate + create.progress * fProgressCreateRate;
							yield return null;
						}

						progress = 1.0f;

						isCreateFromMemoryExec	= false;
						assetBundle = create.assetBundle;
				
						if(assetBundle != null)
						{
							break;
						}

						yield return null;

						retryCnt++;
					}

					// The downloaded bytes are dropped once the creation attempts are over.
					cachedData.bytes = null;
				}
			}else{
				error = cachedData.error;
			
				Debug.LogWarning(string.Format("CachedAssetBundle '{0}' Error = {1}",name,cachedData.error));
			}

			if(!downloadOnly)
			{
				nReadInsideExecNum--;
			}
		}else if(!downloadOnly){
			//キャッシュが使えないので、こちらを参照するように
			url = CachedData.GetResourceURL(url);

			//ダウンロード頻度注意
			while(nReadInsideExecNum >= 2)
			{
				yield return null;
			}
			nReadInsideExecNum++;

			KT_WWW	www;
			// isUseCache chooses between LoadFromCacheOrDownload and a plain download.
			if(isUseCache)
			{
				www = KT_WWW.LoadFromCacheOrDownload(url, priority);
			}else{
				www = new KT_WWW(url, priority);
			}
			www.SetNetFileName( name );

			IEnumerator wwwEnumerator = www.WaitEnd();
			
			while(wwwEnumerator.MoveNext())
			{
				progress = www.progress;
				yield return null;
			}
			
			progress = 1.0f;
			
			if(www.error != null){
				error = www.error;
				Debug.LogWarning("CachedAssetBundle Error = " + www.error);
			}else{
				assetBundle	= www.assetBundle;
			}

			if(www != null) www.Dispose();

			nReadInsideExecNum--;
		}
		
		// When caching is unavailable and downloadOnly is set, nothing is fetched and progress
		// jumps straight to 1.
		progress = 1.0f;
		
	}

	/*!
	 * リソースURL作成
	 * @param		name		リソース名
	 * @return					リソースURL
	 */
	private string GetResourceURL(string name)
	{
		// The URL is the platform folder, a slash, the hashed name and ".unity3d".
		name = GetHashedPath(name);

		return	CachedData.GetPlatformFolder() + @"/" + name + @".unity3d";
	}


	private const string szEncodeString = "0qr76lmc3pb5dxvt2fghyeazjksw4u8n";

	/*!
	 * パスを暗号化する
	 * @param	path		暗号化するパス
	 * @return　			暗号化後のパス
	 */
	public static string GetHashedPath( string path )
	{
		// The extension is split off at the last '.', each '/'-separated segment is replaced by a
		// 7-character hash string, and eight hex digits of DataIDs.Name2ID over the whole
		// extension-less path are appended before the extension is added back.
		int	n = path.LastIndexOf( '.' );
		string	ext = null;
		if	( n >= 0 )
		{
			ext = path.Substring( n );
			path = path.Substring( 0, n );
		}
			
		string[]	parts = path.Split( '/' );
		if	( parts == null )
			return	path;

		for	( int cr = 0; cr < parts.Length; cr++ )
		{
			parts[cr] = HashID2String( HashedName2ID( parts[cr] ) );
		}

		if	( ext != null )
			return	string.Join( "/", parts ) + DataIDs.Name2ID( path ).ToString( "x8" ) + ext;
		else
			return	string.Join( "/", parts ) + DataIDs.Name2ID( path ).ToString( "x8" );
	}


	/*!
	 * アップデート用IDをhash用文字列に変換する
	 * @param	uID		ハッシュ文字列化するID
	 * @return			ハッシュ文字列
	 */
	public static string HashID2String( uint uID )
	{
		// c1 and c2 fall in 0–15 and c3 to c7 in 0–31, so each indexes the 32-character
		// szEncodeString; the characters are emitted in the order c4, c6, c2, c5, c7, c1, c3.
		uint	c1 = ( uID >> 28 & 0x8 ) | ( uID >> 18 & 0x7 );
		uint	c2 = ( uID >> 27 & 0x8 ) | ( uID >> 15 & 0x7 );
		uint	c3 = ( uID >> 25 & 0x18 ) | ( uID >> 12 & 0x7 );
		uint	c4 = ( uID >> 23 & 0x18 ) | ( uID >> 9 & 0x7 );
		uint	c5 = ( uID >> 21 & 0x18 ) | ( uID >> 6 & 0x7 );
		uint	c6 = ( uID >> 19 & 0x18 ) | ( uID >> 3 & 0x7 );
		uint	c7 = ( uID >> 17 & 0x18 ) | ( uID >> 0 & 0x7 );

		return
			szEncodeString[(int)c4].ToString() + szEncodeString[(int)c6].ToString() +
			szEncodeString[(int)c2].ToString() + szEncodeString[(int)c5].ToString() +
			szEncodeString[(int)c7].ToString() + szEncodeString[(int)c1].ToString() +
			szEncodeString[(int)c3].ToString();
	}

	// ============ 非公開メ命令 ===================

  	// ------ ハッシュ -------

	/*!
	 * パス名からハッシュ化したIDを作成する
	 * @param	name		ファイル名
	 * @return				IDの複数指定
	 */
	private static uint HashedName2ID( string name )
	{
		// The hash ignores case and treats a backslash as a slash; it is a multiply-add over each
		// character, and uint arithmetic wraps on overflow.
		string	uname = name.ToUpper();

		uint	id = 424208293;
		for	( int cr = 0; cr < uname.Length; cr++ )
		{
			char	c = uname[cr];

			id *= 414941;

			if	( c == '\\' )
				c = '/';

			id += (uint)c * 5529875;
		}

		return	id;
	}

}
