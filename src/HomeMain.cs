/*
 * Runs the home screen's map and its menu buttons, as the singleton that other code reaches
 * through Instance. OnAwake publishes Instance and registers a "Home" wait process with
 * ScriptController, and OnDestroyCalled undoes both. OnStart centres the map on a chosen dungeon,
 * then asks CheckNotice whether new-content notices must play first; only when none are pending
 * does it reopen the selection screen recorded in GameWorkData and remove the wait process. It
 * then fills the gift, mission, event, expedition and banner badges, restores any pending
 * formation or map state from GameWorkData's Temp fields, and snapshots game time for the
 * emergency report countdown.
 */
using System;
using UnityEngine;

public partial class HomeMain : CameraBase
{
	/// <summary>
	/// Static, so one value is shared by every HomeMain and outlives any single instance.
	/// </summary>
	public static bool debugAlwaysEmergencyReportEffect;

    // 最初のダンジョンを表すゲームオブジェクト
    public  MapDungeonPointRoot dungeonPointRoot;

    // ダンジョン選択
    public GameObject	objectDungeonSelect;
    public GameObject	objectDungeonMap;
    public GameObject	objectEventDungeonSelect;
    public GameObject	objectExpeditionSelect;
    public GameObject	objectExpeditionDifficultySelect;
    public GameObject	objectExpeditionWait;
    public GameObject	objectExpeditionSpecialDungeon;
    public GameObject	objectAssaultEventSelect;
    public GameObject	objectAssaultEventLevelSelect;
    public GameObject	objectAssaultEventDifficultSelect;
    public GameObject	objectAssaultEventOrderSelect;
    public GameObject	objectSkillUpgradeSelect;
    public GameObject	objectGuideSelect;
    public GameObject	objectGuideDetail;
    public GameObject	objectEmergencyReport;
    public GameObject	objectEmergencyReportEnd;
    public GameObject	objectDungeonDetailSelect;
    public GameObject	objectDungeonSelectNew;
    public GameObject	objectGiftAnime;
    public GameObject	objectNumberAnime;
	public GameObject	objectEventAnime;
	public GameObject	objectExpeditionAnime;
	public GameObject	objectExpeditionMarkAnime;
    public GameObject	objectEmergencyReportAnimeStart;
    public GameObject	objectEmergencyReportAnime;
    public GameObject	objGiftParent;
    public GameObject	objGiftNum;
	public GameObject	objEventParent;
    public GameObject	objExpeditionParent;
    public GameObject	objExpeditionMarkParent;
    public GameObject	objEmergencyReportParent;
    public GameObject	objGiftMoveParent;
    public GameObject	objEventMoveParent;
    public GameObject	objEmergencyReportMoveParent;
	public GameObject	objBunner;
    public GameObject prefabCenterAnime;
    public GameObject prefabCenterAnimeRipple0;
    public GameObject prefabCenterAnimeRipple1;
    public GameObject prefabCenterAnimeRipple2;
    public GameObject prefabDungeonClearEffect;
    public KTUIButton buttonGift;
    public KTUIButton buttonEmergencyReport;
    public GameObject objEmergencyReportRestTime;

    public GameObject   prefabRanking;

    public float RTButton_SpaceY = -1f;

    /// <summary>
    /// Whole seconds of Time.time taken at the end of OnStart; RefreshEmergencyReportRestTime uses
    /// it together with GameWorkData's client start count to work out how long the report has been
    /// running.
    /// </summary>
    int nSecond;

    public GameObject objGiftNumParent;
	public KTUIDragMoveMap mapRenderer;

    public GameObject dungeonInfoPrefab;

    public Material materialMapFade;

    /// <summary>
    /// Set in OnAwake and cleared in OnDestroyCalled, so it refers to the most recently awakened
    /// home screen and is null between scenes.
    /// </summary>
    public static HomeMain Instance { get; private set; }
	/// <summary>
	/// Returns the private objBattleCeremonyUI, not the public objectBattleCeremony prefab field
	/// declared further down.
	/// </summary>
	public GameObject objBattleCeremony { get { return objBattleCeremonyUI; } }

    public HomeOverlayUIRoot overlayUIRoot;

    public GameObject prefabShowNewSponsor;
    public GameObject prefabShowNewSearch;
    public GameObject prefabShowNewPowerBuff;
    public GameObject prefabEventBanner;

    public GameObject objMissionButton;
    public GameObject objMissionCompleteNum;
    public GameObject objWeeklyMissionMarker;

    public GameObject objGuideButton;
    public GameObject objGuideNewNum;

