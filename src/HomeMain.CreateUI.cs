/*
 * Drives the home screen's dungeon-start flow and builds the overlay screens the player moves
 * between. Start and select handlers run confirmation coroutines one after another. They share one
 * ConfirmResult, and each step runs only while isOK is still true. When all checks pass, the
 * chosen stage, event, sub area and emergency-report state are copied into GameWorkData. The flow
 * then either replies straight to the scene or fetches reinforcements and opens the friend-select
 * or formation screen. Each Create method instantiates a prefab, points its receiver at this
 * gameObject so that its callbacks land back on HomeMain, and opens it through overlayUIRoot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ホーム画面メイン
/// </summary>
public partial class HomeMain : CameraBase
{
    /// <summary>
    /// 出撃ボタン
    /// </summary>
    /// <returns></returns>
    public IEnumerator OnStartExpeditionSpecialDungeon()
    {
        // Looks up the record for the expedition's current special dungeon ID. When the record
        // exists, its dungeon becomes nSelectedStage and the detail's sub-dungeon ID becomes
        // nSelectedCategory, which CreateBattleGroupSelectUI receives at the end.
        ConstExpeditionSpecialDungeon cSpecialDungeon = ConstData.Instance.expeditionSpecialDungeon[GameWorkData.Instance.expedition.GetSpecialDungeonID()];
        if (cSpecialDungeon != null)
        {
            nSelectedStage = cSpecialDungeon.nDungeonID;
            ConstDungeonDetail cDetail = ConstData.Instance.dungeonDetail[nSelectedStage];
            if (cDetail != null)
            {
                nSelectedCategory = cDetail.subDungeonID;
            }
        }

        // This one result object is passed by reference through every confirmation coroutine
        // below. Each coroutine may turn isOK false, and every later step checks it before
        // running.
        ConfirmResult result = new ConfirmResult();

        result.isOK = true;
        if (result.isOK)
        {
            // The expand check's boolean becomes the gate for the item-count confirmation. Unlike
            // OnSelectDungeonDetail, this path has no energy or cost check.
            result.isOK = GameController.Instance.GeneralExpandCheck();
        }
        if (result.isOK)
        {
            // Yielding on StartCoroutine suspends this coroutine until ConfirmItemNum finishes, so
            // result.isOK is final before the next check reads it.
            yield return StartCoroutine(ConfirmItemNum(result));
        }

        // 選択した特殊魔境情報取得
        ConstDungeonDetail cDungeonDetail = ConstData.Instance.dungeonDetail[nSelectedStage];

        // デイリーチェック
        if ( result.isOK )
        {
            // The daily check comes last because it only matters once the item checks have passed.
            yield return StartCoroutine( ConfirmDaily( result ) );
        }

        // OK
        if (result.isOK)
        {
            // Copies the selection into the GameWorkData singleton so later screens and scenes can
            // read it after this overlay is gone.
            GameWorkData.Instance.nHome_SelectedEventID = nSelectedEventID;
            GameWorkData.Instance.cHome_SelectedEventData = cSelectedEvent;
            GameWorkData.Instance.nHome_SelectedDetail = nSelectedStage;
            GameWorkData.Instance.nHome_SelectedSub = nSelectedSub;

            if (cSelectedEvent != null)
            {
                GameWorkData.Instance.selectedEventDungeonName = cSelectedEvent.name;
            }
            // Stores a snapshot of the stage's clear state at the moment of selection.
            GameWorkData.Instance.isHome_SelectCleared = GameData.Instance.dungeonClearFlags.IsDungeonClear(nSelectedStage);
            GameWorkData.Instance.isHome_SelectEmergencyReport = isEmergencyReport;
            // The emergency report ID is recorded only when this is an emergency-report run.
            // Otherwise 0 is stored so that an ID from an earlier run is not left behind.
            if (isEmergencyReport) GameWorkData.Instance.nHome_SelectEmergencyReportID = GameData.Instance.emergencyReportData.ID;
            else GameWorkData.Instance.nHome_SelectEmergencyReportID = 0;

            // Records which special dungeon was launched. Its value equals the ID used at the top
            // of this method.
            GameWorkData.Instance.nHome_SelectExpeditionSpecialDungeonID = GameWorkData.Instance.expedition.GetSpecialDungeonID();

            // With m_isNoBattleSetup, no reinforcement or formation screen is shown and the
            // selection is handed straight back to the scene.
            if (m_isNoBattleSetup)
            {
                // 自動編成の場合は、ここで済ませてシーンに戻る
                if (ProgressManager.IsTutorialFinished())
                {
                    // The enabled flag is raised only after the tutorial is finished.
                    GameWorkData.Instance.isHome_SelectedEnabled = true;
                }
                // The world type depends on the event ID. An ID of 0 or below, such as 0, passes
                // the user's current world type. A positive ID, such as 5, forces
                // WorldType.Normal.
                GameController.Instance.SceneReply_DungeonSelect_SelectDungeon(nSelectedStage, (nSelectedEventID <= 0 ? ClientUserData.Instance.eWorldType : WorldType.Normal), nSelectedEventID);
            }
            else
            {
                // 援軍があったら、援軍選択
                int nCount = 0;
                // nCount was just set to 0, so this condition holds every time and the friend list
                // is fetched on each pass.
                if (nCount <= 0 || GameWorkData.Instance.nSelectedStage != nSelectedStage)
                {
                    Async_Result friendGetResult = new Async_Result();
                    yield return StartCoroutine(GetFriendList(friendGetResult));
                    // If the friend list request fails, the coroutine ends here without opening
                    // any further screen.
                    if (!friendGetResult.isSuccess)
                    {
                        // キャンセル
                        yield break;
                    }
                }

                isEventDungeonSelect = true;

                // For event ID 1000000, or when the detail has no sub-dungeon, both event
                // formation flags are reset to false so values from an earlier selection do not
                // carry over.
                if (cDungeonDetail.subDungeon != null && nSelectedEventID != 1000000)
                {
                    GameWorkData.Instance.isEventFormation = cDungeonDetail.subDungeon.isRaidDungeon;
                    GameWorkData.Instance.isForceEventFormation = cDungeonDetail.isForceEvent;
                }
                else
                {
                    GameWorkData.Instance.isEventFormation = false;
                    GameWorkData.Instance.isForceEventFormation = false;
                }
                // Runs at the point where OnSelectDungeonDetail instead clears
                // isExpeditionFormation and isAssaultFormation. It comes after the event formation
                // flags are set.
                SetupExpeditionFormation();

                // 援軍があったら、援軍選択
                nCount = 0;
                // Counts usable reinforcement candidates across the friend, other and NPC arrays,
                // skipping null entries and any user_id of 0 or below. For example, friends {5,
                // null}, others {0} and NPCs {9} give a count of 2.
                if (GameWorkData.Instance.friendDataCandidate != null
                    && 0 < GameWorkData.Instance.friendDataCandidate.Length)
                {
                    foreach (FriendData cF in GameWorkData.Instance.friendDataCandidate)
                    {
                        if (cF != null && cF.user_id > 0) nCount++;
                    }
                }
                if (GameWorkData.Instance.otherDataCandidate != null
                    && 0 < GameWorkData.Instance.otherDataCandidate.Length)
                {
                    foreach (FriendData cF in GameWorkData.Instance.otherDataCandidate)
                    {
                        if (cF != null && cF.user_id > 0) nCount++;
                    }
                }
                if (GameWorkData.Instance.npcDataCandidate != null
                    && 0 < GameWorkData.Instance.npcDataCandidate.Length)
                {
                    foreach (FriendData cF in GameWorkData.Instance.npcDataCandidate)
                    {
                        if (cF != null && cF.user_id > 0) nCount++;
                    }
                }
                // Stages 1 through 10 always bypass reinforcement selection by forcing the count
                // to 0.
                if (1 <= nSelectedStage && nSelectedStage <= 10)
                    nCount = 0;

                // With at least one candidate the friend-select screen opens. Otherwise the
                // formation screen opens directly with the stored category and stage.
                if (0 < nCount)
                {
                    CreateFriendSelectUI(true);
                }
                else
                {
                    // 編成画面へ遷移
                    CreateBattleGroupSelectUI(nSelectedCategory, nSelectedStage, true);
                }
            }
        }
    }

    /// <summary>
    /// 中止ボタン
    /// </summary>
    /// <returns></returns>
    public IEnumerator OnCancelExpeditionSpecialDungeon()
    {
        // isOK starts true, but the confirmation dialog overwrites it with the player's answer.
        ConfirmResult result = new ConfirmResult();

        result.isOK = true;

        yield return StartCoroutine(ConfirmCancelExpeditionSpecialDungeon(result));

        if (result.isOK)
        {
            // 通信して結果を反映
            AsyncProcess asyncProcess = new AsyncProcess(
                new AsyncProcess_Network<NetworkSendData_ExpeditionCommand_SpecialDungeonCancel, NetworkReceiveData_ExpeditionCommand>(
                    new NetworkSendData_ExpeditionCommand_SpecialDungeonCancel(GameWorkData.Instance.expedition.GetSpecialDungeonID())
                ));

            // Suspends until the cancel request completes. isSuccess and m_nErrorCode are read
            // only after this point.
            yield return asyncProcess.WaitEnd();

            // 正常に通信できた
            if (asyncProcess.isSuccess)
            {
                // 受け取ったデータを各所に反映
                AsyncProcess_ResultData_Network<NetworkReceiveData_ExpeditionCommand> resultData
                    = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ExpeditionCommand>;
                // Replaces the local expedition object with a fresh one filled from the server's
                // expedition data, discarding any local state the old object held.
                GameWorkData.Instance.expedition = new ExpeditionData();
                GameWorkData.Instance.expedition.RecieveData(resultData.recieveData.ed);

                // The expedition mark is refreshed only after the data has been replaced, so it
                // reflects the post-cancel state.
                UpdateExpeditionMarkInside();

                KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
                // Waits for the player to dismiss the notice before the next screen opens.
                yield return StartCoroutine(yesNo.Message(string.Format("特殊魔境の出撃を中止しました".Localize()), null, false, 0.0f));

                // CreateExpeditionSelectUI routes on the new expedition data. It shows the
                // special-dungeon screen if an ID is still set, the wait screen if an expedition
                // is running, and otherwise the destination list.
                CreateExpeditionSelectUI(false);
            }
            else
            {
                KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
                // On failure the server error code is shown, and the current screen stays open.
                yield return StartCoroutine(yesNo.Message(string.Format("特殊魔境の出撃の中止に失敗しました。\nエラーコード：{0}".Localize(), asyncProcess.m_nErrorCode), null, false, 0.0f));
            }
        }
    }

    /// <summary>
    /// 中止確認
    /// </summary>
    /// <returns></returns>
    public IEnumerator ConfirmCancelExpeditionSpecialDungeon(ConfirmResult result)
    {
        // ダイアログ表示して入力待ち
        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
        // Yes is passed as the default button. The dialog blocks until the player answers.
        yield return StartCoroutine(yesNo.YesNo("特殊魔境の出撃を中止します\n\n本当によろしいですか？".Localize(), null, KTUIYesNo.ButtonID.Yes));

        // Only a Yes answer lets OnCancelExpeditionSpecialDungeon send the cancel request.
        result.isOK = yesNo.isYes;
    }

    /// <summary>
    /// 緊急報告魔境選択
    /// </summary>
    public void OnSelectEmergencyReportDungeon()
    {
        // Without emergency report data, the home selection is cleared and the overlay closed
        // instead of showing a list.
        if (GameData.Instance.emergencyReportData != null)
        {
            // Setting this flag makes the later start flow record the report ID, and makes
            // OnCancelDungeonDetail return to the emergency report screen.
            isEmergencyReport = true;

            // The title table is indexed at the report Type plus one. A Type of 0 reads entry 1.
            string szTitle = ConstData.Instance.dungeonEmergencyReport[GameData.Instance.emergencyReportData.Type + 1].name;

            CreateEmergencyReportSelectUI( GetEmergencyReportDungeonDetailList(), szTitle, true );
        }
        else
        {
            GameWorkData.Instance.ClearHomeData(true);
            CloseOverlayUI();
        }
    }

    /// <summary>
    /// 魔境を絞り込んだリストから選択されました
    /// </summary>
    public IEnumerator OnSelectDungeonDetail(SelectDlgBase<HomeDungeonDetailSelectItem, HomeDungeonDetailSelectItem.ItemData>.Result result)
    {
        // The tapped item's detail ID becomes the stage that every check below uses.
        nSelectedStage = result.item.dungeonDetail.id;

        // エネルギーチェック
        int nEnergyNeed = LimitEventData.GetNeedEnergy_LimitCampaign(
            ConstData.Instance.dungeonDetail[nSelectedStage].nNeedEnergy, ConstData.Instance.dungeonDetail[nSelectedStage].id );
        // Event ID 1000000 needs no energy, so its cost is forced to 0 before the energy
        // confirmation runs.
        if( nSelectedEventID == 1000000 )
        {
            nEnergyNeed = 0;
        }
        ConfirmResult result_ = new ConfirmResult();
        // The energy check runs first and unconditionally. Its outcome seeds result_.isOK for
        // every later gate.
        yield return StartCoroutine( ConfirmEnergy(nEnergyNeed, result_) );
        // The expand check runs only if energy was confirmed, and can still turn the result false.
        if(result_.isOK) result_.isOK = GameController.Instance.GeneralExpandCheck();

        if(result_.isOK)
        {
            yield return StartCoroutine(ConfirmItemNum(result_));
        }

        // 選択した魔境情報取得
        ConstDungeonDetail cDungeonDetail = ConstData.Instance.dungeonDetail[nSelectedStage];

        // These flags are passed to the cost check. Unlike the flags stored at 315, they are taken
        // from the sub-dungeon even for event 1000000.
        bool bCheckEventFormation = false;
        bool bCheckForceEventFormation = false;
        if (cDungeonDetail.subDungeon != null)
        {
            bCheckEventFormation = cDungeonDetail.subDungeon.isRaidDungeon;
            bCheckForceEventFormation = cDungeonDetail.isForceEvent;
        }

        // コストチェック
        if (result_.isOK)
        {
            // The cost check receives the event and forced-event formation flags, which are false
            // when the detail has no sub-dungeon.
            yield return StartCoroutine(ConfirmCost(result_, bCheckEventFormation, bCheckForceEventFormation));
        }

        // デイリーチェック
        if ( result_.isOK )
        {
            // Daily check, the last gate before the selection is committed.
            yield return StartCoroutine( ConfirmDaily( result_ ) );
        }

        // OK
        if (result_.isOK)
        {
            // Same hand-off into GameWorkData as in the special-dungeon start path.
            GameWorkData.Instance.nHome_SelectedEventID = nSelectedEventID;
            GameWorkData.Instance.cHome_SelectedEventData = cSelectedEvent;
            GameWorkData.Instance.nHome_SelectedDetail = nSelectedStage;
            GameWorkData.Instance.nHome_SelectedSub = nSelectedSub;
            if (cSelectedEvent != null)
            {
                GameWorkData.Instance.selectedEventDungeonName = cSelectedEvent.name;
            }
            GameWorkData.Instance.isHome_SelectCleared = GameData.Instance.dungeonClearFlags.IsDungeonClear(nSelectedStage);
            GameWorkData.Instance.isHome_SelectEmergencyReport = isEmergencyReport;
            if( isEmergencyReport ) GameWorkData.Instance.nHome_SelectEmergencyReportID = GameData.Instance.emergencyReportData.ID;
            else GameWorkData.Instance.nHome_SelectEmergencyReportID = 0;

            // Same direct scene reply as in the special-dungeon path when no battle setup is
            // wanted.
            if (m_isNoBattleSetup)
            {
                // 自動編成の場合は、ここで済ませてシーンに戻る
                if (ProgressManager.IsTutorialFinished())
                { 
                    GameWorkData.Instance.isHome_SelectedEnabled = true;
                }
                GameController.Instance.SceneReply_DungeonSelect_SelectDungeon(nSelectedStage, (nSelectedEventID <= 0 ? ClientUserData.Instance.eWorldType : WorldType.Normal), nSelectedEventID);
            }
            else
            {
                // 援軍があったら、援軍選択
                int nCount = 0;
                // nCount is 0 here, so the friend list is fetched every time.
                if (nCount <= 0 || GameWorkData.Instance.nSelectedStage != nSelectedStage)
                {
                    Async_Result friendGetResult = new Async_Result();
                    yield return StartCoroutine(GetFriendList(friendGetResult));
                    if (! friendGetResult.isSuccess)
                    {
                        // キャンセル
                        yield break;
                    }
                }

                isEventDungeonSelect = true;

                // Event 1000000, or a detail without a sub-dungeon, stores both event formation
                // flags as false.
                if (cDungeonDetail.subDungeon != null && nSelectedEventID != 1000000)
                {
                    GameWorkData.Instance.isEventFormation = cDungeonDetail.subDungeon.isRaidDungeon;
                    GameWorkData.Instance.isForceEventFormation = cDungeonDetail.isForceEvent;
                }
                else
                {
                    GameWorkData.Instance.isEventFormation = false;
                    GameWorkData.Instance.isForceEventFormation = false;
                }
                // A regular dungeon start clears the expedition and assault formation modes so
                // that the formation screen does not open in either mode.
                GameWorkData.Instance.isExpeditionFormation = false;
                GameWorkData.Instance.isAssaultFormation = false;

                // 援軍があったら、援軍選択  
                nCount = 0;
                // Counts candidates with a positive user_id across the three arrays, ignoring null
                // entries.
                if (GameWorkData.Instance.friendDataCandidate != null
                    && 0 < GameWorkData.Instance.friendDataCandidate.Length)
                {
                    foreach (FriendData cF in GameWorkData.Instance.friendDataCandidate)
                    {
                        if (cF != null && cF.user_id > 0) nCount++;
                    }
                }
                if (GameWorkData.Instance.otherDataCandidate != null
                    && 0 < GameWorkData.Instance.otherDataCandidate.Length)
                {
                    foreach (FriendData cF in GameWorkData.Instance.otherDataCandidate)
                    {
                        if (cF != null && cF.user_id > 0) nCount++;
                    }
                }
                if (GameWorkData.Instance.npcDataCandidate != null
                    && 0 < GameWorkData.Instance.npcDataCandidate.Length)
                {
                    foreach (FriendData cF in GameWorkData.Instance.npcDataCandidate)
                    {
                        if (cF != null && cF.user_id > 0) nCount++;
                    }
                }
                // Stages 1 through 10 skip reinforcement selection.
                if (1 <= nSelectedStage && nSelectedStage <= 10)
                    nCount = 0;

                // Any candidate opens friend select. None goes straight to formation.
                if (0 < nCount)
                {
                    CreateFriendSelectUI(true);
                }
                else
                {
                    // 編成画面へ遷移
                    CreateBattleGroupSelectUI(nSelectedCategory, nSelectedStage, true);
                }
            }
        }
    }

    /// <summary>
    /// 魔境を絞り込んだリストの選択をキャンセルされました
    /// </summary>
    public void OnCancelDungeonDetail()
    {
        // Back navigation is chosen by priority: emergency report first, then rank match detail,
        // then a skill-upgrade event, then the sub area's map, then the event list.
        if (isEmergencyReport)
        {
            CreateEmergencyReportUI(false);
        }
        else if (IsReturnToRankMatchDetail()) {
            CreateRankMatchUI(false);
        }
        else if (cSelectedEvent != null && cSelectedEvent.bSkillUpgrade)
        {
            CreateSkillUpgradeUI(false);
        }
        else if (nSelectedSub > 0)
        {
            // A nonzero nSelectedSub means the list came from a sub area, so the map for that
            // sub's category is reopened.
            ConstDungeonSub cSub = ConstData.Instance.dungeonSub[nSelectedSub];
            CreateDungeonMapUI( cSub.categoryID, false );
        }
        else
        {
            CreateEventDungeonSelectUI(false);
        }
    }

    /// <summary>
    /// イベント別ランキンググループ選択画面
    /// </summary>
    /// <param name="ranking_id"></param>
    /// <param name="next"></param>
    /// <returns></returns>
    IEnumerator CreateRankingGroupSelectUI(int ranking_id, bool next = true)
    {
        // Loads the groups for one ranking ID. Each becomes one list row in the same order.
        List<GroupRankingDataOne> group_ranking_list = GameWorkData.Instance.GetGroupRankingData(ranking_id);
        int length = group_ranking_list.Count;
        // An empty group list is reported as invalid data with a return to the title.
        if(length == 0){
            GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.INVALID_DATA, true);
        }

        RankingGroupSelect.Blocked rankingGroupSelect = new RankingGroupSelect.Blocked();
        // The row array is sized to the group count and filled by a running index, so the rows
        // follow the list order.
        RankingGroupSelect_Item.ListData[] listData = new RankingGroupSelect_Item.ListData[length];
        int nData = 0;
        foreach (var item in group_ranking_list)
        {
            listData[nData] = new RankingGroupSelect_Item.ListData(item.id, item.ranking_id, item.name, item.image_kind, item.image_id, item.group_title);
            ++nData;
        }
        // Waits until the group list dialog finishes. The selected event is passed through to it.
        yield return StartCoroutine(rankingGroupSelect.ListSelect(null, cSelectedEvent, length, listData));
    }

    /// <summary>
    /// 魔境マップを作成
    /// </summary>
    /// <param name="nCategoryID"></param>
    /// <param name="isNext"></param>
    void CreateDungeonMapUI(int nCategoryID, bool isNext)
    {
        // リソース取得漏れを防ぐために、いったん初期化
        KTUIButton.szOnlyArrowedButton = null;

        // Remembers the category so that later screens, such as the formation screen, receive the
        // same one.
        nSelectedCategory = nCategoryID;

        // ダンジョンマップを作成
        GameObject objectCreate = (GameObject)Instantiate(objectDungeonMap);
        HomeDungeonSubMapRoot scriptRoot = objectCreate.GetComponent<HomeDungeonSubMapRoot>();
        // Points the map's messages at this object, so area taps come back to HomeMain handlers.
        scriptRoot.objMessageReciever = base.gameObject;
        scriptRoot.category = ConstData.Instance.dungeonCategory[nCategoryID];
        scriptRoot.eventDungeon = cSelectedEvent;

        // isNext is passed through to the overlay root together with the localized title.
        overlayUIRoot.OpenUI(objectCreate, "エリア選択".Localize(), isNext );
    }

    GameObject CreateDungeonDetail_ListUI(System.Collections.IEnumerable enumerator, EventDungeonDataOne.DungeonType dungeonType, ConstDungeonSub dungeonSub = null, bool isSkillDungeon = false)
    {
        // The event ID is placed in a static field only for the span of Instantiate, so code that
        // runs while the prefab is instantiated can read it. It is reset to 0 afterwards so later
        // instantiations do not see it.
        HomeDungeonDetailSelect.m_nEventID_Static = nSelectedEventID;
        GameObject objectCreate = (GameObject)Instantiate(objectDungeonDetailSelect);
        HomeDungeonDetailSelect.m_nEventID_Static = 0;
        // Parenting under this object keeps the new list inside the home screen hierarchy.
        objectCreate.transform.parent = base.gameObject.transform;

        HomeDungeonDetailSelect scriptDetailSelect = objectCreate.GetComponent<HomeDungeonDetailSelect>();
        scriptDetailSelect.dungeonType = dungeonType;
        scriptDetailSelect.m_cDetailEnumerable = enumerator;
        scriptDetailSelect.isSkillDungeon = isSkillDungeon;
        // dungeonSub is assigned only when given, leaving the prefab's own value otherwise.
        if (dungeonSub != null) scriptDetailSelect.dungeonSub = dungeonSub;
        scriptDetailSelect.m_nEventID = nSelectedEventID;
        // isAutoFinish is false and objectReciever is this object, so the list reports back here.
        scriptDetailSelect.isAutoFinish = false;
        scriptDetailSelect.objectReciever = base.gameObject;
        scriptDetailSelect.overlayUIRoot = overlayUIRoot;

        return objectCreate;
    }

    /// <summary>
    /// Create a DungeonDetail UI of the Hexagonal type.
    /// </summary>
    GameObject CreateDungeonDetail_HexUI(ConstDungeonSub sub)
    {
        // Hexagonal selection screen for one sub area. Its messages go to this object.
        GameObject objectCreate = (GameObject)Instantiate(objectDungeonSelectNew);
        objectCreate.transform.parent = base.gameObject.transform;
        HomeDungeonSelectNew scriptSelection = objectCreate.GetComponent<HomeDungeonSelectNew>();
        scriptSelection.objMessageReciever = base.gameObject;
        scriptSelection.dungeonData = sub;
        return objectCreate;
    }

    /// <summary>
    /// Create a list UI of dungeon detail.
    /// </summary>
    void CreateDungeonSelectUI(int nSubID, bool isNext)
    {
        ConstDungeonSub cSub = ConstData.Instance.dungeonSub[nSubID];

        GameObject objectCreate = null;
        // The sub's nDetailUI value is read as a HomeDungeonSelectType. Only VerticalList gets the
        // vertical list, and every other value falls back to the hex layout.
        switch ((HomeDungeonSelectType)cSub.nDetailUI)
        {
            case HomeDungeonSelectType.VerticalList:
                // The list is fed the sub's detail enumerable, obtained with true as the argument.
                objectCreate = CreateDungeonDetail_ListUI(cSub.GetDetailList(true), EventDungeonDataOne.DungeonType.Normal, cSub);
                break;

            default:
                objectCreate = CreateDungeonDetail_HexUI(cSub);
                break;
        }

        // The sub's name becomes the title, and its bShowYahooSearch flag is forwarded to the
        // overlay.
        overlayUIRoot.OpenUI(objectCreate, cSub.name, isNext, cSub.bShowYahooSearch );
    }

    IEnumerator UpdateOpenedGuideFlags()
    {
        // The returned flag array drives whether the server is updated at all. An empty array
        // skips the request.
        int[] aUpdatedGuideFlags = GameData.Instance.guideFlags.UpdateOpenFlagStatus();
        if (aUpdatedGuideFlags.Length > 0)
        {
            AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_UpdateGuideFlag, NetworkReceiveData_UpdateGuideFlag>(new NetworkSendData_UpdateGuideFlag(aUpdatedGuideFlags)));
            yield return asyncProcess.WaitEnd();
            // On success, the server's returned game data is applied. On failure, local flags stay
            // as UpdateOpenFlagStatus left them.
            if (asyncProcess.isSuccess)
            {
                AsyncProcess_ResultData_Network<NetworkReceiveData_UpdateGuideFlag> result = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_UpdateGuideFlag>;
                GameData.Instance.RecieveData(result.recieveData.gd);
            }
        }
        // The badge is refreshed whether or not the request ran or succeeded.
        UpdateGuideButton();
    }

    /// <summary>
    /// Shows the count of opened but unread guides beside the guide button, hidden at 0.
    /// </summary>
    void UpdateGuideButton()
    {
        // The count is shown as text and hides the badge at 0. For example, 3 shows "3", while 0
        // hides the badge.
        int nCount = GameData.Instance.guideFlags.GetNewCount();
        objGuideNewNum.ChangeText(nCount.ToString().Localize());
        objGuideNewNum.SetActive(nCount > 0);
    }

    /// <summary>
    /// 攻略ガイド選択を作成
    /// </summary>
    void CreateGuideSelectUI(HomeGuideSelect.GuideCategories nCategory = HomeGuideSelect.GuideCategories.BEGIN, bool next = true)
    {
        // With no guide data at all, the overlay is closed instead of opening an empty screen.
        if (ConstData.Instance.guideData == null || ConstData.Instance.guideData.Length == 0)
        {
            // 表示コンテンツがなければ表示しない
            CloseOverlayUI();
            return;
        }
        
        GameObject objectCreate = (GameObject)Instantiate(objectGuideSelect);
        objectCreate.transform.parent = base.gameObject.transform;

        HomeGuideSelect scriptGuideSelect = objectCreate.GetComponent<HomeGuideSelect>();
        // The screen opens on the given tab, BEGIN by default.
        scriptGuideSelect.nStartTab = nCategory;
        scriptGuideSelect.objectReciever = base.gameObject;

        scriptGuideSelect.isAutoFinish = false;
        scriptGuideSelect.objectReciever = base.gameObject;
        scriptGuideSelect.overlayUIRoot = overlayUIRoot;

        overlayUIRoot.OpenUI(objectCreate, "攻略ガイド".Localize(), next);
    }

    /// <summary>
    /// 攻略ガイド選択をキャンセル
    /// </summary>
    public void OnCancelGuideSelect()
    {
        CloseOverlayUI();

        // The count is recomputed only while the badge is visible. A hidden badge stays hidden.
        if (objGuideNewNum.activeSelf)
        {   // 未閲覧リストのリセット
            int nCount = GameData.Instance.guideFlags.GetNewCount();
            objGuideNewNum.ChangeText(nCount.ToString().Localize());
            objGuideNewNum.SetActive(nCount > 0);
        }
    }

    /// <summary>
    /// 攻略ガイド詳細を作成
    /// </summary>
    void CreateGuideDetailUI(ConstGuideDetail cGuideDetail, HomeGuideSelect.GuideCategories nCategory)
    {
        // A missing detail closes the overlay instead of opening an empty page.
        if (cGuideDetail == null)
        {
            // 表示コンテンツがなければ表示しない
            CloseOverlayUI();
            return;
        }

        GameObject objectCreate = (GameObject)Instantiate(objectGuideDetail);
        objectCreate.transform.parent = base.gameObject.transform;

        HomeGuideDetail scriptGuideDetail = objectCreate.GetComponent<HomeGuideDetail>();
        scriptGuideDetail.objectReciever = base.gameObject;
        scriptGuideDetail.overlayUIRoot = overlayUIRoot;
        scriptGuideDetail.cGuideDetail = cGuideDetail;
        scriptGuideDetail.nCategoryID = nCategory;

        // The guide's own title, localized, becomes the overlay title. This screen always opens
        // with true.
        overlayUIRoot.OpenUI(objectCreate, cGuideDetail.title.Localize(), true);
    }

    /// <summary>
    /// Going back from a detail reopens the guide list on the detail's tab, passing false.
    /// </summary>
    public void OnCancelGuideDetail(HomeGuideSelect.GuideCategories nStartTab = HomeGuideSelect.GuideCategories.BEGIN)
    {
        CreateGuideSelectUI(nStartTab, false);
    }

    public void OnSelectGuideDetail( SelectDlgBase< HomeGuideSelectItem, ConstGuideData >.Result cResult )
    {
        ConstGuideDetail detail = null;
        // Linear search for the first non-null detail whose id matches the tapped item. Later
        // duplicates are ignored.
        for (int i = 0; i < ConstData.Instance.guideDetail.Length; i++)
        {
            ConstGuideDetail d = ConstData.Instance.guideDetail[i];
            if ( (d != null) && (d.id == cResult.item.id) )
            {
                detail = d;
                break;
            }
        }

        if( detail == null )
        {
            CloseOverlayUI();
            return;
        }

        // The item's numeric category is cast to a tab so that going back can return to the same
        // tab.
        CreateGuideDetailUI(detail, (HomeGuideSelect.GuideCategories)cResult.item.category);
    }

    /// <summary>
    /// イベント魔境選択を作成
    /// </summary>
    void CreateEventDungeonSelectUI(bool isNext)
    {
        // Without event dungeon data the home selection is cleared and the overlay closed.
        if (GameWorkData.Instance.eventDungeon == null) // 不正な呼び出し。データ取得漏れか何か。
        {
            GameWorkData.Instance.ClearHomeData(true);
            CloseOverlayUI();
            return;
        }

        // Leaving rank match detail mode here affects where OnCancelDungeonDetail navigates back
        // to.
        m_isShowRankMatchDetail = false;
        // The event list always uses the Normal world type as a temporary override.
        ClientUserData.Instance.SetTempOverrideWorldType(WorldType.Normal);

        GameObject objectCreate = (GameObject)Instantiate(objectEventDungeonSelect);
        objectCreate.transform.parent = base.gameObject.transform;

        HomeEventDungeonSelect scriptEventDungeonSelect = objectCreate.GetComponent<HomeEventDungeonSelect>();

        scriptEventDungeonSelect.isAutoFinish = false;
        scriptEventDungeonSelect.objectReciever = base.gameObject;
        scriptEventDungeonSelect.overlayUIRoot = overlayUIRoot;
        overlayUIRoot.OpenUI(objectCreate, "イベント".Localize(), isNext);
    }

    void CreateExpeditionSelectUI(bool isNext)
    {
        SelfData cSelfData = GameData.Instance.selfData;

        // When no special dungeon is set and no expedition is running, an out-of-range formation
        // index is reset to 30. With 3 slots, any value of 33 or more becomes 30. The && stops
        // before any member is read if the expedition is null.
        if (GameWorkData.Instance.expedition != null &&
            GameWorkData.Instance.expedition.GetSpecialDungeonID() == 0 &&
            !GameWorkData.Instance.expedition.onExpedition() &&
            GameWorkData.Instance.expedition.nSelectedFormation >= cSelfData.nExpeditionFormationSlot + 30) {
            GameWorkData.Instance.expedition.nSelectedFormation = 30;
        }

        if (GameWorkData.Instance.expedition == null) // 不正な呼び出し。データ取得漏れか何か。
        {
            GameWorkData.Instance.ClearHomeData(true);
            CloseOverlayUI();
            return;
        }

        // The special-dungeon screen takes precedence over the wait screen, which takes precedence
        // over the destination list.
        if (GameWorkData.Instance.expedition.GetSpecialDungeonID() != 0)
        {
            CreateExpeditionSpecialDungeonUI(isNext);
            return;
        }

        if (GameWorkData.Instance.expedition.onExpedition())
        {
            CreateExpeditionWaitUI(isNext);
            return;
        }

        ClientUserData.Instance.SetTempOverrideWorldType(WorldType.Normal);

        GameObject objectCreate = (GameObject)Instantiate(objectExpeditionSelect);
        objectCreate.transform.parent = base.gameObject.transform;

        HomeExpeditionSelect scriptExpeditionSelect = objectCreate.GetComponent<HomeExpeditionSelect>();

        scriptExpeditionSelect.isAutoFinish = false;
        scriptExpeditionSelect.objectReciever = base.gameObject;
        scriptExpeditionSelect.overlayUIRoot = overlayUIRoot;
        overlayUIRoot.OpenUI(objectCreate, "遠征先選択".Localize(), isNext);

        // The news button is switched on and wired to this object so its presses reach HomeMain.
        GameObject obj = objectCreate.FindFromNameInChild("ShowExpeditionNewsButton");
        obj.SetActive(true);
        KTUIButton newsButton = obj.GetComponent<KTUIButton>();
        newsButton.messageReciever = base.gameObject;
    }

    void CreateExpeditionDifficultySelectUI(bool isNext)
    {
        if (GameWorkData.Instance.expedition == null) // 不正な呼び出し。データ取得漏れか何か。
        {
            GameWorkData.Instance.ClearHomeData(true);
            CloseOverlayUI();
            return;
        }

        ClientUserData.Instance.SetTempOverrideWorldType(WorldType.Normal);

        GameObject objectCreate = (GameObject)Instantiate(objectExpeditionDifficultySelect);
        objectCreate.transform.parent = base.gameObject.transform;

        HomeExpeditionDifficultySelect scriptExpeditionDifficultySelect = objectCreate.GetComponent<HomeExpeditionDifficultySelect>();

        scriptExpeditionDifficultySelect.isAutoFinish = false;
        scriptExpeditionDifficultySelect.objectReciever = base.gameObject;
        scriptExpeditionDifficultySelect.overlayUIRoot = overlayUIRoot;
        // The difficulty screen receives the expedition chosen earlier. cSelectedExpedition must
        // be set, since its nDetailID is read below.
        scriptExpeditionDifficultySelect.cSelectedExpedition = cSelectedExpedition;
        overlayUIRoot.OpenUI(objectCreate, "難易度選択".Localize(), isNext);

        GameObject obj = objectCreate.FindFromNameInChild("ShowExpeditionDetailButton");
        // The detail button is shown and wired only for expeditions with a positive detail ID.
        // Otherwise it is hidden.
        if (cSelectedExpedition.nDetailID > 0)
        {
            obj.SetActive(true);
            KTUIButton detailButton = obj.GetComponent<KTUIButton>();
            detailButton.messageReciever = base.gameObject;
        }
        else
        {
            obj.SetActive(false);
        }
    }

    void CreateExpeditionWaitUI(bool isNext)
    {
        if (GameWorkData.Instance.expedition == null) // 不正な呼び出し。データ取得漏れか何か。
        {
            GameWorkData.Instance.ClearHomeData(true);
            CloseOverlayUI();
            return;
        }

        ClientUserData.Instance.SetTempOverrideWorldType(WorldType.Normal);

        GameObject objectCreate = (GameObject)Instantiate(objectExpeditionWait);
        objectCreate.transform.parent = base.gameObject.transform;

        HomeExpeditionWait scriptExpeditionWait = objectCreate.GetComponent<HomeExpeditionWait>();
        // The wait screen sends its messages to this object.
        scriptExpeditionWait.messageReciever = base.gameObject;

        overlayUIRoot.OpenUI(objectCreate, "遠征".Localize(), isNext);

        GameObject obj = objectCreate.FindFromNameInChild("ShowExpeditionNewsButton");
        obj.SetActive(true);
        KTUIButton newsButton = obj.GetComponent<KTUIButton>();
        newsButton.messageReciever = base.gameObject;
    }

    void CreateExpeditionSpecialDungeonUI(bool isNext)
    {
        if (GameWorkData.Instance.expedition == null) // 不正な呼び出し。データ取得漏れか何か。
        {
            GameWorkData.Instance.ClearHomeData(true);
            CloseOverlayUI();
            return;
        }

        ClientUserData.Instance.SetTempOverrideWorldType(WorldType.Normal);

        GameObject objectCreate = (GameObject)Instantiate(objectExpeditionSpecialDungeon);
        objectCreate.transform.parent = base.gameObject.transform;

        HomeExpeditionSpecialDungeon disovered = objectCreate.GetComponent<HomeExpeditionSpecialDungeon>();
        // The discovered flag is handed to the new screen and then cleared, so it is passed only
        // once.
        disovered.isExpeditionSpecialDungeonDiscovered = isExpeditionSpecialDungeonDiscovered;
        isExpeditionSpecialDungeonDiscovered = false;
        disovered.messageReciever = base.gameObject;

        overlayUIRoot.OpenUI(objectCreate, "特殊魔境発見".Localize(), isNext);
    }

    /// <summary>
    /// 緊急報告選択を作成
    /// </summary>
    void CreateEmergencyReportUI(bool isNext)
    {
        ClientUserData.Instance.SetTempOverrideWorldType(WorldType.Normal);
        // nSelectedSub is reset to 0 so that back navigation does not reopen a sub-area map.
        nSelectedSub = 0;
        GameObject objectCreate = (GameObject)Instantiate(objectEmergencyReport);
        objectCreate.transform.parent = base.gameObject.transform;

        EmergencyReport scriptReport = objectCreate.GetComponent<EmergencyReport>();
        scriptReport.objectReciever = base.gameObject;

        overlayUIRoot.OpenUI(objectCreate, "緊急報告".Localize(), isNext);
    }

    /// <summary>
    /// 緊急報告終了画面を作成
    /// </summary>
    void CreateEmergencyReportEndUI(bool isNext)
    {
        GameObject objectCreate = (GameObject)Instantiate(objectEmergencyReportEnd);
        objectCreate.transform.parent = base.gameObject.transform;

        EmergencyReportEnd scriptReportEnd = objectCreate.GetComponent<EmergencyReportEnd>();
        // The end screen reports back to this object.
        scriptReportEnd.objectReciever = base.gameObject;

        overlayUIRoot.OpenUI(objectCreate, "緊急報告".Localize(), isNext);
    }

    void CreateDungeonDetailSelectUI(System.Collections.IEnumerable enumerator, string szTitle, bool isNext, bool isSkillDungeon = false)
    {
        nSelectedSub = 0;  // 詳細をエリア表示しない印として0を設定

        // The dungeon type is read from cSelectedEvent, so this method expects an event to be
        // selected.
        GameObject objectCreate = CreateDungeonDetail_ListUI(enumerator, cSelectedEvent.dungeonType, null, isSkillDungeon);
        overlayUIRoot.OpenUI(objectCreate, szTitle, isNext);
    }

    void CreateEmergencyReportSelectUI( System.Collections.IEnumerable enumerator, string szTitle, bool isNext )
    {
        // The list is built directly with event ID 0 rather than through
        // CreateDungeonDetail_ListUI, so no static event ID, dungeon type or sub is set.
        GameObject objectCreate = (GameObject)Instantiate( objectDungeonDetailSelect );
        objectCreate.transform.parent = base.gameObject.transform;

        HomeDungeonDetailSelect scriptDetailSelect = objectCreate.GetComponent<HomeDungeonDetailSelect>();
        scriptDetailSelect.m_cDetailEnumerable = enumerator;
        scriptDetailSelect.m_nEventID = 0;
        scriptDetailSelect.isAutoFinish = false;
        scriptDetailSelect.objectReciever = base.gameObject;
        scriptDetailSelect.overlayUIRoot = overlayUIRoot;

        overlayUIRoot.OpenUI( objectCreate, szTitle, isNext );
    }

    GameObject CreateFriendSelectUI(bool isNext)
    {
        // 選択した魔境情報取得
        ConstDungeonDetail cDungeonDetail = ConstData.Instance.dungeonDetail[nSelectedStage];

        GameObject objectCreate = (GameObject)Instantiate(objectFriendSelect);
        objectCreate.transform.parent = base.gameObject.transform;
        FriendSelectMain scriptFriendSelect = objectCreate.GetComponent<FriendSelectMain>();
        // These strings name the handlers on objectReciever, so renaming OnSelectFriendPlayer or
        // OnCancelFriendPlayer requires updating them.
        scriptFriendSelect.methodSelected = "OnSelectFriendPlayer";
        scriptFriendSelect.methodCanceled = "OnCancelFriendPlayer";
        scriptFriendSelect.objectReciever = base.gameObject;
        scriptFriendSelect.multiSelect = false;
        // isNeedFriend is false whenever the stage's detail is missing.
        scriptFriendSelect.isNeedFriend = cDungeonDetail != null && cDungeonDetail.isNeedFriend;
        // Sort and mode settings are initialized after the receiver and options are assigned.
        scriptFriendSelect.InitSortSettings();
        scriptFriendSelect.InitModeSetting();
        scriptFriendSelect.overlayUIRoot = overlayUIRoot;

        overlayUIRoot.OpenUI(objectCreate, "援軍選択".Localize(), isNext);

        // The created object is returned in addition to being opened.
        return objectCreate;
    }
}
