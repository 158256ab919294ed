/*
 * Loading-scene camera that brings the game's data up after a scene switch. OnStart sends
 * StartProcess, which takes the InitGameData request from GameController and runs InitGameData as
 * a coroutine: optional login, license check, asset and data download (InitGameData_DownloadData,
 * possibly through LoadNewData and LoadNewData_Load), then the server data fetch and event banner
 * update. Child coroutines report through an AsyncStatus object and advance the shared
 * progressShow value. A normal finish changes to the requested scene, or to the title error scene
 * on failure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameDataLoadMain : CameraBase {

	public static GameDataLoadMain Instance { get; private set; }

	public class InitGameData_Progress : ProgressInterface
	{
		public volatile float fProgress;

		/// <summary>
		/// Maps a stage-local 0..1 value into [fStart, fEnd]; for example Set(0.40f, 0.60f, 0.5f)
		/// gives 0.50f.
		/// </summary>
		public void Set ( float fStart, float fEnd, float progress  )
		{
			fProgress = fStart + (fEnd - fStart) * progress;
		}

		public float GetProgress()
		{
			return fProgress;
		}

		public bool IsFinish()
		{
			// Only the final 1.0f set by InitGameData passes this threshold, because the highest
			// intermediate value assigned is 0.9f.
			return fProgress > 0.999f;
		}
	}

	private InitGameData_Progress progressShow = new InitGameData_Progress();

	protected override void OnDestroyCamera() {
		base.OnDestroyCamera();

		Instance = null;
	}

	protected override void OnAwake () {
		base.OnAwake ();

		Hook_BackButton();
	}

	protected override void OnStart () {
		Instance = this;

		base.OnStart ();

		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
		// SendMessage finds StartProcess by name on this GameObject, so renaming that method
		// breaks the start of loading.
		SendMessage("StartProcess");
	}

	protected override void OnUpdate () {
		base.OnUpdate ();
	}

	public void StartProcess()
	{
		// This scene supports only an InitGameData loading request; any other loadingInfo throws.
		if ( GameController.Instance.loadingInfo is GameController.LoadingInfo.InitGameData ) {
			GameController.LoadingInfo.InitGameData initData = GameController.Instance.loadingInfo as GameController.LoadingInfo.InitGameData;
			StartCoroutine(InitGameData(initData.m_cNextScene, initData.m_isLogin));
		} else {
			throw new System.NotSupportedException();
		}
	}

	/// <summary>
	/// Result holder passed into child coroutines, because C# iterators cannot return values or
	/// take out parameters. An nErrorCode of 0 means success.
	/// </summary>
	private class AsyncStatus
	{
		public bool isDone = false;
		public int nErrorCode = 0;
		public string errorString = null;
	}

	/// <summary>
	/// Fetches all game data with no fade and no automatic error dialog, so failures show only
	/// through status. isLoginGetData is true only while GameData takes in the reply, and assault
	/// event data is applied only when present.
	/// </summary>
	private IEnumerator InitGameData_Network(AsyncStatus status)
	{
		AsyncProcess async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetData_All,NetworkRecieveData_GetData>(new NetworkSendData_GetData_All())){ m_isFade = false, m_isAutoDispErrorMessage = false };
		yield return async.WaitEnd();
		if (async.isSuccess) {
			GameData.Instance.selfData.isLoginGetData = true;
			AsyncProcess_ResultData_Network<NetworkRecieveData_GetData> result = async.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>;
			GameData.Instance.RecieveData(result.recieveData.gd);
			if ( result.recieveData.ase != null ) {
				GameWorkData.Instance.dataAssaultEvent.dbAssaultData.RecieveData(result.recieveData.ase);
			}
			GameData.Instance.selfData.isLoginGetData = false;
			GameWorkData.Instance.gameCompareFlag.Reset();
		} else {
			status.nErrorCode	= async.m_nErrorCode;
			status.errorString	= async.m_szErrorMessage;
		}
		status.isDone = true;
	}

	/// <summary>
	/// Reads the timestamps bundle with caching off, then updates cached timestamps and starts the
	/// background download of listed files. Next it loads two sprite effects, reloads constant data
	/// and scripts, and initializes the map switcher. Each failure sets nErrorCode to 1. isDone is
	/// set at the end on every path, since nothing here exits early.
	/// </summary>
	private IEnumerator InitGameData_DownloadData(AsyncStatus status)
	{
		byte[] timeStampData = null;
		byte[] filenamesData = null;

		CachedAssetBundle timeStampReader = new CachedAssetBundle();
		timeStampReader.isUseCache = false;

		yield return StartCoroutine(timeStampReader.Read("timestamps"));

		progressShow.fProgress = 0.3f;

		if ( timeStampReader.assetBundle != null ) {
			AssetBundleRequest request = timeStampReader.assetBundle.LoadAssetAsync(CachedData.GetTimeStampBytesFileName(), typeof(TextAsset));
			while (!request.isDone) {
				yield return null;
			}
			progressShow.fProgress = 0.33f;

			
			TextAsset taTimeStamp = request.asset as TextAsset;
			if ( taTimeStamp != null ) {
				timeStampData = taTimeStamp.bytes;
			}
			taTimeStamp = null;

			AssetBundleRequest request2 = timeStampReader.assetBundle.LoadAssetAsync("filenames", typeof(TextAsset));
			while (!request2.isDone) {
				yield return null;
			}
						
			TextAsset taFileNames = request2.asset as TextAsset;
			if ( taFileNames != null ) {
				filenamesData = taFileNames.bytes;
			}
			taFileNames = null;

			// Unload(true) also unloads the TextAssets; the byte arrays are already held in local
			// variables.
			timeStampReader.assetBundle.Unload(true);

		}
		progressShow.fProgress = 0.35f;

		if ( timeStampData != null ) {
			ThreadedProcess process = CachedData.UpdateTimeStamps(timeStampData);

			yield return process.WaitEnd();

			progressShow.fProgress = 0.37f;
			
			if ( filenamesData != null ) {
				GameController.Instance.StartBackDownload (filenamesData);
			}

			GameController.Instance.EnableReadResource();

			// Both effects must finish loading before data is read. A null resource after isFinish
			// counts as failure and skips everything after it.
			ResourceManager<GameObject, GameObject>.ResourceReadAsync ef = SpriteEffectReader.Instance.Get("eff_ui_high_levelmode");
			while ( !ef.isFinish ) {
				yield return null;
			}
			if ( ef.resource == null ) {
				Debug.LogError("SpriteEffectReader.Get Failer");
				status.nErrorCode = 1;
			} else {
				progressShow.fProgress = 0.4f;
				ef = SpriteEffectReader.Instance.Get("eff_ui_demonicon");
				while ( !ef.isFinish ) {
					yield return null;
				}
				if ( ef.resource == null ) {
					Debug.LogError("SpriteEffectReader.Get Failer");
					status.nErrorCode = 1;
				} else {
					progressShow.fProgress = 0.42f;

					// A non-empty DataPath selects the server download through LoadNewData.
					// Otherwise data and scripts come from the data/datas and data/scripts
					// bundles. A failed data bundle still lets the script bundle load, but
					// nErrorCode stays 1.
					if ( NetConf.DataPath != string.Empty ) {
						yield return StartCoroutine( LoadNewData(status) );
					} else {
						ConstData.Instance.Release(false);
						{
							CachedAssetBundle reader = new CachedAssetBundle();
							yield return StartCoroutine(reader.Read("data/datas"));
							if ( reader.isSuccess ) {
								ConstData.Instance.Reload(reader.assetBundle);
							} else {
								Debug.LogError("Data Read Failer");
								status.nErrorCode = 1;
							}
						}
						
						ScriptController.Instance.Release();
						{
							CachedAssetBundle reader = new CachedAssetBundle();
							yield return StartCoroutine(reader.Read("data/scripts"));
							if ( reader.isSuccess ) {
								ScriptController.Instance.Reload(reader.assetBundle);
							} else {
								Debug.LogError("Script Read Failer");
								status.nErrorCode = 1;
							}
						}
					}
					// Runs whether or not the loads above succeeded.
					NetConf.Instance.SetUsingDataPath();


					progressShow.fProgress = 0.8f;
					// Map switcher init is skipped once any earlier step has set an error.
					if ( status.nErrorCode == 0 ) {
						MapSwitcher.InitStatus initStatus = new MapSwitcher.InitStatus();
						yield return StartCoroutine( GameController.Instance.mapSwitcher.Init(initStatus) );
						if ( !initStatus.isSuccess ) {
							Debug.LogError("MapSwitcher Init Failer");
							status.nErrorCode = 1;
						}
					}
				}
			}
		} else {
			Debug.LogError("TimeStamp Data Read Failer");
			status.nErrorCode = 1;
		}
		status.isDone = true;
	}

	/// <summary>
	/// isSuccess and nErrorCode decide the final scene change. Three paths leave early without it:
	/// login error code 26, an outdated license agreement that returns to Title, and a pending
	/// login bonus handed to CheckNewUserLoginBonus.
	/// </summary>
	private IEnumerator InitGameData( GameController.GameScene nextScene, bool isLogin )
	{
		bool isSuccess = true;
		int nErrorCode = 0;

		progressShow.fProgress = 0.0f;

		KTUIRoot.ShowProcessing(false);
		if ( isLogin ) {
			AsyncProcess asyncProcessLogin = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_Login,NetworkReceiveData_Login>(new NetworkSendData_Login(true)))
			                                                  {
				m_isFade = true,
			};
			yield return asyncProcessLogin.WaitEnd();

			if ( !asyncProcessLogin.isSuccess ) {
				isSuccess = false;
				nErrorCode = asyncProcessLogin.m_nErrorCode;
			}else{
				AsyncProcess_ResultData_Network<NetworkReceiveData_Login> loginResult = asyncProcessLogin.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_Login>;

				if ( loginResult.errorCode == 26 ){		// PSN BAN MESSAGEが返ってきたら続行しなくする。
					KTUIRoot.HideProcessing();
					yield break;
				}else if ( loginResult.recieveData.user_id == null ) {
					// A login without user_id fails with nErrorCode still 0.
					isSuccess = false;
				} else {
					NetConf.Instance.ReciveData(loginResult.recieveData);

					NetConf.Instance.ResetUpdateDownloadPathFlag();

					NetConf.Instance.SetAgreeVer(loginResult.recieveData.agree_ver);
					NetConf.Instance.SetUserAgreeVer(loginResult.recieveData.user_agree_ver);

					// ライセンスIDを初期化
					if( ClientSettingData.Instance.nLicenseAgreeID == 10000 )
					{
						// A stored ID of 10000 is replaced with the server's agreement version and
						// saved, so the license check below passes for that version.
						ClientSettingData.Instance.nLicenseAgreeID = NetConf.AgreeVer;
						ClientSettingData.Instance.Save();
					}

					NetConf.Instance.SaveUserID(loginResult.recieveData.user_id);
					NetConf.Instance.SaveInquiryUserID(loginResult.recieveData.inquiry_user_id);

					GameWorkData.Instance.battleBreakedID_Server = loginResult.recieveData.bc;
					// When the server reports an interrupted battle, local progress is kept only
					// if its ID is 0 or equals bid. For example, local 12 and server bid 15
					// deletes the local data.
					if ( !loginResult.recieveData.bt ) {
						// サーバーに保存データなし（中断したバトルがない）
						GameController.Instance.DeleteBattleProgressData();
					} else {
						uint local = GameController.Instance.GetBreakedBattleID();
						if ( local != 0 ) {
							if ( local != loginResult.recieveData.bid ) {
								// IDが合っていない中断データがある
								GameController.Instance.DeleteBattleProgressData();
							}
						}
					}

					ClientUserData.CreateInstance	();

					{
						if( NoahHandler201X.noahActive == true )
						{
							// ノアのプラグインの更新（idを送る）
							NoahUnity.Noah.Instance.SetGUID(loginResult.recieveData.user_id, null);
						}
					}
				}
			}
		}
		
		progressShow.fProgress = 0.2f;
		if ( isSuccess )
		{
			// If the accepted license version is older than the server's, the user is told, the
			// license screen is flagged to open on its own, and the scene returns to Title without
			// loading data.
			if( ClientSettingData.Instance.nLicenseAgreeID < NetConf.AgreeVer )
			{
			    KTUIRoot.HideProcessing();
				KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
				yield return StartCoroutine( msg.Message(StringExtension.Localize("使用許諾が更新されています。\n使用許諾を再確認してください。")) );
				NetConf.Instance.SetAutoLisenceOpen(true);
				GameController.Instance.ChangeScene( GameController.GameScene.Title, false );
				yield break;
			}


			AsyncStatus statusNetwork = new AsyncStatus();
			AsyncStatus statusDownload = new AsyncStatus();
			
			// Download runs before the network fetch. On download failure only isSuccess is
			// cleared, and nErrorCode keeps its earlier value.
			yield return StartCoroutine( InitGameData_DownloadData(statusDownload) );
			BattleReplayData.serverReplay.m_isRecieveData = false;
			
			if ( statusDownload.nErrorCode != 0 ) {
				isSuccess = false;
			}
			else
			{
				Prime31.GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
				
				List<string> skus = new List<string>();
				// Collects product IDs from billingData entries that exist and have a positive id.
				// This relies on ConstData having been loaded by the download step.
				for( int nCount = 0; nCount < ConstData.Instance.billingData.Length; nCount++ ){
					if(ConstData.Instance.billingData[nCount] != null && ConstData.Instance.billingData[nCount].id > 0) {
						skus.Add(ConstData.Instance.billingData[nCount].googleID);
					}
				}
				Prime31.GoogleIAB.queryInventory(skus.ToArray());

				progressShow.fProgress = 0.8f;
				yield return StartCoroutine( InitGameData_Network(statusNetwork) );
				progressShow.fProgress = 0.9f;
				
				if ( statusNetwork.nErrorCode != 0 ) {
					isSuccess = false;
					nErrorCode = statusNetwork.nErrorCode;
				} else {
					GameController.Instance.isLogin = true;

					// Banner data loads only while there is no error, and its result overwrites
					// both isSuccess and nErrorCode.
					if ( isSuccess && nErrorCode == 0 ) {
						GameWorkData.EventBannerDataResult resultBanner = new GameWorkData.EventBannerDataResult();
						yield return StartCoroutine( GameWorkData.Instance.UpdateEventBannerData(resultBanner) );
						isSuccess = resultBanner.isSuccess;
						nErrorCode = resultBanner.nErrorCode;
					}


					if ( isSuccess && nErrorCode == 0 ) {
						if ( ProgressManager.IsLoginBonusEnabled() ) {
							// With login bonus enabled, Home or ShopStone as target, no
							// login-bonus scene already queued and a bonus pending,
							// CheckNewUserLoginBonus takes over the scene change.
							if ( nextScene == GameController.GameScene.Home || nextScene == GameController.GameScene.ShopStone) {
								if ( GameController.Instance.sceneWithNext != GameController.GameScene.LoginBonus && GameController.Instance.sceneWithNext != GameController.GameScene.NewUserLoginBonus ) {
									if ( GameWorkData.Instance.isLoginBonus ) {
										yield return StartCoroutine( GameController.Instance.CheckNewUserLoginBonus(nextScene, true, true) );
										yield break;
									}
								}
							}
						}
					}
				}
			}


			if( LocalSave.GetString("OpenURL") != string.Empty ){
				Debug.Log(LocalSave.GetString("OpenURL"));
			}
		}

		progressShow.fProgress = 1.0f;
		
		KTUIRoot.HideProcessing();

		if ( isSuccess ) {
			GameController.Instance.ChangeScene(nextScene, false);
		} else {
			GameController.Instance.SceneReply_Error_GotoTitle(nErrorCode);
		}
	}

	public static string GetDataPath(string filename = null)
	{
		string URL = NetConf.Instance.URL;
		int nPos = URL.IndexOf('/', 10);
		if ( nPos > 0 ) {
			URL = URL.Substring(0, nPos);
		}
		URL += @"/Server";
		
		URL += @"/c_data/" + NetConf.DataPath + @"/";
		
		if ( filename != null ) {
			URL += filename + @".bin";
		}
		return URL;
	}

	private class LoadNewData_Result {
		public byte[]	data;
	}

	/// <summary>
	/// Fills result.data with file bytes, or leaves it null on failure. With local files enabled it
	/// first tries the cached copy under newdata/. Otherwise it downloads from
	/// GetDataPath(filename), mapping download progress into [fStartProgress, fEndProgress], and
	/// writes the bytes to the cache.
	/// </summary>
	private IEnumerator LoadNewData_Load ( LoadNewData_Result result, string filename, uint uCRC, float fStartProgress, float fEndProgress ) {

		string path = string.Empty;
		if ( ThreadedIO.isEnableLocalFile() )
		{
			path = CachedData.GetCachePath("newdata/" + filename);
			
			if ( System.IO.File.Exists(path) )
			{
				ThreadedIO.Reader ioRead = ThreadedIO.Read(path);
				while ( !ioRead.isDone )
					yield return null;

				if ( ioRead.bytes != null )
				{
					result.data = ioRead.bytes;

					System.IO.MemoryStream ms = new System.IO.MemoryStream (result.data);
					System.IO.BinaryReader br = new System.IO.BinaryReader (ms);
					
					// The header is two little-endian uint32 values; a file shorter than 8 bytes
					// makes ReadUInt32 throw.
					uint s = br.ReadUInt32 ();
					uint l = br.ReadUInt32 ();
					
					br.Close();
					ms.Close();

					// The cache is accepted only when the first value equals uCRC and the second
					// equals ValueExtension.CalcCRC(result.data, 0, 8).
					if ( s == uCRC ) {
						uint crc = ValueExtension.CalcCRC(result.data, 0, 8);
						if ( crc == l ) {
							yield break;
						}
					}
					// A mismatch discards the cached bytes and falls through to the download.
					result.data = null;
				}
			}
		}

		string szURL = GetDataPath(filename);
		KT_WWW cWWW = new KT_WWW(szURL, KT_WWW.Priority.Normal);
		// The download runs in its own coroutine while this loop polls isDone and reports
		// progress.
		StartCoroutine(cWWW.WaitEnd());
		
		while ( !cWWW.isDone )
			{
				progressShow.Set(fStartProgress, fEndProgress, cWWW.progress);
				yield return null;
			}
		
		// On a download error result.data stays null, which the caller treats as failure.
		if (cWWW.error != null)
		{
			yield break;
		}

		result.data = cWWW.bytes;

		// path is the cache path computed above; it is empty only when local files are disabled,
		// and then nothing is written.
		if ( ThreadedIO.isEnableLocalFile() ) {
			ThreadedIO.Writer ioWrite = ThreadedIO.Write(path, cWWW.bytes);
			while ( !ioWrite.isDone )
				yield return null;					
		}
		
		cWWW.Dispose();
		cWWW = null;
	}

	/// <summary>
	/// Loads constant data from file "02", then scripts from "03" with local files or "04" without,
	/// each wrapped in ZipData. Constant data reloads asynchronously while the scripts are fetched,
	/// and the method waits for that reload at the end. A missing file sets nErrorCode to 1 and
	/// stops.
	/// </summary>
	private IEnumerator LoadNewData(AsyncStatus status)
	{
		Coroutine coroutineReadData = null;

		ConstData.Instance.Release(false);
		{
			LoadNewData_Result result = new LoadNewData_Result();

			yield return StartCoroutine(LoadNewData_Load(result, "02", NetConf.DataCRC_Data, 0.40f, 0.60f));

			if ( result.data == null ) {
				Debug.LogError("Data Read Failer");
				status.nErrorCode = 1;
				yield break;
			}

			coroutineReadData = ConstData.Instance.ReloadAsync(new ZipData(result.data, "DATA_ARCHIVE_PASSWORD"));
		}

		progressShow.fProgress = 0.6f;

		ScriptController.Instance.Release();
		{
			LoadNewData_Result result = new LoadNewData_Result();

			if ( ThreadedIO.isEnableLocalFile() ) {
				yield return StartCoroutine( LoadNewData_Load(result, "03", NetConf.DataCRC_Script, 0.60f, 0.75f) );
			} else {
				yield return StartCoroutine( LoadNewData_Load(result, "04", NetConf.DataCRC_Script, 0.60f, 0.75f) );
			}

			if ( result.data == null ) {
				Debug.LogError("Script Read Failer");
				status.nErrorCode = 1;
				yield break;
			}

			ScriptController.Instance.Reload(new ZipData(result.data, "SCRIPT_ARCHIVE_PASSWORD"));
		}

		progressShow.fProgress = 0.75f;

		if ( coroutineReadData != null ) {
			yield return coroutineReadData;
		}
	}

}