    public int nSelectedCategoryMap;
    public AudioClip seEmergency;
    /// <summary>
    /// Current dungeon selection as indexes into the ConstData category, sub and detail tables;
    /// OnStart reloads them from GameWorkData's Home_ or Temp values.
    /// </summary>
    int nSelectedCategory;
    int nSelectedSub;
    int nSelectedStage;
    public int nSelectedEventID;
    EventDungeonDataOne cSelectedEvent;
    public ExpeditionDataOne cSelectedExpedition;
    ConstExpeditionDifficulty cSelectedExpeditionDifficulty;
    HomeDungeonInfoRoot dungeonInfo;
    public GameObject objectFriendSelect;
    public GameObject objectBattleGroupSelect;
    /// <summary>
    /// Set to half a second whenever OnStart centres the map on a starting dungeon.
    /// </summary>
    float m_fSelectDelay;
    bool m_isFinished;
    bool m_isGoBattleOnly;
    bool m_isNoBattleSetup;
    bool isEventDungeonSelect;
    bool isEmergencyReport;
    bool m_isShowNewContents;
    bool m_isShopBillingWait;
    public GameObject objectBattleCeremony;
    GameObject objBattleCeremonyUI;
    bool m_isEmergencyAnime;
    public GameObject effectParent;
    public GameObject objButton_Debug;
    public GameObject objRankMatchDetail;
    public GameObject objDebugDungeonDetail;
    public GameObject prefabEventCoopSelectGroup;
    bool m_isShowRankMatchDetail;
    bool m_bHaveGift;
    public GameObject prefabExpeditionBonusPlayerList;
    public GameObject prefabForceEventPlayerSelect;
    public GameObject prefabSecondaryForceEventPlayerSelect;
    public GameObject prefabPlayerSelectSYesNo;
    public GameObject prefabRecoverSelect;
    bool isInBattle;
    public GameObject prefabBattleReport;
    public GameObject prefabBattleReportExpedition;
    bool isExpeditionSpecialDungeonDiscovered;
    public GameObject objExpeditionRestTime;
    public GameObject prefabRankingGroupSelect;
    bool isPremiumService;
    EffectSpriteStudio effectCenterAnime;
    bool bDeadSalvageConfirm;
    bool bDeadSalvageYesNo;

    /// <summary>
    /// Fixed-capacity arrays allocated once per instance; their lengths of 100, 30, 10, 30 and 10
    /// are the most entries each can hold.
    /// </summary>
    FriendData[] searchFriendList = new FriendData[100];
    FriendData[] searchOtherList = new FriendData[30];
    FriendData[] searchNPCList = new FriendData[10];
    EquipItemData[] searchFriendEquipItemData = new EquipItemData[30];
    NPCEquipData[] searchNPCEquipData = new NPCEquipData[10];

    /// <summary>
    /// Smallest zoom used when OnStart centres the map: Mathf.Max(1.5, current scale) keeps a scale
    /// of 2.0 as it is but raises 1.0 to 1.5.
    /// </summary>
    float m_fZoomScale = 1.5f;
    float m_fSelectableScale = 1.4f;

    protected override void OnAwake()
    {
        base.OnAwake();

        // Published right after base setup, so code that runs after this component has awakened
        // can reach it.
        Instance = this;

		// Clears any temporary world type override left behind by another scene before anything on
		// this screen reads it.
		ClientUserData.Instance.ResetTempOverrideWorldType();

        Hook_HelpMessage();

        if (ScriptController.Instance != null)
        {
            // Registers the "Home" key that OnStart and OnDestroyCalled later remove; the string
            // must match in all three places.
            ScriptController.Instance.AddWaitProcess("Home");
        }

        if( objButton_Debug != null )
        {
            Destroy( objButton_Debug );
            // Nulled after Destroy so that later null checks on this field skip it at once,
            // without waiting for Unity's end-of-frame destruction.
            objButton_Debug = null;
        }
    }

    protected override void OnDestroyCalled()
	{
        // Removes the "Home" key here as well, because OnStart only removes it when CheckNotice
        // finds nothing to show.
        if( ScriptController.Instance != null )
        {
            ScriptController.Instance.RemoveWaitProcess("Home");
        }
        // Cleared before the base teardown, so code that checks Instance no longer finds this
        // screen while it is being destroyed.
        Instance = null;

		base.OnDestroyCalled();
	}

    // 初期化
    protected override void OnStart()
    {
        base.OnStart();

		GameWorkData.Instance.ReadyBattleResource(GameWorkData.ReadyBattleResourceFlag.Player_NoRead);
		// Turns key input back on, releasing the hold recorded under the SwitchScene reason.
		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );
        SoundManager.Instance.PlayBGM(BGM_PACK_ID.Home, float.MinValue);

