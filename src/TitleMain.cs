/*
 * Runs the title screen. The camera lifecycle hooks reset login state, show the version and the
 * tap prompt, move the title layout up when a fixed banner is shown, start the title music and
 * handle the device-change window. A tap on the title runs a chain of coroutines: a blacklist
 * check shows any server messages one at a time, then the license dialog if no agreement is
 * stored, then the notice screen once per run, and finally hands control back to GameController. A
 * menu and a debug list dispatch on integer IDs to dialogs, web views, cache clearing and debug
 * server requests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;

public class TitleMain : CameraBase
{
	/// <summary>
	/// Sent as JSON to the backup page by OpenBackupPage; JsonMapper uses these field names as the
	/// JSON keys, so renaming a field changes what the page receives.
	/// </summary>
	private class BackupSendData
	{
		public string id;
		public string ac;
		public string p;
		public int pl;
	}

	public GameObject versionInfo;
	public GameObject debugServer;
	public GameObject objDeviceChangeWindow;
	public GameObject objTapHere;
	public GameObject objTapEffect;
	public GameObject objTopParent;
	public Prefab prefabLicense;
	public GameObject prefabLicenseNotice;

	public Prefab prefabBlacklist;

	public GameObject prefabNotice;

	public GameObject prefabTitleMenu;

	public GameObject prefabOption;

	public GameObject objDebug;

	public Prefab prefabLaw;

	public Prefab prefabMessagelist;

	public GameObject prefabTitleMenuSupport;
	
	/// <summary>
	/// Cast to int, these values become the IDs of the title menu items and are matched again in
	/// OnSelectTitleMenu. The enum order is not the order in which the menu shows them.
	/// </summary>
	private enum TitleMenuID
	{
		None,
		Option,
		DeviceChange,
		UserID,
		ClearCache,
		Notice,
		ServerInfo,
		DataUse,
		OfficialSite,
		Lisence,
		OfficialTwitter,
		Support,
	}

	/// <summary>
	/// Public and static, so any code can ask the title to close the device-change window; OnUpdate
	/// polls it, clears it and then closes the window.
	/// </summary>
	public static bool bEndDeviceChangeInput = false;

	/// <summary>
	/// Results of the last blacklist check. They are static so the position in the message sequence
	/// is kept between calls to CheckNextBlackListMessage.
	/// </summary>
	public static string[] aszBlacklistMessages = null;
	public static int nBlacklistType = 0;
	public static int nBlacklistCheckIndex = 0;

	/// <summary>
	/// Becomes true once the title music has started, so OnUpdate starts it only once.
	/// </summary>
	private bool isPlayBGM = false;

	// ===================================================================================

	protected override void OnAwake()
	{
		Debug.Log("TitleMain.OnAwake");
		base.OnAwake();
	
		// Clears the login and connection flags so that returning to the title always starts from
		// a logged-out state.
		if (GameController.Instance != null)
		{
			AsyncProcess_BaseClass.m_isShowChatRestrictionMessage = false;
			GameController.Instance.m_isConnectPSN = false;
			GameController.Instance.isLogin = false;
			GameController.Instance.isEnableReadResource = false;
		}
	}

	protected override void OnStart()
	{
		base.OnStart();

		StartDisp();

		if (NetConf.IsAutoOpenLisence)
		{
			NetConf.Instance.SetAutoLisenceOpen(false);
			StartCoroutine(ShowLicense(false));
		}

		// 画面下部の著作権表記を移動
		if(NoahHandler201X.noahActive && NoahUnity.Noah.Instance.GetBannerFlag()){

			// The banner is centred horizontally and placed at the bottom of the screen. The
			// labels and buttons are then raised by its height divided by 200, for example 100
			// pixels gives 0.5 units, and the logo by half of that.
			NoahUnity.Noah.Instance.SetBannerEffect(NoahUnity.Noah.BannerEffect.NONE);
			UnityEngine.Vector2 bannerSize = NoahUnity.Noah.Instance.GetBannerSize(NoahUnity.Noah.BannerSize.NOAH_BANNER_FIXED_SP_H);
			NoahUnity.Noah.Instance.ShowBannerView(NoahUnity.Noah.BannerSize.NOAH_BANNER_FIXED_SP_H, (Screen.width / 2f) - (bannerSize.x / 2f), Screen.height - bannerSize.y);

			float tb = bannerSize.y / 200f;

			GameObject bb = GameObjectExtension.FindFromNameInChild(gameObject,"ui_title_copyright_00");
			if (bb)
			{
				bb.transform.localPosition = new Vector3(bb.transform.localPosition.x, bb.transform.localPosition.y + tb, bb.transform.localPosition.z);
			}
			bb = GameObjectExtension.FindFromNameInChild(gameObject,"ui_title_producer_name_00");
			if (bb)
			{
				bb.transform.localPosition = new Vector3(bb.transform.localPosition.x, bb.transform.localPosition.y + tb, bb.transform.localPosition.z);
			}
			bb = GameObjectExtension.FindFromNameInChild(gameObject,"Version");
			if (bb)
			{
				bb.transform.localPosition = new Vector3(bb.transform.localPosition.x, bb.transform.localPosition.y + tb, bb.transform.localPosition.z);
			}
			bb = GameObjectExtension.FindFromNameInChild(gameObject,"Debug_Server");
			if (bb)
			{
				bb.transform.localPosition = new Vector3(bb.transform.localPosition.x, bb.transform.localPosition.y + tb, bb.transform.localPosition.z);
			}
			bb = GameObjectExtension.FindFromNameInChild(gameObject,"TitleLogo");
			if (bb)
			{
				bb.transform.localPosition = new Vector3(bb.transform.localPosition.x, bb.transform.localPosition.y + (tb/2f), bb.transform.localPosition.z);
			}

			// タイトル、タップで始めるのマウスコライダーを広げる
			bb = GameObjectExtension.FindFromNameInChild(gameObject, "TitleBack");
			// Enlarges and re-centres the tap area of the title background so it still covers the
			// raised layout.
			if (bb)
			{
				MouseCollider m = bb.GetComponent<MouseCollider>();
				if (m)
				{
					m.hitPlane = MouseCollider.HitPlane.Normal;
					m.center = new Vector2(0f, 1.18f);
					m.size = new Vector2(6.4f, 9.0f);
				}
			}
		}
	}

	protected virtual void OnDisable()
	{
		Debug.Log("TitleMain.OnDestroyCalled");
		base.OnDestroyCalled();
	}
	
	private void StartDisp()
	{
		// バージョン表示更新
		if (versionInfo != null)
		{
			// Shows the version as a string built from the numeric version in NetConf.
			int serverVersion = NetConf.Instance.VERSION;
			versionInfo.ChangeText("Ver " + NetConf.ToVersionString(serverVersion));
		}
		
		// The debug button stays only in debug mode in the Windows editor. Otherwise it is
		// destroyed, and objDebug, being a Unity object, then compares equal to null.
		GameObjectExtension.FindFromNameInChildWithCache(gameObject, "Button_Debug", ref objDebug);
		if (objDebug != null)
		{
			if (!GameController.isDebugMode || Application.platform != RuntimePlatform.WindowsEditor)
			{
				Destroy(objDebug);
			}
			else
			{
				objDebug.SetActive(true);
			}
		}

		// タップで始める
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
		// The tap prompt is created under objTopParent, shrunk to 1/100 scale and moved to this
		// object's layer. objTapEffect keeps this instance so TitlePartsActice can hide it.
		GameObject texStart = (GameObject)Instantiate(objTapHere);
		texStart.transform.parent = objTopParent.transform;
		texStart.transform.localPosition = new Vector3(0f, -0.65f, 1f);
		texStart.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
		texStart.SetLayerChildAll(gameObject);
		EffectSpriteStudio sss = texStart.AddComponent<EffectSpriteStudio>();
		sss.nLoopCount = 0;
		objTapEffect = texStart;

		// リプレイデータを初期化したのでメッセージを表示する
		if (GameController.Instance.isReplayInit)
		{
			// The flag is cleared before the message is shown, so the replay-reset notice appears
			// only once.
			GameController.Instance.isReplayInit = false;
			KTUIRoot.Message("リプレイデータが\n壊れていたため、\n初期化しました。".Localize(), null, null, SE_ID.Default);
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// Music is started from the update loop instead of OnStart, and retried each frame until
		// the sound manager exists.
		if(!isPlayBGM)
		{
			// 画面の表示が終わってから音を再生する
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.MuteBGM(false);
				SoundManager.Instance.PlayBGM(BGM_PACK_ID.Start, float.MinValue);
				isPlayBGM = true;
			}
		}

		if (TitleMain.bEndDeviceChangeInput)
		{
			TitleMain.bEndDeviceChangeInput = false;
			EndDeviceChangeInput();
		}
	}

	// ------------------------------------------------------------

	// タイトルボタン反応
	public IEnumerator OnPushButton(string name)
	{
		// The name is the name of the pressed child object. A tap on the title background closes
		// the banner and starts the blacklist check, which leads on to the license and the next
		// scene.
		if (name == "TitleBack")
		{
			if(NoahHandler201X.noahActive)
			{
				NoahUnity.Noah.Instance.CloseBanner();
			}

			StartCoroutine(CheckBlackList());
		}
		else if (name == "Button_Menu")
		{
			// メニューを開く
			GameObject textItem = (GameObject)Instantiate(prefabTitleMenu);
			TitleMenuSelect ms = textItem.GetComponent<TitleMenuSelect>();
			ms.objectReciever = gameObject;
			// The third argument enables the item. The user-ID item is enabled only when an
			// inquiry ID exists and is not "0", the same test used when the item is selected.
			ms.Set(new TitleMenuItem.ListData[]
				{
					  new TitleMenuItem.ListData((int)TitleMenuID.Option, "オプション".Localize(), true)
					, new TitleMenuItem.ListData((int)TitleMenuID.DeviceChange, "データ引継ぎ".Localize(), true)
					, new TitleMenuItem.ListData((int)TitleMenuID.UserID, "ユーザーＩＤ確認".Localize(), (NetConf.InquiryUserID != string.Empty) && (NetConf.InquiryUserID != "0"))
					, new TitleMenuItem.ListData((int)TitleMenuID.OfficialSite, "公式サイト".Localize(), true)
					, new TitleMenuItem.ListData((int)TitleMenuID.Notice, "お知らせ".Localize(), true)
					
					, new TitleMenuItem.ListData((int)TitleMenuID.ServerInfo, "メンテナンス情報".Localize(), true)
					, new TitleMenuItem.ListData((int)TitleMenuID.OfficialTwitter, "公式ツイッター".Localize(), true)
					, new TitleMenuItem.ListData((int)TitleMenuID.Support, "サポート".Localize(), true)
					, new TitleMenuItem.ListData((int)TitleMenuID.Lisence, "使用許諾".Localize(), true)

					, new TitleMenuItem.ListData((int)TitleMenuID.DataUse, "画像提供一覧".Localize(), true)
					, new TitleMenuItem.ListData((int)TitleMenuID.ClearCache, "データ修復".Localize(), true)
				}
			);
			
			textItem.Open(SE_ID.Default);
		}
		else if (name == "Button_Notice")
		{
			Debug.Log("Button_Notice:OpenWebView(Notice.URL_Type.Notice);");
			OpenWebView(Notice.URL_Type.Notice);
		}
		yield break;
	}
	
	// メニューで項目を選択
	public IEnumerator OnSelectTitleMenu(SelectDlgBase<TitleMenuItem, TitleMenuItem.ListData>.Result select)
	{
		// A result with no item selects nothing, so nothing happens.
		if (select.item != null)
		{
			switch(select.item.id)
			{
			case (int)TitleMenuID.Option:
				{
					// オプション
					GameObject objOption = (GameObject)Instantiate(prefabOption);
					objOption.Open(SE_ID.Default);
				}
				break;
			case (int)TitleMenuID.DeviceChange:
				{
					// データ引継ぎ
					StartDeviceChangeInput();
				}
				break;
			case (int)TitleMenuID.UserID:
				{
					// ユーザーＩＤの確認
					if (NetConf.InquiryUserID != string.Empty && NetConf.InquiryUserID != "0")
					{
						KTUIRoot.Message(string.Format("あなたのユーザーＩＤは、\n\n【{0}】\nです。".Localize(), NetConf.InquiryUserID), null, null);
					}
				}
				break;
			case (int)TitleMenuID.ClearCache:
				{
					// Data repair first asks for confirmation. Only on Yes is the cache deleted on
					// a worker thread, behind a processing indicator, before the done message is
					// shown.
					KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
					yield return StartCoroutine(yesNo.YesNo("データ修復のため、端末に保存されているダウンロードデータを削除します。\n\n※削除されたダウンロードデータは、ゲームプレイ中に自動的に再ダウンロードされます。".Localize(), null, KTUIYesNo.ButtonID.Yes));
					if (yesNo.isYes)
					{
						// OK
						KTUIRoot.ShowProcessing(true, null);
						ThreadedProcess threadedProcess = CachedData.ClearCache();
						yield return threadedProcess.WaitEnd();
						KTUIRoot.HideProcessing(null);
						
						KTUIRoot.Message("端末に保存されているダウンロードデータを削除しました。", null, null, SE_ID.Default);
					}
				}
				break;
			case (int)TitleMenuID.Notice:
				{
					// お知らせ
					OpenWebView(Notice.URL_Type.Notice);
				}
				break;
			case (int)TitleMenuID.ServerInfo:
				{
					// メンテナンス情報
					OpenWebView(Notice.URL_Type.ServerInfo);
				}
				break;
			case (int)TitleMenuID.DataUse:
				{
					StartCoroutine(ShowMessageList(true));
				}
				break;
			case (int)TitleMenuID.OfficialSite:
				{
					Application.OpenURL(WebAddress.OfficialSite);
				}
				break;
			case (int)TitleMenuID.Lisence:
				{
					// 使用許諾
					StartCoroutine(ShowLicense(true));
				}
				break;
			case (int)TitleMenuID.OfficialTwitter:
				{
					Application.OpenURL(WebAddress.OfficialTwitter);
				}
				break;
			case (int)TitleMenuID.Support:
				{
					// サポート
					GameObject objSubMenu = (GameObject)Instantiate(prefabTitleMenuSupport);
					objSubMenu.Open(SE_ID.Default);
				}
				break;
			}
		}
	}
	
	// 使用許諾の表示
	IEnumerator ShowLicense(bool isShowOnly = false)
	{
		// The banner is closed first so it does not cover the dialogs.
		if (NoahHandler201X.noahActive)
		{
			NoahUnity.Noah.Instance.CloseBanner();
		}

		// When the flow is entered from the tap sequence, isShowOnly is false, so the license
		// notice is shown first and waited for. From the menu, the license opens in view-only
		// mode. In both cases this object becomes the license dialog's receiver.
		if (!isShowOnly)
		{
			GameObject objLicenseNotice = (GameObject)Instantiate(prefabLicenseNotice);
			LicenseNotice scriptNotice = objLicenseNotice.GetComponent<LicenseNotice>();
			objLicenseNotice.Open(SE_ID.Default);
			yield return scriptNotice.Wait();
		}
		else
		{
			License.bViewOnly = true;
		}

		GameObject objLicense = (GameObject)Instantiate((GameObject)prefabLicense);
		License scriptLicense = objLicense.GetComponent<License>();
		if(scriptLicense != null)
		{
			scriptLicense.objReciever = gameObject;
		}
	}
	
	// 使用許諾に同意
	public void AgreeLicense()
	{
		// Stores the current agreement version locally, so CheckNextBlackListMessage skips the
		// license on later taps, and then records it with the server.
		ClientSettingData.Instance.nLicenseAgreeID = NetConf.AgreeVer;
		ClientSettingData.Instance.Save();

		// The agreement is recorded with the server, then the title finishes.
		StartCoroutine(ConfirmAgreeLisence());
	}
	
	// 使用許諾に非同意
	public void DisagreeLicense()
	{
		KTUIRoot.Message("使用許諾に同意しない場合\nゲームを開始できません".Localize(), null, null);

		// Resetting the agreement to 0 makes the next tap on the title show the license again.
		ClientSettingData.Instance.nLicenseAgreeID = 0;
		ClientSettingData.Instance.Save();
	}

	// デバッグのリスト表示
	IEnumerator OnSelectList(SelectDlgBase<SimpleSelectItem, SimpleSelect.Item>.Result param)
	{
		// Debug actions keyed by item ID. Some actions call the server and wait for the reply,
		// some flip a flag and report its new state, and some open other scenes.
		switch (param.item.m_nID)
		{
		case 0:
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
		case 11:
		case 50:
		case 98:	//ストーリーリザルトクリア
		case 99:	//ストーリーリザルトクリア
			{
				// 新規ユーザー・１１戦終了・ラスボスの次で救済中
				AsyncProcess process = new AsyncProcess(
					new AsyncProcess_Network<NetworkSendData_SetDebugData_ResetGameData, NetworkRecieveData_SetDebugData>(
					new NetworkSendData_SetDebugData_ResetGameData(param.item.m_nID)));
				// Resetting the game data gives the account new IDs, so on success both the user
				// ID and the inquiry ID are stored again.
				yield return process.WaitEnd();
				if (process.isSuccess)
				{
					KTUIRoot.Message("データセットしました。".Localize(), null, null, SE_ID.Default);

					// ユーザーIDが変わるのでセットし直す
					AsyncProcess_ResultData_Network<NetworkRecieveData_SetDebugData> data = (process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SetDebugData>);

					NetConf.Instance.SaveUserID(data.recieveData.user_id);
					NetConf.Instance.SaveInquiryUserID(data.recieveData.inquiry_user_id);
				}
			}
			break;
		case 51:
			{
				// 未ログイン
				NetConf.Instance.SaveUserID("0", false);
				// Storing user ID "0" leaves the client with no logged-in user.
				KTUIRoot.Message("ユーザーデータを削除しました。".Localize(), null, null, SE_ID.Default);
			}
			break;
		case 52:
		case 53:
			{
				// 解放済追試
				bool isS = false;
				// IDs 52 and 53 send the same open request; only 53 sets the second flag.
				if (param.item.m_nID == 53)
				{
					isS = true;
				}

				AsyncProcess process = new AsyncProcess(
					new AsyncProcess_Network<NetworkSendData_SetDebugData_ResetDungeonFlag, NetworkRecieveData_SetDebugData>(
					new NetworkSendData_SetDebugData_ResetDungeonFlag(true, isS)));
				yield return process.WaitEnd();
				if (process.isSuccess)
				{
					KTUIRoot.Message("ダンジョン開放しました。".Localize(), null, null, SE_ID.Default);
				}
			}
			break;
		case 54:
			{
				// 未解放
				AsyncProcess process = new AsyncProcess(
					new AsyncProcess_Network<NetworkSendData_SetDebugData_ResetDungeonFlag, NetworkRecieveData_SetDebugData>(
					new NetworkSendData_SetDebugData_ResetDungeonFlag(false, false)));
				yield return process.WaitEnd();
				if (process.isSuccess)
				{
					KTUIRoot.Message("ダンジョン閉鎖しました。".Localize(), null, null, SE_ID.Default);
				}
			}
			break;
		case 55:
			{
				// Clears the local download cache without the confirmation and indicator used by
				// the menu's data repair.
				ThreadedProcess threadedProcess = CachedData.ClearCache();
				yield return threadedProcess.WaitEnd();

				// キャッシュクリア
				KTUIRoot.Message("ローカルキャッシュをクリアしました。".Localize(), null, null, SE_ID.Default);
			}
			break;
		case 56:
			{
				// 戦闘中断データクリア
				GameController.Instance.DeleteBattleProgressData();
				KTUIRoot.Message("戦闘中断データをクリアしました。".Localize(), null, null, SE_ID.Default);
			}
			break;
		case 57:
			{
				// 1日進める
				AsyncProcess process = new AsyncProcess(
					new AsyncProcess_Network<NetworkSendData_SetDebugData_NextDate, NetworkRecieveData_SetDebugData>(
					new NetworkSendData_SetDebugData_NextDate()));
				yield return process.WaitEnd();

				if (process.isSuccess)
				{
					// 1日進める
					KTUIRoot.Message("１日進めました。".Localize(), null, null, SE_ID.Default);
				}
			}
			break;
		case 58:
			{
				// 戦闘デバッグ切り替え
				if (ClientSettingData.Instance.isBattleDebug)
				{
					// Toggles in ClientSettingData are saved after the change, so they last across
					// restarts. Toggles on GameController static fields are not saved here.
					ClientSettingData.Instance.isBattleDebug = false;
					KTUIRoot.Message("戦闘デバッグをOFFにしました。".Localize(), null, null, SE_ID.Default);
				}
				else
				{
					ClientSettingData.Instance.isBattleDebug = true;
					KTUIRoot.Message("戦闘デバッグをONにしました。".Localize(), null, null, SE_ID.Default);
				}

				ClientSettingData.Instance.Save();
			}
			break;
		case 59:
			{
				// 訓練100%大成功切り替え
				if (ClientSettingData.Instance.isTrainingBigSuccess)
				{
					ClientSettingData.Instance.isTrainingBigSuccess = false;
					KTUIRoot.Message("訓練100%大成功はOFFにしました。（表示だけ）".Localize(), null, null, SE_ID.Default);
				}
				else
				{
					ClientSettingData.Instance.isTrainingBigSuccess = true;
					KTUIRoot.Message("訓練100%大成功はONにしました。（表示だけ）".Localize(), null, null, SE_ID.Default);
				}
				
				ClientSettingData.Instance.Save();
			}
			break;
		case 60:
			{
				// 通信デバッグ切り替え
				if (ClientSettingData.Instance.isNetworkDebug)
				{
					ClientSettingData.Instance.isNetworkDebug = false;
					KTUIRoot.Message("通信デバッグをOFFにしました。".Localize(), null, null, SE_ID.Default);
				}
				else
				{
					ClientSettingData.Instance.isNetworkDebug = true;
					KTUIRoot.Message("通信デバッグをONにしました。".Localize(), null, null, SE_ID.Default);
				}

				ClientSettingData.Instance.Save();
			}
			break;
		case 61:
			{
				// 配給係固定
				switch (LoginBonusNew.nDebugRand)
				{
				// Each selection moves to the next fixed value, 0→1→2→3→4→5 and back to 0, where 0
				// is random. A value outside 0–5 is left unchanged and no message is shown.
				case 0:
					LoginBonusNew.nDebugRand = 1;
					KTUIRoot.Message("配給係を石動固定にしました。".Localize(), null, null, SE_ID.Default);
					break;
				case 1:
					LoginBonusNew.nDebugRand = 2;
					KTUIRoot.Message("配給係を小夏固定にしました。".Localize(), null, null, SE_ID.Default);
					break;
				case 2:
					LoginBonusNew.nDebugRand = 3;
					KTUIRoot.Message("配給係を秀吉固定にしました。".Localize(), null, null, SE_ID.Default);
					break;
				case 3:
					LoginBonusNew.nDebugRand = 4;
					KTUIRoot.Message("配給係をねね固定にしました。".Localize(), null, null, SE_ID.Default);
					break;
				case 4:
					LoginBonusNew.nDebugRand = 5;
					KTUIRoot.Message("配給係をまつり固定にしました。".Localize(), null, null, SE_ID.Default);
					break;
				case 5:
					LoginBonusNew.nDebugRand = 0;
					KTUIRoot.Message("配給係をランダム（デフォルト）にしました。".Localize(), null, null, SE_ID.Default);
					break;
				}
			}
			break;
		case 62:
			{
				// 緊急報告の演出を常に表示に変更
				HomeMain.debugAlwaysEmergencyReportEffect = (HomeMain.debugAlwaysEmergencyReportEffect ? false : true);
				// Each of these cases inverts a static flag and then reports its new state.
				if(HomeMain.debugAlwaysEmergencyReportEffect)
				{
					KTUIRoot.Message("緊急報告の演出を\n【常に表示】\nに変更しました。".Localize(), null, null, SE_ID.Default);
				}
				else
				{
					KTUIRoot.Message("緊急報告の演出を\n【通常】\nに変更しました。".Localize(), null, null, SE_ID.Default);
				}
			}
			break;
		case 63:
			{
				// 外部データの有効・無効切り替え
				GameController.isDebugDownloadGameData = (GameController.isDebugDownloadGameData ? false : true);
				
				if (GameController.isDebugDownloadGameData)
				{
					KTUIRoot.Message("外部データを\n【有効】\nに変更しました。".Localize(), null, null, SE_ID.Default);
				}
				else
				{
					KTUIRoot.Message("外部データを\n【無効】\nに変更しました。".Localize(), null, null, SE_ID.Default);
				}
			}
			break;
		case 64:
			{
				// 裏ダンジョン全開放切り替え
				GameController.isDebugHellOpen = (GameController.isDebugHellOpen ? false : true);
				
				if (GameController.isDebugHellOpen)
				{
					KTUIRoot.Message("裏ダンジョンを全開放しました。".Localize(), null, null, SE_ID.Default);
				}
				else
				{
					KTUIRoot.Message("裏ダンジョンの開放条件を戻しました。".Localize(), null, null, SE_ID.Default);
				}
			}
			break;
		case 65:
			{
				// 葛篭出現率100％
				GameController.isDebugTreasureEnemy = (GameController.isDebugTreasureEnemy ? false : true);
				
				if (GameController.isDebugTreasureEnemy)
				{
					KTUIRoot.Message("葛篭が100%出現するょ！\n※出る可能性のぁるダンジョンだけだょ。".Localize(), null, null, SE_ID.Default);
				}
				else
				{
					KTUIRoot.Message("葛篭の出現確率を元に戻したょ。".Localize(), null, null, SE_ID.Default);
				}
			}
			break;
		case 66:
			{
				// ガチャのスチル作成シーンへ
				GameController.Instance.ChangeScene(GameController.GameScene.GeneralStillCreater);
			}
			break;
		case 67:
			{
				// 規約のダウンロード場所切り替え
				GameController.isDebugLisenceDownload = (GameController.isDebugLisenceDownload ? false : true);
				
				if (GameController.isDebugLisenceDownload)
				{
					KTUIRoot.Message("規約のダウンロード場所を、ゲームサーバーに変更したょ".Localize(), null, null, SE_ID.Default);
				}
				else
				{
					KTUIRoot.Message("規約のダウンロード場所を、元に戻したょ（ダウンロードサーバー）".Localize(), null, null, SE_ID.Default);
				}
			}
			break;
		case 68:
			{
				// 波状戦を無効にする
				GameController.isIgnoreRaidDungeon = (GameController.isIgnoreRaidDungeon ? false : true);
				
				if (GameController.isIgnoreRaidDungeon)
				{
					KTUIRoot.Message("波状戦を無効にしましたょ".Localize(), null, null, SE_ID.Default);
				}
				else
				{
					KTUIRoot.Message("波状戦を有効にしましたょ".Localize(), null, null, SE_ID.Default);
				}
			}
			break;
		case 69:
			{
				// デバッグダンジョン切り替え
				if (ClientSettingData.Instance.isDebugDungeonSelect)
				{
					ClientSettingData.Instance.isDebugDungeonSelect = false;
					KTUIRoot.Message("デバッグダンジョン機能をOFFにしました。".Localize(), null, null, SE_ID.Default);
				}
				else
				{
					ClientSettingData.Instance.isDebugDungeonSelect = true;
					KTUIRoot.Message("デバッグダンジョン機能をONにしました。".Localize(), null, null, SE_ID.Default);
				}
				
				ClientSettingData.Instance.Save();
			}
			break;
		case 70:
			{
				// ローカルデータをつかいはたす
				GameController.Instance.DebugWriteDummyData();
				KTUIRoot.Message("ローカル保存領域をダミーデータで埋め尽くしました。新たなローカルデータ（リプレイとか）は保存できなくなりました。".Localize(), null, null, SE_ID.Default);
			}
			break;
		case 71:
			{
				// ローカルデータのつかいはたしをもとにもどす
				GameController.Instance.DebugDeleteDummyData();
				KTUIRoot.Message("ローカル保存領域を埋め尽くしていたダミーデータを削除しました。".Localize(), null, null, SE_ID.Default);
			}
			break;
		case 72:
			{
				// デバッグリソースリード切り替え
				if (ClientSettingData.Instance.isDebugReadLocalResource)
				{
					ClientSettingData.Instance.isDebugReadLocalResource = false;
					KTUIRoot.Message("デバッグリソースリード機能をOFFにしました。".Localize(), null, null, SE_ID.Default);
				}
				else
				{
					ClientSettingData.Instance.isDebugReadLocalResource = true;
					KTUIRoot.Message("デバッグリソースリード機能をONにしました。".Localize(), null, null, SE_ID.Default);
				}

				ClientSettingData.Instance.Save();
			}
			break;
		case 73:
			{
				// バックアップサーバー機能へ
				OpenBackupPage();
			}
			break;
		case 75:
			{
				// Asks for a log ID of up to 28 characters and requests the matching battle check
				// log. The log is written to a file only when its decompressed text is not empty.
				KTUIInputText.Blocked inputText = new KTUIInputText.Blocked();
				yield return StartCoroutine(inputText.InputText("P:ログIDを入力してください", 28, string.Empty, null));
				if (inputText.isDecide)
				{
					AsyncProcess process = new AsyncProcess(
						new AsyncProcess_Network<NetworkSendData_DebugGetBattleCheckLog, NetworkRecieveData_DebugGetBattleCheckLog>(
						new NetworkSendData_DebugGetBattleCheckLog(inputText.text)));
					yield return process.WaitEnd();
					if (process.isSuccess)
					{
						AsyncProcess_ResultData_Network<NetworkRecieveData_DebugGetBattleCheckLog> data = (process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_DebugGetBattleCheckLog>);

						if (data.recieveData.c.log != null && data.recieveData.c.log != string.Empty)
						{
							string decomp = FileLog.GetDecompressedLog(data.recieveData.c.log);

							FileLog log;
							if (decomp != null && decomp != string.Empty)
							{
								log = FileLog.Create(Application.dataPath + "/../WorkData/Log/BattleLog_" + FileLog.GetTimeStr(null) + "_C.log", null, true);
							}
						}

						// チラ見用処理入れる
						ConstData.CreateInstance();
						// The constant and battle data instances are created so
						// BattleData.CheckData can validate the received battle data. A null
						// result means the check passed; anything else is shown as the message.
						BattleData.CreateInstance();
						
						string lp = BattleData.Instance.CheckData(data.recieveData.c);
						if (lp == null)
						{
							KTUIRoot.Message("Success", null, null, SE_ID.Default);
						}
						else
						{
							KTUIRoot.Message(lp, null, null, SE_ID.Default);
						}
					}
				}
			}
			break;
		case 76:
			{
				// コンパイルしなおさない配備のためローカルデータ削除
				GameController.Instance.DebugDeleteLocalDataAll();
				// Removes all locally stored preferences at once.
				KTUIRoot.Message("PlayerPrefsをすべて削除しました。".Localize(), null, null, SE_ID.Default);
			}
			break;
		case 77:
			{
				// ガチャバナー作成シーンへ
				GameController.Instance.ChangeScene(GameController.GameScene.GachaBannerCreator);
			}
			break;
		case 78:
			{
				// 継承スチル作成シーンへ
				GameController.Instance.ChangeScene(GameController.GameScene.GeneralStillCreaterSuccession);
			}
			break;
        case 200: 
			{
				// イベントリセット用
				AsyncProcess process = new AsyncProcess(
					new AsyncProcess_Network<NetworkSendData_SetDebugData_ResetEventFlag, NetworkRecieveData_SetDebugData>(
					new NetworkSendData_SetDebugData_ResetEventFlag()));
				yield return process.WaitEnd();
				if (process.isSuccess)
				{
					KTUIRoot.Message("イベントに関係するスクリプトフラグ、ダンジョンクリアフラグ、アイテムフラグをリセットしました".Localize(), null, null, SE_ID.Default);

					// After an event reset or a script-flag set, the returned game data replaces
					// the local copy and the selected event is cleared, so the client matches the
					// server.
					AsyncProcess_ResultData_Network<NetworkRecieveData_SetDebugData> data = (process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SetDebugData>);
					GameData.Instance.RecieveData(data.recieveData.gd);
					ScriptController.Instance.ClearSelectedEventID();
				}
			}
			break;
        case 201: 
			{
				// スクリプトセット用
				AsyncProcess process = new AsyncProcess(
					new AsyncProcess_Network<NetworkSendData_SetDebugData_SetAllScriptFlag, NetworkRecieveData_SetDebugData>(
					new NetworkSendData_SetDebugData_SetAllScriptFlag()));
				yield return process.WaitEnd();
				if (process.isSuccess)
				{
					KTUIRoot.Message("全てのスクリプトフラグをセットしました".Localize(), null, null, SE_ID.Default);

					AsyncProcess_ResultData_Network<NetworkRecieveData_SetDebugData> data = (process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SetDebugData>);
					GameData.Instance.RecieveData(data.recieveData.gd);
					ScriptController.Instance.ClearSelectedEventID();
				}
			}
			break;
        case 202: 
			{
				// クライアント設定の初期化
				ClientSettingData.Instance.Init();
				// Restores the default client settings and saves them at once.
				ClientSettingData.Instance.Save();
			}
			break;
        // Schedules a test local notification ten seconds from now.
        case 300: 
			{
				//通知機能テスト
				LocalNotification.SendNotification(LocalNotification.eNotificationType.DebugTest, DateTime.Now.AddSeconds(10), "Test", "通知テスト");
			}
			break;
		}
	}
	
	/// <summary>
	/// Shows or hides the logo, the buttons, the debug button and the tap prompt. Each part is
	/// changed only if it is found, so a part that is missing, such as a destroyed debug button, is
	/// skipped.
	/// </summary>
	private void TitlePartsActice(bool bActive)
	{
		GameObject objParts = GameObjectExtension.FindFromNameInChild(gameObject, "TitleLogo");
		if (objParts != null)
		{
			objParts.SetActive(bActive);
		}

		objParts = GameObjectExtension.FindFromNameInChild(gameObject, "Button_Menu");
		if (objParts != null)
		{
			objParts.SetActive(bActive);
		}
		objParts = GameObjectExtension.FindFromNameInChild(gameObject, "Button_Notice");
		if (objParts != null)
		{
			objParts.SetActive(bActive);
		}
		GameObjectExtension.FindFromNameInChildWithCache(gameObject, "Button_Debug", ref objDebug);
		if (objDebug != null)
		{
			objDebug.SetActive(bActive);
		}
		if (objTapEffect != null)
		{
			objTapEffect.SetActive(bActive);
		}
		if (objTapHere != null)
		{
			objTapHere.SetActive(bActive);
		}
	}

	// 機種変更処理を開始
	private void StartDeviceChangeInput()
	{
		// Hides the title parts and opens the device-change window under this object. The window
		// is found by name, so selecting the item again does not create a second window.
		TitlePartsActice(false);
		
		GameObject item = GameObjectExtension.FindFromNameInChild(gameObject, "DeviceChangeInputBox");
		if (item == null)
		{
			item = (GameObject)Instantiate(objDeviceChangeWindow);
			item.name = "DeviceChangeInputBox";
			item.transform.parent = this.transform;
			item.SetLayerChildAll(gameObject);
		}
	}

	// 機種変更処理が終了
	private void EndDeviceChangeInput()
	{
		// Destroys the window by the same name used when it was created, then shows the title
		// parts again.
		GameObject item = GameObjectExtension.FindFromNameInChild(gameObject, "DeviceChangeInputBox");
		if (item != null)
		{
			Destroy(item);
		}

		TitlePartsActice(true);
	}

	/// <summary>
	/// Records the license agreement with the server. On failure the error code is passed on and
	/// the scene returns to the title; on success the title finishes.
	/// </summary>
	public IEnumerator ConfirmAgreeLisence()
	{
		// 登録
		AsyncProcess process = new AsyncProcess(
			new AsyncProcess_Network<NetworkSendData_SetAgreeVersion, NetworkRecieveData_SetAgreeVersion>(
			new NetworkSendData_SetAgreeVersion()));
		yield return process.WaitEnd();

		if (!process.isSuccess)
		{
			GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
		}
		else
		{
			TitleFinish();
		}
	}
	
	private void TitleFinish()
	{
		// The notice screen is shown only on the first finish of a run; after that the title moves
		// on at once.
		if (GameWorkData.Instance.isViewNotice)
		{
			// お知らせ表示済みの場合は即終了
			GameController.Instance.SceneReply_Title_GoNext();
		}
		else
		{
			StartCoroutine(TitleFinishInside());
		}
	}

	private void OpenWebView(Notice.URL_Type urlType)
	{
		// Opens the notice web view at the given page type without waiting for it to close.
		GameObject obj = (GameObject)Instantiate(prefabNotice);
		Notice notice = obj.GetComponent<Notice>();
		notice.urlType = urlType;
	}

	/// <summary>
	/// お知らせ表示してからタイトル終了する
	/// </summary>
	/// <returns></returns>
	IEnumerator TitleFinishInside()
	{
		// The notice is polled each frame until its close watcher reports it finished. Only then
		// is the notice marked as viewed and the next scene requested.
		if(NoahHandler201X.noahActive)
		{
			NoahUnity.Noah.Instance.CloseBanner();
		}

		// お知らせ画面表示
		GameObject obj = (GameObject)Instantiate(prefabNotice);
		Notice notice = obj.GetComponent<Notice>();
		Notice.CloseWatcher cw = notice.GetCloseWatcher();
		
		while(!cw.isFinish)
		{
			yield return null;
		}
		
		// フラグ立てる
		GameWorkData.Instance.isViewNotice = true;

		// 終わり
		GameController.Instance.SceneReply_Title_GoNext();
	}

	/// <summary>
	/// Compiled in only when DEBUG_NAVIGATION is defined. Each call moves one step through the
	/// license flow by pressing Back on an open notice, or Agree on an open license.
	/// </summary>
	[System.Diagnostics.ConditionalAttribute("DEBUG_NAVIGATION")]
	void _DebugForceTitleFinish()
	{
		GameObject objLicenseNotice = GameObject.Find("LicenseNotice(Clone)");
		if(null != objLicenseNotice) 
		{
			LicenseNotice scriptNotice = objLicenseNotice.GetComponent<LicenseNotice>();
			scriptNotice.OnPushButton("Back");
			return;
		}
		
		GameObject objLicense = GameObject.Find("SP_License(Clone)");
		if(null != objLicense) 
		{
			// 使用許諾のすり抜け
			License scriptLicense = objLicense.GetComponent<License>();
			scriptLicense.OnPushButton("Button_Agree");
			return;
		}

		if (GameController.Instance.isChangingScene)
		{
			return;
		}

		GameObject objTitleBacks = GameObjectExtension.FindFromNameInChild(gameObject, "TitleBack");
	}

	IEnumerator SetTurorial()
	{
		// Sends a game data reset with ID 1, the same request as debug list item 1.
		int idxTurorialScoutCheck = 1;
		AsyncProcess process = new AsyncProcess(
			new AsyncProcess_Network<NetworkSendData_SetDebugData_ResetGameData, NetworkRecieveData_SetDebugData>(
			new NetworkSendData_SetDebugData_ResetGameData(idxTurorialScoutCheck)));
		yield return process.WaitEnd();
		if (process.isSuccess)
		{
			KTUIRoot.Message("データセットしました。".Localize(), null, null, SE_ID.Default);
		}
	}
	
	/// <summary>
	/// Builds the same reset request as SetTurorial, but the call to WaitEnd is not yielded.
	/// </summary>
	void SetTurorial2()
	{
		int idxTurorialScoutCheck = 1;
		AsyncProcess process = new AsyncProcess(
			new AsyncProcess_Network<NetworkSendData_SetDebugData_ResetGameData, NetworkRecieveData_SetDebugData>(
			new NetworkSendData_SetDebugData_ResetGameData(idxTurorialScoutCheck)));
		process.WaitEnd();
	}

	/// <summary>
	/// バックアップサーバーの操作ページを開く
	/// </summary>
	private void OpenBackupPage()
	{
		// The account ID and platform are always sent. The inquiry ID and a password string are
		// sent only when an inquiry ID exists and is not "0"; the password comes from
		// ToHashHMACSHA256 over the inquiry and user IDs.
		BackupSendData d = new BackupSendData();
		d.ac = NetConf.AccountID;
		d.pl = NetworkSendData.GetPlatform();

		if (NetConf.InquiryUserID != string.Empty && NetConf.InquiryUserID != "0")
		{
			// データ保存済みの場合はIDとパスワードを送る
			d.id = NetConf.InquiryUserID;
			string pass = (NetConf.InquiryUserID + "_" + NetConf.UserID).ToHashHMACSHA256("backup" + NetConf.UserID, false);
			d.p = pass;
		}
		else
		{
			// データ保存していないなら無視
			d.id = string.Empty;
			d.p = string.Empty;
		}

		string sss = JsonMapper.ToJson(d);
		// The object is turned into JSON, escaped, added as a query parameter and opened in the
		// in-game web view.
		string ss = GameFuncs.EscapeURL(sss);
		// WebViewを表示する
		WebViewWindow.Open("https://backup-server.example/backup/index.php?title=201x&data=" + ss, null, false);
	}

	private IEnumerator CheckBlackList()
	{
		// Sends the blacklist check. On success it stores the messages and block type, resets the
		// position to 0 and starts the message sequence. On failure the scene returns to the title
		// with the error code.
		AsyncProcess process = new AsyncProcess(
			new AsyncProcess_Network<NetworkSendData_BlackListCheck, NetworkReceiveData_BlackListCheck>(
			new NetworkSendData_BlackListCheck(0)));
		yield return process.WaitEnd();
		
		if (process.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_BlackListCheck> data = (process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_BlackListCheck>);
			aszBlacklistMessages = data.recieveData.messages;
			nBlacklistType = data.recieveData.block;
			nBlacklistCheckIndex = 0;
			CheckNextBlackListMessage();
		}
		else
		{
			// 失敗時はタイトルに戻す
			GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
		}
	}

	private IEnumerator ShowBlacklist()
	{
		// Passes the message at the current index through a static field before creating the
		// dialog. This object becomes the dialog's receiver.
		Blacklist.bViewOnly = true;
		Blacklist.szMessage = aszBlacklistMessages[nBlacklistCheckIndex];
		GameObject objLicense = (GameObject)Instantiate((GameObject)prefabBlacklist);
		Blacklist scriptLicense = objLicense.GetComponent<Blacklist>();
		if(scriptLicense != null)
		{
			scriptLicense.objReciever = gameObject;
		}
		
		yield return null;
	}

	/// <summary>
	/// 次のブラックリストメッセージ確認
	/// </summary>
	private void CheckNextBlackListMessage()
	{
		// Shows one message per call while the block type is above 0 and messages remain. For
		// example, with block type 1 and two messages, the first two calls show indexes 0 and 1,
		// and the third goes on to the license or the finish. With block type 2 the sequence ends
		// with nothing further, so the player stays on the title.
		if (nBlacklistType > 0 && aszBlacklistMessages.Length > nBlacklistCheckIndex)
		{
			StartCoroutine(ShowBlacklist());
			nBlacklistCheckIndex++;
		}
		else
		{
			// ブラックリストの表示終わり
			if (nBlacklistType != 2)
			{
				// タイトル移動
				if (ClientSettingData.Instance.nLicenseAgreeID == 0)
				{
					// 使用許諾へ
					StartCoroutine(ShowLicense());
				}
				else
				{
					// 使用許諾とおりすぎて、次の画面へ
					TitleFinish();
				}
			}
		}
	}

	private IEnumerator ShowMessageList(bool isShowOnly = false)
	{
		// Requests the text for the image credits list, then shows it through static fields on
		// Messagelist before creating the dialog.
		AsyncProcess process = new AsyncProcess(
			new AsyncProcess_Network<NetworkSendData_GetMessage, NetworkReceiveData_GetMessage>(
			new NetworkSendData_GetMessage(1)));
		yield return process.WaitEnd();
		
		if (process.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_GetMessage> data = (process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetMessage>);
	
			Messagelist.bViewOnly = isShowOnly;
			Messagelist.szMessage = data.recieveData.text;
			GameObject objLicense = (GameObject)Instantiate((GameObject)prefabMessagelist);
			Messagelist scriptLicense = objLicense.GetComponent<Messagelist>();
			if(scriptLicense != null)
			{
				scriptLicense.objReciever = gameObject;
			}
		}
		else
		{
			// Error 99999 or a send failure only shows a retry message and stays on the title. Any
			// other error returns the scene to the title.
			if (process.m_nErrorCode == 99999 ||
				process.m_nErrorCode == (int)ConstValue.SERVER_ERROR.SND_FAILED)
			{
				KTUIRoot.Message("画像提供一覧が読み込めませんでした。\n通信環境が良い場所で、お試しください。".Localize(), null, null);
			}
			else
			{
				GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode, true);
			}
		}
	}
}
