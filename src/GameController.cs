/*
 * Drives the game's screen flow as a singleton MonoBehaviour. On awake it boots the shared data
 * subsystems, and on start it waits for replays, the resource scene and the start gate before
 * showing Title. Every later screen request goes through ChangeScene, which polls the change-scene
 * hooks and then passes through CheckBlackList to SwitchSceneInside, where the Unity scene loads
 * behind a fade. On the way, scripts read by ReadScript may redirect the target or jump into
 * SwitchScene_Battle, which fetches battle data from the server and waits for battle resources
 * before loading the battle scene. The isChangingScene flag is the shared lock: it makes scene
 * report None and makes ChangeScene ignore new requests until each path clears it, while errors
 * funnel into Error_GotoTitle and the many SceneReply_ methods are thin entry points that request
 * a specific next screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.adjust.sdk;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : ExMonoBehaviour
{
	/// <summary>
	/// Interrupted-battle save keys carry a format number. BreakedBattleContinue prefers the 100
	/// key over the 090 key and passes version 100 or 90 to BattleData.LoadProgressData to match.
	/// </summary>
	public const string keyBattleProgressData090 = "BattleProgress090";

	public const string keyBattleProgressData = "BattleProgress100";

	/// <summary>
	/// CreateBattleProgressDummyData stores a zero-filled buffer of battleProgressDataDummySize
	/// bytes (20480) under this key.
	/// </summary>
	public const string keyBattleProgressDataDummy = "BattleProgressDmy";

	public const int battleProgressDataDummySize = 20480;

	public const string keySaveData = "SaveData";

	[SerializeField]
	public float debugWriteFailerRate;

	[SerializeField]
	public float debugReceiveFailRate;

	/// <summary>
	/// Built by UpdateScreenSize and exposed through targetTextureDefault; CreateRenderTexture
	/// takes its size from this texture, so it must exist before that is called.
	/// </summary>
	private RenderTexture __targetTextureDefault;

	/// <summary>
	/// Cycled by OnPushButton. ReadScript treats ErrorSend and ErrorRecieve like a failed download,
	/// which brings up its retry dialog even when the request worked.
	/// </summary>
	public GameController.NetworkDebugMode networkDebugMode;

	public GameObject objNetworkDebugMode;

	public KTUIFadeOut fadeOut;

	/// <summary>
	/// The scene being shown or switched to. SwitchSceneInside and SwitchScene_Battle assign it
	/// before the load finishes, so the scene property hides it while isChangingScene is set.
	/// </summary>
	private GameController.GameScene sceneNow;

	public GameController.GameScene previousScene;

	/// <summary>
	/// Set by Error_GotoTitle when it will force a return to Title. While set, SwitchSceneInside
	/// drops any non-Title target, and it is cleared only after Title has loaded.
	/// </summary>
	private bool isGoForceTitle;

	public GameObject objectFullScreenEffectParent;

	public GameObject objectMapParent;

	public GameObject objectMapDispParent;

	public MapSwitcher mapSwitcher;

	private const string cloudEffectName = "eff_p_0068";

	/// <summary>
	/// Becomes true once the cloud effect read finishes, even if no resource came back, so OnUpdate
	/// requests the effect at most once.
	/// </summary>
	private bool isCreateMapCloud;

	public GameObject commonMenu_TopBar;

	public GameObject commonMenu_BottomMenu;

	public GameObject objVitaSigninWarning;

	/// <summary>
	/// At most one downloader runs at a time; StartBackDownload cancels the previous one before
	/// replacing it.
	/// </summary>
	private BackDownloader backDownloader;

	public bool isLogin;

	[HideInInspector]
	public GameController.GameScene m_eReplayReturnScene;

	[HideInInspector]
	public bool m_isConnectPSN;

	[HideInInspector]
	public bool isReplayInit;

	public int nWorkIndex;

	/// <summary>
	/// Edge latch for Escape: it stays true while the key is held, so a long press fires the back
	/// action once, and it resets on the first frame the key is up.
	/// </summary>
	private bool isBackButtonPushed;

	/// <summary>
	/// Screen size at the last UpdateScreenSize call; OnUpdate compares it with Screen each frame
	/// to detect a resize.
	/// </summary>
	private int nScreenWidth;

	private int nScreenHeight;

	private const string ADJUST_TOKEN = "ADJUST_APP_TOKEN";

	public bool isDebugAdInit;

	public GameObject objDebugUserID;

	public bool isEnableReadResource;

	private GameController.DebugFreezeChecker changeSceneChecker;

	/// <summary>
	/// Prevents a second quit dialog from stacking while the first is still open.
	/// </summary>
	private bool isQuitConfirm;

	private bool isShowCheckUpdateDataUI;

	/// <summary>
	/// Queue of script IDs played one after another by SceneReply_FinishStoryFlashback;
	/// storyFlashbackIdIndex points at the next one to play.
	/// </summary>
	private int[] storyFlashbackIds;

	private int storyFlashbackIdIndex;

	private GameController.GameScene storyFlashbackBackScene;

	/// <summary>
	/// Held back until the whole flashback queue has finished, then copied into
	/// storyFlashbackBackCapter just before returning to storyFlashbackBackScene.
	/// </summary>
	private int storyFlashbackBackCapterRequest;

	public int storyFlashbackBackCapter;

	/// <summary>
	/// Guard so only one GeneralExpandCheckInside coroutine runs; every exit path of that coroutine
	/// clears it.
	/// </summary>
	private bool isCheckGeneralExpandCheck;

	/// <summary>
	/// True when ShopStone was opened directly rather than from Shop, so SceneReply_BackStoneShop
	/// returns to Home instead of Shop.
	/// </summary>
	private bool isStoneShopDirectJump;

	/// <summary>
	/// Static, so the OneSignal delegate is created once and reused if OnStart runs again.
	/// </summary>
	private static OneSignal.NotificationReceived notificationReceivedHandler;

	[SerializeField]
	public bool debugMode = true;

	[SerializeField]
	public float debugWriteDataTime = 1f;

	/// <summary>
	/// Copied into LocalSettingData every frame by OnUpdate, and read back from it in OnAwake.
	/// FadeOut picks the noise effect from the stored setting.
	/// </summary>
	public bool isUsePostEffect = true;

	/// <summary>
	/// Instance is assigned at construction, before OnAwake, so other code can reach the controller
	/// early. sceneOnlyArrowed starts at None, which makes ChangeScene accept any target.
	/// </summary>
	public GameController()
	{
		GameController.Instance = this;
		this.isChangingScene = false;
		this.sceneOnlyArrowed = GameController.GameScene.None;
	}

	/// <summary>
	/// Builds a lookup key from the action name, then the id, then the price, and sends the mapped
	/// Adjust event. Example: Buy with id "Stone" and nPrice 480 gives key "BuyStone480", plus
	/// revenue 480. RankUp with id "10" gives "Rank10", and CreateUser maps to "RegisterUser".
	/// Events are dropped silently before InitAdPlugin, and an unmapped key is only logged.
	/// </summary>
	public static void AdPluginDoEvent(GameController.AdPluginActionKey actionKey, string id = "", int nPrice = 0, Dictionary<string, string> dicCallbackParam = null)
	{
		if (GameController.isInitAdPlugin)
		{
			string actionName = GameController.AdPlugin_ActionKey[(int)actionKey];
			if (id != string.Empty)
			{
				actionName += id;
			}
			string key = actionName;
			if (nPrice > 0)
			{
				key += nPrice.ToString();
			}
			try
			{
				// The dictionary indexer throws KeyNotFoundException for an unknown key; the catch
				// below turns that into a log line, so no event is sent.
				AdjustEvent adjustEvent = new AdjustEvent(GameController.AdjustKeyTokenMap[key]);
				if (nPrice > 0)
				{
					// Revenue is reported in yen with the same amount used in the key, so the
					// price both selects the event and sets its value.
					adjustEvent.setRevenue(nPrice, "JPY");
				}
				if (dicCallbackParam != null)
				{
					foreach (KeyValuePair<string, string> pair in dicCallbackParam)
					{
						adjustEvent.addCallbackParameter(pair.Key, pair.Value);
					}
				}
				Adjust.trackEvent(adjustEvent);
			}
			catch (KeyNotFoundException)
			{
				Debug.Log("Adjust Key '" + key + "' Not Found");
			}
		}
	}

	/// <summary>
	/// One-time setup guarded by a static flag, so the token map is filled once per process and the
	/// Add calls never meet a duplicate key. It starts Adjust with the static environment, log
	/// level and buffering settings.
	/// </summary>
	public void InitAdPlugin()
	{
		if (!GameController.isInitAdPlugin)
		{
			GameController.isInitAdPlugin = true;
			string appToken = GameController.ADJUST_TOKEN;
			AdjustConfig adjustConfig = new AdjustConfig(appToken, GameController.Adjust_Environment);
			adjustConfig.setLogLevel(GameController.Adjust_LogLevel);
			adjustConfig.setEventBufferingEnabled(GameController.Adjust_EventBuffering);
			Adjust.start(adjustConfig);
			// Each key must equal a string that AdPluginDoEvent composes: action name, then id,
			// then price when the price is positive.
			GameController.AdjustKeyTokenMap.Add("RegisterUser", "ADJUST_EVENT_TOKEN_01");
			GameController.AdjustKeyTokenMap.Add("TutorialEnd", "ADJUST_EVENT_TOKEN_02");
			GameController.AdjustKeyTokenMap.Add("BuyStone120", "ADJUST_EVENT_TOKEN_03");
			GameController.AdjustKeyTokenMap.Add("BuyStone480", "ADJUST_EVENT_TOKEN_04");
			GameController.AdjustKeyTokenMap.Add("BuyStone960", "ADJUST_EVENT_TOKEN_05");
			GameController.AdjustKeyTokenMap.Add("BuyStone3000", "ADJUST_EVENT_TOKEN_06");
			GameController.AdjustKeyTokenMap.Add("BuyStone5000", "ADJUST_EVENT_TOKEN_07");
			GameController.AdjustKeyTokenMap.Add("BuyStone9800", "ADJUST_EVENT_TOKEN_08");
			GameController.AdjustKeyTokenMap.Add("Rank10", "ADJUST_EVENT_TOKEN_09");
			GameController.AdjustKeyTokenMap.Add("Rank20", "ADJUST_EVENT_TOKEN_10");
			GameController.AdjustKeyTokenMap.Add("Rank30", "ADJUST_EVENT_TOKEN_11");
			GameController.AdjustKeyTokenMap.Add("Rank40", "ADJUST_EVENT_TOKEN_12");
			GameController.AdjustKeyTokenMap.Add("Rank50", "ADJUST_EVENT_TOKEN_13");
			GameController.AdjustKeyTokenMap.Add("Rank60", "ADJUST_EVENT_TOKEN_14");
			GameController.AdjustKeyTokenMap.Add("Rank70", "ADJUST_EVENT_TOKEN_15");
			GameController.AdjustKeyTokenMap.Add("Rank80", "ADJUST_EVENT_TOKEN_16");
			GameController.AdjustKeyTokenMap.Add("Rank90", "ADJUST_EVENT_TOKEN_17");
			GameController.AdjustKeyTokenMap.Add("Rank100", "ADJUST_EVENT_TOKEN_18");
			GameController.AdjustKeyTokenMap.Add("Rank110", "ADJUST_EVENT_TOKEN_19");
			GameController.AdjustKeyTokenMap.Add("Rank120", "ADJUST_EVENT_TOKEN_20");
			GameController.AdjustKeyTokenMap.Add("Gacha1", "ADJUST_EVENT_TOKEN_21");
			GameController.AdjustKeyTokenMap.Add("Gacha10", "ADJUST_EVENT_TOKEN_22");
			GameController.AdjustKeyTokenMap.Add("CostExpand", "ADJUST_EVENT_TOKEN_23");
			GameController.AdjustKeyTokenMap.Add("RecoverEnergy", "ADJUST_EVENT_TOKEN_24");
			GameController.AdjustKeyTokenMap.Add("SerialCode", "ADJUST_EVENT_TOKEN_25");
			GameController.AdjustKeyTokenMap.Add("GetStone1", "ADJUST_EVENT_TOKEN_26");
			GameController.AdjustKeyTokenMap.Add("GetStone2", "ADJUST_EVENT_TOKEN_27");
			GameController.AdjustKeyTokenMap.Add("GetStone3", "ADJUST_EVENT_TOKEN_28");
			GameController.AdjustKeyTokenMap.Add("GetStone4", "ADJUST_EVENT_TOKEN_29");
			GameController.AdjustKeyTokenMap.Add("GetStone5", "ADJUST_EVENT_TOKEN_30");
			GameController.AdjustKeyTokenMap.Add("GetStone6", "ADJUST_EVENT_TOKEN_31");
			GameController.AdjustKeyTokenMap.Add("GetStone7", "ADJUST_EVENT_TOKEN_32");
			GameController.AdjustKeyTokenMap.Add("GetStone8", "ADJUST_EVENT_TOKEN_33");
			GameController.AdjustKeyTokenMap.Add("GetStone9", "ADJUST_EVENT_TOKEN_34");
			GameController.AdjustKeyTokenMap.Add("GetStone10", "ADJUST_EVENT_TOKEN_35");
			GameController.AdjustKeyTokenMap.Add("GetStone11", "ADJUST_EVENT_TOKEN_36");
			GameController.AdjustKeyTokenMap.Add("GetStone12", "ADJUST_EVENT_TOKEN_37");
			GameController.AdjustKeyTokenMap.Add("GetStone13", "ADJUST_EVENT_TOKEN_38");
			GameController.AdjustKeyTokenMap.Add("GetStone14", "ADJUST_EVENT_TOKEN_39");
			GameController.AdjustKeyTokenMap.Add("GetStone15", "ADJUST_EVENT_TOKEN_40");
			GameController.AdjustKeyTokenMap.Add("GetStone16", "ADJUST_EVENT_TOKEN_41");
			GameController.AdjustKeyTokenMap.Add("GetStone17", "ADJUST_EVENT_TOKEN_42");
			GameController.AdjustKeyTokenMap.Add("GetStone18", "ADJUST_EVENT_TOKEN_43");
			GameController.AdjustKeyTokenMap.Add("GetStone19", "ADJUST_EVENT_TOKEN_44");
			GameController.AdjustKeyTokenMap.Add("GetStone20", "ADJUST_EVENT_TOKEN_45");
			GameController.AdjustKeyTokenMap.Add("cropro_shared", "ADJUST_EVENT_TOKEN_46");
		}
	}

	/// <summary>
	/// Under auto test only NetConf is initialised. Otherwise vsync is set to every second vertical
	/// blank, and the render target is sized before base.OnAwake so anything created there already
	/// finds it. The data singletons are then created in a fixed order before NetConf.Init.
	/// </summary>
	protected override void OnAwake()
	{
		if (GameController.isAutoTest)
		{
			base.OnAwake();
			NetConf.CreateInstance();
			NetConf.Instance.Init();
			return;
		}
		QualitySettings.vSyncCount = 2;
		// Sets SharpZipLib's default code page for entry names before ReadScript opens any
		// downloaded zip.
		ZipConstants.DefaultCodePage = 0;
		this.UpdateScreenSize();

		base.OnAwake();
		this.isUsePostEffect = LocalSettingData.Instance.isUsePostEffect;
		this.Hook_BackButton();
		CachedData.InitInstance();
		ConstData.CreateInstance();
		GameData.CreateInstance();
		NetConf.CreateInstance();
		NetConf.Instance.Init();
		// In debug mode a DebugInfo camera object is created as a sibling of this controller,
		// ignoring the top camera, with clip planes from 0.3 to 1100.
		if (GameController.isDebugMode)
		{
			GameObject objDebugInfo = new GameObject("DebugInfo");
			objDebugInfo.transform.parent = base.gameObject.transform.parent;
			objDebugInfo.transform.localPosition = Vector3.zero;
			DebugInfo debugInfo = objDebugInfo.AddCameraComponent<DebugInfo>(LayerID.DebugInfo, 100f, true);
			objDebugInfo.layer = 22;
			debugInfo.isIgnoreTopCamera = true;
			Camera camera = debugInfo.GetComponent<Camera>();
			camera.nearClipPlane = 0.3f;
			camera.farClipPlane = 1100f;
		}
		// The network debug toggle is removed together with its parent object, and the reference
		// is cleared, so OnPushButton skips its label update.
		if (this.objNetworkDebugMode != null)
		{
			UnityEngine.Object.Destroy(this.objNetworkDebugMode.transform.parent.gameObject);
			this.objNetworkDebugMode = null;
		}
	}
	
	/// <summary>
	/// Sizes the default render target from the screen aspect, limited to the range 1.5 to 1.775.
	/// The height is capped at 640 times that ratio, and the result is then scaled by 1.5. Example:
	/// 1080x1920 has a ratio near 1.778, clamped to 1.775, which caps the height at 1136 and the
	/// width at ceil(1080*1136/1920) = 639, giving a final 959x1704. A 768x1024 screen clamps up to
	/// 1.5, which caps at 960 and gives 1080x1440.
	/// </summary>
	private void UpdateScreenSize()
	{
		int width = Screen.width;
		int height = Screen.height;
		float fRatio = (float)height / (float)width;
		if (fRatio > 1.775f)
		{
			fRatio = 1.775f;
		}
		else if (fRatio < 1.5f)
		{
			fRatio = 1.5f;
		}
		int nMaxHeight = Mathf.RoundToInt(640f * fRatio);
		if (height > nMaxHeight)
		{
			width = Mathf.CeilToInt((float)width * (float)nMaxHeight / (float)height);
			height = nMaxHeight;
		}
		width = Mathf.CeilToInt((float)width * 1.5f);
		height = Mathf.CeilToInt((float)height * 1.5f);
		this.__targetTextureDefault = new RenderTexture(width, height, 24);
		this.__targetTextureDefault.useMipMap = false;
		this.__targetTextureDefault.autoGenerateMips = false;
		// The real screen size is stored, not the scaled texture size, because OnUpdate compares
		// it with Screen.width and Screen.height.
		this.nScreenWidth = Screen.width;
		this.nScreenHeight = Screen.height;
	}

	/// <summary>
	/// Loads the temp replay slot 0 and the local replay slot 0 in sequence, without progress UI or
	/// fade. When a read succeeds but the Init call returns false, the slot's header data is
	/// written back and isReplayInit is set. When a read fails or is empty, the slot is initialised
	/// with null. The server replay list always starts empty.
	/// </summary>
	private IEnumerator InitLocalReplay()
	{
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_ReadData(new AsyncProcess_BaseClass.DataType.Replay(AsyncProcess_BaseClass.DataType.Replay.TempIndex2ID(0UL))));
		asyncProcess.m_isShowProgress = false;
		asyncProcess.m_isFade = false;
		yield return asyncProcess.WaitEnd();
		AsyncProcess_ResultData_ReadData readData = asyncProcess.GetResult(0) as AsyncProcess_ResultData_ReadData;
		if (asyncProcess.isSuccess && readData.data != null)
		{
			if (!BattleReplayData.InitTempReplay(readData.data))
			{
				byte[] data = BattleReplayData.tempReplay.GetReplayHeaderData(true);
				ulong id = AsyncProcess_BaseClass.DataType.Replay.TempIndex2ID(0UL);
				if (data != null)
				{
					AsyncProcess asyncProcessTR = new AsyncProcess(new AsyncProcess_WriteData(new AsyncProcess_BaseClass.DataType.Replay(id), data));
					yield return asyncProcessTR.WaitEnd();
				}
				this.isReplayInit = true;
			}
		}
		else
		{
			BattleReplayData.InitTempReplay(null);
		}
		asyncProcess = new AsyncProcess(new AsyncProcess_ReadData(new AsyncProcess_BaseClass.DataType.Replay(AsyncProcess_BaseClass.DataType.Replay.LocalIndex2ID(0UL))));
		asyncProcess.m_isShowProgress = false;
		asyncProcess.m_isFade = false;
		yield return asyncProcess.WaitEnd();
		readData = (asyncProcess.GetResult(0) as AsyncProcess_ResultData_ReadData);
		if (asyncProcess.isSuccess && readData.data != null)
		{
			if (!BattleReplayData.InitLocalReplay(readData.data))
			{
				byte[] data = BattleReplayData.localReplay.GetReplayHeaderData(false);
				ulong id = AsyncProcess_BaseClass.DataType.Replay.LocalIndex2ID(0UL);
				if (data != null)
				{
					AsyncProcess asyncProcessTR = new AsyncProcess(new AsyncProcess_WriteData(new AsyncProcess_BaseClass.DataType.Replay(id), data));
					yield return asyncProcessTR.WaitEnd();
				}
				this.isReplayInit = true;
			}
		}
		else
		{
			BattleReplayData.InitLocalReplay(null);
		}
		BattleReplayData.InitServerReplay(null);
		yield break;
	}

	/// <summary>
	/// Loads the additive resource scene at most once per process, guarded by a static flag. Later
	/// calls return null, and OnStartInside then skips waiting for it.
	/// </summary>
	public AsyncOperation LoadResourceManager()
	{
		if (!GameController.isLoadResourceManager)
		{
			GameController.isLoadResourceManager = true;
			return SceneManager.LoadSceneAsync("MainSceneResources", LoadSceneMode.Additive);
		}
		return null;
	}

	public AssetBundle tempAssetBundleEffectSS { get; set; }

	public AssetBundle tempAssetBundleEffectPT { get; set; }

	public IEnumerator ReloadConstData()
	{
		yield break;
	}

	public IEnumerator ReloadScriptData()
	{
		yield break;
	}

	private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
	{
	}

	/// <summary>
	/// Auto test skips all of this. Otherwise the asset cache is cleared and OneSignal is set up
	/// with sound and vibration turned off, before OnStartInside continues the start-up.
	/// </summary>
	protected override void OnStart()
	{
		if (GameController.isAutoTest)
		{
			base.OnStart();
			return;
		}
		Caching.CleanCache();
		base.OnStart();
		string appId = "ONESIGNAL_APP_ID";
		string googleProjectNumber = "GOOGLE_PROJECT_NUMBER";
		if (GameController.notificationReceivedHandler == null)
		{
			GameController.notificationReceivedHandler = new OneSignal.NotificationReceived(HandleNotification);
		}
		OneSignal.Init(appId, googleProjectNumber, GameController.notificationReceivedHandler);
		OneSignal.EnableSound(false);
		OneSignal.EnableVibrate(false);
		base.StartCoroutine(this.OnStartInside());
	}

	/// <summary>
	/// Start-up order: wait for the isReadyLoadResourceManager gate, read the replays, load the
	/// resource scene and wait for ResourceManager, then wait for isEnableStartGame and open Title.
	/// In debugExecScene mode both gates are skipped and the game goes through loading to
	/// debugStartScene.
	/// </summary>
	private IEnumerator OnStartInside()
	{
		if (!GameController.debugExecScene)
		{
			while (!GameController.isReadyLoadResourceManager)
			{
				yield return null;
			}
		}
		yield return base.StartCoroutine(this.InitLocalReplay());
		AsyncOperation operation = this.LoadResourceManager();
		if (operation != null)
		{
			while (!operation.isDone)
			{
				yield return null;
			}
			while (!ResourceManager.isInitFinish)
			{
				yield return null;
			}
		}
		if (!GameController.debugExecScene)
		{
			while (!GameController.isEnableStartGame)
			{
				yield return null;
			}
			this.ChangeSceneDirect(GameController.GameScene.Title, -1f, -1f);
		}
		else
		{
			GameController.isEnableStartGame = true;
			this.ToLoading(new GameController.LoadingInfo.InitGameData(GameController.debugStartScene, true));
		}
		yield break;
	}

	/// <summary>
	/// Per-frame work: rebuild the render target on resize, sync the post-effect setting, create
	/// the map cloud once, handle the back key, and manage the ad plugin.
	/// </summary>
	protected override void OnUpdate()
	{
		if (GameController.isAutoTest)
		{
			base.OnUpdate();
			return;
		}
		base.OnUpdate();
		
		if (this.nScreenWidth != Screen.width || this.nScreenHeight != Screen.height)
		{
			this.UpdateScreenSize();
		}
		LocalSettingData.Instance.isUsePostEffect = this.isUsePostEffect;
		// SaveRequest is issued every frame; whether that writes anything is left to
		// LocalSettingData.
		LocalSettingData.Instance.SaveRequest();
		// The cloud effect is requested only after EnableReadResource has been called and the
		// SpriteEffectReader exists. It is polled each frame until the read finishes, then placed
		// under objectMapDispParent at z 908.
		if (!this.isCreateMapCloud && this.isEnableReadResource && SpriteEffectReader.Instance != null)
		{
			var get = SpriteEffectReader.Instance.Get("eff_p_0068");
			if (get.isFinish)
			{
				if (get.resource != null)
				{
					GameObject objMapCloud = UnityEngine.Object.Instantiate<GameObject>(get.resource);
					objMapCloud.transform.parent = this.objectMapDispParent.transform;
					objMapCloud.transform.localPosition = new Vector3(0f, 0f, 908f);
				}
				this.isCreateMapCloud = true;
			}
		}
		// Back key handling. Nothing happens while a scene change is in progress. While a script
		// runs, the controller's own quit prompt opens. Otherwise the input plane hit-tests the
		// registered back-hook objects, and the first component on the hit object that is in that
		// list receives OnPushBackButton.
		if (Input.GetKey(KeyCode.Escape))
		{
			if (!this.isBackButtonPushed)
			{
				this.isBackButtonPushed = true;
				if (!this.isChangingScene)
				{
					if (ScriptController.Instance.isExecuting)
					{
						base.StartCoroutine(this.OnPushBackButton());
					}
					else
					{
						GameObject hitObject = MouseManager_InputPlane.Instance.GetHitObject(ExMonoBehaviour.GetBackButtonHookList(), false, false);
						if (hitObject != null)
						{
							ExMonoBehaviour[] components = hitObject.GetComponents<ExMonoBehaviour>();
							if (components != null)
							{
								int i = 0;
								while (i < components.Length)
								{
									if (ExMonoBehaviour.GetBackButtonHookList().Contains(components[i]))
									{
										base.StartCoroutine(components[i].OnPushBackButton());
										break;
									}
									i++;
								}
							}
						}
					}
				}
			}
		}
		else
		{
			this.isBackButtonPushed = false;
		}

		// The ad plugin starts only once the network is open or the platform is not iPhone, and
		// only on LoginBonus, Home or EventScene, or when isDebugAdInit is set. After that, a
		// pending create-user flag sends one CreateUser event and is reset so it is not sent
		// again.
		if (!GameController.isInitAdPlugin)
		{
			if (NetConf.IsOpen || Application.platform != RuntimePlatform.IPhonePlayer)
			{
				if (this.scene == GameController.GameScene.LoginBonus || this.scene == GameController.GameScene.Home || this.scene == GameController.GameScene.EventScene || this.isDebugAdInit)
				{
					this.InitAdPlugin();
				}
			}
		}
		else if (NetConf.IsCreateUser)
		{
			GameController.AdPluginDoEvent(GameController.AdPluginActionKey.CreateUser, string.Empty, 0, null);
			NetConf.Instance.ResetCreateUserFlag();
		}
	}

	/// <summary>
	/// Both menu helpers do nothing when the menu object is not assigned. Otherwise they activate
	/// the menu and refresh its component.
	/// </summary>
	public void ShowCommonTopBar()
	{
		if (this.commonMenu_TopBar != null)
		{
			this.commonMenu_TopBar.SetActive(true);
			this.commonMenu_TopBar.GetComponent<CommonTopBar>().Refresh();
		}
	}

	public void ShowCommonMenu()
	{
		if (this.commonMenu_BottomMenu != null)
		{
			this.commonMenu_BottomMenu.SetActive(true);
			this.commonMenu_BottomMenu.GetComponent<CommonMenu>().Refresh();
			this.commonMenu_BottomMenu.GetComponent<CommonMenu>().UpdateButtonState();
		}
	}
	
	public void EnableReadResource()
	{
		Debug.Log("EnableReadResource");
		this.isEnableReadResource = true;
	}

	public void SetMapActive()
	{
		this.objectMapDispParent.SetActive(true);
	}

	public void SetMapColor(Color color)
	{
		this.mapSwitcher.SetColor(color);
	}

	/// <summary>
	/// Any running downloader is cancelled first, so a second call restarts the download with the
	/// new file list instead of running two at once.
	/// </summary>
	public void StartBackDownload(byte[] filenames)
	{
		if (this.backDownloader != null)
		{
			this.backDownloader.Cancel();
			this.backDownloader = null;
		}
		this.backDownloader = new BackDownloader(filenames);
		base.StartCoroutine(this.backDownloader.Start());
	}

	public void StopBackDownload()
	{
		if (this.backDownloader != null)
		{
			this.backDownloader.Cancel();
			this.backDownloader = null;
		}
	}

	public RenderTexture targetTextureDefault
	{
		get
		{
			return this.__targetTextureDefault;
		}
	}

	public GameController.LoadingInfo loadingInfo { get; private set; }

	public static GameController Instance { get; private set; }

	/// <summary>
	/// True in debugExecScene, before any instance exists, or when the instance's inspector
	/// debugMode is on; that field defaults to true.
	/// </summary>
	public static bool isDebugMode
	{
		get
		{
			return GameController.debugExecScene || GameController.Instance == null || GameController.Instance.debugMode;
		}
	}

	/// <summary>
	/// Reports None for the whole of a scene change. Use sceneWithNext when the destination is
	/// needed.
	/// </summary>
	public GameController.GameScene scene
	{
		get
		{
			if (this.isChangingScene)
			{
				return GameController.GameScene.None;
			}
			return this.sceneNow;
		}
	}

	/// <summary>
	/// Returns sceneNow even during a change; because the switch paths assign sceneNow before
	/// loading, this is the destination scene.
	/// </summary>
	public GameController.GameScene sceneWithNext
	{
		get
		{
			return this.sceneNow;
		}
	}

	public bool isChangingScene { get; private set; }

	/// <summary>
	/// When not None, ChangeScene ignores every other target; it is a one-scene whitelist.
	/// </summary>
	public GameController.GameScene sceneOnlyArrowed { get; set; }

	/// <summary>
	/// These members return fixed values: always ready and signed in, no user or ticket objects,
	/// and no chat or version restriction.
	/// </summary>
	[HideInInspector]
	public bool m_npReady
	{
		get
		{
			return true;
		}
	}

	public object m_npUser
	{
		get
		{
			return null;
		}
	}

	public object m_npTicketing
	{
		get
		{
			return null;
		}
	}

	public bool m_isPSNSignIn
	{
		get
		{
			return true;
		}
	}

	public bool m_isChatRestriction
	{
		get
		{
			return false;
		}
	}

	public bool isForbiddenForAlphaVersion
	{
		get
		{
			return false;
		}
	}

	public bool isForbiddenForBetaVersion
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Creates a depth-less texture at the default size divided by nDiv using integer division,
	/// then clears it to black. Example: a 959x1704 default with nDiv 2 gives 479x852. nDiv must be
	/// positive, because zero throws DivideByZeroException.
	/// </summary>
	public RenderTexture CreateRenderTexture(int nDiv = 1)
	{
		RenderTexture renderTexture = new RenderTexture(this.targetTextureDefault.width / nDiv, this.targetTextureDefault.height / nDiv, 0);
		renderTexture.useMipMap = false;
		renderTexture.autoGenerateMips = false;
		renderTexture.Create();
		// The active render target is swapped only for the clear and then restored, so the
		// caller's current target is unchanged.
		RenderTexture previousActive = RenderTexture.active;
		RenderTexture.active = renderTexture;
		GL.Clear(true, true, Color.black);
		RenderTexture.active = previousActive;
		return renderTexture;
	}

	public RenderTexture GetDefaultTargetTexture()
	{
		return this.targetTextureDefault;
	}

	/// <summary>
	/// Either save format counts as an interrupted battle.
	/// </summary>
	public bool IsBreakedBattle()
	{
		return this.IsExistLocalData(GameController.keyBattleProgressData) || this.IsExistLocalData(GameController.keyBattleProgressData090);
	}

	/// <summary>
	/// Only the 100-format key is parsed. When only 090-format data exists this returns 0, although
	/// IsBreakedBattle reports true.
	/// </summary>
	public uint GetBreakedBattleID()
	{
		if (this.IsExistLocalData(GameController.keyBattleProgressData))
		{
			byte[] data = this.ReadLocalData(GameController.keyBattleProgressData);
			DataRW reader = DataRW.CreateReader(data);
			GameWorkData.BattleBreakedInfo breakedInfo = new GameWorkData.BattleBreakedInfo();
			breakedInfo.RW(reader, null);
			return breakedInfo.uBattleID;
		}
		return 0U;
	}

	/// <summary>
	/// Picks the newer save format first and reloads a fresh BattleData from it. It then starts a
	/// non-normal battle switch, which skips the script check and the server fetch. The switch
	/// coroutine is started but not awaited, so this coroutine ends at once.
	/// </summary>
	public IEnumerator BreakedBattleContinue()
	{
		byte[] data = null;
		int version = 0;
		if (this.IsExistLocalData(GameController.keyBattleProgressData))
		{
			data = this.ReadLocalData(GameController.keyBattleProgressData);
			version = 100;
		}
		else if (this.IsExistLocalData(GameController.keyBattleProgressData090))
		{
			data = this.ReadLocalData(GameController.keyBattleProgressData090);
			version = 90;
		}
		if (data != null)
		{
			BattleData.ReleaseInstance();
			BattleData.CreateInstance();
			BattleData.Instance.LoadProgressData(data, version);
			base.StartCoroutine(this.SwitchScene_Battle(false));
		}
		yield break;
	}

	public bool IsSceneNow(GameController.GameScene scene)
	{
		return this.sceneNow == scene;
	}

	/// <summary>
	/// Parses an enum name; text that does not parse yields None.
	/// </summary>
	public static GameController.GameScene String2GameScene(string text)
	{
		return OtherExtension.ToEnumValue<GameController.GameScene>(text, GameController.GameScene.None, false);
	}

	/// <summary>
	/// Request a screen change through the hook pipeline. The button-disable flag and the temporary
	/// world-type override are reset before the lock check, so they are reset even when the request
	/// is then ignored. The request is dropped while a change is running, or when the target equals
	/// sceneNow unless forceChange is true.
	/// </summary>
	public void ChangeScene(GameController.GameScene sc, bool forceChange = false)
	{
		if (this.sceneOnlyArrowed != GameController.GameScene.None && sc != this.sceneOnlyArrowed)
		{
			return;
		}
		GameWorkData.Instance.bAllButtonDisable = false;
		if (ClientUserData.Instance != null)
		{
			ClientUserData.Instance.ResetTempOverrideWorldType();
		}
		if (!this.isChangingScene)
		{
			if (this.sceneNow != sc || forceChange)
			{
				// The listed targets keep the home selection and the selected event. Any other
				// target clears both, so the selection is not carried into unrelated screens.
				switch (sc)
				{
				case GameController.GameScene.DungeonBattle:
				case GameController.GameScene.Home:
				case GameController.GameScene.SetupCorpsFormation:
				case GameController.GameScene.BattleResult1:
				case GameController.GameScene.BattleResult2:
				case GameController.GameScene.BattleResult3:
				case GameController.GameScene.Reiso:
				case GameController.GameScene.ReisoAnimation:
				case GameController.GameScene.AssaultSelect:
				case GameController.GameScene.EventScene:
				case GameController.GameScene.Torophy:
				case GameController.GameScene.EventSelect:
				case GameController.GameScene.DungeonCategorySelect:
					break;
				default:
					GameWorkData.Instance.isHome_SelectedEnabled = false;
					ScriptController.Instance.ClearSelectedEventID();
					break;
				}
				// The lock is taken before the hook coroutine starts, so a second call in the same
				// frame is ignored.
				this.isChangingScene = true;
				base.StartCoroutine(this.ForceChangeScene_Inside(sc));
			}
		}
	}

	/// <summary>
	/// Asks every change-scene hook whether the switch may proceed, and repeats rounds while any
	/// hook answers Wait and none answers NG. WaitCoroutine answers are awaited, and their stored
	/// results are processed only after they finish, so a coroutine can fill in its own verdict. On
	/// NG the lock is released and the change is abandoned; otherwise ChangeSceneDirect carries it
	/// out.
	/// </summary>
	private IEnumerator ForceChangeScene_Inside(GameController.GameScene sc)
	{
		List<ExMonoBehaviour.ChangeSceneResult_WaitCoroutine> waitCorutines = new List<ExMonoBehaviour.ChangeSceneResult_WaitCoroutine>();
		bool isAgain;
		bool isChangeNG;
		do
		{
			isAgain = false;
			isChangeNG = false;
			waitCorutines.Clear();
			ExMonoBehaviourList scripts = ExMonoBehaviour.GetChangeSceneHookList();
			for (int i = 0; i < scripts.Length; i++)
			{
				ExMonoBehaviour.ChangeSceneResult result = scripts[i].OnChangeScene();
				this.ForceChangeScene_Inside_ProcessResult(result, ref isAgain, ref isChangeNG, waitCorutines);
			}
			while (waitCorutines.Count > 0)
			{
				// The list is swapped rather than cleared, so results queued while processing this
				// batch go into a new list and the one being iterated is not modified.
				List<ExMonoBehaviour.ChangeSceneResult_WaitCoroutine> waitCorutinesProcess = waitCorutines;
				waitCorutines = new List<ExMonoBehaviour.ChangeSceneResult_WaitCoroutine>();
				for (int j = 0; j < waitCorutinesProcess.Count; j++)
				{
					yield return waitCorutinesProcess[j].coroutine;
					this.ForceChangeScene_Inside_ProcessResult(waitCorutinesProcess[j].result, ref isAgain, ref isChangeNG, waitCorutines);
				}
			}
		}
		while (isAgain && !isChangeNG);
		if (!isChangeNG)
		{
			this.ChangeSceneDirect(sc, -1f, -1f);
		}
		else
		{
			this.isChangingScene = false;
		}
	}

	/// <summary>
	/// Folds one hook result into the round flags. NG is sticky for the round, Wait requests
	/// another round, WaitCoroutine is queued, and CallScriptFunc is resolved by recursing on the
	/// result of the script function. Any other result type leaves the flags unchanged, which
	/// counts as agreement.
	/// </summary>
	private void ForceChangeScene_Inside_ProcessResult(ExMonoBehaviour.ChangeSceneResult result, ref bool isAgain, ref bool isChangeNG, List<ExMonoBehaviour.ChangeSceneResult_WaitCoroutine> waitCorutines)
	{
		if (result is ExMonoBehaviour.ChangeSceneResult_NG)
		{
			isChangeNG = true;
		}
		else if (result is ExMonoBehaviour.ChangeSceneResult_Wait)
		{
			isAgain = true;
		}
		else if (result is ExMonoBehaviour.ChangeSceneResult_WaitCoroutine)
		{
			waitCorutines.Add(result as ExMonoBehaviour.ChangeSceneResult_WaitCoroutine);
		}
		else if (result is ExMonoBehaviour.ChangeSceneResult_CallScriptFunc)
		{
			ExMonoBehaviour.ChangeSceneResult_CallScriptFunc callScriptFunc = result as ExMonoBehaviour.ChangeSceneResult_CallScriptFunc;
			this.ForceChangeScene_Inside_ProcessResult(callScriptFunc.script.OnChangeScene_CallFunc(callScriptFunc.param), ref isAgain, ref isChangeNG, waitCorutines);
		}
	}

	/// <summary>
	/// Releases the lock and stores the loading request. A GameDataLoad scene that is already live
	/// is restarted through SendMessage; otherwise the controller switches to it. CheckBlackList
	/// passes GameDataLoad straight through.
	/// </summary>
	public void ToLoading(GameController.LoadingInfo info)
	{
		this.isChangingScene = false;
		this.loadingInfo = info;
		if (GameDataLoadMain.Instance != null)
		{
			GameDataLoadMain.Instance.gameObject.SendMessage("StartProcess");
		}
		else
		{
			this.sceneNow = GameController.GameScene.GameDataLoad;
			this.SwitchScene(GameController.GameScene.GameDataLoad, -1f, -1f);
		}
	}

	public void ResetChangingScene()
	{
		this.isChangingScene = false;
	}

	/// <summary>
	/// Only a resume, where pauseStatus is false, triggers the refresh.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
		{
			base.StartCoroutine(this.UpdateDataRecoverFromPause());
		}
	}

	/// <summary>
	/// After a resume while logged in and outside battle: on Home with a valid co-op event the
	/// event data is refreshed first. Game data is then re-fetched silently with 3 automatic
	/// retries and applied, and the top bar is reset. A success with no received data ends without
	/// changes. Inside a battle, the battle is paused unless it already is.
	/// </summary>
	private IEnumerator UpdateDataRecoverFromPause()
	{
		if (GameController.Instance.isLogin && this.scene != GameController.GameScene.DungeonBattle)
		{
			if (GameWorkData.Instance.dataCoopEvent.isValid() && this.scene == GameController.GameScene.Home)
			{
				yield return base.StartCoroutine(GameWorkData.Instance.dataCoopEvent.RequestCoopEventData(null));
				GameWorkData.Instance.dataCoopEvent.bRecoverFromPause = true;
			}
			AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetData_RecoverFromPause, NetworkRecieveData_GetData>(new NetworkSendData_GetData_RecoverFromPause()));
			asyncProcess.m_isFade = false;
			asyncProcess.m_isShowProgress = false;
			asyncProcess.m_nAutoRetry = 3;
			yield return asyncProcess.WaitEnd();
			if (asyncProcess.isSuccess)
			{
				AsyncProcess_ResultData_Network<NetworkRecieveData_GetData> result = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>;
				if (result.recieveData == null)
				{
					yield break;
				}
				GameData.Instance.RecieveData(result.recieveData.gd);
				if (CommonTopBar.Instance != null)
				{
					CommonTopBar.Instance.Reset();
				}
			}
		}
		else if (GameController.Instance.isLogin && this.scene == GameController.GameScene.DungeonBattle && !GameMath.isPause)
		{
			BattleMain.Instance.Pause();
		}
	}

	/// <summary>
	/// Maps a GameScene to its Unity scene name. Some values share a scene, for example
	/// DungeonBattle, DebugDungeonBattle and BattleReplay all map to BattleMain. None and every
	/// unlisted value, such as GameStart, EventSelect, AssaultSelect, DungeonCategorySelect or
	/// EventDungeonList, give an empty string, which SwitchSceneInside treats as no switch.
	/// </summary>
	private string GetSceneName(GameController.GameScene sc)
	{
		switch (sc)
		{
		case GameController.GameScene.None:
			return string.Empty;
		case GameController.GameScene.Title:
			return "Title";
		case GameController.GameScene.GameDataLoad:
			return "GameDataLoad";
		case GameController.GameScene.DungeonSelect:
			return "DungeonSelect";
		case GameController.GameScene.DungeonRoute:
			return "BattleDungeonRoute";
		case GameController.GameScene.DungeonBattle:
		case GameController.GameScene.DebugDungeonBattle:
		case GameController.GameScene.BattleReplay:
			return "BattleMain";
		case GameController.GameScene.DungeonClear:
			return "BattleDungeonClear";
		case GameController.GameScene.Home:
			return "Home";
		case GameController.GameScene.SetupCorps:
			return "SetupCorps";
		case GameController.GameScene.SetupCorpsFormation:
			return "SetupCorpsFormation";
		case GameController.GameScene.SetupCorpsLevelup:
			return "SetupCorpsLevelup";
		case GameController.GameScene.SetupCorpsEquip:
			return "SetupCorpsEquip";
		case GameController.GameScene.Shop:
			return "Shop";
		case GameController.GameScene.Friend:
			return "Friend";
		case GameController.GameScene.Notice:
			return "Notice";
		case GameController.GameScene.DebugSetting:
			return "DebugSetting";
		case GameController.GameScene.DebugSound:
			return "DebugSound";
		case GameController.GameScene.DebugCeremony:
			return "DebugCeremony";
		case GameController.GameScene.DebugSolravia:
			return "DebugUserA";
		case GameController.GameScene.DebugXu:
			return "DebugUserB";
		case GameController.GameScene.DebugBelrero:
			return "DebugUserC";
		case GameController.GameScene.Menu:
			return "Menu";
		case GameController.GameScene.DebugView:
			return "DebugView";
		case GameController.GameScene.Search:
			return "Search";
		case GameController.GameScene.SearchWholeArea:
			return "SearchWholeArea";
		case GameController.GameScene.SearchArea:
			return "SearchArea";
		case GameController.GameScene.DebugZenvelio:
			return "DebugUserD";
		case GameController.GameScene.MenuOption:
			return "MenuOption";
		case GameController.GameScene.FriendList:
			return "FriendList";
		case GameController.GameScene.FriendSearch:
			return "FriendSearch";
		case GameController.GameScene.FriendInvite:
			return "FriendInvite";
		case GameController.GameScene.MenuProfile:
			return "MenuProfile";
		case GameController.GameScene.FriendMsg:
			return "FriendMsg";
		case GameController.GameScene.MainSceneResources:
			return "MainSceneResources";
		case GameController.GameScene.ShopStrengthening:
			return "ShopStrengthening";
		case GameController.GameScene.ShopCredit:
			return "ShopCredit";
		case GameController.GameScene.ShopSell:
		case GameController.GameScene.ItemList:
			return "ShopSell";
		case GameController.GameScene.ShopStone:
			return "ShopStone";
		case GameController.GameScene.BattleResult1:
			return "BattleResult1";
		case GameController.GameScene.BattleResult2:
			return "BattleResult2";
		case GameController.GameScene.BattleResult3:
			return "BattleResult3";
		case GameController.GameScene.ShopJewel:
			return "ShopJewel";
		case GameController.GameScene.MenuLibrary:
			return "MenuLibrary";
		case GameController.GameScene.MenuLibraryBushou:
			return "MenuLibraryBushou";
		case GameController.GameScene.BattleGroupSelectMain:
			return "BattleGroupSelectMain";
		case GameController.GameScene.SetupSponsor:
		case GameController.GameScene.SetupSponsorLevelup:
			return "SetupSponsor";
		case GameController.GameScene.MenuSerialInput:
			return "MenuSerialInput";
		case GameController.GameScene.EventScene:
			return "Event";
		case GameController.GameScene.SetupCorpsSuccession:
			return "SetupCorpsSuccession";
		case GameController.GameScene.SearchResult:
			return "SearchResult";
		case GameController.GameScene.LoginBonus:
			return "LoginBonus";
		case GameController.GameScene.SetupCorpsSellPlayer:
			return "SetupCorpsSellPlayer";
		case GameController.GameScene.SetupCorpsShowPlayer:
			return "SetupCorpsShowPlayer";
		case GameController.GameScene.Torophy:
			return "Torophy";
		case GameController.GameScene.ScrapBook:
			return "ScrapBook";
		case GameController.GameScene.GiftBox:
			return "GiftBox";
		case GameController.GameScene.TrainingEffect:
			return "TrainingEffect";
		case GameController.GameScene.SearchEffect:
			return "SearchEffect";
		case GameController.GameScene.SearchEvent:
			return "SearchEvent";
		case GameController.GameScene.SetupCorpsLeader:
			return "SetupCorpsLeader";
		case GameController.GameScene.TrainingAnimation:
			return "TrainingAnimation";
		case GameController.GameScene.SetupCorpsClassChange:
			return "SetupCorpsClassChange";
		case GameController.GameScene.SuccessionAnimation:
			return "SuccessionAnimation";
		case GameController.GameScene.MenuDeviceChange:
			return "MenuDeviceChange";
		case GameController.GameScene.Replay:
			return "Replay";
		case GameController.GameScene.ReplayList_Temp:
		case GameController.GameScene.ReplayList_Local:
		case GameController.GameScene.ReplayList_Server:
			return "ReplayList";
		case GameController.GameScene.Chronology:
			return "Chronology";
		case GameController.GameScene.GameNotice:
			return "GameNotice";
		case GameController.GameScene.MenuSupport:
			return "MenuSupport";
		case GameController.GameScene.MenuHistory:
			return "MenuHistory";
		case GameController.GameScene.StoryFlashback:
		case GameController.GameScene.StoryFlashback_Event:
			return "StoryFlashback";
		case GameController.GameScene.Mission:
			return "Mission";
		case GameController.GameScene.ClassChangeAnimation:
			return "ClassChangeAnimation";
		case GameController.GameScene.ExcursionTop:
			return "ExcursionTop";
		case GameController.GameScene.ExcursionSubject:
			return "ExcursionSubject";
		case GameController.GameScene.ExcursionTitleSimple:
			return "ExcursionTitleSimple";
		case GameController.GameScene.ExcursionTitleMulti:
			return "ExcursionTitleMulti";
		case GameController.GameScene.GeneralStillCreater:
			return "GeneralStillCreater";
		case GameController.GameScene.MenuIssueSerial:
			return "MenuIssueSerial";
		case GameController.GameScene.ShopCustomize:
			return "ShopCustomize";
		case GameController.GameScene.SetupCorpsEnlighten:
			return "SetupCorpsEnlighten";
		case GameController.GameScene.LotteryGacha:
			return "LotteryGacha";
		case GameController.GameScene.LotteryGachaResult:
			return "LotteryGachaResult";
		case GameController.GameScene.ShopForceTicket:
			return "ShopForceTicket";
		case GameController.GameScene.NewUserLoginBonus:
			return "NewUserLoginBonus";
		case GameController.GameScene.MenuPlayerReset:
			return "MenuPlayerReset";
		case GameController.GameScene.ShopWarGod:
			return "ShopWarGod";
		case GameController.GameScene.CollaboMissionTop:
			return "CollaboMissionTop";
		case GameController.GameScene.CollaboMissionTitle:
			return "CollaboMissionTitle";
		case GameController.GameScene.CollaboMissionSubject:
			return "CollaboMissionSubject";
		case GameController.GameScene.GachaBannerCreator:
			return "GachaBannerCreator";
		case GameController.GameScene.DebugKK:
			return "DebugUserE";
		case GameController.GameScene.Reiso:
			return "SetupCorpsReiso";
		case GameController.GameScene.ReisoAnimation:
			return "ReisoAnimation";
		case GameController.GameScene.SetupCorpsPromote:
			return "SetupCorpsPromote";
		case GameController.GameScene.PromoteAnimation:
			return "PromoteAnimation";
		case GameController.GameScene.GeneralStillCreaterSuccession:
			return "GeneralStillCreaterSuccession";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Loads a script and asks ScriptController where it leads. The bytes come from local storage
	/// when enabled, otherwise from a downloaded zip entry named by the script path. Whenever no
	/// bytes arrive or LoadProgress fails, the controller is reset and data.nextScene becomes None;
	/// every caller here treats None as failure. On success data.nextScene and data.nextSceneParam
	/// hold the script's target.
	/// </summary>
	public IEnumerator ReadScript(ScriptController.ScriptStartData data, bool isFade = false, bool isFlashback = false)
	{
		byte[] bytes = null;
		if (ThreadedIO.isEnableLocalFile())
		{
			AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_ReadData(new AsyncProcess_BaseClass.DataType.Script(data.script)));
			asyncProcess.m_isShowProgress = isFade;
			asyncProcess.m_isFade = isFade;
			yield return asyncProcess.WaitEnd();
			AsyncProcess_ResultData_ReadData readData = asyncProcess.GetResult(0) as AsyncProcess_ResultData_ReadData;
			if (asyncProcess.isSuccess && readData.data != null)
			{
				bytes = readData.data;
			}
		}
		else
		{
			KTUIRoot.ShowProcessing(isFade, (ProgressInterface)null);
			// The download path is "sc/" plus the numeric ID of the script path as eight lowercase
			// hex digits. Example: ID 255 gives "sc/000000ff".
			string szURL = GameDataLoadMain.GetDataPath("sc/" + DataIDs.Name2ID(data.script.m_szPath).ToString("x8"));
			while (true)
			{
				KT_WWW cWWW = new KT_WWW(szURL, KT_WWW.Priority.Normal);
				yield return base.StartCoroutine(cWWW.WaitEnd());
				// A WWW error or either forced-failure debug mode opens a retry dialog with Yes as
				// the default. Yes loops and creates a new request; No sends the game to Title and
				// leaves bytes null.
				if (cWWW.error != null || GameController.Instance.networkDebugMode == GameController.NetworkDebugMode.ErrorSend || GameController.Instance.networkDebugMode == GameController.NetworkDebugMode.ErrorRecieve)
				{
					KTUIRoot.HideProcessing(null);
					KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
					yield return base.StartCoroutine(yesNo.YesNo("データのダウンロードに失敗しました。\nリトライしますか？", null, KTUIYesNo.ButtonID.Yes));
					if (yesNo.isYes)
					{
						continue;
					}
					GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.UNKNOWN, true);
				}
				else
				{
					KTUIRoot.HideProcessing(null);
					ZipData zipData = new ZipData(cWWW.bytes, string.Empty);
					bytes = zipData.GetData(data.script.m_szPath);
				}
				break;
			}
		}
		if (bytes != null)
		{
			GameController.GameScene nextScene = data.scene;
			int nextSceneParam = 0;
			if (ScriptController.Instance.LoadProgress(bytes, ref nextScene, ref nextSceneParam, isFlashback))
			{
				data.nextScene = nextScene;
				data.nextSceneParam = nextSceneParam;
			}
			else
			{
				ScriptController.Instance.Reset();
				data.nextScene = GameController.GameScene.None;
				data.nextSceneParam = 0;
			}
		}
		else
		{
			ScriptController.Instance.Reset();
			data.nextScene = GameController.GameScene.None;
			data.nextSceneParam = 0;
		}
	}

	/// <summary>
	/// Skips the hook round, the sceneOnlyArrowed filter and the same-scene check that ChangeScene
	/// applies, and goes straight to the switch.
	/// </summary>
	public void ChangeSceneDirect(GameController.GameScene sc, float fFadeOutTime = -1f, float fFadeInTime = -1f)
	{
		this.SwitchScene(sc, fFadeOutTime, fFadeInTime);
	}

	/// <summary>
	/// Every key-disable reason is re-enabled and only the SwitchScene reason is disabled again, so
	/// disables left by the old scene do not carry over. Selection modes reset and the game is
	/// unpaused.
	/// </summary>
	private void SwitchScenePreprocess()
	{
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.All);
		MouseManager_InputPlane.Instance.DisableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
		PlayerSelectParamMode.ResetSettings();
		PlayerSelectBoxMode.ResetSettings();
		ItemSelectMain.ResetSettings();
		GameMath.isPause = false;
	}

	/// <summary>
	/// The lock is taken before the coroutine starts, so callers see isChangingScene at once.
	/// </summary>
	private void SwitchScene(GameController.GameScene sc, float fFadeOutTime = -1f, float fFadeInTime = -1f)
	{
		this.isChangingScene = true;
		base.StartCoroutine(this.CheckBlackList(sc, fFadeOutTime, fFadeInTime));
	}

	/// <summary>
	/// On success the cost limit data is replaced with a fresh object; on failure the previous data
	/// stays.
	/// </summary>
	private IEnumerator CheckCostLimitExpire()
	{
		AsyncProcess asyncProcessCostCheck = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_CostLimitCheck, NetworkReceiveData_CostLimitCheck>(new NetworkSendData_CostLimitCheck()));
		yield return asyncProcessCostCheck.WaitEnd();
		if (asyncProcessCostCheck.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_CostLimitCheck> result = asyncProcessCostCheck.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_CostLimitCheck>;
			GameWorkData.Instance.costLimitData = new CostLimitData();
			GameWorkData.Instance.costLimitData.RecieveData(result.recieveData.ce);
		}
	}

	/// <summary>
	/// Fetches the login bonus and stores it, with the game data that follows it, for
	/// SceneReply_LoginBonus_GoNext. The three premium slots are copied into selfData;
	/// Convert.ToDateTime parses the expiry strings and throws on a malformed one. Sponsor logos
	/// are preloaded, the cost limit is checked, and then the controller moves to LoginBonus or to
	/// Title on failure.
	/// </summary>
	private IEnumerator CheckLoginBonus_GoLoginBonus(bool isShowingProgress)
	{
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetLoginBonus, NetworkReceiveData_GetLoginBonus>(new NetworkSendData_GetLoginBonus()));
		yield return asyncProcess.WaitEnd();
		if (asyncProcess.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_GetLoginBonus> result = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetLoginBonus>;
			GameWorkData.Instance.loginBonus = new LoginBonus();
			GameWorkData.Instance.loginBonus.RecieveData(result.recieveData.lb);
			GameWorkData.Instance.loginBonusAfterGameData = result.recieveData.gd;
			GameData.Instance.selfData.premiumActive[0] = result.recieveData.gd.slf.pa1;
			GameData.Instance.selfData.premiumActive[1] = result.recieveData.gd.slf.pa2;
			GameData.Instance.selfData.premiumActive[2] = result.recieveData.gd.slf.pa3;
			GameData.Instance.selfData.premiumExpire[0] = Convert.ToDateTime(result.recieveData.gd.slf.pe1);
			GameData.Instance.selfData.premiumExpire[1] = Convert.ToDateTime(result.recieveData.gd.slf.pe2);
			GameData.Instance.selfData.premiumExpire[2] = Convert.ToDateTime(result.recieveData.gd.slf.pe3);
			GameData.Instance.selfData.premiumLoginCount[0] = result.recieveData.gd.slf.plc1;
			GameData.Instance.selfData.premiumLoginCount[1] = result.recieveData.gd.slf.plc2;
			GameData.Instance.selfData.premiumLoginCount[2] = result.recieveData.gd.slf.plc3;
			if (GameWorkData.Instance.loginBonus.loginBonusSponsor != null)
			{
				for (int i = 0; i < GameWorkData.Instance.loginBonus.loginBonusSponsorID.Length; i++)
				{
					int sponsorID = GameWorkData.Instance.loginBonus.loginBonusSponsorID[i];
					// Sponsor ID 0 and IDs outside sponsorData are skipped, and only logo reads
					// that have not already finished are awaited.
					if (sponsorID > 0 && sponsorID < ConstData.Instance.sponsorData.Length)
					{
						ConstSponsorData sponsor = ConstData.Instance.sponsorData[sponsorID];
						if (sponsor != null)
						{
							ResourceManager<Texture2D, Sprite>.ResourceReadAsync logoRead = SponsorLogoReader.Instance.Get(sponsor.nIconID, false);
							if (!logoRead.isFinish)
							{
								yield return base.StartCoroutine(ResourceManager<Texture2D, Sprite>.WaitForReadEnd(logoRead));
							}
						}
					}
				}
			}
			yield return base.StartCoroutine(this.CheckCostLimitExpire());
		}
		if (isShowingProgress)
		{
			KTUIRoot.HideProcessing(null);
		}
		// The lock must be released before ChangeScene, which ignores requests while a change is
		// running. The original Home or ShopStone target is not resumed here;
		// SceneReply_LoginBonus_GoNext later goes to Home.
		this.isChangingScene = false;
		if (asyncProcess.isSuccess)
		{
			GameController.Instance.ChangeScene(GameController.GameScene.LoginBonus, false);
		}
		else
		{
			GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
		}
	}

	/// <summary>
	/// Returns the running coroutine when the login bonus flow started, or null when the feature is
	/// off, the target is not Home or ShopStone, no bonus is pending, or LoginBonus is already
	/// current.
	/// </summary>
	public Coroutine CheckLoginBonus(GameController.GameScene scene, bool isShowingProgress = true)
	{
		if (ProgressManager.IsLoginBonusEnabled())
		{
			if (scene == GameController.GameScene.Home || scene == GameController.GameScene.ShopStone)
			{
				if (GameWorkData.Instance.isLoginBonus && this.sceneNow != GameController.GameScene.LoginBonus)
				{
					return base.StartCoroutine(this.CheckLoginBonus_GoLoginBonus(isShowingProgress));
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Requests the new-user bonus; the request flag is the inverse of bProceedLogin. With lday
	/// &gt; 0 the current day is stored, and while cday &lt;= lday the reward list and game data
	/// are applied and the controller goes to NewUserLoginBonus. Example: lday 7 and cday 3 shows
	/// the screen, while cday 8 falls through. A request failure goes to Title.
	/// </summary>
	public IEnumerator CheckNewUserLoginBonus(GameController.GameScene scene, bool isShowingProgress, bool bProceedLogin = true)
	{
		AsyncProcess asyncProcessNewUserLoginBonus = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_NewUserLoginBonus, NetworkReceiveData_NewUserLoginBonus>(new NetworkSendData_NewUserLoginBonus(!bProceedLogin)));
		yield return asyncProcessNewUserLoginBonus.WaitEnd();
		if (asyncProcessNewUserLoginBonus.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_NewUserLoginBonus> result = asyncProcessNewUserLoginBonus.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_NewUserLoginBonus>;
			if (result.recieveData.lday > 0)
			{
				GameWorkData.Instance.newUserLoginBonusDay = result.recieveData.cday;
				if (result.recieveData.cday <= result.recieveData.lday)
				{
					this.isChangingScene = false;
					if (result.recieveData.rlist != null)
					{
						GameWorkData.Instance.newUserLoginBonus = new NewUserLoginBonusData[result.recieveData.rlist.Length];
						for (int i = 0; i < result.recieveData.rlist.Length; i++)
						{
							NewUserLoginBonusData bonusData = new NewUserLoginBonusData();
							bonusData.RecieveData(result.recieveData.rlist[i]);
							GameWorkData.Instance.newUserLoginBonus[i] = bonusData;
						}
					}
					if (isShowingProgress)
					{
						KTUIRoot.HideProcessing(null);
					}
					GameData.Instance.RecieveData(result.recieveData.gd);
					GameController.Instance.ChangeScene(GameController.GameScene.NewUserLoginBonus, false);
					yield break;
				}
			}
		}
		else
		{
			if (isShowingProgress)
			{
				KTUIRoot.HideProcessing(null);
			}
			GameController.Instance.SceneReply_Error_GotoTitle(asyncProcessNewUserLoginBonus.m_nErrorCode, true);
			yield break;
		}
		// Without a new-user bonus to show, the regular login bonus is tried next and Home is the
		// fallback. With bProceedLogin false the coroutine ends here without changing scene.
		if (bProceedLogin)
		{
			Coroutine loginBonusCheck = this.CheckLoginBonus(scene, isShowingProgress);
			if (loginBonusCheck != null)
			{
				yield return loginBonusCheck;
				yield break;
			}
			if (isShowingProgress)
			{
				KTUIRoot.HideProcessing(null);
			}
			GameController.Instance.ChangeScene(GameController.GameScene.Home, false);
		}
	}

	/// <summary>
	/// Title, GameDataLoad and GameStart switch at once. For Home, a blacklist check runs only when
	/// more than one minute has passed since the last successful check; a request 30 seconds after
	/// the last check skips it. A blocked answer sends the game to Title. Error_GotoTitle sets
	/// isGoForceTitle before its first yield, so the Home switch started afterwards returns at
	/// once.
	/// </summary>
	public IEnumerator CheckBlackList(GameController.GameScene sc, float fFadeOutTime, float fFadeInTime)
	{
		if (sc == GameController.GameScene.Title || sc == GameController.GameScene.GameDataLoad || sc == GameController.GameScene.GameStart)
		{
			base.StartCoroutine(this.SwitchSceneInside(sc, fFadeOutTime, fFadeInTime));
		}
		else if (sc == GameController.GameScene.Home)
		{
			if (GameWorkData.Instance.dLastBlackListCheckTime.Add(new TimeSpan(0, 1, 0)).CompareTo(DateTime.Now) < 0)
			{
				int nCheckType = 1;
				AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_BlackListCheck, NetworkReceiveData_BlackListCheck>(new NetworkSendData_BlackListCheck(nCheckType)));
				yield return asyncProcess.WaitEnd();
				if (asyncProcess.isSuccess)
				{
					AsyncProcess_ResultData_Network<NetworkReceiveData_BlackListCheck> result = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_BlackListCheck>;
					if (result.recieveData.block > 0)
					{
						GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.BLACKLIST_ERROR, true);
					}
					// The timestamp moves only on a successful request, so a failed check is
					// retried on the next Home switch.
					GameWorkData.Instance.dLastBlackListCheckTime = DateTime.Now;
				}
			}
			base.StartCoroutine(this.SwitchSceneInside(sc, fFadeOutTime, fFadeInTime));
		}
		else
		{
			base.StartCoroutine(this.SwitchSceneInside(sc, fFadeOutTime, fFadeInTime));
		}
	}

	/// <summary>
	/// Performs the actual switch. Defaults are a 0.35 s fade-out and a 0.15 s fade-in. The login
	/// bonus detour or a script may take over or redirect the target, and an empty scene name
	/// releases the lock and stops. The load runs behind the fade, ConstData is released and the
	/// map hidden, then the scene activates, battle work data is cleared and memory collected. The
	/// lock is released before the fade-in.
	/// </summary>
	private IEnumerator SwitchSceneInside(GameController.GameScene sc, float fFadeOutTime = -1f, float fFadeInTime = -1f)
	{
		if (this.isGoForceTitle && sc != GameController.GameScene.Title)
		{
			yield break;
		}
		if (fFadeOutTime < 0f)
		{
			fFadeOutTime = 0.35f;
		}
		if (fFadeInTime < 0f)
		{
			fFadeInTime = 0.15f;
		}
		int nHomeCenter = 0;
		this.isChangingScene = true;
		this.SwitchScenePreprocess();
		if (!this.isGoForceTitle)
		{
			if (ProgressManager.IsLoginBonusEnabled())
			{
				if (sc == GameController.GameScene.Home || sc == GameController.GameScene.ShopStone)
				{
					// The bonus detour does not return to this switch; CheckNewUserLoginBonus
					// chooses the next scene itself.
					if (this.sceneNow != GameController.GameScene.NewUserLoginBonus && this.sceneNow != GameController.GameScene.LoginBonus && GameWorkData.Instance.isLoginBonus)
					{
						yield return base.StartCoroutine(GameController.Instance.CheckNewUserLoginBonus(sc, false, true));
						yield break;
					}
				}
			}
			// A script bound to the target runs first. Its nextScene replaces sc, its
			// nextSceneParam becomes the Home centre, and a DungeonBattle target leaves through
			// SwitchScene_Battle with the param as the dungeon.
			ScriptController.ScriptStartData scriptData = ScriptController.Instance.CheckStart(sc, ScriptData.Tag_Condition.ExecCase.None);
			if (scriptData != null)
			{
				yield return base.StartCoroutine(this.ReadScript(scriptData, false, false));
				if (scriptData.nextScene == GameController.GameScene.None)
				{
					this.isChangingScene = false;
					GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.UNKNOWN, true);
					yield break;
				}
				nHomeCenter = scriptData.nextSceneParam;
				sc = scriptData.nextScene;
				if (sc == GameController.GameScene.DungeonBattle)
				{
					GameWorkData.Instance.Init(scriptData.nextSceneParam, WorldType.Normal, 0);
					yield return base.StartCoroutine(this.SwitchScene_Battle(true));
					yield break;
				}
			}
		}
		string sceneName = this.GetSceneName(sc);
		if (sceneName == string.Empty)
		{
			this.isChangingScene = false;
			yield break;
		}
		// The history is updated before the load, which is why sceneWithNext already shows the
		// destination during the switch.
		this.previousScene = this.sceneNow;
		this.sceneNow = sc;
		MouseManager_InputPlane.Instance.DisableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
		AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(sceneName);
		// Activation is held so the old scene stays visible until the fade-out has finished.
		asyncOperation.allowSceneActivation = false;
		this.FadeOut(fFadeOutTime, KTUIFadeOut.Type.Default);
		yield return base.StartCoroutine(this.WaitFadeOut());
		this.commonMenu_TopBar.SetActive(false);
		this.commonMenu_BottomMenu.SetActive(false);
		// Exceptions from releasing constant data are logged and swallowed so the switch still
		// completes.
		try
		{
			if (ConstData.Instance != null)
			{
				ConstData.Instance.Release(true);
			}
		}
		catch (Exception ex)
		{
			DebugInfo.Log("Exception:" + ex.ToString());
		}
		this.objectMapDispParent.SetActive(false);
		asyncOperation.allowSceneActivation = true;
		yield return asyncOperation;
		GameWorkData.Instance.__ClearBattleDataInside();
		try
		{
			GC.Collect();
		}
		catch (Exception ex2)
		{
			DebugInfo.Log("Exception:" + ex2.ToString());
		}
		// A non-zero centre comes only from a script's nextSceneParam; 0 leaves Home at its
		// default position.
		if (this.sceneNow == GameController.GameScene.Home && nHomeCenter != 0)
		{
			HomeMain homeMain = this.GetHomeMain();
			if (homeMain != null)
			{
				homeMain.SetCenter(nHomeCenter, false, true);
			}
		}
		this.isChangingScene = false;
		if (sc == GameController.GameScene.Title)
		{
			this.isGoForceTitle = false;
		}
		this.FadeIn(fFadeInTime);
		yield return base.StartCoroutine(this.WaitFadeIn());
	}

	/// <summary>
	/// Collects the sortie parameters from GameWorkData and sends one battle request into the
	/// caller's AsyncProcess. The debug treasure flag adds 1000000 to the dungeon ID. The formation
	/// count is -1 when the group index is unusable or its formation is null, and both assault
	/// orders are 0 outside assault events.
	/// </summary>
	private IEnumerator GoBattle_ReadData(AsyncProcess asyncProcess)
	{
		int nWorldType = (int)GameWorkData.Instance.stage.eWorldType;
		int nDungeonDetailID = GameWorkData.Instance.stage.dungeonID;
		if (GameController.isDebugTreasureEnemy)
		{
			nDungeonDetailID += 1000000;
		}
		int nEventID = GameWorkData.Instance.stage.eventID;
		int nEmergencyReportID = GameWorkData.Instance.nHome_SelectEmergencyReportID;
		int nGroupIndex = GameWorkData.Instance.nGroupIndex;
		ulong nFriendUserID = GameWorkData.Instance.nFriendUserID;
		int nFriendUserStatus = GameWorkData.Instance.nFriendUserStatus;
		int nConsumable = GameWorkData.Instance.nConsumable;
		int nDungeonPassiveConsumable = GameWorkData.Instance.nDungeonPassiveConsumable;
		int nDungeonPassiveConsumableNum = GameWorkData.Instance.nDungeonPassiveConsumableNum;
		int nCeremonyExclusiveMsgID = GameWorkData.Instance.nCeremonyExclusiveMsgID;
		int nFormationNum = (!GameData.Instance.FormationIndexUsable(nGroupIndex) || GameData.Instance.formationData[nGroupIndex] == null) ? -1 : GameData.Instance.formationData[nGroupIndex].allMemberValidCount();
		int nExpeditionSDID = GameWorkData.Instance.nHome_SelectExpeditionSpecialDungeonID;
		int nAssaultOrder1 = !GameWorkData.Instance.stage.assaultEvent ? 0 : GameWorkData.Instance.dataAssaultEvent.selectedOrder[0];
		int nAssaultOrder2 = !GameWorkData.Instance.stage.assaultEvent ? 0 : GameWorkData.Instance.dataAssaultEvent.selectedOrder[1];
		asyncProcess.Add(new AsyncProcess_Network<NetworkSendData_GetBattleResultData, NetworkRecieveData_GetBattleResultData>(new NetworkSendData_GetBattleResultData(nWorldType, nDungeonDetailID, nEventID, nEmergencyReportID, nGroupIndex, nFriendUserID, nFriendUserStatus, nConsumable, nCeremonyExclusiveMsgID, nDungeonPassiveConsumable, nDungeonPassiveConsumableNum, nFormationNum, nExpeditionSDID, nAssaultOrder1, nAssaultOrder2)));
		yield return asyncProcess.WaitEnd();
		if (asyncProcess.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkRecieveData_GetBattleResultData> result = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetBattleResultData>;
			GameData.Instance.RecieveData(result.recieveData.gd);
			GameWorkData.Instance.battleBreakedInfo.uBattleID = result.recieveData.bid;
			GameWorkData.Instance.sendBattleLog = result.recieveData.sbl;
			GameWorkData.Instance.dataCoopEventBattle.Clear();
			if (result.recieveData.cebd != null)
			{
				GameWorkData.Instance.dataCoopEventBattle.RecieveData(result.recieveData.cebd);
			}
			if (result.recieveData.gd.br.ase != null)
			{
				GameWorkData.Instance.dataAssaultEvent.dbAssaultData.RecieveData(result.recieveData.gd.br.ase);
			}
			GameWorkData.Instance.dataCoopEvent.bBattleReload = result.recieveData.bre;
			// A consumable with effect kind 2 adds its value to the time limit and kind 3 adds it
			// to the turn limit. Example: kind 2 with value 30 raises limitTime by 30.
			if (GameData.Instance.battleResultData.nConsumable > 0)
			{
				if (ConstData.Instance.consumablesData[GameData.Instance.battleResultData.nConsumable].nEffectKind == 2)
				{
					GameWorkData.Instance.stage.limitTime += ConstData.Instance.consumablesData[GameData.Instance.battleResultData.nConsumable].nEffectValue;
				}
				if (ConstData.Instance.consumablesData[GameData.Instance.battleResultData.nConsumable].nEffectKind == 3)
				{
					GameWorkData.Instance.stage.limitTurn += ConstData.Instance.consumablesData[GameData.Instance.battleResultData.nConsumable].nEffectValue;
				}
			}
		}
		else
		{
			AsyncProcess_ResultData_Network<NetworkRecieveData_GetBattleResultData> data = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetBattleResultData>;
			// Error codes 36, 40 and 44 each delete the local battle progress and show a blocking
			// message. For 40, a forced-event dungeon also gets its special-dungeon update flag
			// set.
			if (data.errorCode == 36)
			{
				GameController.Instance.DeleteBattleProgressData();
				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				yesNo.isErrorSE = true;
				yield return base.StartCoroutine(yesNo.Message(StringExtension.Localize("緊急報告は終了しました。"), null, false, 0f));
			}
			else if (data.errorCode == 40)
			{
				if (ConstData.Instance.dungeonDetail[nDungeonDetailID] != null && ConstData.Instance.dungeonDetail[nDungeonDetailID].isForceEvent)
				{
					GameWorkData.Instance.specialRule.isUpdateSpecialDungeon = true;
				}
				GameController.Instance.DeleteBattleProgressData();
				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				yesNo.isErrorSE = true;
				yield return base.StartCoroutine(yesNo.Message(StringExtension.Localize("無効な戦闘です。"), null, false, 0f));
			}
			else if (data.errorCode == 44)
			{
				GameController.Instance.DeleteBattleProgressData();
				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				yesNo.isErrorSE = true;
				yield return base.StartCoroutine(yesNo.Message(StringExtension.Localize("出撃できませんでした。"), null, false, 0f));
				// For a forced-event dungeon on code 44, the dialog must be dismissed before self,
				// player and formation data are re-fetched. Assigning the local asyncProcess here
				// does not change the caller's object, so SwitchScene_Battle still reads code 44
				// from it.
				if (ConstData.Instance.dungeonDetail[nDungeonDetailID].isForceEvent)
				{
					while (!yesNo.isSelect)
					{
						yield return false;
					}
					asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetDataMulti, NetworkRecieveData_GetData>(new NetworkSendData_GetDataMulti(new string[]
					{
						NetworkSendData_GetData_SelfData.getCommand,
						NetworkSendData_GetData_PlayerData.getCommand,
						NetworkSendData_GetData_FormationData.getCommand
					})));
					yield return asyncProcess.WaitEnd();
					if (asyncProcess.isSuccess)
					{
						AsyncProcess_ResultData_Network<NetworkRecieveData_GetData> getDataResult = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>;
						GameData.Instance.RecieveData(getDataResult.recieveData.gd);
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs any script bound to sceneNext, which defaults to sceneWithNext, and reports through
	/// result. No script gives done and success with isStart false. A script that fails to load
	/// gives done without success. A script that leads elsewhere starts SwitchSceneInside without
	/// waiting for it and sets isStart.
	/// </summary>
	public IEnumerator CheckScript(GameController.CheckScriptResult result = null, GameController.GameScene sceneNext = GameController.GameScene.None, ScriptData.Tag_Condition.ExecCase execCase = ScriptData.Tag_Condition.ExecCase.None)
	{
		if (result != null)
		{
			result.isDone = false;
			result.isSuccess = false;
			result.isStart = false;
		}
		if (sceneNext == GameController.GameScene.None)
		{
			sceneNext = this.sceneWithNext;
		}
		ScriptController.ScriptStartData scriptData = ScriptController.Instance.CheckStart(sceneNext, execCase);
		if (scriptData != null)
		{
			yield return base.StartCoroutine(this.ReadScript(scriptData, false, false));
			if (scriptData.nextScene == GameController.GameScene.None)
			{
				if (result != null)
				{
					result.isDone = true;
					result.isSuccess = false;
				}
				yield break;
			}
			if (scriptData.nextScene != sceneNext)
			{
				base.StartCoroutine(this.SwitchSceneInside(scriptData.nextScene, -1f, -1f));
			}
			if (result != null)
			{
				result.isStart = true;
			}
		}
		if (result != null)
		{
			result.isDone = true;
			result.isSuccess = true;
		}
	}

	/// <summary>
	/// Moves into the battle scene. A normal battle first lets a script redirect it, recreates
	/// BattleData and fetches the battle from the server; a non-normal battle, used for replays and
	/// resumed battles, uses the BattleData already prepared. The battle resources must be ready
	/// and the effect must loop before the scene activates, and the battle controller must finish
	/// reading before the effect is removed.
	/// </summary>
	private IEnumerator SwitchScene_Battle(bool isNormalBattle = true)
	{
		this.isChangingScene = true;
		GameController.GameScene sceneNext = GameController.GameScene.DungeonBattle;
		if (isNormalBattle)
		{
			ScriptController.ScriptStartData scriptData = ScriptController.Instance.CheckStart(sceneNext, ScriptData.Tag_Condition.ExecCase.None);
			if (scriptData != null)
			{
				yield return base.StartCoroutine(this.ReadScript(scriptData, false, false));
				if (scriptData.nextScene == GameController.GameScene.None)
				{
					this.isChangingScene = false;
					GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.UNKNOWN, true);
					yield break;
				}
				if (scriptData.nextScene != sceneNext)
				{
					base.StartCoroutine(this.SwitchSceneInside(scriptData.nextScene, -1f, -1f));
					yield break;
				}
			}
			BattleData.ReleaseInstance();
			BattleData.CreateInstance();
		}
		// Normal and non-normal battles request different resource flag sets. The request may be
		// replaced below when the server result adds enemies.
		GameWorkData.ReadyBattleResourceRequest request = GameWorkData.Instance.ReadyBattleResource(isNormalBattle ? (GameWorkData.ReadyBattleResourceFlag)271 : (GameWorkData.ReadyBattleResourceFlag)22);
		this.isChangingScene = true;
		this.previousScene = this.sceneNow;
		this.sceneNow = sceneNext;
		this.SwitchScenePreprocess();
		MouseManager_InputPlane.Instance.DisableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
		if (isNormalBattle)
		{
			GameData.Instance.battleReportData.Clear();
			AsyncProcess asyncProcessNetworkReadData = new AsyncProcess();
			asyncProcessNetworkReadData.m_isFade = false;
			Coroutine networkReadData = base.StartCoroutine(this.GoBattle_ReadData(asyncProcessNetworkReadData));
			yield return networkReadData;
			// Error code 50 rolls back to Home and re-enables the go-battle button so the player
			// can try again. Codes 36, 40 and 44 return Home through the home button. Any other
			// failure goes to Title.
			if (asyncProcessNetworkReadData.m_nErrorCode == 50)
			{
				this.isChangingScene = false;
				this.sceneNow = GameController.GameScene.Home;
				MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
				if (HomeMain.Instance != null)
				{
					BattleGroupSelect battleGroupSelect = this._GetBattleGroupSelect();
					if (battleGroupSelect != null)
					{
						battleGroupSelect.buttonGoBattle.enable = true;
					}
				}
				yield break;
			}
			if (asyncProcessNetworkReadData.m_nErrorCode == 36 || asyncProcessNetworkReadData.m_nErrorCode == 40 || asyncProcessNetworkReadData.m_nErrorCode == 44)
			{
				this.isChangingScene = false;
				this.sceneNow = GameController.GameScene.Home;
				MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
				if (HomeMain.Instance != null)
				{
					HomeMain.Instance.SendMessage("OnPushButton", "Button_Home", SendMessageOptions.DontRequireReceiver);
				}
				yield break;
			}
			if (!asyncProcessNetworkReadData.isSuccess)
			{
				this.isChangingScene = false;
				GameController.Instance.SceneReply_Error_GotoTitle(asyncProcessNetworkReadData.m_nErrorCode, true);
				yield break;
			}
			// Progress is saved only after a successful fetch, so a later crash can resume through
			// BreakedBattleContinue.
			BattleData.Instance.SaveProgressData(SaveDataRWStatus.Mode.BattleProgressBeforeBattle);
			// A treasure enemy, a co-op battle or a battle reload changes the enemy set, so the
			// reserved enemy data is dropped and every battle resource is requested again.
			if ((GameData.Instance.battleResultData.treasureEnemy != null && GameData.Instance.battleResultData.treasureEnemy.nEnemyID > 0) || GameWorkData.Instance.dataCoopEventBattle.isValid() || GameWorkData.Instance.dataCoopEvent.bBattleReload)
			{
				GameWorkData.Instance.enemyDataReserved = null;
				request = GameWorkData.Instance.ReadyBattleResource(GameWorkData.ReadyBattleResourceFlag.BattleAll);
			}
		}
		SoundManager.Instance.StopBGM(0.25f);
		GameObject objFade = UnityEngine.Object.Instantiate<GameObject>(SpriteCorrecter.GetPrefab(SpriteCorrecter.Prefab.StartBattleEffect_Fade));
		GameObjectExtension.ToChildObject(objFade, this.objectFullScreenEffectParent);
		objFade.transform.localPosition = Vector3.zero;
		objFade.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
		EffectSpriteStudio ssEffect = objFade.AddComponent<EffectSpriteStudio>();
		SoundManager.Instance.PlaySE(SE_ID.Jingle_Sortie, 1f, false, 0f);
		// The processing indicator appears only if the resource wait lasts longer than 7 seconds;
		// any request error goes to Title with code 10000.
		KTUIRoot.ShowProcessingDelay_Handle progressHandle = KTUIRoot.ShowProcessingDelay(7f, false, request);
		while (true)
		{
			if (request.IsError())
			{
				progressHandle.Finish();
				UnityEngine.Object.Destroy(objFade);
				this.SceneReply_Error_GotoTitle(10000, true);
				yield break;
			}
			if (request.isDone)
			{
				break;
			}
			yield return null;
		}
		progressHandle.Finish();
		AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(this.GetSceneName(sceneNext));
		asyncOperation.allowSceneActivation = false;
		// Activation waits until the start effect reaches its loop, so the flash-out covers the
		// scene swap.
		while (!ssEffect.isLooping)
		{
			yield return null;
		}
		this.FadeOut(0f, KTUIFadeOut.Type.FlashOut);
		yield return base.StartCoroutine(this.WaitFadeOut());
		this.commonMenu_TopBar.SetActive(false);
		this.commonMenu_BottomMenu.SetActive(false);
		this.objectMapDispParent.SetActive(false);
		asyncOperation.allowSceneActivation = true;
		yield return asyncOperation;
		// One extra frame after activation lets the new scene's objects start before the battle
		// work data is cleared.
		yield return null;
		GameWorkData.Instance.__ClearBattleDataInside();
		GC.Collect();
		while (BattleController.Instance == null)
		{
			yield return null;
		}
		while (BattleController.Instance.readRequest != null)
		{
			yield return null;
		}
		UnityEngine.Object.Destroy(objFade);
		// The fade-in runs here only for non-normal and assault battles or dungeons without a
		// start effect; otherwise the screen stays faded out when this returns.
		if (!isNormalBattle || GameWorkData.Instance.stage.assaultEvent || GameWorkData.Instance.stage.dungeonDetail.nStartEffectID == 0)
		{
			this.FadeIn(1f);
		}
		this.isChangingScene = false;
	}

	/// <summary>
	/// Default picks the noise fade when post effects are on in local settings, otherwise a plain
	/// fade.
	/// </summary>
	public void FadeOut(float fFadeTime = 0.3f, KTUIFadeOut.Type type = KTUIFadeOut.Type.Default)
	{
		if (type == KTUIFadeOut.Type.Default)
		{
			if (LocalSettingData.Instance.isUsePostEffect)
			{
				type = KTUIFadeOut.Type.Noise;
			}
			else
			{
				type = KTUIFadeOut.Type.FadeOut;
			}
		}
		this.fadeOut.FadeOut(fFadeTime, type);
	}

	public void FadeIn(float fFadeTime = 0.15f)
	{
		this.fadeOut.FadeIn(fFadeTime);
	}

	/// <summary>
	/// Both waits poll the same isFinish flag, so they work for whichever fade ran last.
	/// </summary>
	public IEnumerator WaitFadeOut()
	{
		while (!this.fadeOut.isFinish)
		{
			yield return null;
		}
	}

	public IEnumerator WaitFadeIn()
	{
		while (!this.fadeOut.isFinish)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Fills local storage with up to 20000 fixed-value entries and stops at the first SetString
	/// that fails. It then saves and logs how many were written; for example, a failure at i = 1200
	/// logs 1200.
	/// </summary>
	public void DebugWriteDummyData()
	{
		for (int i = 0; i < 20000; i++)
		{
			if (!LocalSave.SetString("DebugDummyData" + i, "dummyDatadummyDatadummyDatadummyDatadummyDatadummyDatadummyDatadummyDatadummyDatadummyDatadummyData"))
			{
				LocalSave.Save();
				Debug.Log(string.Format("DebugWriteDummyData {0} Data Written.", i));
				return;
			}
		}
		LocalSave.Save();
	}
	
	/// <summary>
	/// Deletes the entries in index order and stops at the first missing key, so a gap leaves every
	/// later entry in place.
	/// </summary>
	public void DebugDeleteDummyData()
	{
		for (int i = 0; i < 20000; i++)
		{
			if (!LocalSave.HasKey("DebugDummyData" + i))
			{
				LocalSave.Save();
				return;
			}
			LocalSave.DeleteKey("DebugDummyData" + i);
		}
		LocalSave.Save();
	}

	public void DebugDeleteLocalDataAll()
	{
		LocalSave.DeleteAll();
	}

	/// <summary>
	/// Stores the bytes as an encoded string and saves. A failed SetString returns false before any
	/// save.
	/// </summary>
	public bool WriteLocalData(string key, byte[] data)
	{
		if (!LocalSave.SetString(key, data.EncodeToString(false)))
		{
			return false;
		}
		LocalSave.Save();
		return true;
	}

	public bool CreateBattleProgressDummyData()
	{
		byte[] data = new byte[GameController.battleProgressDataDummySize];
		data.Fill<byte>(0, 0);
		if (!GameController.Instance.WriteLocalData("BattleProgressDmy", data))
		{
			return false;
		}
		LocalSave.Save();
		return true;
	}

	/// <summary>
	/// Both save formats are removed and storage is saved; the result is always true.
	/// </summary>
	public bool DeleteBattleProgressData()
	{
		LocalSave.DeleteKey("BattleProgress100");
		LocalSave.DeleteKey("BattleProgress090");
		bool result = true;
		LocalSave.Save();
		return result;
	}

	public bool DeleteLocalData(string key)
	{
		LocalSave.DeleteKey(key);
		LocalSave.Save();
		return true;
	}

	public bool IsExistLocalData(string key)
	{
		return LocalSave.HasKey(key);
	}

	/// <summary>
	/// Callers in this class check IsExistLocalData before reading.
	/// </summary>
	public byte[] ReadLocalData(string key)
	{
		return LocalSave.GetString(key).DecordToBinary();
	}

	/// <summary>
	/// The request is appended to the caller's AsyncProcess, so its result lands at the index that
	/// follows any earlier entries.
	/// </summary>
	public IEnumerator SaveGameData(AsyncProcess asyncProcess)
	{
		asyncProcess.Add(new AsyncProcess_Network<NetworkSendData_SetDebugData_SetGameDataAll, NetworkRecieveData_SetDebugData>(new NetworkSendData_SetDebugData_SetGameDataAll()));
		yield return asyncProcess.WaitEnd();
	}

	public IEnumerator Login()
	{
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_Login, NetworkReceiveData_Login>(new NetworkSendData_Login(true)));
		asyncProcess.m_isFade = true;
		yield return asyncProcess.WaitEnd();
		yield break;
	}

	/// <summary>
	/// Shows an error message and, when required, returns to Title. Some codes force the return
	/// whatever the caller asked. Already on Title, both flags are cleared, so only the message
	/// appears. The return-to-Title line and the numeric code are appended only when both flags
	/// stay true. Codes with an empty message, PSN_REQUIRE_WIFI and CUSTOM_ERROR, show no dialog.
	/// Update-required codes also open the download page afterwards.
	/// </summary>
	private IEnumerator Error_GotoTitle(E_ERROR eErrorCode, bool isForceTitle)
	{
		ScriptController.Instance.StopScript();
		bool isGoTitleAdd = true;
		bool isUpdateApplication = false;
		string errorMsg = string.Empty;
		switch (eErrorCode)
		{
		case E_ERROR.MAINTENANCE:
			errorMsg = StringExtension.Localize("現在、メンテナンス中です。\nメンテナンスの詳細は、公式サイトか、お知らせを\nご参照ください。");
			isGoTitleAdd = false;
			isForceTitle = true;
			break;
		case E_ERROR.NEED_UPDATE_CLIENT:
			errorMsg = StringExtension.Localize("このバージョンのアプリでは接続できません。\nアプリのバージョンアップを行ってください。");
			isUpdateApplication = true;
			isGoTitleAdd = false;
			isForceTitle = true;
			break;
		case E_ERROR.USER_NOT_FOUND:
			errorMsg = StringExtension.Localize("ユーザーデータが見つかりません。機種変更を行うと、変更元からは接続できなくなります。\n心当たりが無い場合は、運営にお問い合わせください。");
			isGoTitleAdd = false;
			isForceTitle = true;
			break;
		case E_ERROR.TRAINING_EXP_DIFFERENCE:
			errorMsg = StringExtension.Localize("このバージョンのアプリでは訓練できません。\nアプリのバージョンアップを行ってください。");
			break;
		case E_ERROR.TRAINING_NEED_UPDATE_CLIENT:
			errorMsg = StringExtension.Localize("このバージョンでは訓練できません。\nアプリのバージョンアップを行ってください。");
			isForceTitle = true;
			break;
		case E_ERROR.SEARCH_NEED_UPDATE_CLIENT:
			errorMsg = StringExtension.Localize("このバージョンではスカウトできません。\nアプリのバージョンアップを行ってください。");
			isForceTitle = true;
			break;
		case E_ERROR.SEARCH_TIME_END:
			errorMsg = StringExtension.Localize("イベント期間が\n終了しました\n");
			break;
		case E_ERROR.SEARCH_NEED_UPDATE_INFO:
			errorMsg = StringExtension.Localize("スカウトガチャに変更がありました。\nデータを更新するため");
			isForceTitle = true;
			break;
		case E_ERROR.DOWNLOAD_FAILED:
			errorMsg = StringExtension.Localize("データのダウンロードに失敗しました。");
			break;
		case E_ERROR.NOT_SUPPORT_PLAYER:
			errorMsg = StringExtension.Localize("アプリが対応していない武将が編成されています。\nアプリのバージョンアップを行ってください。");
			isUpdateApplication = true;
			isGoTitleAdd = false;
			isForceTitle = true;
			break;
		case E_ERROR.NOT_SUPPORT_WARGOD:
			errorMsg = StringExtension.Localize("アプリが対応していない軍神が選択されています。\nアプリのバージョンアップを行ってください。");
			isUpdateApplication = true;
			isGoTitleAdd = false;
			isForceTitle = true;
			break;
		case E_ERROR.PSN_SIGNIN_ERROR:
			errorMsg = StringExtension.Localize("ゲームをプレイするには、\n\"PlayStation Network\"\nへのサインインが必要です。");
			isForceTitle = true;
			break;
		case E_ERROR.PSN_REQUIRE_WIFI:
			errorMsg = string.Empty;
			isGoTitleAdd = false;
			isForceTitle = true;
			break;
		case E_ERROR.INVALID_BREAKED_BATTLE:
			errorMsg = StringExtension.Localize("中断データが壊れているため、\n再開できませんでした。");
			break;
		case E_ERROR.CUSTOM_ERROR:
			errorMsg = string.Empty;
			isGoTitleAdd = false;
			isForceTitle = true;
			break;
		case E_ERROR.BLACKLIST_ERROR:
			errorMsg = StringExtension.Localize("新たなメッセージを受信しました。一度タイトル画面に戻ります");
			isGoTitleAdd = false;
			isForceTitle = true;
			break;
		case E_ERROR.DATE_CHANGE:
			errorMsg = StringExtension.Localize("ゲーム内の日付が変わりました。");
			isGoTitleAdd = false;
			isForceTitle = true;
			break;
		default:
			errorMsg = StringExtension.Localize("エラーが発生しました。");
			break;
		}
		if (this.sceneNow == GameController.GameScene.Title)
		{
			// On Title there is nowhere to return to, so the message is shown without a suffix and
			// without a scene change.
			isGoTitleAdd = isForceTitle = false;
		}
		if (isGoTitleAdd)
		{
			if (isForceTitle)
			{
				errorMsg += StringExtension.Localize("\nタイトル画面に戻ります。");
				errorMsg = errorMsg + "\nエラーコード:" + ((int)eErrorCode).ToString();
			}
		}
		if (isForceTitle)
		{
			base.StopCoroutine("SwitchSceneInside");
			this.isGoForceTitle = true;
		}
		// Only one error dialog runs at a time: later errors wait for it, and if the one showing
		// forces a return to Title they are dropped.
		while (GameController.isErrorGoTitleProcessing)
		{
			if (GameController.isErrorGoTitleProcessingForceTitle)
			{
				yield break;
			}
			yield return null;
		}
		GameController.isErrorGoTitleProcessing = true;
		GameController.isErrorGoTitleProcessingForceTitle = this.isGoForceTitle;
		if (errorMsg != string.Empty)
		{
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			yesNo.isErrorSE = true;
			yesNo.isSystem = true;
			yield return base.StartCoroutine(yesNo.Message(errorMsg, null, false, 0f));
		}
		GameController.isErrorGoTitleProcessing = false;
		if (isForceTitle)
		{
			ScriptController.Instance.Reset();
			this.ChangeSceneDirect(GameController.GameScene.Title, -1f, -1f);
		}
		if (isUpdateApplication)
		{
			Application.OpenURL(WebAddress.ApplicationDownloadPage);
		}
	}

	/// <summary>
	/// Quit confirmation, guarded by isQuitConfirm so repeated presses do not stack dialogs; Yes
	/// quits the application.
	/// </summary>
	public override IEnumerator OnPushBackButton()
	{
		if (this.isQuitConfirm)
		{
			yield break;
		}
		this.isQuitConfirm = true;
		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
		yesNo.isSystem = true;
		yield return base.StartCoroutine(yesNo.YesNo(StringExtension.Localize("ゲームを終了します。\nよろしいですか？"), null, KTUIYesNo.ButtonID.Yes));
		if (yesNo.isYes)
		{
			Application.Quit();
		}
		this.isQuitConfirm = false;
	}

	/// <summary>
	/// Walks the trophy queue from the current index past null entries. At the first real entry it
	/// readies player resources and either advances the live TorophyMain or switches to Torophy,
	/// leaving the index on that entry. When the queue is exhausted, or the Torophy scene has no
	/// registered TorophyMain, the queue is cleared and the game goes Home.
	/// </summary>
	private void GotoHomeOrTorophy()
	{
		if (GameWorkData.Instance.torophyData != null)
		{
			while (GameWorkData.Instance.nTorophyProcessIndex < GameWorkData.Instance.torophyData.Length)
			{
				if (GameWorkData.Instance.torophyData[GameWorkData.Instance.nTorophyProcessIndex] != null)
				{
					GameWorkData.Instance.ReadyBattleResource(GameWorkData.ReadyBattleResourceFlag.Player_NoRead);
					if (this.scene == GameController.GameScene.Torophy)
					{
						TorophyMain torophyMain = this._GetTrophyMain();
						if (torophyMain == null)
						{
							break;
						}
						torophyMain.Next();
					}
					else
					{
						this.ChangeScene(GameController.GameScene.Torophy, false);
					}
					return;
				}
				GameWorkData.Instance.nTorophyProcessIndex += 1;
			}
			GameWorkData.Instance.torophyData = null;
			GameWorkData.Instance.nTorophyProcessIndex = 0;
		}
		this.ChangeScene(GameController.GameScene.Home, false);
	}

	/// <summary>
	/// Both overloads rebuild BattleData in replay mode and record the scene to return to; scene
	/// reads None when called mid-change. The switch is non-normal, so no script check or server
	/// fetch happens.
	/// </summary>
	public void PlayReplay(byte[] data)
	{
		BattleData.ReleaseInstance();
		BattleData.CreateInstance();
		BattleData.Instance.StartPlayReplay(data);
		BattleData.Instance.StartBattle(false);
		this.m_eReplayReturnScene = this.scene;
		base.StartCoroutine(this.SwitchScene_Battle(false));
	}

	public void PlayReplay(BattleData.BattleCheckData data)
	{
		BattleData.ReleaseInstance();
		BattleData.CreateInstance();
		BattleData.Instance.StartPlayReplay(data);
		BattleData.Instance.StartBattle(false);
		this.m_eReplayReturnScene = this.scene;
		base.StartCoroutine(this.SwitchScene_Battle(false));
	}

	/// <summary>
	/// Each press cycles None, ErrorSend, ErrorRecieve, ErrorHalf and back to None, wrapping at
	/// Num, and updates the label when it exists.
	/// </summary>
	public void OnPushButton(string name)
	{
		if (name == "SwitchNetworkDebug")
		{
			this.networkDebugMode++;
			if (this.networkDebugMode == GameController.NetworkDebugMode.Num)
			{
				this.networkDebugMode = GameController.NetworkDebugMode.None;
			}
			if (this.objNetworkDebugMode != null)
			{
				string modeText = string.Empty;
				switch (this.networkDebugMode)
				{
				case GameController.NetworkDebugMode.None:
					modeText = StringExtension.Localize("通常");
					break;
				case GameController.NetworkDebugMode.ErrorSend:
					modeText = StringExtension.Localize("100%送信失敗");
					break;
				case GameController.NetworkDebugMode.ErrorRecieve:
					modeText = StringExtension.Localize("100%受信失敗");
					break;
				case GameController.NetworkDebugMode.ErrorHalf:
					modeText = StringExtension.Localize("50%失敗");
					break;
				}
				GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.objNetworkDebugMode, "Text", int.MaxValue), StringExtension.Localize("ネットワーク") + "\n" + modeText);
			}
		}
	}

	/// <summary>
	/// Starts the error coroutine without waiting; the int overload casts a server error code
	/// straight to E_ERROR.
	/// </summary>
	public void SceneReply_Error_GotoTitle(E_ERROR nErrorCode = E_ERROR.UNKNOWN, bool isForceTitle = true)
	{
		base.StartCoroutine(this.Error_GotoTitle(nErrorCode, isForceTitle));
	}

	public void SceneReply_Error_GotoTitle(int nErrorCode, bool isForceTitle = true)
	{
		base.StartCoroutine(this.Error_GotoTitle((E_ERROR)nErrorCode, isForceTitle));
	}

	/// <summary>
	/// Returns true only when a new download path is flagged, the tutorial is finished and no
	/// script is running, in which case the return to Title has started.
	/// </summary>
	public bool CheckUpdateData()
	{
		if (NetConf.IsUpdateDownloadPath && ProgressManager.IsTutorialFinished() && !ScriptController.Instance.IsRunScript())
		{
			base.StartCoroutine(this.CheckUpdateData_GoTitle());
			return true;
		}
		return false;
	}

	/// <summary>
	/// Guarded so repeated calls show one message. The script is stopped first, and the Title
	/// change still goes through ChangeScene's lock and filter.
	/// </summary>
	private IEnumerator CheckUpdateData_GoTitle()
	{
		if (!this.isShowCheckUpdateDataUI)
		{
			this.isShowCheckUpdateDataUI = true;
			ScriptController.Instance.StopScript();
			KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
			yield return base.StartCoroutine(msg.Message(StringExtension.Localize("ゲームデータが更新されましたので、タイトル画面に戻ります。"), null, false, 0f));
			GameController.Instance.ChangeScene(GameController.GameScene.Title, false);
			this.isShowCheckUpdateDataUI = false;
		}
	}

	public void SceneReply_GotoTitle()
	{
		this.ChangeScene(GameController.GameScene.Title, false);
	}

	/// <summary>
	/// The debug entry points act only when the inspector debugMode flag is on.
	/// </summary>
	public void SceneReply_GoBattleDebug()
	{
		if (this.debugMode)
		{
			this.ChangeScene(GameController.GameScene.DebugDungeonBattle, false);
		}
	}

	public void SceneReply_GoDebugSound()
	{
		if (this.debugMode)
		{
			this.ChangeScene(GameController.GameScene.DebugSound, false);
		}
	}

	public void SceneReply_GoDebugCeremony()
	{
		if (this.debugMode)
		{
			this.ChangeScene(GameController.GameScene.DebugCeremony, false);
		}
	}

	public void SceneReply_GoDebugSolravia()
	{
		if (this.debugMode)
		{
			this.ChangeScene(GameController.GameScene.DebugSolravia, false);
		}
	}

	public void SceneReply_GoDebugXu()
	{
		if (this.debugMode)
		{
			this.ChangeScene(GameController.GameScene.DebugXu, false);
		}
	}

	public void SceneReply_GoDebugBelrero()
	{
		if (this.debugMode)
		{
			this.ChangeScene(GameController.GameScene.DebugBelrero, false);
		}
	}

	public void SceneReply_GoDebugView()
	{
		if (this.debugMode)
		{
			this.ChangeScene(GameController.GameScene.DebugView, false);
		}
	}

	public void SceneReply_GoDebugKK()
	{
		if (this.debugMode)
		{
			this.ChangeScene(GameController.GameScene.DebugKK, false);
		}
	}

	public void SceneReply_GoMenu()
	{
		this.ChangeScene(GameController.GameScene.Menu, false);
	}

	public void SceneReply_GoMenuOption()
	{
		this.ChangeScene(GameController.GameScene.MenuOption, false);
	}

	public void SceneReply_GoMenuPlayerReset()
	{
		this.ChangeScene(GameController.GameScene.MenuPlayerReset, false);
	}

	public void SceneReply_GoMenuProfile()
	{
		this.ChangeScene(GameController.GameScene.MenuProfile, false);
	}

	public void SceneReply_GoMenuLibrary()
	{
		this.ChangeScene(GameController.GameScene.MenuLibrary, false);
	}

	public void SceneReply_GoMenuLibraryBushou()
	{
		this.ChangeScene(GameController.GameScene.MenuLibraryBushou, false);
	}

	public void SceneReply_GoMenuHistory()
	{
		this.ChangeScene(GameController.GameScene.MenuHistory, false);
	}

	public void SceneReply_GoMenuScrapBook()
	{
		this.ChangeScene(GameController.GameScene.ScrapBook, false);
	}

	public void SceneReply_GoMenuChronology()
	{
		this.ChangeScene(GameController.GameScene.Chronology, false);
	}

	public void SceneReply_GoMenuStoryflashback(bool isEvent)
	{
		if (isEvent)
		{
			this.ChangeScene(GameController.GameScene.StoryFlashback_Event, false);
		}
		else
		{
			this.ChangeScene(GameController.GameScene.StoryFlashback, false);
		}
	}

	public void SceneReply_GoHomeGuide()
	{
		GameWorkData.Instance.isShowGuide = true;
		this.ChangeScene(GameController.GameScene.Home, false);
	}

	public void SceneReply_GoExcursionTop()
	{
		this.ChangeScene(GameController.GameScene.ExcursionTop, false);
	}

	public void SceneReply_GoExcursionSubject()
	{
		this.ChangeScene(GameController.GameScene.ExcursionSubject, false);
	}

	public void SceneReply_GoExcursionTitleSimple()
	{
		this.ChangeScene(GameController.GameScene.ExcursionTitleSimple, false);
	}

	public void SceneReply_GoExcursionTitleMulti()
	{
		this.ChangeScene(GameController.GameScene.ExcursionTitleMulti, false);
	}

	/// <summary>
	/// Starts a queue of flashback scripts, remembers the current scene and the chapter to return
	/// to, and plays the first script at once. Example: with IDs [5, 8], this call plays 5, the
	/// next Finish call plays 8, and the one after returns to the saved scene and publishes the
	/// chapter. An empty array returns immediately.
	/// </summary>
	public void SceneReply_ExecStoryFlashback(int[] scripts, int nBackCapter)
	{
		this.storyFlashbackIds = scripts;
		this.storyFlashbackIdIndex = 0;
		this.storyFlashbackBackCapterRequest = nBackCapter;
		this.storyFlashbackBackScene = this.sceneNow;
		this.SceneReply_FinishStoryFlashback();
	}

	/// <summary>
	/// Each script's end calls this again. Playing an entry advances the index; once the queue runs
	/// out, the script BGM stops, the flashback flag is set and the saved scene is requested.
	/// </summary>
	public void SceneReply_FinishStoryFlashback()
	{
		if (this.storyFlashbackIds != null && this.storyFlashbackIdIndex < this.storyFlashbackIds.Length)
		{
			base.StartCoroutine(this.SceneReply_ExecStoryFlashbackInside(this.storyFlashbackIds[this.storyFlashbackIdIndex]));
			this.storyFlashbackIdIndex++;
		}
		else
		{
			this.storyFlashbackIds = null;
			this.storyFlashbackIdIndex = 0;
			SoundManager.Instance.StopTempBGM("Script", true);
			if (ClientUserData.Instance != null)
			{
				ClientUserData.Instance.SetExecFlag(ClientUserData.ExecFlag.OpenStoryFlashback);
			}
			this.storyFlashbackBackCapter = this.storyFlashbackBackCapterRequest;
			this.ChangeScene(this.storyFlashbackBackScene, false);
		}
	}

	/// <summary>
	/// A script ID that is not found does nothing. Otherwise the lock is taken, the script is read
	/// with fade and the flashback flag, and a None result goes to Title; any other result switches
	/// to the script's next scene.
	/// </summary>
	public IEnumerator SceneReply_ExecStoryFlashbackInside(int scriptID)
	{
		ScriptController.ScriptStartData scriptData = ScriptController.Instance.GetFromID(scriptID);
		if (scriptData != null)
		{
			this.isChangingScene = true;
			yield return base.StartCoroutine(this.ReadScript(scriptData, true, true));
			if (scriptData.nextScene == GameController.GameScene.None)
			{
				this.isChangingScene = false;
				GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.UNKNOWN, true);
				yield break;
			}
			base.StartCoroutine(this.SwitchSceneInside(scriptData.nextScene, -1f, -1f));
		}
	}

	/// <summary>
	/// Moves the index to the end, so the next Finish call returns to the saved scene.
	/// storyFlashbackIds must be set; a null queue throws NullReferenceException.
	/// </summary>
	public void SceneReply_ForceFinishStoryFlashback()
	{
		this.storyFlashbackIdIndex = this.storyFlashbackIds.Length;
	}

	public void ResetCheckGeneralExpandCheck()
	{
		this.isCheckGeneralExpandCheck = false;
	}

	/// <summary>
	/// Returns true when the owned player count is within the limit. Otherwise it starts at most
	/// one limit dialog coroutine and returns false, so the caller should block the action.
	/// </summary>
	public bool GeneralExpandCheck()
	{
		if (PlayerDataArrayExtension.GetHavePlayerNum(GameData.Instance.playerData) > GameData.Instance.selfData.nPlayerLimit)
		{
			if (!this.isCheckGeneralExpandCheck)
			{
				this.isCheckGeneralExpandCheck = true;
				base.StartCoroutine(this.GeneralExpandCheckInside());
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Loops while the player count exceeds the limit. Selection 0 stops, and the other choice goes
	/// to SetupCorps, clearing the home selection during assault formation. Otherwise the first
	/// shop item of kind 1 is offered for purchase; Yes re-checks the limit and No ends. The guard
	/// flag is cleared on every exit.
	/// </summary>
	private IEnumerator GeneralExpandCheckInside()
	{
		while (true)
		{
			if (PlayerDataArrayExtension.GetHavePlayerNum(GameData.Instance.playerData) > GameData.Instance.selfData.nPlayerLimit)
			{
				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				LimitBreakWindow.Blocked playerLimitBreak = new LimitBreakWindow.Blocked();
				yield return base.StartCoroutine(playerLimitBreak.LimitBreakWindow(LimitBreakWindow.E_KIND.ePlayer, null));
				if (playerLimitBreak.eSelect == 0)
				{
					this.isCheckGeneralExpandCheck = false;
					yield break;
				}
				if (playerLimitBreak.eSelect == LimitBreakWindow.Blocked.E_SELECT.eOther)
				{
					if (GameWorkData.Instance.isAssaultFormation)
					{
						GameWorkData.Instance.isHome_SelectedEnabled = false;
					}
					GameController.Instance.SceneReply_Home_GoSetupCorps();
					this.isCheckGeneralExpandCheck = false;
					yield break;
				}
				ConstShopItemData ShopItem = null;
				foreach (ConstShopItemData shopItemData in GameData.Instance.shopData.GetShopItemList())
				{
					if (shopItemData != null && shopItemData.nKind == 1)
					{
						ShopItem = shopItemData;
						break;
					}
				}
				if (ShopItem == null)
				{
					this.isCheckGeneralExpandCheck = false;
					yield break;
				}
				ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNo(ShopData.E_PAYMENT_TYPE.SHOP_ITEM, ShopItem, base.gameObject, null);
				yesNoWindow.resultReciever = yesNo;
				while (!yesNo.isSelect)
				{
					yield return null;
				}
				if (yesNo.isYes)
				{
					continue;
				}
			}
			break;
		}
		this.isCheckGeneralExpandCheck = false;
	}

	public void SceneReply_GoMenuSerialInput()
	{
		this.ChangeScene(GameController.GameScene.MenuSerialInput, false);
	}

	public void SceneReply_GoMenuIssueSerial()
	{
		this.ChangeScene(GameController.GameScene.MenuIssueSerial, false);
	}

	public void SceneReply_GoMenuDeviceChange()
	{
		this.ChangeScene(GameController.GameScene.MenuDeviceChange, false);
	}

	public void SceneReply_GoMenuSupport()
	{
		this.ChangeScene(GameController.GameScene.MenuSupport, false);
	}

	/// <summary>
	/// Remembers whether the stone shop was entered directly, so SceneReply_BackStoneShop goes Home
	/// instead of to Shop; that flag is consumed on return, and SceneReply_GoShop clears it.
	/// </summary>
	public void SceneReply_GoStoneShop(bool isDirectJump)
	{
		this.isStoneShopDirectJump = isDirectJump;
		this.ChangeScene(GameController.GameScene.ShopStone, false);
	}

	public void SceneReply_BackStoneShop()
	{
		if (this.isStoneShopDirectJump)
		{
			this.isStoneShopDirectJump = false;
			this.ChangeScene(GameController.GameScene.Home, false);
		}
		else
		{
			this.ChangeScene(GameController.GameScene.Shop, false);
		}
	}

	public void SceneReply_GoShop()
	{
		this.isStoneShopDirectJump = false;
		this.ChangeScene(GameController.GameScene.Shop, false);
	}

	public void SceneReply_GoShopStrengthening()
	{
		this.ChangeScene(GameController.GameScene.ShopStrengthening, false);
	}

	public void SceneReply_GoShopCustomize()
	{
		this.ChangeScene(GameController.GameScene.ShopCustomize, false);
	}

	public void SceneReply_GoShopWarGod()
	{
		this.ChangeScene(GameController.GameScene.ShopWarGod, false);
	}

	public void SceneReply_GoSearch()
	{
		this.ChangeScene(GameController.GameScene.Search, false);
	}

	public void SceneReply_GoSearchWholeArea()
	{
		this.ChangeScene(GameController.GameScene.SearchWholeArea, false);
	}

	public void SceneReply_GoSearchArea()
	{
		this.ChangeScene(GameController.GameScene.SearchArea, false);
	}

	public void SceneReply_GoSearchResult()
	{
		this.ChangeScene(GameController.GameScene.SearchResult, false);
	}

	public void SceneReply_GoSearchEffect()
	{
		this.ChangeScene(GameController.GameScene.SearchEffect, false);
	}

	public void SceneReply_GoSearchEvent()
	{
		this.ChangeScene(GameController.GameScene.SearchEvent, false);
	}

	/// <summary>
	/// Goes through GameDataLoad with login enabled, targeting Home.
	/// </summary>
	public void SceneReply_Title_GoNext()
	{
		this.ToLoading(new GameController.LoadingInfo.InitGameData(GameController.GameScene.Home, true));
	}

	/// <summary>
	/// When the login bonus fetch stored follow-up game data, it is applied and Home opens
	/// directly; otherwise the data is reloaded without logging in again.
	/// </summary>
	public void SceneReply_LoginBonus_GoNext()
	{
		if (GameWorkData.Instance.loginBonusAfterGameData != null)
		{
			GameData.Instance.RecieveData(GameWorkData.Instance.loginBonusAfterGameData);
			this.ChangeScene(GameController.GameScene.Home, false);
		}
		else
		{
			this.ToLoading(new GameController.LoadingInfo.InitGameData(GameController.GameScene.Home, false));
		}
	}

	public void SceneReply_Home_GoBattle()
	{
		this.ChangeScene(GameController.GameScene.DungeonSelect, false);
	}

	public void SceneReply_Home_GoSetupCorps()
	{
		this.ChangeScene(GameController.GameScene.SetupCorps, false);
	}

	public void SceneReply_GoFriendMsg()
	{
		this.ChangeScene(GameController.GameScene.FriendMsg, false);
	}

	public void SceneReply_GoSetupSponsor()
	{
		this.ChangeScene(GameController.GameScene.SetupSponsor, false);
	}

	/// <summary>
	/// Dungeon selection goes straight to SwitchScene_Battle, skipping ChangeScene's hooks, filter
	/// and lock check.
	/// </summary>
	public void SceneReply_DungeonSelect_SelectDungeon(int nDungeonDetailID, WorldType eWorldType, int nEventDungeonID = 0)
	{
		GameWorkData.Instance.Init(nDungeonDetailID, eWorldType, nEventDungeonID);
		base.StartCoroutine(this.SwitchScene_Battle(true));
	}

	public void SceneReply_AssaultDungeonSelect_SelectDungeon()
	{
		GameWorkData.Instance.InitAssaultDungeon();
		base.StartCoroutine(this.SwitchScene_Battle(true));
	}

	public void SceneReply_DungeonSelect_CancelSelectDungeon()
	{
		this.ChangeScene(GameController.GameScene.Home, false);
	}

	/// <summary>
	/// Returns to the scene recorded by PlayReplay and clears it; with no record it goes to the
	/// Replay menu.
	/// </summary>
	public void SceneReply_BattleMain_EndReplay()
	{
		if (this.m_eReplayReturnScene != GameController.GameScene.None)
		{
			this.ChangeScene(this.m_eReplayReturnScene, false);
			this.m_eReplayReturnScene = GameController.GameScene.None;
		}
		else
		{
			this.ChangeScene(GameController.GameScene.Replay, false);
		}
	}

	public void SceneReply_BattleMain_GameOver()
	{
		this.ChangeScene(GameController.GameScene.Home, false);
	}

	public void SceneReply_BattleMain_NextStage()
	{
		this.ChangeScene(GameController.GameScene.DungeonRoute, false);
	}

	public void SceneReply_BattleGroupSelectMain()
	{
		this.ChangeScene(GameController.GameScene.BattleGroupSelectMain, false);
	}

	public void SceneReply_BattleGroupSelectMain_Cancel()
	{
		this.ChangeScene(GameController.GameScene.Home, false);
	}

	/// <summary>
	/// The no-result exit, the clear exit and the trophy end all share GotoHomeOrTorophy, so
	/// pending trophies are shown before Home.
	/// </summary>
	public void SceneReply_Battle_NoBattleResult()
	{
		this.GotoHomeOrTorophy();
	}

	public void SceneReply_BattleResult1()
	{
		this.ChangeScene(GameController.GameScene.BattleResult1, false);
	}

	public void SceneReply_BattleResult2()
	{
		this.ChangeScene(GameController.GameScene.BattleResult2, false);
	}

	public void SceneReply_BattleResult3()
	{
		this.ChangeScene(GameController.GameScene.BattleResult3, false);
	}

	public void SceneReply_BattleMain_Clear()
	{
		this.ChangeScene(GameController.GameScene.DungeonClear, false);
	}

	public void SceneReply_BattleMain_Exit()
	{
		this.ChangeScene(GameController.GameScene.Home, false);
	}

	/// <summary>
	/// DungeonBattle requested through ChangeScene uses the ordinary scene switch to BattleMain,
	/// not SwitchScene_Battle, so no battle data is fetched on this path.
	/// </summary>
	public void SceneReply_DungeonRoute_Next()
	{
		this.ChangeScene(GameController.GameScene.DungeonBattle, false);
	}

	public void SceneReply_DungeonClear_Next()
	{
		this.GotoHomeOrTorophy();
	}

	public void SceneReply_SetupSponsor_Cancel()
	{
		this.ChangeScene(GameController.GameScene.Shop, false);
	}

	public void SceneReply_SetupCorps_Cancel()
	{
		this.ChangeScene(GameController.GameScene.Home, false);
	}

	public void SceneReply_SetupCorps_Formation_BackHome()
	{
		this.ChangeScene(GameController.GameScene.Home, false);
	}

	/// <summary>
	/// Corps sub-screens clear pending level-up data on entry; their cancel paths return to
	/// SetupCorps without clearing it.
	/// </summary>
	public void SceneReply_SetupCorps_Formation()
	{
		GameWorkData.Instance.ClearPlayerLevelUpData();
		this.ChangeScene(GameController.GameScene.SetupCorpsFormation, false);
	}

	public void SceneReply_SetupCorps_Levelup()
	{
		GameWorkData.Instance.ClearPlayerLevelUpData();
		this.ChangeScene(GameController.GameScene.SetupCorpsLevelup, false);
	}

	public void SceneReply_SetupCorpsSuccession()
	{
		GameWorkData.Instance.ClearPlayerLevelUpData();
		this.ChangeScene(GameController.GameScene.SetupCorpsSuccession, false);
	}

	public void SceneReply_SetupCorpsSuccession_Cancel()
	{
		this.ChangeScene(GameController.GameScene.SetupCorps, false);
	}

	public void SceneReply_SetupCorpsClassChange()
	{
		GameWorkData.Instance.ClearPlayerLevelUpData();
		this.ChangeScene(GameController.GameScene.SetupCorpsClassChange, false);
	}

	public void SceneReply_ClassChangeAnimation()
	{
		this.ChangeScene(GameController.GameScene.ClassChangeAnimation, false);
	}

	public void SceneReply_SetupCorpsClassChange_Cancel()
	{
		this.ChangeScene(GameController.GameScene.SetupCorps, false);
	}

	public void SceneReply_SetupCorps_Equip()
	{
		GameWorkData.Instance.ClearPlayerLevelUpData();
		this.ChangeScene(GameController.GameScene.SetupCorpsEquip, false);
	}

	public void SceneReply_SetupCorps_Sell()
	{
		GameWorkData.Instance.ClearPlayerLevelUpData();
		this.ChangeScene(GameController.GameScene.SetupCorpsSellPlayer, false);
	}

	public void SceneReply_SetupCorps_ShowPlayer()
	{
		GameWorkData.Instance.ClearPlayerLevelUpData();
		this.ChangeScene(GameController.GameScene.SetupCorpsShowPlayer, false);
	}

	public void SceneReply_SetupCorpsFormation_Cancel()
	{
		this.ChangeScene(GameController.GameScene.SetupCorps, false);
	}

	public void SceneReply_SetupCorpsFormation_Decide()
	{
		this.ChangeScene(GameController.GameScene.SetupCorps, false);
	}

	public void SceneReply_SetupCorpsLevelup_Cancel()
	{
		this.ChangeScene(GameController.GameScene.SetupCorps, false);
	}

	public void SceneReply_SetupCorpsEquip_Cancel()
	{
		this.ChangeScene(GameController.GameScene.SetupCorps, false);
	}

	public void SceneReply_SetupCorpsReiso()
	{
		GameWorkData.Instance.ClearPlayerLevelUpData();
		this.ChangeScene(GameController.GameScene.Reiso, false);
	}

	public void SceneReply_SetupCorpsEnlighten(bool is_high_enlighten)
	{
		GameWorkData.Instance.ClearPlayerLevelUpData();
		GameWorkData.Instance.bEnteredHighEnlightenEntrance = is_high_enlighten;
		this.ChangeScene(GameController.GameScene.SetupCorpsEnlighten, false);
	}

	public void SceneReply_SetupCorpsEnlighten_Decide()
	{
		this.ChangeScene(GameController.GameScene.SetupCorps, false);
	}

	public void SceneReply_SetupCorpsEnlighten_Cancel()
	{
		this.ChangeScene(GameController.GameScene.SetupCorps, false);
	}

	public void SceneReply_Shop_Cancel()
	{
		this.ChangeScene(GameController.GameScene.Home, false);
	}

	public void SceneReply_Search_Cancel()
	{
		this.ChangeScene(GameController.GameScene.Home, false);
	}

	public void SceneReply_Friend_Cancel()
	{
		this.ChangeScene(GameController.GameScene.Home, false);
	}

	public void SceneReply_FriendList_Cancel()
	{
		this.ChangeScene(GameController.GameScene.Friend, false);
	}

	public void SceneReply_FriendSearch_Cancel()
	{
		this.ChangeScene(GameController.GameScene.Friend, false);
	}

	public void SceneReply_FriendInvite_Cancel()
	{
		this.ChangeScene(GameController.GameScene.Friend, false);
	}

	public void SceneReply_FriendMsg_Cancel()
	{
		this.ChangeScene(GameController.GameScene.Friend, false);
	}

	public void SceneReply_Menu_Cancel()
	{
		this.ChangeScene(GameController.GameScene.Home, false);
	}

	public void SceneReply_Menu_Replay()
	{
		this.ChangeScene(GameController.GameScene.Replay, false);
	}

	public void SceneReply_Replay_TempList()
	{
		this.ChangeScene(GameController.GameScene.ReplayList_Temp, false);
	}

	public void SceneReply_Replay_LocalList()
	{
		this.ChangeScene(GameController.GameScene.ReplayList_Local, false);
	}

	public void SceneReply_Replay_ServerList()
	{
		this.ChangeScene(GameController.GameScene.ReplayList_Server, false);
	}

	public void SceneReply_Replay_Cancel()
	{
		this.ChangeScene(GameController.GameScene.Menu, false);
	}

	public void SceneReply_ReplayList_Cancel()
	{
		this.ChangeScene(GameController.GameScene.Replay, false);
	}

	public void SceneReply_ShopCharge()
	{
		this.ChangeScene(GameController.GameScene.ShopJewel, false);
	}

	public void SceneReply_Torophy_End()
	{
		this.GotoHomeOrTorophy();
	}

	public void SceneReply_ScrapBookCancel()
	{
		this.ChangeScene(GameController.GameScene.MenuHistory, false);
	}

	public void SceneReply_ChronologyCancel()
	{
		this.ChangeScene(GameController.GameScene.MenuHistory, false);
	}

	public void SceneReply_GoGiftBox()
	{
		this.ChangeScene(GameController.GameScene.GiftBox, false);
	}

	public void SceneReply_TrainingEffectFinish()
	{
		this.ChangeScene(GameController.GameScene.SetupCorpsLevelup, false);
	}

	public void SceneReply_SuccessionEffectFinish()
	{
		this.ChangeScene(GameController.GameScene.SetupCorpsSuccession, false);
	}

	public void SceneReply_ClassChangeEffectFinish()
	{
		this.ChangeScene(GameController.GameScene.SetupCorpsClassChange, false);
	}

	public void SceneReply_EnlightenEffectFinish()
	{
		this.ChangeScene(GameController.GameScene.SetupCorpsEnlighten, false);
	}

	public void SceneReply_TrainingEffect()
	{
		this.ChangeScene(GameController.GameScene.TrainingEffect, false);
	}

	public void SceneReply_SetupCorps_Leader()
	{
		GameWorkData.Instance.ClearPlayerLevelUpData();
		this.ChangeScene(GameController.GameScene.SetupCorpsLeader, false);
	}

	public void SceneReply_SetupCorps_Leader_Cancel()
	{
		this.ChangeScene(GameController.GameScene.SetupCorps, false);
	}

	public void SceneReply_MenuHistory_Cancel()
	{
		this.ChangeScene(GameController.GameScene.Menu, false);
	}

	public void SceneReply_GoLotteryGacha()
	{
		this.ChangeScene(GameController.GameScene.LotteryGacha, false);
	}

	public void SceneReply_LotteryGacha_Cancel()
	{
		this.ChangeScene(GameController.GameScene.Home, false);
	}

	public void SceneReply_GoLotteryGachaResult()
	{
		this.ChangeScene(GameController.GameScene.LotteryGachaResult, false);
	}

	public void SceneReply_GoCollaboMissionTop()
	{
		this.ChangeScene(GameController.GameScene.CollaboMissionTop, false);
	}

	public void SceneReply_GoCollaboMissionTitle()
	{
		this.ChangeScene(GameController.GameScene.CollaboMissionTitle, false);
	}

	public void SceneReply_GoCollaboMissionSubject()
	{
		this.ChangeScene(GameController.GameScene.CollaboMissionSubject, false);
	}

	public void SceneReply_ReisoAnimation()
	{
		this.ChangeScene(GameController.GameScene.ReisoAnimation, false);
	}

	public void SceneReply_SetupCorpsPromote(int player_promode_id = 0)
	{
		GameWorkData.Instance.nPlayerPromoteSelectID = player_promode_id;
		this.ChangeScene(GameController.GameScene.SetupCorpsPromote, false);
	}

	public void SceneReply_PromoteAnimation()
	{
		this.ChangeScene(GameController.GameScene.PromoteAnimation, false);
	}

	/// <summary>
	/// Strips a leading "?data=" only when something follows it, base64-decodes the rest and parses
	/// it as JSON. A parse failure is logged and returns false. On success the received game data
	/// is applied and the user is switched with the new IDs.
	/// </summary>
	public bool RecieveDeviceChange(string param)
	{
		if (param.Length > 6 && param.Substring(0, 6) == "?data=")
		{
			param = param.Substring(6);
		}
		param = StringExtension.DecodeFrom64(param);
		GameController.DeviceChangeRecieveData receiveData = null;
		try
		{
			receiveData = JsonMapper.ToObject<GameController.DeviceChangeRecieveData>(param);
		}
		catch (Exception ex)
		{
			Debug.Log("ReciveDeviceChange Exception : " + ex.ToString());
			return false;
		}
		GameData.Instance.RecieveData(receiveData.gd);
		DeviceChangeInputBox.ChangeUser(receiveData.uid, receiveData.vid, GameData.Instance.friendData, GameData.Instance.giftData);
		return true;
	}

	/// <summary>
	/// Strips the app's URL scheme or an intent prefix, drops any fragment after '#', and stores
	/// key=value pairs in urlParams, where a repeated key takes the newest value. Pairs that do not
	/// split into exactly two parts are ignored: "a=b=c" gives three parts and "a=" gives one.
	/// </summary>
	public void OnGetURLParam(string param)
	{
		if (param.StartsWith("nobu201x://"))
		{
			param = param.Replace("nobu201x://", string.Empty);
		}
		if (param.StartsWith("intent://"))
		{
			param = param.Replace("intent://", string.Empty);
		}
		if (param.IndexOf('#') > -1)
		{
			param = param.Substring(0, param.IndexOf('#'));
		}
		string[] pairs = param.Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
		foreach (string pair in pairs)
		{
			string[] keyValue = pair.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
			if (keyValue.Length == 2)
			{
				if (GameController.urlParams.ContainsKey(keyValue[0]))
				{
					GameController.urlParams.Remove(keyValue[0]);
				}
				GameController.urlParams.Add(keyValue[0], keyValue[1]);
			}
		}
		// A friend code is written into the FriendSearch input box when that screen is showing. It
		// is removed once any scene is active, but kept while a change is running (scene None); it
		// is dropped at once when the friend menu is disabled.
		if (GameController.urlParams.ContainsKey("frd"))
		{
			if (ProgressManager.IsEnabled(ProgressManager.Condition.FriendMenuEnabled, 0))
			{
				if (GameController.Instance.scene == GameController.GameScene.FriendSearch)
				{
					GameObject inputBox = GameObject.Find("InputBox");
					if (inputBox)
					{
						KTUIEditBox editBox = inputBox.GetComponent<KTUIEditBox>();
						if (editBox)
						{
							editBox.text = GameController.urlParams["frd"];
							GameObjectExtension.ChangeText(editBox.textObject, GameController.urlParams["frd"]);
						}
					}
				}
				if (GameController.Instance.scene != GameController.GameScene.None)
				{
					GameController.urlParams.Remove("frd");
				}
			}
			else
			{
				GameController.urlParams.Remove("frd");
			}
		}
		// A replay ID is handled the same way: it opens the ID input on the Replay screen and
		// stays stored only while a scene change is running.
		if (GameController.urlParams.ContainsKey("rpl"))
		{
			if (ProgressManager.IsEnabled(ProgressManager.Condition.ReplayEnabled, 0))
			{
				if (GameController.Instance.scene == GameController.GameScene.Replay)
				{
					GameObject sceneCamera = GameObject.Find("SceneCamera");
					if (sceneCamera)
					{
						ReplayMain replayMain = sceneCamera.GetComponent<ReplayMain>();
						if (replayMain)
						{
							replayMain.OpenIDInput(GameController.urlParams["rpl"]);
						}
					}
				}
				if (GameController.Instance.scene != GameController.GameScene.None)
				{
					GameController.urlParams.Remove("rpl");
				}
			}
			else
			{
				GameController.urlParams.Remove("rpl");
			}
		}
	}

	private HomeMain GetHomeMain()
	{
		return UnityEngine.Object.FindObjectOfType<HomeMain>();
	}

	/// <summary>
	/// Static registry of components searched by _GetObjectAll; this class only reads it.
	/// </summary>
	public static List<ExMonoBehaviour> COMPONENTS
	{
		get
		{
			return GameController.m_components;
		}
		set
		{
			GameController.m_components = value;
		}
	}

	private TorophyMain _GetTrophyMain()
	{
		TorophyMain[] objects = this._GetObjectAll<TorophyMain>();
		if (objects.Length == 0)
		{
			return null;
		}
		return objects[0];
	}

	private BattleGroupSelect _GetBattleGroupSelect()
	{
		BattleGroupSelect[] objects = this._GetObjectAll<BattleGroupSelect>();
		if (objects.Length == 0)
		{
			return null;
		}
		return objects[0];
	}

	/// <summary>
	/// Filters by exact runtime type, so subclasses of T are not returned; an empty registry gives
	/// an empty array.
	/// </summary>
	private T[] _GetObjectAll<T>() where T : ExMonoBehaviour
	{
		ExMonoBehaviour[] components = GameController.COMPONENTS.FindAll((ExMonoBehaviour component) => component.GetType() == typeof(T)).ToArray();
		T[] result = new T[components.Length];
		for (int i = 0; i < components.Length; i++)
		{
			result[i] = components[i] as T;
		}
		return result;
	}

	/// <summary>
	/// True only for exactly TorophyMain or BattleGroupSelect, the two types looked up through the
	/// registry.
	/// </summary>
	private bool _IsValidComponentType(MonoBehaviour component)
	{
		return component.GetType() == typeof(TorophyMain) || component.GetType() == typeof(BattleGroupSelect);
	}

	[NonSerialized]
	public static bool isAutoTest = false;

	public static Dictionary<string, string> urlParams = new Dictionary<string, string>();

	public static bool debugExecScene = false;

	public static GameController.GameScene debugStartScene = GameController.GameScene.None;

	/// <summary>
	/// Start-up gates polled by OnStartInside; both default to true, so start-up waits only when
	/// other code lowers them.
	/// </summary>
	public static bool isReadyLoadResourceManager = true;

	public static bool isEnableStartGame = true;

	public static bool isDebugDownloadGameData = true;

	public static bool isDebugHellOpen = false;

	public static bool isDebugTreasureEnemy = false;

	public static bool isDebugLisenceDownload = false;

	public static bool isDebugNoDeleteLocalBattleProgress = false;

	public static bool isIgnoreRaidDungeon = false;

	/// <summary>
	/// Indexed by the AdPluginActionKey value, so both need the same 11 entries in the same order.
	/// </summary>
	private static string[] AdPlugin_ActionKey = new string[]
	{
		string.Empty,
		"RegisterUser",
		"TutorialEnd",
		"Buy",
		"Rank",
		"Gacha",
		"CostExpand",
		"RecoverEnergy",
		"SerialCode",
		"GetStone",
		"cropro_shared"
	};

	private static AdjustLogLevel Adjust_LogLevel = AdjustLogLevel.Info;

	private static AdjustEnvironment Adjust_Environment = AdjustEnvironment.Production;

	private static bool Adjust_EventBuffering = false;

	private static Dictionary<string, string> AdjustKeyTokenMap = new Dictionary<string, string>();

	private static bool isInitAdPlugin = false;

	public static bool isLoadResourceManager = false;

	/// <summary>
	/// Static serialisation of Error_GotoTitle: one flag marks a dialog in progress, and the other
	/// records whether that dialog forces a return to Title, so later errors are dropped.
	/// </summary>
	private static bool isErrorGoTitleProcessing = false;

	private static bool isErrorGoTitleProcessingForceTitle = false;

	private static List<ExMonoBehaviour> m_components = new List<ExMonoBehaviour>();

	/// <summary>
	/// Base type for requests handed to the GameDataLoad scene through ToLoading; each variant
	/// carries the scene to open after loading.
	/// </summary>
	public class LoadingInfo
	{
		public class InitGameData : GameController.LoadingInfo
		{
			public InitGameData(GameController.GameScene nextScene, bool isLogin = true)
			{
				this.m_cNextScene = nextScene;
				this.m_isLogin = isLogin;
			}

			public GameController.GameScene m_cNextScene { get; protected set; }

			public bool m_isLogin { get; protected set; }
		}

		public class ScriptLoad : GameController.LoadingInfo
		{
			public ScriptLoad(ScriptList.ScriptCondition condition, GameController.GameScene nextScene)
			{
				this.m_cScriptCondition = condition;
				this.m_cNextScene = nextScene;
			}

			public GameController.GameScene m_cNextScene { get; protected set; }

			public ScriptList.ScriptCondition m_cScriptCondition { get; protected set; }
		}
	}

	/// <summary>
	/// Check returns the last message once more than 5 seconds have passed since the last Set.
	/// Example: Set at 10.0 s, then Check at 15.2 s returns the message while Check at 14.9 s
	/// returns null. Reset clears the message, so Check gives null afterwards.
	/// </summary>
	public class DebugFreezeChecker
	{
		public DebugFreezeChecker()
		{
			this.fTime = Time.realtimeSinceStartup;
		}

		public void Set(string str)
		{
			this.fTime = Time.realtimeSinceStartup;
			this.message = str;
		}

		public string Check()
		{
			if (this.fTime + 5f < Time.realtimeSinceStartup)
			{
				return this.message;
			}
			return null;
		}

		public void Reset()
		{
			this.Set(null);
		}

		private float fTime;

		private string message;
	}

	/// <summary>
	/// Filled in by CheckScript: isDone marks completion, isSuccess a usable result, and isStart
	/// that a script took control of the next scene.
	/// </summary>
	public class CheckScriptResult
	{
		public bool isSuccess;

		public bool isDone;

		public bool isStart;
	}

	/// <summary>
	/// LitJson maps JSON members by name, so the payload must use the keys uid, vid and gd.
	/// </summary>
	private class DeviceChangeRecieveData
	{
		public string uid = string.Empty;

		public string vid = string.Empty;

		public GameData.NetworkData gd;
	}

	/// <summary>
	/// The values index AdPlugin_ActionKey, so they must stay in the same order as that array.
	/// </summary>
	public enum AdPluginActionKey
	{
		None,
		CreateUser,
		TutorialEnd,
		Buy,
		RankUp,
		Gacha,
		CostExpand,
		RecoverEnergy,
		SerialCode,
		GetStone,
		CroProShared
	}

	private enum ChangeScene_Effect
	{
		Default,
		Noise,
		FadeOut,
		FlushOut
	}

	/// <summary>
	/// Values are implicit positions, so inserting a member renumbers every later one; the two
	/// __DELETED__ members keep their places. Names must also parse through String2GameScene and
	/// appear in GetSceneName to be loadable.
	/// </summary>
	public enum GameScene
	{
		None,
		DungeonSelect,
		DungeonRoute,
		DungeonBattle,
		DungeonClear,
		Home,
		SetupCorps,
		SetupCorpsFormation,
		Shop,
		__DELETED__GACHA,
		Friend,
		SetupCorpsLevelup,
		Notice,
		GameDataLoad,
		Title,
		GameStart,
		DebugSetting,
		SetupCorpsEquip,
		DebugSound,
		DebugSolravia,
		DebugXu,
		Menu,
		DebugView,
		Search,
		SearchWholeArea,
		SearchArea,
		DebugZenvelio,
		MenuOption,
		FriendList,
		FriendSearch,
		FriendInvite,
		MenuProfile,
		FriendMsg,
		MainSceneResources,
		ShopStrengthening,
		ShopCredit,
		ShopSell,
		ShopStone,
		BattleResult1,
		BattleResult2,
		BattleResult3,
		ShopJewel,
		MenuLibrary,
		MenuLibraryBushou,
		BattleGroupSelectMain,
		SetupSponsor,
		MenuSerialInput,
		EventScene,
		SetupCorpsSuccession,
		SearchResult,
		LoginBonus,
		SetupSponsorLevelup,
		SetupCorpsSellPlayer,
		SetupCorpsShowPlayer,
		Torophy,
		ScrapBook,
		GiftBox,
		TrainingEffect,
		SearchEffect,
		SearchEvent,
		SetupCorpsLeader,
		DebugDungeonBattle,
		TrainingAnimation,
		SetupCorpsClassChange,
		SuccessionAnimation,
		MenuDeviceChange,
		Replay,
		ReplayList_Temp,
		ReplayList_Local,
		ReplayList_Server,
		Chronology,
		GameNotice,
		MenuSupport,
		MenuHistory,
		StoryFlashback,
		Mission,
		ClassChangeAnimation,
		BattleReplay,
		StoryFlashback_Event,
		EventSelect,
		ExcursionTop,
		ExcursionSubject,
		ExcursionTitleSimple,
		ExcursionTitleMulti,
		ItemList,
		DebugBelrero,
		GeneralStillCreater,
		MenuIssueSerial,
		ShopCustomize,
		DungeonCategorySelect,
		SetupCorpsEnlighten,
		LotteryGacha,
		LotteryGachaResult,
		ShopForceTicket,
		DebugCeremony,
		__DELETED__NEWPLAYERPACK,
		NewUserLoginBonus,
		MenuPlayerReset,
		ShopWarGod,
		CollaboMissionTop,
		CollaboMissionTitle,
		CollaboMissionSubject,
		GachaBannerCreator,
		DebugKK,
		EventDungeonList,
		Reiso,
		ReisoAnimation,
		SetupCorpsPromote,
		PromoteAnimation,
		AssaultSelect,
		GeneralStillCreaterSuccession
	}

	/// <summary>
	/// Num is the count used by OnPushButton to wrap back to None.
	/// </summary>
	public enum NetworkDebugMode
	{
		None,
		ErrorSend,
		ErrorRecieve,
		ErrorHalf,
		Num
	}
}