        // 演出
        GameObject effect = GameObject.Instantiate(prefabCenterAnime) as GameObject;
        // The centre animation is parented to this screen, placed half a unit above the map
        // renderer's local position at depth 100, and scaled down to 0.01.
        effect.transform.parent = this.transform;
        effect.transform.localPosition = new Vector3( mapRenderer.transform.localPosition.x, mapRenderer.transform.localPosition.y + 0.5f, 100f );
        effect.transform.localScale = new Vector3( 0.01f, 0.01f, 1.0f );
        effectCenterAnime = effect.AddComponent<EffectSpriteStudio>();
        // Three ripple instances are attached by part name before Play; EndLoop is set both as a
        // flag and as the play type.
        effectCenterAnime.Add( new EffectSpriteStudio.AddObject( "ui_parts_ripple0", GameObject.Instantiate( prefabCenterAnimeRipple0 ) as GameObject, EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None ) );
        effectCenterAnime.Add( new EffectSpriteStudio.AddObject( "ui_parts_ripple1", GameObject.Instantiate( prefabCenterAnimeRipple1 ) as GameObject, EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None ) );
        effectCenterAnime.Add( new EffectSpriteStudio.AddObject( "ui_parts_ripple2", GameObject.Instantiate( prefabCenterAnimeRipple2 ) as GameObject, EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None ) );
        effectCenterAnime.isEndLoop = true;
        effectCenterAnime.Play( EffectSpriteStudio.AnimationType.EndLoop );

        if (!ProgressManager.IsSearchMenuEnabled())
        {
            // The banner slot is hidden until the search menu is unlocked.
            objBunner.SetActive(false);
        }

		// The starting dungeon is chosen in priority order: the last dungeon saved in
		// LocalSettingData, then the category held in GameWorkData, then a scan of all categories.
		// Each candidate must be playable and shown on the current map index.
		ConstDungeonCategory firstDungeon = null;

        if (LocalSettingData.Instance.nLastSelectedDungeon > 0)
        {
            // The saved value is used directly as an index, so it has to be below
            // dungeonCategory.Length; the check above only rules out zero and negative values.
            ConstDungeonCategory lastDungeon = ConstData.Instance.dungeonCategory[LocalSettingData.Instance.nLastSelectedDungeon];
            if (lastDungeon != null && lastDungeon.isPlayable(WorldType.Auto) && lastDungeon.IsDispOnMap(ClientUserData.Instance.nMapIndex))
            {
                firstDungeon = lastDungeon;
            }
        }
        // Reuses the home selection only when no event is selected (an event ID of zero or less)
        // and the category is not a SwitchExtra point.
        if (firstDungeon == null && GameWorkData.Instance.isHome_SelectedEnabled && GameWorkData.Instance.nHome_SelectedCategory > 0 && GameWorkData.Instance.nHome_SelectedEventID <= 0)
        {
            ConstDungeonCategory selectedDungeon = ConstData.Instance.dungeonCategory[GameWorkData.Instance.nHome_SelectedCategory];
            if (selectedDungeon != null && selectedDungeon.ePointType != ConstDungeonCategory.PointType.SwitchExtra && selectedDungeon.isPlayable(WorldType.Auto) && selectedDungeon.IsDispOnMap(ClientUserData.Instance.nMapIndex))
            {
                firstDungeon = selectedDungeon;
            }
        }
        if (firstDungeon == null)
        {
            // Before the tutorial is finished, index 1 is taken as soon as it is non-null.
            // Otherwise each playable Normal category shown on the map replaces the last one, and
            // the scan stops at the first one not yet cleared. For example, if 2 and 3 are cleared
            // and 4 is not, the result is 4; if every candidate is cleared, it is the last one
            // found.
            for (int i = 0; i < ConstData.Instance.dungeonCategory.Length; i++)
            {
                if (ConstData.Instance.dungeonCategory[i] != null)
                {
                    if (!ProgressManager.IsTutorialFinished() && i == 1)
                    {
                        firstDungeon = ConstData.Instance.dungeonCategory[i];
                        break;
                    }
					if( ConstData.Instance.dungeonCategory[i].isPlayable(WorldType.Auto) && ConstData.Instance.dungeonCategory[i].ePointType == ConstDungeonCategory.PointType.Normal && ConstData.Instance.dungeonCategory[i].IsDispOnMap(ClientUserData.Instance.nMapIndex) )
                    {
                        firstDungeon = ConstData.Instance.dungeonCategory[i];
                        //クリアしているダンジョン以外の最初のダンジョンをホームの最初のダンジョンにする
                        if (!ConstData.Instance.dungeonCategory[i].IsCleard(WorldType.Auto))
                        {
                            break;
                        }
                    }
                }
            }
        }

