/*
 * Downloads, in the background, every listed file the cache does not already hold, using a fixed
 * number of download lines. The constructor builds the file list and an index list covering every
 * entry. Start is a coroutine the caller must run: it walks that index list, hands each uncached
 * file to a free line, and then repeats the pass for the failures only, after a 20-second wait.
 * UpdateCachedData frees finished lines and packs failed indices into the front of the same list.
 * A static flag keeps Start calls from different instances from overlapping, Cancel ends the run
 * early, and GetProgress reports counts while it runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// キャッシュになにもないと思われるファイルをすべて同時に取得するもの
/// </summary>
public class BackDownloader
{
	/// <summary>
	/// Number of CachedAssetBundle slots. At most this many reads are in flight at once, and the
	/// slot array and the free-line search are both sized from it.
	/// </summary>
	public const int nDownloadLines = 2;
    
	/// <summary>
	/// <param name='filenames'>
	/// Binary上のプロジェクト名をスペース区切りに入れたもの
	/// </param>
	/// </summary>
	public BackDownloader(byte[] filenames)
    {
        isFinish = false;
        // When local files are disabled nothing is allocated, so files, cachedData and
        // checkIndexList stay null and Start skips all work.
        if (ThreadedIO.isEnableLocalFile())
        {
			files = new DataFileNames();
			files.Init( filenames );

			// ダウンロードラインは固定数なので、ハード的な実装はまぁできない・・・
			cachedData = new CachedAssetBundle[ nDownloadLines ];
			for( int i = 0; i < nDownloadLines; i ++ )
			{
				cachedData[i] = new CachedAssetBundle();
			}
			
			if( files.files != null )
			{
				// With a null or empty list, checkIndexList stays null and nCheckIndexList stays
				// 0, and Start checks for both before its loop.
				if( files.files.Length > 0 )
				{
					nCheckIndexList = files.files.Length;
					checkIndexList = new int[files.files.Length];
					
					// The first pass visits every entry in order; for example, three files give
					// {0, 1, 2}.
					for( int i = 0; i < nCheckIndexList; i ++ )
					{
						checkIndexList[i] = i;
					}
				}
			}
        }
    }

	/// <summary>
	/// Cleared when Start begins and set true when it ends or when Cancel is called. The download,
	/// retry and wait loops poll it to stop early.
	/// </summary>
	public bool isFinish { get ; private set; }
	
    /// <summary>
    /// ここで通信を直起動しないため実行は好きに行ってよい
    /// </summary>
    /// <returns></returns>
    public IEnumerator Start()
    {
        if (ThreadedIO.isEnableLocalFile())
        {
            isFinish = false;
            nRemain = nCheckIndexList;
			
			// isProcessing is static, so a second instance's Start waits here, one frame at a
			// time, until the running one has finished.
			while( isProcessing == true )
			{
				yield return null;
			}
			isProcessing = true;

			if( files != null )
			{
				if( files.files != null )
				{
					if( checkIndexList != null )
					{
						int nInterval = BackDownloader.nExistInterval;
						// The counter starts at 5 and the loop breaks once it drops below zero, so
						// the outer loop runs at most six passes.
						int nRetryNum = 5;
						// リトライがあるのであれば繰り返し・・・最大でも5回は取得しようとするのだ！
					     while( nCheckIndexList > 0 )
						 {
							// Reset on each pass. UpdateCachedData writes this pass's failures
							// into the front of checkIndexList, and that front becomes the next
							// pass's list.
							nErrorList = 0;
							for (int i = 0; i < nCheckIndexList; i++)
				            {
               					if (isFinish == true)
               					{
									break;
               					}
								
								// ファイルの存在確認を１６回おきに１フレーム待つ
					            if ( CachedData.IsExistCache(files.files[checkIndexList[i]].name ) == false)
					            {
		                           	{
		                                int nUseIndex = -1;
		                                // Spins one frame at a time until a download line is free,
		                                // reclaiming finished lines on each try.
		                                while (nUseIndex < 0)
		                                {
		                               		UpdateCachedData();
		
		                                    for (int j = 0; j < BackDownloader.nDownloadLines; j++)
		                                    {
		                                        if (cachedData[j].status == CachedData.Status.None)
		                                        {
		                                            nUseIndex = j;
		                                            break;
		                                        }
		                                    }
		
		                                    if (nUseIndex < 0)
		                                    {
		                                        yield return null;
		                                    }
		                                }
		                                // Records which list entry the line is reading, so
		                                // UpdateCachedData can put a failed read back into
		                                // checkIndexList.
		                                cachedData[nUseIndex].userData = checkIndexList[i];
		                                // The read runs on GameController's coroutine runner
		                                // because this class is not a component; this loop only
		                                // watches the line's status.
		                                GameController.Instance.StartCoroutine(cachedData[nUseIndex].Read(files.files[checkIndexList[i]].name,KT_WWW.Priority.Low,true ));
		                            }
					            }
					            else
					            {
									// CacheData.IsExistCacheは絶妙に遅くて100個くらいはサクッと終わるが、200個超あると影響は出てくる感じ。
									// 40個まで50fps終了、200超えないと30fpsを切らない感じ
									nInterval --;
									// The countdown runs only on cache hits and is not reset
									// between passes, so one frame is yielded after every 16 hits.
									if( nInterval <= 0 )
									{
										nInterval = BackDownloader.nExistInterval;
										yield return null;
									}
				                }
				                // Progress is the entries left in this pass plus the failures
				                // queued for retry; for example, 10 entries at i = 3 with two
				                // failures gives 10 - 1 - 3 + 2 = 8.
				                nRemain = nCheckIndexList - 1 - i + nErrorList;
            				}
				            if (isFinish == true)
				            {
				                break;
				            }

				            // Waits until no line is still reading, so every failure of this pass
				            // is counted before the list is shrunk.
				            while (UpdateCachedData() == true)
				            {
				                yield return null;
				            }
							
							nRetryNum --;
							if( nRetryNum < 0 )
							{
								break;
							}
							// The retry wait happens only when something failed. It sums
							// Time.deltaTime to about 20 seconds, and Cancel cuts it short.
							if( nErrorList > 0 )
							{
								float fWaitTime = 20.0f;
								while( fWaitTime > 0.0f )
								{
									// 終了がかかるかもしれない
									if( isFinish == true )
									{
										break;
									}

									fWaitTime -= Time.deltaTime;
									yield return null;
								}
							}	
							// The failures packed at the front of checkIndexList become the whole
							// list for the next pass; a count of 0 ends the loop.
							nCheckIndexList = nErrorList;
						}
					}
				}
			}

            // Reached also after a Cancel break, so the shared flag is always released when Start
            // runs to its end.
            isProcessing = false;   
        }
        // Set even when local files are disabled, so a caller waiting on isFinish sees completion
        // in every case where Start returns.
        isFinish = true; // まともに取得してもデバイスで処理しきれてない可能性はあるけどね☆
    }

    /// <summary>
    /// Returns true while any line is still reading. Lines at ReadEnd are reset for reuse, and
    /// failed ones have their list index written to checkIndexList[nErrorList]. That slot always
    /// lies before the current pass position, because every failure belongs to an entry already
    /// started, so entries still to be visited are never overwritten.
    /// </summary>
    private bool UpdateCachedData()
    {       
		bool isBreak = false; // 1回のアクセスを用い終わるまで、もしくは、回収するものがなくなるまで待機する
        for (int i = 0; i < BackDownloader.nDownloadLines; i++)
        {
            if (cachedData[i].status == CachedData.Status.ReadEnd)
            {
                if (cachedData[i].isSuccess == false)
                {
					// 回収できなかったリスト格納して１周回ったら回収処理を行う
                    checkIndexList[nErrorList] = (int)cachedData[i].userData;
                    nErrorList++;
                }
                
				// 完了したら回収する
				cachedData[i].Reset();
            }
            else
            {
				// 処理中であれば待機を続ける
                if (cachedData[i].isProcessing == true)
                {
                	isBreak = true;
                }
            }
        }
		return isBreak;
    }

	/// <summary>
	/// Only raises isFinish. Reads already started keep running, but Start stops starting new ones
	/// and leaves its waits.
	/// </summary>
	public void Cancel()
	{
		isFinish = true;
	}
	
	// 取得した結果から（成功条件内で要求された分は、削除される。）
	public void GetProgress(out int _nTotal, out int _nRemain)
	{
		// After completion or Cancel, or when no list exists, both counts read as 0.
		if ( files != null && files.files != null && (isFinish == false) )
		{
			_nTotal = files.files.Length;
			_nRemain = nRemain;
		}
		else
		{
			_nTotal = 0;
			_nRemain = 0;
		}
	}

	/// <summary>
	/// ファイル一覧
	/// </summary>
    DataFileNames files;
	
    /// <summary>
    /// Static and volatile, so it is shared by every instance and serialises their Start
    /// coroutines.
    /// </summary>
    static volatile bool isProcessing;// ダウンロードを行っているか。

	const int nExistInterval = 16; // 存在確認で１フレーム待つまでの回数
    CachedAssetBundle[] cachedData; // 通信を行う
    int[] checkIndexList; // ダウンロードリストの１次元目を格納する
    int nCheckIndexList;// ダウンロードリストの１次元目を数える
	int nErrorList; // エラーリストの総数
    int nRemain;		// ダウンロードリストの残りの数

}
