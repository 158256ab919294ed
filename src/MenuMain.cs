/*
 * Runs the main menu scene. On wake it builds a fixed table of MenuButton entries, copies the
 * visible ones into the base scene's sceneButtons, and later routes taps by name through
 * OnPushButton to each entry's handler. Handlers call a GameController scene reply directly, open
 * a web view or URL, or start a coroutine that first asks for confirmation or queries the server.
 * Buttons with a debug work value store it in GameController.Instance.nWorkIndex before the
 * handler runs, which is how BetaDebug learns which action was chosen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuMain : SceneMainBase {

    /// <summary>
    /// Capacity of s_MenuButton; SetButton writes every table entry by index, so the table must fit
    /// in it.
    /// </summary>
    const int max_button_count = 128;

	private const int sound_debug = 1;

	/// <summary>
	/// Holds every entry from SetButton, visible or not; slots past the table stay null.
	/// </summary>
	MenuButton[] s_MenuButton = new MenuButton[max_button_count];

	/// <summary>
	/// Count of entries written to sceneButtons, and so also the next free slot.
	/// </summary>
	public int put_button_count = 0;
    
    /// <summary>
    /// Fetched through SpriteCorrecter on each read, not cached here.
    /// </summary>
    public GameObject prefabWebView { get { return SpriteCorrecter.GetPrefab(SpriteCorrecter.Prefab.WebView); } }

    private GameObject objWebView;

	// Use this for initialization
	protected override void OnAwake() {
		// The button list is filled before the base wake runs.
		SetButton();
		base.OnAwake();
		Hook_HelpMessage();
	}

	protected override void OnStart()
	{
		base.OnStart();

		SoundManager.Instance.PlayBGM(BGM_PACK_ID.Home);

		//入力無効の解除
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
	}
	
	/// <summary>
	/// Finds the first entry with this name. The two Btn_Dummy rows share a name, and both have
	/// null handlers, so nothing runs for them. A debug_work_value other than -1 goes to nWorkIndex
	/// before the call; for example Btn_BetaDebug2 stores NextDay, which BetaDebug then reads.
	/// </summary>
	public void OnPushButton(string name) {
		int nIndex = -1;
		for(int i = 0; i < max_button_count; i++) {
			if(name == s_MenuButton[i].button_name) {
				nIndex = i;
				break;
			}
		}

		if(nIndex != -1 && s_MenuButton[nIndex].func != null) {
			if(s_MenuButton[nIndex].debug_work_value != -1) {
				GameController.Instance.nWorkIndex = s_MenuButton[nIndex].debug_work_value;
			}
			s_MenuButton[nIndex].func();
		}
	}

	/// <summary>
	/// Kinds NORMAL and DEBUG may reach sceneButtons; DEBUG2 and BETA_DEBUG entries are kept in
	/// s_MenuButton but are never added to sceneButtons here.
	/// </summary>
	void SetButton() {
		MenuButton[] buttons = new MenuButton[] {
            new MenuButton("Btn_Update", 				"アプリ更新".Localize(), 				(int)MENU_BUTTON_KIND.NORMAL,			-1,		new funcButtonAction(WebView3),						ProgressManager.Condition.None),
			new MenuButton("Btn_Notice", 				"お知らせ".Localize(), 				(int)MENU_BUTTON_KIND.DEBUG,			-1,		new funcButtonAction(WebView),						ProgressManager.Condition.None),
			new MenuButton("Btn_Maintenance", 			"メンテナンス情報".Localize(),		(int)MENU_BUTTON_KIND.DEBUG,			-1,		new funcButtonAction(WebView2),						ProgressManager.Condition.None),
            new MenuButton("Btn_Profile", 				"プレイヤー情報".Localize(), 			(int)MENU_BUTTON_KIND.NORMAL,			-1,		new funcButtonAction(GameController.Instance.SceneReply_GoMenuProfile),			ProgressManager.Condition.None),
            new MenuButton("Btn_GiftBox", 				"ギフト".Localize(), 					(int)MENU_BUTTON_KIND.NORMAL,			-1,		new funcButtonAction(GameController.Instance.SceneReply_GoGiftBox),				ProgressManager.Condition.None),
            new MenuButton("Btn_Serial", 				"シリアルコード".Localize(), 			(int)MENU_BUTTON_KIND.NORMAL,			-1,		new funcButtonAction(GameController.Instance.SceneReply_GoMenuSerialInput),		ProgressManager.Condition.None),
            new MenuButton("Btn_LibraryBushou", 		"武将図鑑".Localize(), 				(int)MENU_BUTTON_KIND.NORMAL,			-1,		new funcButtonAction(GameController.Instance.SceneReply_GoMenuLibraryBushou),		ProgressManager.Condition.None),
            new MenuButton("Btn_ScrapBook", 			"攻略履歴".Localize(), 				(int)MENU_BUTTON_KIND.NORMAL,			-1,		new funcButtonAction(GameController.Instance.SceneReply_GoMenuHistory),				ProgressManager.Condition.None),
			new MenuButton("Btn_CollaboMission", 		"コラボミッション".Localize(), 		(int)MENU_BUTTON_KIND.DEBUG,			-1,		new funcButtonAction(GoToCollaboMission),			ProgressManager.Condition.None),
            new MenuButton("Btn_IssueSerial", 			"シリアル発行".Localize(), 			(int)MENU_BUTTON_KIND.NORMAL,			-1,		new funcButtonAction(GoToIssueSerial),				ProgressManager.Condition.None),
            new MenuButton("Btn_Replay", 				"リプレイ".Localize(), 				(int)MENU_BUTTON_KIND.NORMAL,			-1,		new funcButtonAction(GameController.Instance.SceneReply_Menu_Replay),				ProgressManager.Condition.ReplayEnabled),
            new MenuButton("Btn_Option", 				"オプション".Localize(), 				(int)MENU_BUTTON_KIND.NORMAL,			-1,		new funcButtonAction(GameController.Instance.SceneReply_GoMenuOption),				ProgressManager.Condition.None),
            new MenuButton("Btn_PlayerReset",			"武将初期化".Localize(),				(int)MENU_BUTTON_KIND.NORMAL,			-1,		new funcButtonAction(GameController.Instance.SceneReply_GoMenuPlayerReset),			ProgressManager.Condition.None),
            new MenuButton("Btn_ModelChange",			"データ引継ぎ".Localize(),			(int)MENU_BUTTON_KIND.NORMAL,			-1,		new funcButtonAction(GameController.Instance.SceneReply_GoMenuDeviceChange),		ProgressManager.Condition.None),
            new MenuButton("Btn_Support",				"サポート".Localize(),				(int)MENU_BUTTON_KIND.NORMAL,			-1,		new funcButtonAction(GameController.Instance.SceneReply_GoMenuSupport),				ProgressManager.Condition.None),
            new MenuButton("Btn_GoTitle", 				"タイトル".Localize(), 				(int)MENU_BUTTON_KIND.NORMAL,			-1,		new funcButtonAction(GotoTitle),					ProgressManager.Condition.None),
            new MenuButton("Btn_Dummy", 				"------------------", 			(int)MENU_BUTTON_KIND.DEBUG2,			-1,		null,												ProgressManager.Condition.None),	// デバッグ画面用
            new MenuButton("Btn_DebugCeremony", 		"Debug_Ceremony", 				(int)MENU_BUTTON_KIND.DEBUG2,			-1,		new funcButtonAction(GameController.Instance.SceneReply_GoDebugCeremony),			ProgressManager.Condition.None),	// デバッグ画面用
            new MenuButton("Btn_DebugStaffA", 			"Debug_StaffA", 					(int)MENU_BUTTON_KIND.DEBUG2,			-1,		new funcButtonAction(GameController.Instance.SceneReply_GoDebugSolravia),				ProgressManager.Condition.None),	// デバッグ画面用
            new MenuButton("Btn_DebugStaffB", 				"Debug_StaffB", 					(int)MENU_BUTTON_KIND.DEBUG2,			-1,		new funcButtonAction(GameController.Instance.SceneReply_GoDebugXu),					ProgressManager.Condition.None),	// デバッグ画面用
            new MenuButton("Btn_DebugStaffC", 			"Debug_StaffC", 				(int)MENU_BUTTON_KIND.DEBUG2,			-1,		new funcButtonAction(GameController.Instance.SceneReply_GoDebugBelrero),				ProgressManager.Condition.None),	// デバッグ画面用
            new MenuButton("Btn_DebugSound", 			"Debug_Sound", 					(int)MENU_BUTTON_KIND.DEBUG2,			-1,		new funcButtonAction(GameController.Instance.SceneReply_GoDebugSound),				ProgressManager.Condition.None),	// デバッグ画面用
            new MenuButton("Btn_DebugView", 			"Debug_View", 					(int)MENU_BUTTON_KIND.DEBUG2,			-1,		new funcButtonAction(GameController.Instance.SceneReply_GoDebugView),				ProgressManager.Condition.None),	// デバッグ画面用
            new MenuButton("Btn_DebugStaffD", 				"Debug_StaffD", 					(int)MENU_BUTTON_KIND.DEBUG2,			-1,		new funcButtonAction(GameController.Instance.SceneReply_GoDebugKK),					ProgressManager.Condition.None),	// デバッグ画面用
            new MenuButton("Btn_Dummy",					"------------------",			(int)MENU_BUTTON_KIND.BETA_DEBUG,			-1,		null,												ProgressManager.Condition.None),	// デバッグ時ダミー
            new MenuButton("Btn_BetaDebug1",			"ユーザーデータ削除(Debug)".Localize(), 	(int)MENU_BUTTON_KIND.BETA_DEBUG,    (int)BetaDebug_Mode.CharaDelete,		new funcButtonAction(BetaDebug),        ProgressManager.Condition.None),    // ver.1.0.0 用のデバッグメニュー準備
            new MenuButton("Btn_BetaDebug2",			"１日進める(Debug)".Localize(), 			(int)MENU_BUTTON_KIND.BETA_DEBUG,    (int)BetaDebug_Mode.NextDay,            new funcButtonAction(BetaDebug),        ProgressManager.Condition.None),    // ver.1.0.0 用のデバッグメニュー準備
		};

		for(int i = 0; i < buttons.Length; i++)
		{
			// Stored before the visibility checks, so skipped buttons can still be found by
			// OnPushButton.
			s_MenuButton[i] = buttons[i];
			MenuButton mb = s_MenuButton[i];
			// Serial and issue-serial buttons are skipped when their feature flag is off. The
			// update button is skipped when VERSION is already at least NewestVersion, e.g. equal
			// versions hide it.
			if(mb.kind == (int)MENU_BUTTON_KIND.NORMAL || mb.kind == (int)MENU_BUTTON_KIND.DEBUG) {
				if(mb.button_name == "Btn_Serial" && !NetConf.IsSerialCodeOpen) {
					continue;
				}
				if(mb.button_name == "Btn_IssueSerial" && !NetConf.IsIssueSerialCodeOpen) {
					continue;
				}
                if (mb.button_name == "Btn_Update" && NetConf.Instance.VERSION >= NetConf.NewestVersion)
                {
                    continue;
                }
				// Each visible button takes the next sceneButtons slot with its name, label and
				// progress condition.
				sceneButtons[put_button_count].buttonName = mb.button_name;
				sceneButtons[put_button_count].buttonString = mb.disp_name;
				sceneButtons[put_button_count].progressCondition = mb.condition;
				put_button_count++;
			}
		}
	}

	void GotoTitle() {
		StartCoroutine(GotoTitleSub() );
    }

	/// <summary>
	/// Asks with No preselected; only Yes returns to the title.
	/// </summary>
	private IEnumerator GotoTitleSub() {
		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
		yield return StartCoroutine(yesNo.YesNo("タイトル画面に戻りますか？".Localize(), active: KTUIYesNo.ButtonID.No));

		if( yesNo.isYes ) {
            GameController.Instance.SceneReply_GotoTitle();
        }
    }
	
    void GoToIssueSerial() {
        StartCoroutine(GoToIssueSerialSub());
    }
	
    /// <summary>
    /// Requests the issued-serial list. The serial screen opens only on success with at least one
    /// entry in issueSerialData; otherwise a message shows.
    /// </summary>
    private IEnumerator GoToIssueSerialSub() {
        AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetIssueSerials, NetworkReceiveData_GetIssueSerials>(new NetworkSendData_GetIssueSerials()));
        yield return process.WaitEnd();

        if( process.isSuccess && GameWorkData.Instance.issueSerialData != null && GameWorkData.Instance.issueSerialData.Length > 0 ) {
            GameController.Instance.SceneReply_GoMenuIssueSerial();
        }
        else {
            KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
            yield return StartCoroutine(yesNo.Message("開催中のコラボミッションがありません。".Localize()));
        }
    }

    /// <summary>
    /// Runs the coroutine on GameController.Instance, so it is tied to that object rather than to
    /// this menu.
    /// </summary>
    public static void GoToCollaboMission()
    {
		GameController.Instance.StartCoroutine(GoToCollaboMissionSub());
	}
	
    /// <summary>
    /// Fetches the mission list; failure, or a list with no non-null entry, shows the no-missions
    /// message. On success CheckUpdateData can end the flow early. A server client version above
    /// the app's VERSION shows the update-required message instead of loading data.
    /// </summary>
    static IEnumerator GoToCollaboMissionSub() {
        AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_CollaboMissionCommand_List, NetworkReceiveData_CollaboMissionCommand>(new NetworkSendData_CollaboMissionCommand_List()));
		yield return process.WaitEnd();

        if( process.isSuccess ) {
			if (GameController.Instance.CheckUpdateData()) {
				yield break;
			}

            AsyncProcess_ResultData_Network<NetworkReceiveData_CollaboMissionCommand> data = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_CollaboMissionCommand>;
			if (data.recieveData.client > NetConf.Instance.VERSION) {
				KTUIRoot.Message(
					"コラボミッションを行うには\nアプリケーションの更新が\n必要です。".Localize(),
					null, null, SE_ID.ButtonError);
			} else {
				// Replaces the stored mission data with a new object before loading the response
				// command into it.
				GameWorkData.Instance.collaboMission = new CollaboMissionData();
				GameWorkData.Instance.collaboMission.RecieveData(data.recieveData.cmd);

				bool bFound = false;
				foreach (CollaboMissionDataOne data2 in GameWorkData.Instance.collaboMission.collaboMissionList) {
					if (data2 != null) {
						bFound = true;
						break;
					}
				}
				if (bFound) {
					GameController.Instance.SceneReply_GoCollaboMissionTop();
				} else {
					KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
					yield return GameController.Instance.StartCoroutine(yesNo.Message("開催中のコラボミッションがありません。".Localize()));
				}
			}
        } else {
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			yield return GameController.Instance.StartCoroutine(yesNo.Message("開催中のコラボミッションがありません。".Localize()));
		}
	}
	
	/// <summary>
	/// Notice and server-info pages open in an in-app window attached to this object; WebView3
	/// hands the download page to Application.OpenURL instead.
	/// </summary>
	public void WebView() {
        WebViewWindow.Open(WebAddress.Notice, gameObject);
	}
	
	public void WebView2() {
        WebViewWindow.Open(WebAddress.ServerInfo, gameObject);
    }

	public void WebView3() {
        Application.OpenURL(WebAddress.ApplicationDownloadPage);
	}

    /// <summary>
    /// Called for each added button: Btn_Update gets a notice mark and Btn_Guide gets the count of
    /// new guide entries.
    /// </summary>
    public override void OnAddButton(string name, GameObject obj)
    {
		if (name == "Btn_Update") {
			AddButtonNotice(obj);
		}
		if (name == "Btn_Guide") {
			AddButtonNum(obj, GameData.Instance.guideFlags.GetNewCount());
		}
	}

    /// <summary>
    /// Reads the mode stored by OnPushButton; any other value does nothing.
    /// </summary>
    public void BetaDebug()
    {
        switch (GameController.Instance.nWorkIndex)
        {
            case (int)BetaDebug_Mode.CharaDelete:       // ユーザーデータ削除
                StartCoroutine(BetaDebug_CharaDelete());
                break;
            case (int)BetaDebug_Mode.NextDay:           // １日進める
                StartCoroutine(BetaDebug_NextDay());
                break;
        }
    }

    /// <summary>
    /// Two confirmations, both with Yes preselected. Only after both does it save user ID "0", show
    /// a message and change to the title scene.
    /// </summary>
    private IEnumerator BetaDebug_CharaDelete()
    {
        //確認ダイアログ1

        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
        yield return StartCoroutine(yesNo.YesNo("ユーザーデータを削除します。\nよろしいですか？".Localize(), active: KTUIYesNo.ButtonID.Yes));

        if (yesNo.isYes)
        {
            //確認ダイアログ2
            yield return StartCoroutine(yesNo.YesNo("ユーザーデータを削除します。\nユーザーデータを削除すると、最初からやり直しになります。\n本当によろしいですか？".Localize(), active: KTUIYesNo.ButtonID.Yes));
            if (yesNo.isYes)
            {
                NetConf.Instance.SaveUserID("0");
                //「ユーザーデータを削除しました。\nタイトル画面に戻ります。」というダイアログを表示しましょう
                yield return StartCoroutine(yesNo.Message("ユーザーデータを削除しました。\nタイトル画面に戻ります。".Localize()));
                GameController.Instance.ChangeScene(GameController.GameScene.Title);

            }
        }
    }

    /// <summary>
    /// Sends the next-day debug request and shows a message only on success; a failure shows
    /// nothing from this coroutine.
    /// </summary>
    private IEnumerator BetaDebug_NextDay()
    {
        AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SetDebugData_NextDate, NetworkRecieveData_SetDebugData>(new NetworkSendData_SetDebugData_NextDate()));

        // 通信終了待ち
        yield return process.WaitEnd();

        //通信に成功したら
        if (process.isSuccess)
        {
            //「１日進めました」というダイアログを表示しましょう
            KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
            yield return StartCoroutine(yesNo.Message("１日進めました。".Localize()));
        }
    }


	/// <summary>
	/// Sends a request only when UpdateOpenFlagStatus reports changed flags; on success the
	/// returned guide data is loaded into GameData.
	/// </summary>
	IEnumerator UpdateOpenedGuideFlags()
	{
		int[] aUpdatedGuideFlags = GameData.Instance.guideFlags.UpdateOpenFlagStatus();
		if( aUpdatedGuideFlags.Length > 0 ) {
            // ヘルプフラグ通知
			AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_UpdateGuideFlag, NetworkReceiveData_UpdateGuideFlag>(new NetworkSendData_UpdateGuideFlag(aUpdatedGuideFlags)));
			yield return process.WaitEnd();		// 通信終了待ち

			// 通信エラー無し
			if( process.isSuccess ) {
                AsyncProcess_ResultData_Network<NetworkReceiveData_UpdateGuideFlag> data = process.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_UpdateGuideFlag>;
                //	ガイドデータを更新
                GameData.Instance.RecieveData(data.recieveData.gd);
			}
		}
	}
    public override string GetHelpMessage()
    {
        return "プレイヤー情報や攻略情報の確認、各種設定などを行うことができます。".Localize();
    }
}