        if (firstDungeon != null)
        {
            // The last argument asks for the centring to apply right away; the zoom never goes
            // below m_fZoomScale.
            mapRenderer.RequestCenter(new Vector2(firstDungeon.nPosX, firstDungeon.nPosY), Mathf.Max(m_fZoomScale, mapRenderer.scale), true);
            m_fSelectDelay = 0.5f;
        }

        // When CheckNotice starts the notice coroutine, the screen is not restored here and the
        // "Home" wait process stays registered.
        if (!CheckNotice())
        {
            ScriptController.Instance.RemoveWaitProcess("Home");

            // チュートリアル終了に応じてボタンの使用可能状況を更新
            if (ProgressManager.IsTutorialFinished())
            {
				// Defaults the override to Auto; the emergency and event branches below switch it
				// to Normal before opening their UI.
				ClientUserData.Instance.SetTempOverrideWorldType( WorldType.Auto );

                if (GameWorkData.Instance.isHome_SelectedEnabled)
                {
					// Restores a screen only when no assault formation is pending, or when one is
					// flagged but no temporary formation index (-1) is stored.
					if( GameWorkData.Instance.isAssaultFormation == false || (GameWorkData.Instance.isAssaultFormation == true && GameWorkData.Instance.nTempSelectedFormation == -1) )
                    {
                        // Branches in priority order: emergency report, event dungeon result held
                        // by ScriptController, home event ID (rank match or other event),
                        // expedition special dungeon, assault event, and finally a normal dungeon.
                        if (GameWorkData.Instance.isHome_SelectEmergencyReport == true)
                        {
							ClientUserData.Instance.SetTempOverrideWorldType( WorldType.Normal );

                            CreateEmergencyReportUI(true);
                        }
                        else
                        if (ScriptController.Instance.m_nSelectedEventID != -1 && ScriptController.Instance.m_DungeonSelectResult != null)
                        {
							ClientUserData.Instance.SetTempOverrideWorldType( WorldType.Normal );

                            // Instance equals this once OnAwake has run, so the coroutine runs on
                            // this component.
                            StartCoroutine(Instance.OnSelectEventDungeon(ScriptController.Instance.m_DungeonSelectResult));
                        }
                        else if (GameWorkData.Instance.nHome_SelectedEventID > 0)
                        {
							ClientUserData.Instance.SetTempOverrideWorldType( WorldType.Normal );

                            // A rank match can be reached through either its outer or its inner
                            // dungeon event ID; both open the rank match UI.
                            if (GameWorkData.Instance.nHome_SelectedEventID == GameWorkData.Instance.rankMatchEvent.nDungeonEventID || GameWorkData.Instance.nHome_SelectedEventID == GameWorkData.Instance.rankMatchEvent.nInnerDungeonEventID)
                            {
                                CreateRankMatchUI(true);
                            }
                            else
                            {
                            CreateEventDungeonSelectUI(true);
                        }
                        }
                        else if (GameWorkData.Instance.nHome_SelectExpeditionSpecialDungeonID > 0)
                        {
                            StartCoroutine(OnExpeditionButton());
                        }
                        else if (ScriptController.Instance.m_nSelectedAssaultEvent != -1)
                        {
                            if (ScriptController.Instance.m_DungeonSelectResult != null)
                            {
                            }
                        }
                        else
                        {
                            // Ordinary dungeon return: the category and sub saved in GameWorkData
                            // decide which screen reopens.
                            nSelectedCategory = GameWorkData.Instance.nHome_SelectedCategory;
                            nSelectedSub = GameWorkData.Instance.nHome_SelectedSub;

                            if (GameWorkData.Instance.isHome_SelectCleared == true)
                            {
                                CreateDungeonSelectUI(nSelectedSub, true);
                            }
                            else
                            {
                                //現在の最初のダンジョンがクリアされている場合は戻ると最初のステージ選択画面を表示する(バグ1840対応)
                                if(GameData.Instance.dungeonClearFlags.IsDungeonClear(GameWorkData.Instance.nHome_SelectedDetail))
                                {
                                    // With the last stage cleared: if its sub is still uncleared,
                                    // the stage list reopens; if the sub is cleared but the
                                    // category is not, the map reopens; if both are cleared, no
                                    // screen is opened.
                                    if (ConstData.Instance.dungeonSub[nSelectedSub].IsCleard(WorldType.Auto))
                                    {
                                        if (ConstData.Instance.dungeonCategory[nSelectedCategory].IsCleard(WorldType.Auto))
                                        {
                                        }
                                        else
                                        {
                                            CreateDungeonMapUI(nSelectedCategory, true);
                                        }
                                    }
                                    else
                                    {
                                        CreateDungeonSelectUI(nSelectedSub, true);
                                    }
                                }
                                //強行戦クリア時処理
                                else if(ConstData.Instance.dungeonCategory[nSelectedCategory].isForceEvent && GameData.Instance.forceEventData.nCurrentDungeonID == 0)
                                {
                                    //クリアしていたら新しいダンジョンフローを表示する
                                    if (GameData.Instance.forceEventData.bClearFlag)
                                    {
                                        // The clear flag is consumed here, so a later return to
                                        // the home screen does not take this branch again.
                                        GameData.Instance.forceEventData.bClearFlag = false;
                                    }
                                    //使用済みであればダンジョンマップに戻る
                                    else
                                    {
                                        CreateDungeonMapUI(nSelectedCategory, true);

                                        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
                                        string textMessage = string.Empty;
                                        // The retreat message names that consumable only when its
                                        // entry exists; otherwise it falls back to generic text.
                                        if (ConstData.Instance.consumablesData[169] != null)
                                        {
                                            textMessage = string.Format(StringExtension.Localize("全軍撤退しました。\n\n再挑戦するには無償挑戦権、\n貴石、または{0}\nが必要になります。"), ConstData.Instance.consumablesData[169].name);
                                        }
                                        else
                                        {
                                            textMessage = StringExtension.Localize("全軍撤退しました。\n\n再挑戦するには無償挑戦権、\nまたは貴石を\n消費する必要があります。");
                                        }
                                        StartCoroutine(yesNo.Message(textMessage));
                                    }
                                }
                                else
                                {
                                    CreateDungeonSelectUI(nSelectedSub, true);
                                }
                            }
                        }
                    }
                }
                //ガイド表示用デバッグ
                if (GameWorkData.Instance.isShowGuide == true)
                {
                    CreateGuideSelectUI(HomeGuideSelect.GuideCategories.BEGIN, true);
                }

                //強行戦無償挑戦権付与メッセージの表示
                if (GameData.Instance.forceEventData != null && GameData.Instance.forceEventData.nCurrentDungeonID == 0 && GameData.Instance.forceEventData.GetEntries() > 0)
                {
                    // The free-entry notice appears only within 7 days of the entry date, and only
                    // once the saved next-message time has passed.
                    TimeSpan span = NetworkDateTime.ServerTimeNow - GameData.Instance.forceEventData.dEntryDate.Display;
                    if (span.Days <= 7 && ClientSettingData.Instance.dLastForceEventMsgTime < NetworkDateTime.ServerTimeNow)
                    {
                        // Postpones the next notice to midnight of a Monday: 8 minus DayOfWeek
                        // days ahead. Wednesday (3) adds 5 and lands on the next Monday; Sunday
                        // (0) adds 8 and skips the Monday that follows it.
                        DateTime forceEventMsgTime = NetworkDateTime.ServerTimeNow.Date.AddDays(8 - (int)NetworkDateTime.ServerTimeNow.DayOfWeek);
                        ClientSettingData.Instance.dLastForceEventMsgTime = forceEventMsgTime;
                        // Saved at once, so the postponement holds even if the app closes before
                        // the notice is dismissed.
                        ClientSettingData.Instance.Save();

                        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
                        StartCoroutine(yesNo.Message(StringExtension.Localize(StringExtension.Localize("強行戦の無償挑戦権が付与されています。"))));
                    }
                }
            }
        }

        if ((overlayUIRoot.GetOpenUI() != null))
        {
            // Finishes the open overlay's animation straight away instead of leaving it mid-play.
            overlayUIRoot.FinishAnime();
        }

        // Runs after the restore branches above have read the nHome_ values; the formation block
        // below writes them again from the Temp fields.
        GameWorkData.Instance.ClearHomeData(true);

        // ギフト数よこにだす

        int nGiftNum = 0;

        if (ProgressManager.IsGiftMenuEnabled())
        {
            // Gifts are counted only once the gift menu is unlocked; otherwise the count stays 0.
            nGiftNum = GameData.Instance.giftData.GetGiftNum();
        }

        if(nGiftNum > 0)
        {
            objGiftParent.SetActive(true);
            objGiftNum.ChangeText(nGiftNum.ToString());
            m_bHaveGift = true;
        }
        else
        {
            // With no gifts the mission button is shifted up by 0.79 local units; the += adds to
            // its current position.
            objMissionButton.transform.localPosition += new Vector3(0.0f, 0.79f, 0f);
            m_bHaveGift = false;
        }

        // Guides whose conditions are now met are opened with the server, then their unread count is shown.
        StartCoroutine(UpdateOpenedGuideFlags());

        // 記録ボタンを表示
        if (ProgressManager.IsEventDungeonEnabled())
        {
            // 機能が有効であれば表示する
            objMissionButton.SetActive(true);

            // Completed missions are summed across daily, weekly and limited data, skipping any
            // that are null.
            int allCompleteNum = 0;
            if (GameWorkData.Instance.missionData != null)
            {
                allCompleteNum += GameWorkData.Instance.missionData.GetCompleteNum();
            }

            bool isWeeklyExist = false;
            string sWeeklyMarkerText = string.Empty;

            if (GameWorkData.Instance.weeklyMissionData != null)
            {
                allCompleteNum += GameWorkData.Instance.weeklyMissionData.GetCompleteNum();
                // A set counts as unfinished while fewer rewards have been received than it has
                // missions.
                bool isExist = (GameWorkData.Instance.weeklyMissionData.GetRewardReceivedNum() < GameWorkData.Instance.weeklyMissionData.GetTotalMissionNumber());
                isWeeklyExist |= isExist;
                if (isExist == true)
                {
                    sWeeklyMarkerText = StringExtension.Localize("W");
                }
            }

            if (GameWorkData.Instance.limitedMissionData != null)
            {
                allCompleteNum += GameWorkData.Instance.limitedMissionData.GetCompleteNum();
                bool isExist = (GameWorkData.Instance.limitedMissionData.GetRewardReceivedNum() < GameWorkData.Instance.limitedMissionData.GetTotalMissionNumber());
                isWeeklyExist |= isExist;
                if (isExist == true)
                {
                    // Limited missions are checked after weekly ones, so when both are unfinished
                    // the marker shows "E".
                    sWeeklyMarkerText = StringExtension.Localize("E");
                }
            }

            if (isWeeklyExist == true)
            {
                objWeeklyMissionMarker.SetActive(true);
                // The marker text is written to its child object named "Text".
                GameObjectExtension.FindFromNameInChild(objWeeklyMissionMarker, "Text").ChangeText(sWeeklyMarkerText);
            }

            // どれか一つでもクリアしていたら未達成数を表示
            if (allCompleteNum > 0)
            {
                objMissionCompleteNum.ChangeText(allCompleteNum.ToString());

                // Any completed mission also gives the button a light animation cycle of 2.0.
                objMissionButton.GetComponent<KTUIButton>().lightAnimeCycle = 2.0f;
            }
        }

        // When the animation prefab is missing or events are locked, the parent is destroyed and
        // nulled, so later code has to null-check objEventParent.
        if (objectEventAnime != null && ProgressManager.IsEventDungeonEnabled() == true)
        {
            GameObject obj = GameObject.Instantiate(objectEventAnime) as GameObject;
            obj.ToChildObject(objEventParent);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = new Vector3(0.01f, 0.01f,1.0f);
            obj.AddComponent<EffectSpriteStudio>();
            SoundManager.Instance.PlaySE(SE_ID.Home_Opekosan);
        }
		else
		{
			// Eventボタンを表示させない
			GameObject.Destroy( objEventParent );
			objEventParent = null;
		}

        if (objectExpeditionAnime != null && ProgressManager.IsExpeditionEnabled() == true)
        {
            GameObject obj = GameObject.Instantiate(objectExpeditionAnime) as GameObject;
            // The animation is attached under the child named "Button_Expedition", nudged 0.01 to
            // the left, and UpdateExpeditionMark drives the mark placed beside it.
            obj.ToChildObject(objExpeditionParent.FindFromNameInChild("Button_Expedition"));
            obj.transform.localPosition = new Vector3(-0.01f, 0.0f, 0.0f);
            obj.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
            obj.AddComponent<EffectSpriteStudio>();
            SoundManager.Instance.PlaySE(SE_ID.Home_Opekosan);

            GameObject mark = GameObject.Instantiate(objectExpeditionMarkAnime) as GameObject;
            mark.ToChildObject(objExpeditionMarkParent);
            mark.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            mark.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
            StartCoroutine(UpdateExpeditionMark());
        }
		else
		{
			// Expeditionボタンを表示させない
			GameObject.Destroy( objExpeditionParent );
			// As with the event button, the field is nulled after Destroy so later code can tell
			// the button is gone.
			objExpeditionParent = null;
		}

        if(ProgressManager.IsTutorialFinished())
        {
            GameObject objBanner = GameObject.Instantiate(prefabEventBanner) as GameObject;
            // The banner copies the transform of the objBunner placeholder, and this screen is set
            // as its receiver.
            objBanner.CloneTransform(objBunner);
            HomeEventBunner eventBunner = objBanner.GetComponent<HomeEventBunner>();
            eventBunner.objReceiver = this.gameObject;
        }

        // A temporary formation index above -1 means a formation screen is waiting to be reopened:
        // the Temp values are copied into this screen's fields and back into the nHome_ values,
        // then the group select UI is rebuilt.
        if (GameWorkData.Instance.nTempSelectedFormation > -1)
        {
            nSelectedCategory = GameWorkData.Instance.nTempSelectedCategory;
            nSelectedStage = GameWorkData.Instance.nTempSelectedDetail;
            nSelectedSub = GameWorkData.Instance.nTempSelectedSub;
            nSelectedEventID = GameWorkData.Instance.nTempSelectedEventID;
            isEventDungeonSelect = GameWorkData.Instance.isTempEventDungeonSelect;
            isEmergencyReport = GameWorkData.Instance.isTempEmergencyReport;
            cSelectedExpedition = GameWorkData.Instance.cTempExpedition;
            cSelectedExpeditionDifficulty = GameWorkData.Instance.cTempExpeditionDifficulty;

			// The override is restored before any UI is built so it sees the same world type as
			// before.
			ClientUserData.Instance.SetTempOverrideWorldType( GameWorkData.Instance.eTempSelectedTempWorldType );

            GameWorkData.Instance.nHome_SelectedCategory = GameWorkData.Instance.nTempSelectedCategory;
            GameWorkData.Instance.nHome_SelectedSub = GameWorkData.Instance.nTempSelectedSub;
            GameWorkData.Instance.nHome_SelectedDetail = GameWorkData.Instance.nTempSelectedDetail;
            GameWorkData.Instance.nHome_SelectedEventID = GameWorkData.Instance.nTempSelectedEventID;
            GameWorkData.Instance.cHome_SelectedEventData = GameWorkData.Instance.TempSelectedEventData;
            GameWorkData.Instance.isHome_SelectCleared = GameWorkData.Instance.isTempSelectCleared;
            GameWorkData.Instance.isHome_SelectEmergencyReport = GameWorkData.Instance.isTempEmergencyReport;
            GameWorkData.Instance.nHome_SelectEmergencyReportID = GameWorkData.Instance.nTempSelectEmergencyReportID;
            GameWorkData.Instance.nHome_SelectExpeditionDungeonID = GameWorkData.Instance.nTempSelectExpeditionDungeonID;
            GameWorkData.Instance.nHome_SelectExpeditionDifficultyID = GameWorkData.Instance.nTempSelectExpeditionDifficultyID;
            GameWorkData.Instance.nHome_SelectExpeditionSpecialDungeonID = GameWorkData.Instance.nTempSelectExpeditionSpecialDungeonID;
            if (GameWorkData.Instance.TempSelectedEventData != null)
            {
                cSelectedEvent = GameWorkData.Instance.TempSelectedEventData;
                GameWorkData.Instance.selectedEventDungeonName = cSelectedEvent.name;
            }
            // Expedition formation is set only when both the expedition and its difficulty came
            // back non-null; the Temp references are cleared right after.
            if (cSelectedExpedition != null && cSelectedExpeditionDifficulty != null)
            {
                GameWorkData.Instance.isExpeditionFormation = true;
            }
            else
            {
                GameWorkData.Instance.isExpeditionFormation = false;
            }
            GameWorkData.Instance.cTempExpedition = null;
            GameWorkData.Instance.cTempExpeditionDifficulty = null;
                CreateBattleGroupSelectUI(nSelectedCategory, nSelectedStage, true);

            // nSelectedStage is used directly as an index into dungeonDetail; the raid and
            // force-event flags come from its sub-dungeon, and both are false when it has none.
            ConstDungeonDetail detailData = ConstData.Instance.dungeonDetail[nSelectedStage];
            if (detailData.subDungeon != null)
            {
                GameWorkData.Instance.isEventFormation = detailData.subDungeon.isRaidDungeon;
                GameWorkData.Instance.isForceEventFormation = detailData.isForceEvent;
            }
            else
            {
                GameWorkData.Instance.isEventFormation = false;
                GameWorkData.Instance.isForceEventFormation = false;
            }
        }
        else if (GameWorkData.Instance.bRaidMapFormation)
        {
            // Each map-return flag is reset first and its Temp values afterwards, so the next
            // visit to the home screen does not restore the same map again.
            GameWorkData.Instance.bRaidMapFormation = false;
            nSelectedEventID = GameWorkData.Instance.nTempSelectedEventID;

            //MAP生成前に設定しなおし
			ClientUserData.Instance.SetTempOverrideWorldType( GameWorkData.Instance.eTempSelectedTempWorldType );
            if (GameWorkData.Instance.TempSelectedEventData != null)
            {
                cSelectedEvent = GameWorkData.Instance.TempSelectedEventData;
                GameWorkData.Instance.selectedEventDungeonName = cSelectedEvent.name;
            }

            CreateDungeonMapUI(GameWorkData.Instance.nTempSelectedCategory, true);

            // A category of -1 and an override of Auto leave no home selection behind once the
            // raid map is open.
            GameWorkData.Instance.nHome_SelectedCategory = -1;
            GameWorkData.Instance.nTempSelectedEventID = -1;
            GameWorkData.Instance.TempSelectedEventData = null;
			GameWorkData.Instance.eTempSelectedTempWorldType = WorldType.Auto;
        }
        else if (GameWorkData.Instance.bForceMapFormation)
        {
            GameWorkData.Instance.bForceMapFormation = false;
            //MAP生成前に設定しなおし
            ClientUserData.Instance.SetTempOverrideWorldType(GameWorkData.Instance.eTempSelectedTempWorldType);
            CreateDungeonMapUI(GameWorkData.Instance.nTempSelectedCategory, true);

            GameWorkData.Instance.nHome_SelectedCategory = -1;
            GameWorkData.Instance.eTempSelectedTempWorldType = WorldType.Auto;
        }
        else if (GameWorkData.Instance.bExpeditionViewFormation)
        {
            GameWorkData.Instance.bExpeditionViewFormation = false;
            // A special dungeon ID other than zero takes priority; otherwise the wait screen opens
            // only while an expedition is under way, and neither screen opens if there is none.
            if (GameWorkData.Instance.expedition.GetSpecialDungeonID() != 0)
            {
                CreateExpeditionSpecialDungeonUI(true);
            }
            else if (GameWorkData.Instance.expedition.onExpedition())
            {
                CreateExpeditionWaitUI(true);
            }
        }

        // 緊急クエストの残り時間を計算
        nSecond = (int)UnityEngine.Time.time;
        RefreshEmergencyReportRestTime();
    }

    /// <summary>
    /// Returns true when GameCompareFlag finds results; in that case the new-content coroutine
    /// starts and records whether an emergency report is among them. With no results it runs
    /// CheckURLJump and returns false, which lets OnStart restore the previous screen.
    /// </summary>
    public bool CheckNotice()
    {
        GameWorkData.Instance.gameCompareFlag.Update(true);
        if (GameWorkData.Instance.gameCompareFlag.result.Count > 0)
        {
            m_isShowNewContents = true;
            m_isEmergencyAnime = GameWorkData.Instance.gameCompareFlag.isExist(GameCompareFlag.Result.Type.EmergencyReport);

            StartCoroutine(ShowNewContents());

            return true;
        }
        else
        {
            // バナーからの遷移がまだなら
            CheckURLJump();
            return false;
        }
    }

    void RefreshEmergencyReportRestTime()
    {
        // Rest time is the report length minus elapsed time. The elapsed part is the server start
        // offset plus client seconds since the client count started. Example: Second 7200, Started
        // 600, nSecond 1000, count started 400 gives 1200 elapsed and 6000 left.
        int restSecond = GameData.Instance.emergencyReportData.Second - (GameData.Instance.emergencyReportData.Started + nSecond - GameWorkData.Instance.nEmergencyReportClientCountStarted);

        // When the result is negative the label keeps its previous text.
        if(restSecond >= 0)
        {
            int hour = restSecond / 3600;
            int min = (restSecond % 3600) / 60;
            int sec = (restSecond % 60);
            // Each field is written as two digits: 6000 seconds becomes hour 1, minute 40, second
            // 0, shown as "01:40:00". Hours of 100 or more print as more digits, since hour / 10
            // is not capped.
            objEmergencyReportRestTime.ChangeText(string.Format("{0}{1}:{2}{3}:{4}{5}", hour / 10, hour % 10, min / 10, min % 10, sec / 10, sec % 10));
        }
    }

    private GameObject m_objEmergencyAnime;

    private bool m_isSelectingRecoveryItem = false;
}
