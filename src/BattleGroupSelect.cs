/*
 * Drives the pre-battle screen where the player picks which saved formation to send into a stage,
 * an expedition or an assault event. OnStart works out a starting formation index for the current
 * mode, clones one template group window per usable formation into a horizontal carousel, and then
 * calls the Refresh methods that fill the stage, expedition, assault, item, war god and bonus
 * panels. Arrow buttons and long-touch drags set nNextGroupIndex, MoveGroup rotates the stored
 * target positions, and OnUpdate eases each window toward its target. The StartButton path in
 * OnPushButton runs confirmation coroutines, checks IsEnableGoBattle, writes the choice into
 * GameWorkData and sends OnSelectBattleGroup to objMessageReciever.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Adds itself to GameController.COMPONENTS in OnAwake and removes itself in OnDestroy.
/// GameWorkData.isBattleGroupSelect stays true from OnAwake until OnDestroyCalled.
/// </summary>
public class BattleGroupSelect : ExMonoBehaviour
{
    //I: [メンバ変数] 0 選択されたパートの番号、1 ステージの番号
    public int nSelectedCategory;
    /// <summary>
    /// Key into ConstData.dungeonDetail. RefreshConsumablesInfo looks it up in every mode, and the
    /// stage, hell condition, war god and feature panels read it too, so it is read even in
    /// expedition and assault modes.
    /// </summary>
    public int nSelectedStage;

    /// <summary>
    /// Set only for expedition formations. When either of these two is null, the expedition start
    /// path is skipped and the formation editor button and ExpeditionInfo panel are hidden.
    /// </summary>
    public ExpeditionDataOne cSelectedExpedition = null;
    public ConstExpeditionDifficulty cSelectedExpeditionDifficulty = null;

    /// <summary>
    /// Receives SendMessage calls such as OnSelectBattleGroup, OnPushButton with
    /// CancelBattleGroupSelect, and OnBackExpeditionSelect. It is used without a null check on
    /// those paths.
    /// </summary>
    public GameObject objMessageReciever { get; set; }

    //C: 編成枠を作成するために組みなおされます。
    public GameObject[] aObjGroupWindow = new GameObject[10]; //部隊選択ウィンドウ
    /// <summary>
    /// GroupWindowParent of each slot's window. Its nFormationIndex is the formation that slot
    /// shows, and bLock marks the slot as unusable for raid or assault.
    /// </summary>
    private GroupWindowParent[] aGroupWindow = new GroupWindowParent[10]; //部隊選択ウィンドウ

    /// <summary>
    /// Slot of the window currently centred on screen, from 0 to nUsableFormation-1.
    /// </summary>
    private int nGroupIndex = 0;
    /// <summary>
    /// Slot requested by an arrow or a drag. MoveGroup acts only when it differs from nGroupIndex,
    /// and afterwards sets it back to nGroupIndex.
    /// </summary>
    private int nNextGroupIndex = 0;
    /// <summary>
    /// Starts as the formation shown in slot 0. The OnStart loop advances it once per slot, so
    /// afterwards it holds the value after the last slot, folded back by FormationUsableCount once
    /// it reaches FormationDataMax. The start and help paths add nGroupIndex to it and apply the
    /// same fold.
    /// </summary>
    private int nWorkFormationIndex = 0;
    /// <summary>
    /// Copy of GameData.FormationStartIndex taken in OnStart. RefreshGroupInfo and
    /// RefreshEventBonusInfo subtract it before taking the modulo.
    /// </summary>
    private int nStartIndex = 0;
    /// <summary>
    /// Target local position of each window. MoveGroup rotates these entries, and OnUpdate eases
    /// each window toward its own entry.
    /// </summary>
    private Vector3[] aGroupWindowPos = new Vector3[10];
    /// <summary>
    /// Spacing of the page indicator dots. It is also the drag dead zone in OnUpdate, and
    /// multiplied by 6.4 it gives the 1.28 drag distance OnDragging needs before it picks a
    /// neighbour.
    /// </summary>
    private const float nGroupIndexDist = 0.2f;
    /// <summary>
    /// Horizontal gap between the targets of adjacent windows.
    /// </summary>
    private const float nGroupWindowDist = 6.4f;

    /// <summary>
    /// Number of carousel slots. OnStart sets it from FormationUsableCount, or to 1 for a special
    /// expedition dungeon, and IsEnableGoBattle compares the count back against it to notice a
    /// change.
    /// </summary>
    private int nUsableFormation = 5;

    /// <summary>
    /// Window under a long-touch drag, or null. OnUpdate does not move it and makes the neighbour
    /// on the revealed side follow its x offset.
    /// </summary>
    private GameObject draggingGroup = null;
    /// <summary>
    /// Per slot, true once that window has settled at its target. Arrows and drag starts are
    /// ignored while any entry is false.
    /// </summary>
    private bool[] aisEnableGroupWindow = new bool[10];

    /// <summary>
    /// Renderer for the expedition map still or the assault banner. OnUpdate swaps in the sprite
    /// for nMapStillID once DungeonStillReader reports the load finished.
    /// </summary>
    private SpriteRenderer mapRenderer = null;
    private int nMapStillID = 0;

    public GameObject[] aObjGroupIndexOn; //陣形インディケーター

    public GameObject[] aObjGroupIndexOff; //陣形インディケーター

    public GameObject objectConsumableSelect = null;
    public GameObject objectConsumableSelectNew = null;
    public GameObject objConsumablesParam; //アイテム名
    public GameObject objConsumablesParam2; //アイテム説明
    public ConsumableFrame_S consumableScript;
    /// <summary>
    /// Master data row of the selected item, kept in step with consumableScript.consumableData. Its
    /// name, explanation and ranking bonus effects feed the item panel and the bonus sum.
    /// </summary>
    private ConstConsumablesData consumablesData = null;

    public GameObject objHellConditionDetail = null;
    public GameObject prefabHellCondition = null;
    public KTUIButton buttonGoBattle = null;
    public GameObject prefabDungeonPassiveConsumableUse = null;

    public GameObject objMoveHell = null;
    public GameObject prefabAssaultOrder = null;

    public GameObject objWarGod = null;
    public GameObject objWarGodText = null;
    public GameObject objWarGodIcon = null;
    /// <summary>
    /// War god id last shown by RefreshWarGodInfo, so the icon is rebuilt only when
    /// GameWorkData.nSelectedWarGod changes.
    /// </summary>
    private int nWarGod = 0;
    public GameObject prefabWarGodSelect = null;

    /// <summary>
    /// Counts of formation members that match the first instruction, the second instruction and the
    /// event power instruction of the selected expedition. RefreshExpeditionInfo recomputes them.
    /// </summary>
    private int nExpeditionInstructionPnum1 = 0;
    private int nExpeditionInstructionPnum2 = 0;
    private int nExpeditionEventPowerInstructionPnum = 0;

    public KTUIButton btnConsumableButton = null;
    public KTUIButton btnWarGodButton = null;
    public GameObject objNoConsumable = null;
    public GameObject objNoWarGod = null;

    /// <summary>
    /// Static, so every instance shares it and it outlives this screen. OnStart fills it from the
    /// first entry of the item history before trying to reapply it.
    /// </summary>
    public static ConsumableData prevConsumableData = null;
    /// <summary>
    /// RefreshConsumablesInfo clears it when items are hidden or forbidden for this stage. While it
    /// is false, OnStart does not auto-select the last item and StartButton does not switch the
    /// auto-select setting off.
    /// </summary>
    private bool prevConsumableSet = true;

    public GameObject objDungeonFeatureButton = null;
    public GameObject prefabDungeonFeaturePopup = null;

    public GameObject objEventBonusParent = null;
    public GameObject objEventBonusInfo = null;
    public GameObject objEventBonusButton = null;
    public GameObject prefabEventBonusCheck = null;
    /// <summary>
    /// Set by RefreshEventBonus when any group ranking entry carries a bonus, and passed to the
    /// bonus check popup.
    /// </summary>
    private bool haveEventRankingBonus = false;

    /// <summary>
    /// ボタン押下処理。
    /// </summary>
	public IEnumerator OnPushButton(string name)
    {
        // StartButton has three paths: assault, expedition, and everything else (normal, event,
        // force event, raid). Each runs its confirmations one after another, skipping every later
        // step once result.isOK turns false. It then recomputes the formation index and proceeds
        // only if IsEnableGoBattle accepts it.
        if (name == "StartButton")
        {
            if (GameWorkData.Instance.isAssaultFormation)
            {
                // Any missing assault selection (event data, floor, difficulty, either order slot
                // or the stored assault record) ends the coroutine with no feedback.
                if (GameWorkData.Instance.dataAssaultEvent == null ||
                    GameWorkData.Instance.dataAssaultEvent.selectedData == null ||
                    GameWorkData.Instance.dataAssaultEvent.selectedFloor == 0 ||
                    GameWorkData.Instance.dataAssaultEvent.selectedDiff == 0 ||
                    GameWorkData.Instance.dataAssaultEvent.selectedOrder[0] == 0 ||
                    GameWorkData.Instance.dataAssaultEvent.selectedOrder[1] == 0 ||
                    GameWorkData.Instance.dataAssaultEvent.dbAssaultData == null)
                {
                    yield break;
                }

                ConstAssaultDifficulty cAssaultDifficulty = ConstData.Instance.assaultDifficulty[GameWorkData.Instance.dataAssaultEvent.selectedDiff];

                HomeMain.ConfirmResult result = new HomeMain.ConfirmResult();

				// The difficulty's energy cost goes through LimitEventData first, and the energy
				// confirmation is given the returned value rather than the raw cost.
				int nNeedEnergy = LimitEventData.GetAssaultNeedEnergy_LimitCampaign(cAssaultDifficulty.nNeedEnergy);

                yield return StartCoroutine(HomeMain.Instance.ConfirmEnergy(nNeedEnergy, result));
                if (result.isOK)
                {
                    // Checked only after the energy confirmation succeeded. A false result also
                    // skips the item and cost confirmations.
                    result.isOK = GameController.Instance.GeneralExpandCheck();
                }
                if (result.isOK)
                {
                    yield return StartCoroutine(HomeMain.Instance.ConfirmItemNum(result));
                }
                if (result.isOK)
                {
                    yield return StartCoroutine(HomeMain.Instance.ConfirmCost(result, GameWorkData.Instance.isEventFormation, GameWorkData.Instance.isForceEventFormation));
                }

                // Shown formation index: the slot offset added to nWorkFormationIndex, folded back
                // once it reaches FormationDataMax. Example with FormationDataMax 10 and
                // FormationUsableCount 5: 8 + 3 = 11 becomes 6.
                int nIndex = nWorkFormationIndex + nGroupIndex;
                if (nIndex >= GameData.Instance.FormationDataMax)
                {
                    nIndex -= GameData.Instance.FormationUsableCount;
                }

                if (result.isOK)
                {
                    // If the confirmations passed but IsEnableGoBattle rejects the formation,
                    // nothing further happens and the button keeps its current state.
                    if (IsEnableGoBattle(nIndex))
                    {
                        buttonGoBattle.disable = true;//二重タップしないようにします。

                        bool isOK = true;
                        // Every valid member, plus the friend player, must pass isClientOK. One
                        // failure sends the game to the title with NOT_SUPPORT_PLAYER instead of
                        // starting.
                        foreach (PlayerData player in GameData.Instance.formationData[nIndex].allMemberValidList_WithAdd(GameWorkData.Instance.friendPlayerData))
                        {
                            if (player != null && player.isClientOK() == false)
                            {
                                isOK = false;
                                break;
                            }
                        }

                        if (isOK == false)
                        {
                            GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.NOT_SUPPORT_PLAYER);
                            yield break;
                        }

                        // A selected war god that has master data must also pass isClientOK. Id 0
                        // means none and skips this check.
                        if (GameWorkData.Instance.nSelectedWarGod > 0 && ConstData.Instance.warGodData[GameWorkData.Instance.nSelectedWarGod] != null)
                        {
                            if (ConstData.Instance.warGodData[GameWorkData.Instance.nSelectedWarGod].isClientOK() == false)
                            {
                                GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.NOT_SUPPORT_WARGOD);
                                yield break;
                            }
                        }

                        // Hands the setup over through GameWorkData: the formation index, the
                        // chosen item id or 0, and both passive item fields reset to 0.
                        GameWorkData.Instance.nGroupIndex = nIndex;
                        GameWorkData.Instance.nConsumable = 0;
                        GameWorkData.Instance.nDungeonPassiveConsumable = 0;
                        GameWorkData.Instance.nDungeonPassiveConsumableNum = 0;
                        if (consumableScript != null && consumableScript.consumableData != null)
                        {
                            GameWorkData.Instance.nConsumable = consumableScript.consumableData.nID;
                        }
                        GameWorkData.Instance.ClearTempSelectFormation();
                        objMessageReciever.SendMessage("OnSelectBattleGroup");
                    }
                }
                else
                {
                    buttonGoBattle.enable = IsEnableGoBattle(nIndex);//ボタン状態復元
                }

                yield break;
            }

            // Expedition path. It has no energy confirmation and no war god check, and runs only
            // when both an expedition and a difficulty are selected; otherwise control falls
            // through to the stage path below.
            if (GameWorkData.Instance.isExpeditionFormation && this.cSelectedExpedition != null && this.cSelectedExpeditionDifficulty != null)
            {
                HomeMain.ConfirmResult result = new HomeMain.ConfirmResult();
                result.isOK = GameController.Instance.GeneralExpandCheck();
                if (result.isOK)
                {
                    yield return StartCoroutine(HomeMain.Instance.ConfirmItemNum(result));
                }
                if (result.isOK)
                {
                    yield return StartCoroutine(HomeMain.Instance.ConfirmCost(result, GameWorkData.Instance.isEventFormation, GameWorkData.Instance.isForceEventFormation));
                }

				// The formation comes from the expedition state rather than from the carousel
				// slot. A special dungeon uses GetFormation instead of nSelectedFormation.
				int nIndex = GameWorkData.Instance.expedition.nSelectedFormation;
				if( GameWorkData.Instance.expedition.GetSpecialDungeonID() != 0 )
				{
					nIndex = GameWorkData.Instance.expedition.GetFormation();
				}

				if( result.isOK)
                {
                    if (IsEnableGoBattle(nIndex))
                    {
                        buttonGoBattle.disable = true;//二重タップしないようにします。
                        bool isOK = true;
                        foreach (PlayerData player in GameData.Instance.formationData[nIndex].allMemberValidList_WithAdd(GameWorkData.Instance.friendPlayerData))
                        {
                            if (player != null && player.isClientOK() == false)
                            {
                                isOK = false;
                                break;
                            }
                        }

                        if (isOK == false)
                        {
                            GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.NOT_SUPPORT_PLAYER);
                            yield break;
                        }

                        GameWorkData.Instance.nGroupIndex = nIndex;
                        GameWorkData.Instance.nConsumable = 0;
                        GameWorkData.Instance.nDungeonPassiveConsumable = 0;
                        GameWorkData.Instance.nDungeonPassiveConsumableNum = 0;
                        if (consumableScript != null && consumableScript.consumableData != null)
                        {
                            GameWorkData.Instance.nConsumable = consumableScript.consumableData.nID;
                        }
                        GameWorkData.Instance.ClearTempSelectFormation();
                        objMessageReciever.SendMessage("OnSelectBattleGroup");
                        // Only this path calls SetSceneTransit(true) on the first window.
                        aObjGroupWindow[0].GetComponent<GroupWindowParent>().SetSceneTransit(true);
                    }
                }
                else
                {
                    buttonGoBattle.enable = IsEnableGoBattle(nIndex);//ボタン状態復元
                }

                yield break;
            }

            // Stage path. The dungeon detail drives the energy cost, level warning, passive item
            // and validity checks, and nothing below runs when HomeMain.Instance is null.
            ConstDungeonDetail detail = ConstData.Instance.dungeonDetail[nSelectedStage];

            if (HomeMain.Instance != null)
            {
                HomeMain.ConfirmResult result = new HomeMain.ConfirmResult();

				// LimitEventData receives both the detail's energy cost and its id, and the
				// confirmation uses the returned value.
				int nEnergyNeed = LimitEventData.GetNeedEnergy_LimitCampaign( detail.nNeedEnergy, detail.id );

                yield return StartCoroutine(HomeMain.Instance.ConfirmEnergy(nEnergyNeed, result));
                if (result.isOK)
                {
                    result.isOK = GameController.Instance.GeneralExpandCheck();
                }
                if (result.isOK)
                {
                    yield return StartCoroutine(HomeMain.Instance.ConfirmItemNum(result));
                }
                // The cost confirmation is skipped for expedition formations that reach this path.
                if (result.isOK && GameWorkData.Instance.isExpeditionFormation == false)
                {
                    yield return StartCoroutine(HomeMain.Instance.ConfirmCost(result, GameWorkData.Instance.isEventFormation, GameWorkData.Instance.isForceEventFormation));
                }
                // Asks for confirmation when a coop attack is in progress for the same event and
                // category, but the chosen stage is neither its attack detail nor its boss detail.
                // The answer becomes the result.
                if (result.isOK && GameWorkData.Instance.dataCoopEvent.isValid() && GameWorkData.Instance.dataCoopEvent.nAttackDungeonDetailID > 0 && GameWorkData.Instance.dataCoopEvent.nDungeonEventID == GameWorkData.Instance.nHome_SelectedEventID && GameWorkData.Instance.dataCoopEvent.nNormalDungeon == GameWorkData.Instance.nHome_SelectedCategory && GameWorkData.Instance.dataCoopEvent.nAttackDungeonDetailID != this.nSelectedStage && GameWorkData.Instance.dataCoopEvent.nBossDungeonDetailID != this.nSelectedStage)
                {
                    KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
                    string strMsg = string.Format(StringExtension.Localize("攻略中のエリアが存在します。\n\n別エリアの攻略を開始すると\n攻略情報は失われますが\nよろしいですか？\n"));
                    yield return StartCoroutine(yesNo.YesNo(strMsg,null, KTUIYesNo.ButtonID.Yes));
                    result.isOK = yesNo.isYes;
                }

                int nIndex = nWorkFormationIndex + nGroupIndex;
                if (nIndex >= GameData.Instance.FormationDataMax)
                {
                    nIndex -= GameData.Instance.FormationUsableCount;
                }
				// A special expedition dungeon replaces the carousel index with the expedition's
				// own formation.
				if( GameWorkData.Instance.isExpeditionFormation && GameWorkData.Instance.expedition.GetSpecialDungeonID() != 0 )
				{
					nIndex = GameWorkData.Instance.expedition.GetFormation();
				}


                //編成された武将と比べて上級ダンジョンの場合（レベル差10以上）確認する
                if (detail.isForceEvent && (detail.level - GameData.Instance.formationData[nIndex].GetAverageLevel(GameWorkData.Instance.friendPlayerData)) >= 10)
                {
                    // The average level includes the friend player. Example: detail level 50 and
                    // an average of 38 give a gap of 12, which reaches 10 and shows this warning;
                    // a gap of 9 starts without it.
                    KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
                    string strMsg = string.Format(StringExtension.Localize("\n編成された武将と比べ、\nかなり強力な幽魔の出現が\n予測されます。\n\n出撃してよろしいですか？"));
                    yield return StartCoroutine(yesNo.YesNo(strMsg, null, KTUIYesNo.ButtonID.Yes));
                    result.isOK = yesNo.isYes;
                }

                if (result.isOK)
                {
                    if (IsEnableGoBattle(nIndex))
                    {
                        buttonGoBattle.disable = true;//二重タップしないようにします。

                        bool isOK = true;
                        foreach (PlayerData player in GameData.Instance.formationData[nIndex].allMemberValidList_WithAdd(GameWorkData.Instance.friendPlayerData))
                        {
                            if (player != null && player.isClientOK() == false)
                            {
                                isOK = false;
                                break;
                            }
                        }

                        if (isOK == false)
                        {
                            GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.NOT_SUPPORT_PLAYER);
                            yield break;
                        }

                        if (GameWorkData.Instance.nSelectedWarGod > 0 && ConstData.Instance.warGodData[GameWorkData.Instance.nSelectedWarGod] != null)
                        {
                            if (ConstData.Instance.warGodData[GameWorkData.Instance.nSelectedWarGod].isClientOK() == false)
                            {
                                GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.NOT_SUPPORT_WARGOD);
                                yield break;
                            }
                        }

                        // The passive item path is taken only when the dungeon has a passive id,
                        // that id maps to an item, and the player owns at least one of that item.
                        if (detail.nPassiveID > 0 && ConstConsumablesData.GetItemIDForDungeonPassive(detail.nPassiveID) != 0 && GameData.Instance.consumableData.GetConsumableCount(ConstConsumablesData.GetItemIDForDungeonPassive(detail.nPassiveID)) > 0)
                        {
                            // Only the formation index and passive item id are stored here. The
                            // rest of the hand-over is done by OnSelectDungeonPassiveConsumable on
                            // this object, the popup's message receiver. The start button stays
                            // disabled until then, or until OnCancelDungeonPassiveConsumable
                            // re-enables it.
                            GameWorkData.Instance.nGroupIndex = nIndex;

                            GameWorkData.Instance.nDungeonPassiveConsumable = ConstConsumablesData.GetItemIDForDungeonPassive(detail.nPassiveID);
                            GameObject go = (GameObject)Instantiate(prefabDungeonPassiveConsumableUse);

                            if (go)
                            {
                                DungeonPassiveConsumableUse dungeonPassiveConsumableUse = go.GetComponent<DungeonPassiveConsumableUse>();

                                if (dungeonPassiveConsumableUse)
                                {
                                    dungeonPassiveConsumableUse.messageReceiver = this.gameObject;
                                    dungeonPassiveConsumableUse.SetConsumable(ConstData.Instance.consumablesData[GameWorkData.Instance.nDungeonPassiveConsumable]);
                                }

                                go.Open();
                            }
                        }
                        else
                        {
                            GameWorkData.Instance.nGroupIndex = nIndex;
                            GameWorkData.Instance.nConsumable = 0;
                            GameWorkData.Instance.nDungeonPassiveConsumable = 0;
                            GameWorkData.Instance.nDungeonPassiveConsumableNum = 0;
                            if (consumableScript != null && consumableScript.consumableData != null)
                            {
                                GameWorkData.Instance.nConsumable = consumableScript.consumableData.nID;
                            }
                            GameWorkData.Instance.ClearTempSelectFormation();
                            objMessageReciever.SendMessage("OnSelectBattleGroup");
                        }
                    }
                }
                else
                {
                    buttonGoBattle.enable = IsEnableGoBattle(nIndex);//ボタン状態復元
                }

                // Runs after the stage path whatever its outcome. Leaving with no item while the
                // item panel exists and auto-select is allowed switches off and saves the
                // auto-select setting.
                if (consumableScript.consumableData == null && GameObject.Find("Consumable_S") && prevConsumableSet == true)
                {
                    ClientSettingData.Instance.isPrevConsumableSet = false;
                    ClientSettingData.Instance.Save();
                }
            }
        }
        else if (name == "BonusPlayers")
        {
            // Asks the receiver to open the bonus player popup for the selected expedition's
            // dungeon.
            objMessageReciever.SendMessage("CreateExpeditionBonusPlayerPopup",cSelectedExpedition.nDungeonID);
        }
        else if (name == "Back")
        {
            objMessageReciever.SendMessage("OnPushButton", "CancelBattleGroupSelect");//もどる
        }
        else if (name == "Consumable_S")
        {
            // Opens the item picker. When objectConsumableSelectNew is set (RefreshAreaInfo also
            // copies it into objectConsumableSelect), the newer ConsumableSelectRoot is
            // initialised; otherwise the older ConsumableSelectMain is set up for a single item.
            // Both are given the current item and OnSelectConsumable as the callback name.
            GameObject go = (GameObject)Instantiate(objectConsumableSelect);
            go.transform.parent = this.gameObject.transform;

            if (objectConsumableSelectNew != null)
            {
                ConsumableSelectRoot root = go.GetComponent<ConsumableSelectRoot>();
                root.Init(this.gameObject, "OnSelectConsumable", consumableScript.consumableData);
            }
            else
            {
                ConsumableSelectMain consumableSelect = go.GetComponent<ConsumableSelectMain>();
                consumableSelect.methodSelected = "OnSelectConsumable";
                consumableSelect.objectReciever = this.gameObject;
                consumableSelect.multiSelect = false;
                consumableSelect.SetMode_SelectConsumable(consumableScript.consumableData);
            }

            go.Open().isEnabledRenderer = false;
        }
        else if (name == "LeftArrowButton")
        {
            // Arrows act only when every window has settled, so a new move cannot start partway
            // through an animation.
            bool isEnableAll = true;
            for (int ii = 0; ii < nUsableFormation; ++ii)
            {
                if (aisEnableGroupWindow[ii] == false)
                {
                    isEnableAll = false;
                    break;
                }
            }
            if (isEnableAll == true)
            {
                // The left arrow targets the previous slot, wrapping from 0 to the last slot.
                nNextGroupIndex = GetLeftGroupIndex(nGroupIndex);
                MoveGroup();
            }
        }
        else if (name == "RightArrowButton")
        {
            bool isEnableAll = true;
            for (int ii = 0; ii < nUsableFormation; ++ii)
            {
                if (aisEnableGroupWindow[ii] == false)
                {
                    isEnableAll = false;
                    break;
                }
            }
            if (isEnableAll == true)
            {
                nNextGroupIndex = GetRightGroupIndex(nGroupIndex);
                MoveGroup();
            }
        }
        else if (name == "FormationButton")
        {
            if (GameWorkData.Instance.isExpeditionFormation)
            {
                // In expedition mode the formation editor does not open until both an expedition
                // and a difficulty are chosen.
                if (cSelectedExpedition == null || cSelectedExpeditionDifficulty == null)
                {
                    yield break;
                }
            }
            // Before leaving for the formation editor, this copies the shown formation, the home
            // selection, the expedition choice, the world type override and the current item into
            // temp fields. OnStart and SetTempConsumables read them back on return and reset them.
            int nIndex = nWorkFormationIndex + nGroupIndex;
            if (nIndex >= GameData.Instance.FormationDataMax)
            {
                nIndex -= GameData.Instance.FormationUsableCount;
            }
            GameWorkData.Instance.nTempSelectedFormation = nIndex;
            GameWorkData.Instance.nTempSelectedCategory = GameWorkData.Instance.nHome_SelectedCategory;
            GameWorkData.Instance.nTempSelectedSub = GameWorkData.Instance.nHome_SelectedSub;
            GameWorkData.Instance.nTempSelectedDetail = GameWorkData.Instance.nHome_SelectedDetail;
            GameWorkData.Instance.nTempSelectedEventID = GameWorkData.Instance.nHome_SelectedEventID;
            GameWorkData.Instance.TempSelectedEventData = GameWorkData.Instance.cHome_SelectedEventData;
            GameWorkData.Instance.isTempSelectCleared = GameWorkData.Instance.isHome_SelectCleared;
            GameWorkData.Instance.nTempSelectEmergencyReportID = GameWorkData.Instance.nHome_SelectEmergencyReportID;

            GameWorkData.Instance.nTempSelectExpeditionDungeonID = GameWorkData.Instance.nHome_SelectExpeditionDungeonID;
            GameWorkData.Instance.nTempSelectExpeditionDifficultyID = GameWorkData.Instance.nHome_SelectExpeditionDifficultyID;
            GameWorkData.Instance.nTempSelectExpeditionSpecialDungeonID = GameWorkData.Instance.nHome_SelectExpeditionSpecialDungeonID;

            GameWorkData.Instance.eTempSelectedTempWorldType = ClientUserData.Instance.GetTempOverrideWorldType();

            if (consumableScript != null && consumableScript.consumableData != null)
            {
                GameWorkData.Instance.nTempUseItemID = consumableScript.consumableData.nID;
            }
            if (GameWorkData.Instance.isExpeditionFormation)
            {
                GameWorkData.Instance.cTempExpedition = cSelectedExpedition;
                GameWorkData.Instance.cTempExpeditionDifficulty = cSelectedExpeditionDifficulty;
            }
            GameController.Instance.SceneReply_SetupCorps_Formation();
        }
        else if(name == "HellConditionHelp")
        {
            // Assault uses the floor's level data, and the stage path uses a skill dungeon or the
            // sub dungeon's hell condition. Nothing opens when neither applies.
            if (GameWorkData.Instance.isAssaultFormation)
            {
                ConstAssaultDungeonLevel cAssaultDungeonLevel = ConstData.Instance.assaultDungeonLevel[GameWorkData.Instance.dataAssaultEvent.selectedFloor];
                if (cAssaultDungeonLevel != null && cAssaultDungeonLevel.IsHellConditionValid())
                {
                    GameObject go = (GameObject)Instantiate(prefabHellCondition);

                    go.transform.localPosition = new Vector3(0f, 0f, 1f);

                    HellConditionDetail temp = go.GetComponent<HellConditionDetail>();
                    if (temp != null)
                    {
                        temp.assaultData = cAssaultDungeonLevel;

                        // Uses the same folded index as StartButton, so the popup checks the
                        // conditions against the formation on screen.
                        int nIndex = nWorkFormationIndex + nGroupIndex;
                        if (nIndex >= GameData.Instance.FormationDataMax)
                        {
                            nIndex -= GameData.Instance.FormationUsableCount;
                        }

                        temp.nFormationIndex = nIndex;
                        temp.friendPlayer = GameWorkData.Instance.friendPlayerData;
                    }

                    go.Open();
                }
            }
            else
            {
                ConstDungeonDetail detail = ConstData.Instance.dungeonDetail[nSelectedStage];
                if (detail.nSkillDungeon > 0 || (detail.subDungeon != null && detail.subDungeon.IsHellConditionValid(WorldType.Auto)))
                {
                    GameObject go = (GameObject)Instantiate(prefabHellCondition);

                    go.transform.localPosition = new Vector3(0f, 0f, 1f);

                    HellConditionDetail temp = go.GetComponent<HellConditionDetail>();
                    if (temp != null)
                    {
                        temp.dungeonData = detail.subDungeon;

                        int nIndex = nWorkFormationIndex + nGroupIndex;
                        if (nIndex >= GameData.Instance.FormationDataMax)
                        {
                            nIndex -= GameData.Instance.FormationUsableCount;
                        }

                        temp.nFormationIndex = nIndex;
                        temp.friendPlayer = GameWorkData.Instance.friendPlayerData;

                        temp.nSkillDungeon = detail.nSkillDungeon;
                    }

                    go.Open();
                }
            }
        }
        else if(name == "WarGod")
        {
            // The war god picker is given this object as its receiver.
            GameObject go = (GameObject)Instantiate(prefabWarGodSelect);
            if (go != null)
            {
                WarGodSelectMain script = go.GetComponent<WarGodSelectMain>();
                if (script != null)
                {
                    script.objectReciever = this.gameObject;
                }
            }
        }else if (name == "DungeonFeatureButton")
        {
            GameObject go = Instantiate(prefabDungeonFeaturePopup);
            if (go != null)
            {
                ConstDungeonDetail detail = ConstData.Instance.dungeonDetail[nSelectedStage];
                DungeonFeaturePopup comp = go.GetComponent<DungeonFeaturePopup>();
                comp.detail = detail;
            }
        }
        else if(name == "Order")
        {
            // The chosen item id is written to GameWorkData.nConsumable before the assault order
            // popup opens.
            if (consumableScript != null && consumableScript.consumableData != null)
            {
                GameWorkData.Instance.nConsumable = consumableScript.consumableData.nID;
            }

            GameObject go = (GameObject)Instantiate(prefabAssaultOrder);

            go.transform.localPosition = new Vector3(0f, 0f, 1f);

            go.Open();
        }
        else if (name == "EventBonusButton")
        {
            // The bonus check popup receives the lazily built player bonus list, whether any item
            // bonus row exists, the group ranking flag set by RefreshEventBonus, and the ranking
            // id (0 when no ranking matches).
            GameObject go = (GameObject)Instantiate(prefabEventBonusCheck);

            EventBonusCheck comp = go.GetComponent<EventBonusCheck>();
            if (comp != null)
            {
                comp.rankingBonusPlayerList = rankingBonusPlayerList;
                comp.bIsShowItemBonus = (rankingBonusItemList != null && rankingBonusItemList.Length > 0);
                comp.bIsShowGroupRankBonus = haveEventRankingBonus;
                comp.nRankingID = (rankingInfo == null ? 0 : rankingInfo.rankingID);
            }

            go.transform.localPosition = new Vector3(0f, 0f, 1f);

            go.Open();
        }
	}

    /// <summary>
    /// ボタン長押し処理。
    /// </summary>
	public void OnPushButtonLong(string name)
	{
		if( name == "WarGod" )
		{
			// A long press shows the selected war god's status only when a war god is chosen, the
			// panel exists and its button is enabled. RefreshWarGodInfo disables that button under
			// a NoWarGod hell condition.
			if( GameWorkData.Instance.nSelectedWarGod > 0 && objWarGod != null
			   &&(objWarGod.GetComponent<KTUIButton>()).enable == true )
			{
				WarGodData data = GameData.Instance.warGodData.Get(GameWorkData.Instance.nSelectedWarGod);
				if( data != null )
				{
					KTUIRoot.WarGodStatus( data ).gameObject.Open();
				}
			}
		}
	}

	/// <summary>
	/// Stores the picked war god id, or 0 when cleared, and sends it to the server behind a
	/// processing indicator. On failure it goes to the title with the returned error code. The
	/// panel is refreshed afterwards in both cases.
	/// </summary>
	public IEnumerator OnSelectWarGod(SelectDlgBase<WarGodFrame,ConstWarGodData>.Result result)
	{
		if( result.item != null )
		{
			GameWorkData.Instance.nSelectedWarGod = result.item.id;
		}
		else
		{
			GameWorkData.Instance.nSelectedWarGod = 0;
		}

		AsyncProcess process = new AsyncProcess();
		KTUIRoot.ShowProcessing(true);
		process.Add(new AsyncProcess_Network<NetworkSendData_SetData_WarGod, NetworkRecieveData_SetData>(new NetworkSendData_SetData_WarGod()));
		yield return process.WaitEnd();
		
		if( process.isSuccess == true )
		{
			KTUIRoot.HideProcessing();
		}
		else
		{
			KTUIRoot.HideProcessing();
			GameController.Instance.SceneReply_Error_GotoTitle(process.m_nErrorCode);
		}

		RefreshWarGodInfo();
	}

    /// <summary>
    /// Completes the passive item start path: stores the chosen use count and the battle item id,
    /// then sends OnSelectBattleGroup. nGroupIndex and nDungeonPassiveConsumable were already
    /// written by StartButton.
    /// </summary>
    public void OnSelectDungeonPassiveConsumable(int nUseNum)
    {
        GameWorkData.Instance.nConsumable = 0;
        GameWorkData.Instance.nDungeonPassiveConsumableNum = nUseNum;
        if (consumableScript != null && consumableScript.consumableData != null)
        {
            GameWorkData.Instance.nConsumable = consumableScript.consumableData.nID;
        }
        GameWorkData.Instance.ClearTempSelectFormation();
        objMessageReciever.SendMessage("OnSelectBattleGroup");
    }
    /// <summary>
    /// Undoes the passive item path by clearing the passive item id and re-enabling the start
    /// button that StartButton disabled.
    /// </summary>
    public void OnCancelDungeonPassiveConsumable()
    {
        GameWorkData.Instance.nDungeonPassiveConsumable = 0;
        buttonGoBattle.enable = true;
    }
    /// <summary>
    /// Result of the item picker; a null item clears the selection. Both item fields are updated
    /// together, then the item panel and both bonus displays are refreshed, because items can add
    /// ranking point bonuses.
    /// </summary>
    public void OnSelectConsumable(SelectDlgBase<ConsumableSelectItem, ConsumableData>.Result result)
	{
        consumableScript.consumableData = result.item;

        if (result.item != null)
        {
            consumablesData = ConstData.Instance.consumablesData[result.item.nID];
        }
        else
        {
            consumablesData = null;
        }

        RefreshConsumablesInfo();
        RefreshEventBonus();
        RefreshEventBonusInfo();
	}


    /// <summary>
    /// Reapplies the last used item. A non-battle item returns at once and leaves the setting
    /// unchanged. An owned item is selected exactly like a manual pick.
    /// </summary>
    public void OnSelectPrevConsumable()
    {
        int nNumHave = 0;
        if (prevConsumableData != null)
        {
            ConstConsumablesData constConsumablesData = ConstData.Instance.consumablesData[prevConsumableData.nID];

            if (constConsumablesData.IsNotBattleItem == true)
            {
                Debug.Log("セット不可");
                return;
            }
            int nCount = GameData.Instance.consumableData.GetConsumableCount(prevConsumableData.nID);
            nNumHave = nCount;
            if (nCount > 0)
            {
                consumableScript.consumableData = prevConsumableData;
                consumablesData = ConstData.Instance.consumablesData[prevConsumableData.nID];

                RefreshConsumablesInfo();
                RefreshEventBonus();
                RefreshEventBonusInfo();
            }
           
        }//持ってない場合

        // With no last item, or none left in stock, a message is shown and the auto-select setting
        // is switched off and saved. This is skipped when an item is already selected.
        if (prevConsumableData == null || nNumHave <= 0)
        {
            if (consumablesData != null)
            {
                return;
            }

            //アイテムを持っていない時　アラートをだす、最後にアイテムを選択しているのを解除する
            string strMsg = StringExtension.Localize("自動選択中のアイテムが\nなくなりました");
            KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
            StartCoroutine(yesNo.Message(strMsg));
            ClientSettingData.Instance.isPrevConsumableSet = false;
            ClientSettingData.Instance.Save();
        }
    }


	
	/// <summary>
	/// Calls ClearTempSelectFormation, then asks the receiver to cancel this screen and return to
	/// the main screen.
	/// </summary>
	public void OnReturnHome()
	{
		GameWorkData.Instance.ClearTempSelectFormation();
		objMessageReciever.SendMessage("OnPushButton","CancelBattleGroupSelect");	// メイン画面に戻る
	}

    /// <summary>
    /// Re-evaluates the start button for the shown formation, using the same folded index as
    /// StartButton.
    /// </summary>
    public void OnPlayerWeaponCheange()
    {
        int nIndex = nWorkFormationIndex + nGroupIndex;
        if (nIndex >= GameData.Instance.FormationDataMax)
        {
            nIndex -= GameData.Instance.FormationUsableCount;
        }

        buttonGoBattle.enable = IsEnableGoBattle(nIndex);
    }
	
	/// <summary>
	/// Registers in COMPONENTS and hooks the help text before any start logic runs. Sets
	/// isBattleGroupSelect, which OnDestroyCalled clears.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		this._AddSelfToCOMPONENTS();

		Hook_HelpMessage();

        GameWorkData.Instance.isBattleGroupSelect = true;
    }

	public void OnDestroy()
	{
		this._RemoveSelfFromCOMPONENTS();
		base.OnDestroy();
	}
    
	/// <summary>
	/// Order matters here. The slot count and formation index must be known before windows are
	/// cloned, the windows must exist before the Refresh methods run, and RefreshConsumablesInfo
	/// must run before the last item auto-select because it sets prevConsumableSet.
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart();

        nUsableFormation = GameData.Instance.FormationUsableCount;

		if( GameWorkData.Instance.isExpeditionFormation && GameWorkData.Instance.expedition.GetSpecialDungeonID() != 0 )
		{
			nUsableFormation = 1;
		}

        nStartIndex = GameData.Instance.FormationStartIndex;

        // With a single slot, the arrows and the indicator row are hidden.
        if (nUsableFormation <= 1)
        {
            GameObject obj;

            obj = this.gameObject.FindFromNameInChild("LeftArrowButton");
            obj.SetActive(false);
           
            obj = this.gameObject.FindFromNameInChild("RightArrowButton");
            obj.SetActive(false);

            obj = this.gameObject.FindFromNameInChild("GroupIndex");
            obj.SetActive(false);
        }

        // Arrays shorter than the slot count are reallocated, keeping only element 0. That element
        // is the template the loop below clones.
        if (aObjGroupWindow.Length < nUsableFormation)
        {
            GameObject objTemp = aObjGroupWindow[0];
            aObjGroupWindow = new GameObject[nUsableFormation];
            aObjGroupWindow[0] = objTemp;
        }
        if (aGroupWindow.Length < nUsableFormation)
        {
            GroupWindowParent GroupWindow = aGroupWindow[0];
            aGroupWindow = new GroupWindowParent[nUsableFormation];
            aGroupWindow[0] = GroupWindow;
        }
        if (aGroupWindowPos.Length < nUsableFormation)
        {
            Vector3 posTemp = aGroupWindowPos[0];
            aGroupWindowPos = new Vector3[nUsableFormation];
            aGroupWindowPos[0] = posTemp;
        }
        if (aisEnableGroupWindow.Length < nUsableFormation)
        {
            bool isTemp = aisEnableGroupWindow[0];
            aisEnableGroupWindow = new bool[nUsableFormation];
            aisEnableGroupWindow[0] = isTemp;
        }

        if (aObjGroupIndexOn.Length < nUsableFormation )
		{
			GameObject objTemp = aObjGroupIndexOn[0];
        	aObjGroupIndexOn = new GameObject[nUsableFormation];
			aObjGroupIndexOn[0] = objTemp;
		}
		if (aObjGroupIndexOff.Length < nUsableFormation )
		{
			GameObject objTemp = aObjGroupIndexOff[0];
        	aObjGroupIndexOff = new GameObject[nUsableFormation];
			aObjGroupIndexOff[0] = objTemp;
		}
        
		int ii = 0; //カウンタ

        // Default start for the normal path; each mode branch below replaces it.
        nWorkFormationIndex = GameData.Instance.selfData.nSelectedFormation;

        // Event mode starts from the saved event formation if it lies in the event range and is
        // unlocked. A formation returned from the editor overrides it when unlocked, and is
        // consumed either way. With neither, it takes the first unlocked formation that has a main
        // member, then the first unlocked one, then the start of the range.
        if (GameWorkData.Instance.isEventFormation)
        {
            nWorkFormationIndex = -1;
            int nIndex = GameData.Instance.selfData.nSelectedEventFormation;
            if (nIndex >= GameDefine.EVENT_FORMATION_RANDOM_START_NO && nIndex < GameDefine.EVENT_FORMATION_RANDOM_START_NO + nUsableFormation
                && GameData.Instance.eventWorkData.IsLockedFormation(nIndex) == false)
            { //専用ゾーン。
                nWorkFormationIndex = nIndex;
            }

			// 以前のイベント陣形。
			if( GameWorkData.Instance.nTempSelectedFormation > -1 )
			{
				if( GameData.Instance.eventWorkData.IsLockedFormation(GameWorkData.Instance.nTempSelectedFormation) == false )
				{
					nWorkFormationIndex = GameWorkData.Instance.nTempSelectedFormation;
				}
				GameWorkData.Instance.nTempSelectedFormation = -1;
			}

            if (nWorkFormationIndex == -1)
            {//前の陣形が有効じゃない場合
                for (ii = GameDefine.EVENT_FORMATION_RANDOM_START_NO; ii < GameDefine.EVENT_FORMATION_RANDOM_START_NO + nUsableFormation; ii++)
                {
                    if (GameData.Instance.eventWorkData.IsLockedFormation(ii))
                    {
                        continue;
                    }

                    bool isExist = false;

                    for (int nNo = 0; nNo < GameDefine.MAX_PLAYER_FORMATION; nNo++)
                    {
                        if (GameData.Instance.formationData[ii].formation[nNo] != null&&GameData.Instance.formationData[ii].formation[nNo].player != null)
                        {
                            isExist = true;
                            break;
                        }
                    }

                    if (isExist == false)
                    {
                        continue;
                    }

                    nWorkFormationIndex = ii;
                    break;
                }

                if (nWorkFormationIndex == -1)
                {//編成されている部隊が存在しない場合
                    for (ii = GameDefine.EVENT_FORMATION_RANDOM_START_NO; ii < GameDefine.EVENT_FORMATION_RANDOM_START_NO + nUsableFormation; ii++)
                    {
                        if (GameData.Instance.eventWorkData.IsLockedFormation(ii))
                        {
                            continue;
                        }
                        nWorkFormationIndex = ii;
                        break;
                    }
                }
                if (nWorkFormationIndex == -1)
                {
                    nWorkFormationIndex = GameDefine.EVENT_FORMATION_RANDOM_START_NO;
                }
            }
        }
        else if (GameWorkData.Instance.isForceEventFormation)
        {
            // Force event uses the saved formation when it is nonzero, otherwise the range start.
            // An editor return overrides it, and anything at or beyond start plus
            // FormationUsableCount resets to the start.
            nWorkFormationIndex = -1;
            int nIndex = GameData.Instance.forceEventData.nSelectedFormation;

            if (nIndex != 0)
            {
                nWorkFormationIndex = nIndex;
            }
            if (nWorkFormationIndex == -1)
            {
                nWorkFormationIndex = GameDefine.MAX_FORMATION_FORCE_EVENT_START_INDEX;
            }

            if (GameWorkData.Instance.nTempSelectedFormation > -1)
            {
                nWorkFormationIndex = GameWorkData.Instance.nTempSelectedFormation;
                GameWorkData.Instance.nTempSelectedFormation = -1;
            }
            if (nWorkFormationIndex >= GameDefine.MAX_FORMATION_FORCE_EVENT_START_INDEX + GameData.Instance.FormationUsableCount)
            {
                nWorkFormationIndex = GameDefine.MAX_FORMATION_FORCE_EVENT_START_INDEX;
            }
        }
        else if (GameWorkData.Instance.isExpeditionFormation)
        {
            // While a special dungeon or an expedition is running, the expedition fixes the
            // formation. Otherwise the saved choice or an editor return is clamped into the
            // expedition range, with 0 treated as unset, and written back to the expedition state.
            if ( GameWorkData.Instance.expedition.GetSpecialDungeonID() != 0 || GameWorkData.Instance.expedition.onExpedition())
            {
                nWorkFormationIndex = GameWorkData.Instance.expedition.GetFormation();
            }
            else
            {
                nWorkFormationIndex = GameWorkData.Instance.expedition.nSelectedFormation;

                if (GameWorkData.Instance.nTempSelectedFormation > -1)
                {
                    nWorkFormationIndex = GameWorkData.Instance.nTempSelectedFormation;
                    GameWorkData.Instance.nTempSelectedFormation = -1;
                }

                if (nWorkFormationIndex == 0)
                {
                    nWorkFormationIndex = GameDefine.MAX_FORMATION_EXPEDITION_START_INDEX;
                }
                if (nWorkFormationIndex >= GameDefine.MAX_FORMATION_EXPEDITION_START_INDEX + GameData.Instance.FormationUsableCount)
                {
                    nWorkFormationIndex = GameDefine.MAX_FORMATION_EXPEDITION_START_INDEX;
                }
                GameWorkData.Instance.expedition.nSelectedFormation = nWorkFormationIndex;
            }
        }
        else if (GameWorkData.Instance.isAssaultFormation)
        {
            // Assault works like event mode, except that the member search does not skip locked
            // formations and the fallback is the start of the assault range.
            nWorkFormationIndex = -1;
            int nIndex = GameData.Instance.selfData.nSelectedFormation;

            if (nIndex >= GameDefine.MAX_FORMATION_ASSAULT_START_INDEX && nIndex < GameDefine.MAX_FORMATION_ASSAULT_START_INDEX + nUsableFormation
                && GameData.Instance.eventWorkData.IsLockedFormation(nIndex) == false)
            { //専用ゾーン。
                nWorkFormationIndex = nIndex;
            }

            // 以前の陣形。
            if (GameWorkData.Instance.nTempSelectedFormation > -1)
            {
                if (GameData.Instance.eventWorkData.IsLockedFormation(GameWorkData.Instance.nTempSelectedFormation) == false)
                {
                    nWorkFormationIndex = GameWorkData.Instance.nTempSelectedFormation;
                }
                GameWorkData.Instance.nTempSelectedFormation = -1;
            }

            if (nWorkFormationIndex == -1)
            {//前の陣形が有効じゃない場合
                for (ii = GameDefine.MAX_FORMATION_ASSAULT_START_INDEX; ii < GameDefine.MAX_FORMATION_ASSAULT_START_INDEX + nUsableFormation; ii++)
                {
                    bool isExist = false;

                    for (int nNo = 0; nNo < GameDefine.MAX_PLAYER_FORMATION; nNo++)
                    {
                        if (GameData.Instance.formationData[ii].formation[nNo] != null && GameData.Instance.formationData[ii].formation[nNo].player != null)
                        {
                            isExist = true;
                            break;
                        }
                    }

                    if (isExist == false)
                    {
                        continue;
                    }

                    nWorkFormationIndex = ii;
                    break;
                }

                if (nWorkFormationIndex == -1)
                {
                    nWorkFormationIndex = GameDefine.MAX_FORMATION_ASSAULT_START_INDEX;
                }
            }
        }
        else
        {
            // Normal mode lets an editor return override the saved formation. A value at or beyond
            // start plus count resets to GameWorkData.nFormationStartIndex.
            if (GameWorkData.Instance.nTempSelectedFormation > -1)
            {
                nWorkFormationIndex = GameWorkData.Instance.nTempSelectedFormation;
                GameWorkData.Instance.nTempSelectedFormation = -1;
            }
            if (nWorkFormationIndex >= GameData.Instance.FormationUsableCount + GameWorkData.Instance.nFormationStartIndex)
            {
                nWorkFormationIndex = GameWorkData.Instance.nFormationStartIndex;
            }
        }

        consumablesData = null;

        float fPosX = 0f;
        // Centres the indicator dots. With 5 slots the first sits at -0.4 and each next one 0.2
        // further: -0.4, -0.2, 0, 0.2, 0.4.
        float fPosXIndex = -((nUsableFormation - 1) * nGroupIndexDist) / 2f;
        for (ii = 0; ii < nUsableFormation; ii++)
        {
            // Window targets: slot 0 keeps the template position, slots 1 to n-2 step right by
            // 6.4, and the last slot sits 6.4 to the left, so both neighbours of slot 0 are one
            // step away. With 5 slots and the template at x 0: 0, 6.4, 12.8, 19.2, -6.4.
            if (ii > 0)
            {
                if (ii == nUsableFormation - 1)
                {
                    fPosX = -nGroupWindowDist;
                }
                else
                {
                    fPosX += nGroupWindowDist;
                }
                aGroupWindowPos[ii] = new Vector3(
                        fPosX,
                        aObjGroupWindow[0].transform.localPosition.y,
                        aObjGroupWindow[0].transform.localPosition.z
                );
                aObjGroupWindow[ii] = (GameObject)Instantiate(aObjGroupWindow[0], aGroupWindowPos[ii], aObjGroupWindow[0].transform.localRotation);
                aObjGroupWindow[ii].transform.parent = aObjGroupWindow[0].transform.parent;
                aObjGroupWindow[ii].name = "GroupWindow" + ii;

                aObjGroupIndexOn[ii] = (GameObject)Instantiate(aObjGroupIndexOn[0]);
                aObjGroupIndexOn[ii].transform.parent = aObjGroupIndexOn[0].transform.parent;
                aObjGroupIndexOn[ii].transform.localPosition = new Vector3(
                        fPosXIndex,
                        aObjGroupIndexOn[0].transform.localPosition.y,
                        aObjGroupIndexOn[0].transform.localPosition.z
                );
                aObjGroupIndexOn[ii].name = "GroupIndex" + ii + "_On";

                aObjGroupIndexOff[ii] = (GameObject)Instantiate(aObjGroupIndexOff[0]);
                aObjGroupIndexOff[ii].transform.parent = aObjGroupIndexOff[0].transform.parent;
                aObjGroupIndexOff[ii].transform.localPosition = new Vector3(
                        fPosXIndex,
                        aObjGroupIndexOff[0].transform.localPosition.y,
                        aObjGroupIndexOff[0].transform.localPosition.z
                );
                aObjGroupIndexOff[ii].name = "GroupIndex" + ii + "_Off";
            }
            else {
                aGroupWindowPos[ii] = aObjGroupWindow[ii].transform.localPosition.Duplicate();
                aObjGroupIndexOn[ii].transform.localPosition = new Vector3(
                        fPosXIndex,
                		aObjGroupIndexOn[ii].transform.localPosition.y,
						aObjGroupIndexOn[ii].transform.localPosition.z
				);
                aObjGroupIndexOff[ii].transform.localPosition = new Vector3(
                        fPosXIndex,
						aObjGroupIndexOff[ii].transform.localPosition.y,
						aObjGroupIndexOff[ii].transform.localPosition.z
				);
            }
            fPosXIndex += nGroupIndexDist;

            // Looks the window up by its name, using the array entry as a cache, then sets its
            // formation index and makes this object its message receiver.
            aObjGroupWindow[ii] = this.gameObject.FindFromNameInChildWithCache("GroupWindow" + ii, ref aObjGroupWindow[ii]);
            aGroupWindow[ii] = aObjGroupWindow[ii].GetComponent<GroupWindowParent>();
            aGroupWindow[ii].nFormationIndex = nWorkFormationIndex;
            aGroupWindow[ii].messageReciever = this.gameObject;
			if( GameWorkData.Instance.isExpeditionFormation && GameWorkData.Instance.expedition.GetSpecialDungeonID() != 0 )
			{
				aGroupWindow[ii].bShowFormationIndex = false;
			}
            // Consecutive slots show consecutive formations, wrapping back by FormationUsableCount
            // at FormationDataMax. Example with max 10, count 5 and a start of 7: the slots show
            // 7, 8, 9, 5, 6.
            nWorkFormationIndex++;

            if (nWorkFormationIndex >= GameData.Instance.FormationDataMax)
            {
                nWorkFormationIndex -= GameData.Instance.FormationUsableCount;
            }
            // Adds a long-touch drag component to each window, with this object as its message
            // receiver and no collider or push flash of its own.
            KTUIDragMove dragMove = aObjGroupWindow[ii].AddComponent<KTUIDragMove>();
            dragMove.mouseProcessType = MouseProcessType.LongTouch;
            dragMove.isCreateCollider = false;
            dragMove.messageReciever = this.gameObject; //メッセージ送信先
         dragMove.isFlashOnPush = false;
            // Windows start out settled, so input is allowed until OnUpdate finds one away from
            // its target.
            aisEnableGroupWindow[ii] = true;
        }

        RefreshAreaInfo();
        RefreshExpeditionInfo();
        RefreshAssaultInfo();
        RefreshGroupInfo();



        SetTempConsumables();

        RefreshConsumablesInfo();
        RefreshWarGodInfo();
        RefreshDungeonFeatureInfo();

        RefreshEventBonus();
        RefreshEventBonusInfo();

        // Raid marks bLock on windows whose formation is locked in the event data. Assault locks a
        // window only when its formation has no main member and the assault record reports that
        // deck as locked.
        if (IsRaid())
        {
            if (GameData.Instance.eventWorkData != null)
            {
                for (ii = 0; ii < aGroupWindow.Length; ii++)
                {
                    if (aGroupWindow[ii] != null && GameData.Instance.eventWorkData.IsLockedFormation(GameData.Instance.formationData[aGroupWindow[ii].nFormationIndex].nFormationIndex))
                    {
                        aGroupWindow[ii].bLock = true;
                    }
                }
            }
        }
        else if(GameWorkData.Instance.isAssaultFormation)
        {
            for (ii = 0; ii < aGroupWindow.Length; ii++)
            {
                if (aGroupWindow[ii] != null)
                {
                    bool isExist = false;
                    for (int nNo = 0; nNo < GameDefine.MAX_PLAYER_FORMATION; nNo++)
                    {
                        if (GameData.Instance.formationData[GameData.Instance.formationData[aGroupWindow[ii].nFormationIndex].nFormationIndex].formation[nNo] != null 
                            && GameData.Instance.formationData[GameData.Instance.formationData[aGroupWindow[ii].nFormationIndex].nFormationIndex].formation[nNo].player != null)
                        {
                            isExist = true;
                            break;
                        }
                    }

                    if (isExist == false && GameWorkData.Instance.dataAssaultEvent.dbAssaultData.CheckDeckLocked(GameData.Instance.formationData[aGroupWindow[ii].nFormationIndex].nFormationIndex))
                    {
                        aGroupWindow[ii].bLock = true;
                    }
                }

            }
        }

        //前に使用したアイテムを設定
        if (ClientSettingData.Instance.isPrevConsumableSet == true 
            && GameObject.Find("Consumable_S") == true && prevConsumableSet == true && consumableScript.consumableData == null)
        {
            // The most recent history entry becomes the last used item. This runs only when no
            // item was restored from the editor and items are allowed on this stage.
            var consumableDataList = GameData.Instance.consumableData.GetHistory();
            prevConsumableData = consumableDataList[0];
            OnSelectPrevConsumable();
        }
    }


	/// <summary>
	/// Each frame, every window except the dragged one is moved toward its target, and the map
	/// sprite is swapped in once loaded.
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();
        for (int ii = 0; ii < nUsableFormation; ++ii)
        {
            Vector3 posNext;
            bool isEnabled = true;
            // The dragged window is marked unsettled and is not positioned here.
            if (aObjGroupWindow[ii] == draggingGroup)
            {
                posNext = Vector3.zero;
                isEnabled = false;
                aisEnableGroupWindow[ii] = false;
            }
            else if (draggingGroup != null && ((draggingGroup.transform.localPosition.x > nGroupIndexDist && ii == GetLeftGroupIndex(nGroupIndex))
                || (draggingGroup.transform.localPosition.x < -nGroupIndexDist && ii == GetRightGroupIndex(nGroupIndex))))
            {
                // Once a drag passes the 0.2 dead zone, the neighbour on the revealed side follows
                // the drag offset: dragging right pulls in the left neighbour, dragging left the
                // right one.
                posNext = aGroupWindowPos[ii];
                posNext.x = posNext.x + draggingGroup.transform.localPosition.x;
            }
            else {
                posNext = aGroupWindowPos[ii];
            }

           

            // Every window is activated first. Settled windows other than the centred one are
            // hidden again below while no drag is in progress.
            aObjGroupWindow[ii].SetActive(true);

            if (isEnabled == true)
            {
                Vector3 posSub = posNext - aObjGroupWindow[ii].transform.localPosition;
                // Within 0.001 of its target, a window snaps to it and counts as settled.
                if (posSub.magnitude < 0.001f)
                {
                    aObjGroupWindow[ii].transform.localPosition = posNext;
                    if (draggingGroup == null && ii != nGroupIndex)
                    {
                        aObjGroupWindow[ii].SetActive(false);
                    }
                    aisEnableGroupWindow[ii] = true;
                }
                else {
                    // Frame-rate independent easing: each frame the remaining gap is multiplied by
                    // 0.01 to the power of 3 × deltaTime. At 60 frames per second that covers
                    // about 21% of the gap per frame, and about a millionth of the gap remains
                    // after one second.
                    aObjGroupWindow[ii].transform.localPosition += posSub * (1f - Mathf.Pow(0.01f, 3f * GameMath.DeltaTime()));
                    aisEnableGroupWindow[ii] = false;
                }
            }
        }

        //マップ画像のUpdate
        
        if (GameWorkData.Instance.isExpeditionFormation || GameWorkData.Instance.isAssaultFormation)
        {
            // The sprite is swapped in only after the load finishes. RefreshExpeditionInfo and
            // RefreshAssaultInfo start the load and clear the sprite.
            if (nMapStillID != 0 && mapRenderer != null)
            {
                var data = DungeonStillReader.Instance.Get(nMapStillID, true);
                if (data.isFinish == true && data.resource != mapRenderer.sprite)
                {
                    mapRenderer.sprite = data.resource;
                }
            }
        }
    }

    /// <summary>
    /// Clears the flag that OnAwake set.
    /// </summary>
    protected override void OnDestroyCalled()
    {
        base.OnDestroyCalled();
        GameWorkData.Instance.isBattleGroupSelect = false;
    }

    // 名前から部隊ウィンドウを取得する。
    public GameObject GetGroupObjectFromName(string name)
    {
        // A bare GroupWindow name means the centred window. Otherwise the single character after
        // the 11-letter prefix is parsed as the slot, so only slots 0 to 9 resolve; any other name
        // gives null.
        if (name.Length == 11 && name == "GroupWindow")
        {
            name = string.Format("GroupWindow{0}", nGroupIndex);
        }
        if (name.Length >= 11 && name.Substring(0, 11) == "GroupWindow")
        {
            return aObjGroupWindow[int.Parse(name.Substring(11, 1))];
        }
        return null;
    }

	// ドラッグ中の細部分制御。
    public void OnBeforeDragging(KTUIDragMove.SlidingParam param)
    {
        // Keeps drags on the horizontal axis.
        param.fMoveY = 0f;
    }
	// ドラッグ中。
    public void OnDragging(string name)
    {
        if (draggingGroup != null)
        {
            // Past 1.28 units (0.2 × 6.4) the drag picks a neighbour: dragging right picks the
            // left slot, dragging left the right slot. MoveGroup applies the choice when the drag
            // ends.
            if (draggingGroup.transform.localPosition.x > nGroupIndexDist * 6.4f)
            {
                nNextGroupIndex = GetLeftGroupIndex(nGroupIndex);
            }
            else if (draggingGroup.transform.localPosition.x < -nGroupIndexDist * 6.4f)
            {
                nNextGroupIndex = GetRightGroupIndex(nGroupIndex);
            }
        }
    }
	// ドラッグ開始時。
    public void OnDragStart(string name)
    {
        // A drag only starts when every window has settled. Otherwise draggingGroup stays null,
        // and OnUpdate and OnDragging ignore the drag.
        bool isEnableAll = true;
        for (int ii = 0; ii < nUsableFormation; ++ii)
        {
            if (aisEnableGroupWindow[ii] == false)
            {
                isEnableAll = false;
                break;
            }
        }
        if (isEnableAll == true)
        {
            draggingGroup = GetGroupObjectFromName(name);
        }
    }
    public void OnDragEnd(string name)
    {
        // MoveGroup runs before the drag is cleared. If no threshold was reached, it changes
        // nothing.
        MoveGroup();
        draggingGroup = null;
    }
    public GameObject GetDraggingGroup()
    {
        return draggingGroup;
    }

    /// <summary>
    /// Applies nNextGroupIndex by rotating the target positions one step. It snaps every window
    /// except the old and new centre, whose moves OnUpdate animates, then syncs the mode's saved
    /// formation and refreshes the dependent panels.
    /// </summary>
    protected void MoveGroup()
    {
        if (nNextGroupIndex != nGroupIndex)
        {
            int ii = 0; //カウンタ
            Vector3 posTemp = Vector3.zero;
            // Going left, each slot takes the next slot's target and the last slot takes slot 0's
            // old one. With 5 slots, [0, 6.4, 12.8, 19.2, -6.4] becomes [6.4, 12.8, 19.2, -6.4,
            // 0], so slot 4 moves to the centre and slot 0 moves right.
            if (nNextGroupIndex == GetLeftGroupIndex(nGroupIndex))
            {
                posTemp = aGroupWindowPos[0];
                for (ii = 0; ii < nUsableFormation; ii++)
                {
                    if (ii < nUsableFormation - 1)
                    {
                        aGroupWindowPos[ii] = aGroupWindowPos[(ii + 1)];
                    }
                    else {
                        aGroupWindowPos[ii] = posTemp;
                    }
                    if (ii != nGroupIndex
                            && ii != nNextGroupIndex)
                    {
                        aObjGroupWindow[ii].transform.localPosition = aGroupWindowPos[ii];
                    }
                }
                SoundManager.Instance.PlaySE(SE_ID.Global_Flick);
            }
            else if (nNextGroupIndex == GetRightGroupIndex(nGroupIndex))
            {
                // Going right mirrors this: each slot takes the previous slot's target, and slot 0
                // takes the last slot's old one.
                posTemp = aGroupWindowPos[nUsableFormation - 1];
                for (ii = nUsableFormation - 1; ii >= 0; ii--)
                {
                    if (ii > 0)
                    {
                        aGroupWindowPos[ii] = aGroupWindowPos[ii - 1];
                    }
                    else {
                        aGroupWindowPos[ii] = posTemp;
                    }
                    if (ii != nGroupIndex && ii != nNextGroupIndex)
                    {
                        aObjGroupWindow[ii].transform.localPosition = aGroupWindowPos[ii];
                    }
                }
                SoundManager.Instance.PlaySE(SE_ID.Global_Flick);
            }
            nGroupIndex = nNextGroupIndex;

            // Expedition and assault keep the chosen formation in their own state.
            // RefreshExpeditionInfo reads the expedition value, so this update has to come before
            // it.
            if (GameWorkData.Instance.isExpeditionFormation)
            {
                if (aGroupWindow != null && aGroupWindow[nGroupIndex] != null)
                {
                    GameWorkData.Instance.expedition.nSelectedFormation = aGroupWindow[nGroupIndex].nFormationIndex;
                }
            }
            else if (GameWorkData.Instance.isAssaultFormation)
            {
                if (aGroupWindow != null && aGroupWindow[nGroupIndex] != null)
                {
                    GameWorkData.Instance.dataAssaultEvent.selectFormation = aGroupWindow[nGroupIndex].nFormationIndex;
                }
            }

            RefreshExpeditionInfo();
            RefreshAssaultInfo();
            RefreshGroupInfo();

            RefreshEventBonus();
            RefreshEventBonusInfo();
        }
        // The request is consumed whether or not a move happened.
        nNextGroupIndex = nGroupIndex;
    }

    /// <summary>
    /// Returns the slot after the centred window, wrapping from the last slot to 0. With 5 slots
    /// and nGroupIndex 4 it returns 0.
    /// </summary>
    public int GetRightGroupIndex(int nIndex)
    {
        int nNextGroupIndex = nGroupIndex + 1;
        if (nUsableFormation - 1 < nNextGroupIndex)
        {
            nNextGroupIndex = 0;
        }

        return nNextGroupIndex;
    }
    /// <summary>
    /// Returns the slot before nIndex, wrapping from 0 to the last slot. With 5 slots, 0 gives 4.
    /// </summary>
    public int GetLeftGroupIndex(int nIndex)
    {
        int nNextGroupIndex = nIndex - 1;
        if (0 > nNextGroupIndex)
        {
            nNextGroupIndex = nUsableFormation - 1;
        }

        return nNextGroupIndex;
    }


	/// <summary>エリア情報を更新する。</summary>
	public void RefreshAreaInfo()
	{
        // An expedition with a selection, or assault, hides the stage panel. Assault also switches
        // to the newer item picker when one is set.
        if ((GameWorkData.Instance.isExpeditionFormation && cSelectedExpedition != null && cSelectedExpeditionDifficulty != null) || GameWorkData.Instance.isAssaultFormation)
        {
            this.gameObject.FindFromNameInChild("AreaInfo").SetActive(false);

            if(GameWorkData.Instance.isAssaultFormation == true && this.objectConsumableSelectNew != null)
            {
                objectConsumableSelect = objectConsumableSelectNew;
            }

            return;
        }

		ConstDungeonDetail cDungeon = ConstData.Instance.dungeonDetail[nSelectedStage];

        // The energy shown is the same LimitEventData value that StartButton confirms.
        int nEnergyNeed = LimitEventData.GetNeedEnergy_LimitCampaign(cDungeon.nNeedEnergy, cDungeon.id);

        this.gameObject.ChangeText("Time_Param", string.Format(StringExtension.Localize("{0}秒"), cDungeon.limitTime));
        this.gameObject.ChangeText("Turn_Param", cDungeon.limitTurn.ToString());
        this.gameObject.ChangeText("BattleNum_Param", cDungeon.battleNum.ToString());
        this.gameObject.ChangeText("Energy_Param", nEnergyNeed.ToString());

        // The hell condition help is shown for skill dungeons and for sub dungeons whose condition
        // is valid, the same test the HellConditionHelp button uses.
        if (cDungeon.nSkillDungeon > 0 || (cDungeon.subDungeon != null && cDungeon.subDungeon.IsHellConditionValid(WorldType.Auto)))
        {
            objHellConditionDetail.SetActive(true);
        }
        else
        {
            objHellConditionDetail.SetActive(false);
        }

        if (this.objectConsumableSelectNew != null)
        {
            objectConsumableSelect = objectConsumableSelectNew;
        }
	}

	/// <summary>
	/// Shows the event bonus button when a player bonus row, an item bonus row, or any group
	/// ranking entry with a bonus exists for the matching ranking.
	/// </summary>
	public void RefreshEventBonus()
	{
		if( objEventBonusButton != null )
        {
            bool display = false;

            if(rankingBonusPlayerList != null && rankingBonusPlayerList.Length > 0)
            {
                display = true;
            }

            if(rankingBonusItemList != null && rankingBonusItemList.Length > 0)
            {
                display = true;
            }

            if(rankingInfo != null && GameWorkData.Instance.dailyGroupRankingManager.ContainsKey(rankingInfo.rankingID) == true)
            {
                GroupRankingManager manager = GameWorkData.Instance.dailyGroupRankingManager[rankingInfo.rankingID];
                foreach(KeyValuePair<int, GroupRankingDataOne> pair in manager.ranking_list)
                {
                    if(pair.Value.ranking_bonus > 0)
                    {
                        display = true;
                        haveEventRankingBonus = true;
                        break;
                    }
                }
            }

			objEventBonusButton.SetActive(display);
		}
	}
	
	/// <summary>
	/// Lazily finds the first valid ranking whose event dungeon list contains the selected home
	/// event. A null result is not cached, so the search repeats on each access until one is found.
	/// </summary>
	private RankingInfo	__rankingInfo = null;
	public RankingInfo rankingInfo
	{
		get {
			if( __rankingInfo == null && GameWorkData.Instance.cHome_SelectedEventData != null )
			{
				__rankingInfo = System.Array.Find(GameWorkData.Instance.rankingInfoList, x => x.isValid() && x.eventDungeonID.IsContains(GameWorkData.Instance.cHome_SelectedEventData.nEventID) );
			}
			return __rankingInfo;
		}
	}
	
	/// <summary>
	/// Lazily filtered bonus rows of the matching ranking that target players. FindAll yields an
	/// array, possibly empty, which is then kept for the life of this screen.
	/// </summary>
	private RankingBonusPlayerData[] __rankingBonusPlayerList = null;
	public RankingBonusPlayerData[] rankingBonusPlayerList
	{
		get {
			if( __rankingBonusPlayerList == null && this.rankingInfo != null )
			{
                __rankingBonusPlayerList = System.Array.FindAll(GameWorkData.Instance.rankingBonusPlayerList, x => x.isValid() && x.nRankingID == rankingInfo.rankingID && x.isTargetPlayers()
        );
			}
			return __rankingBonusPlayerList;
		}
	}
	
	/// <summary>
	/// The same filter for rows that target items. Only its length is used on this screen.
	/// </summary>
	private RankingBonusPlayerData[] __rankingBonusItemList = null;
	public RankingBonusPlayerData[] rankingBonusItemList
	{
		get {
			if( __rankingBonusItemList == null && this.rankingInfo != null )
			{
                __rankingBonusItemList = System.Array.FindAll(GameWorkData.Instance.rankingBonusPlayerList, x => x.isValid() && x.nRankingID == rankingInfo.rankingID && x.isTargetItems()
        );
			}
			return __rankingBonusItemList;
		}
	}

	/// <summary>
	/// Adds up the event bonus percentage for the shown formation and item, and shows it only when
	/// positive.
	/// </summary>
	public void RefreshEventBonusInfo()
	{
		if( objEventBonusParent != null )
		{
			int nPlus = 0;

			if( rankingBonusPlayerList != null )
			{
				// Formation index: (nWorkFormationIndex - nStartIndex + nGroupIndex) modulo the
				// slot count. Example with nWorkFormationIndex 5, nStartIndex 0, 5 slots and slot
				// 2: (5 + 2) % 5 = 2.
				int nIndex = nWorkFormationIndex - nStartIndex;
				nIndex = ( nIndex + nGroupIndex ) % nUsableFormation;
				FormationData formationData = GameData.Instance.formationData[nIndex];

				// Each main member, each of the up to three sub members checked here, and the
				// friend player add the effect value of every type 1 bonus row that targets them.
				// Two matching rows on one member both count.
				foreach( FormationDataPlayer p in formationData.formation )
				{
					if( p.player != null )
					{
						foreach( RankingBonusPlayerData b in rankingBonusPlayerList )
						{
							if( b.nBonusType == 1 && b.IsTarget(p.player.playerData) )
							{
								nPlus += b.nEffectValue;
							}
						}
					}
				}

				for (int x = 0; x < 3; x++)
				{
					PlayerData p = formationData.getSubMember(x);
					if (p != null)
					{
						foreach (RankingBonusPlayerData b in rankingBonusPlayerList)
						{
							if (b.nBonusType == 1 && b.IsTarget(p.playerData))
							{
								nPlus += b.nEffectValue;
							}
						}
					}
				}

				if( GameWorkData.Instance.friendPlayerData != null )
				{
					foreach( RankingBonusPlayerData b in rankingBonusPlayerList )
					{
						if( b.nBonusType == 1 && b.IsTarget(GameWorkData.Instance.friendPlayerData.playerData) )
						{
							nPlus += b.nEffectValue;
						}
					}
				}
			}

            //アイテムの持つ効果を計算する
            if (consumablesData != null)
            {
                if (consumablesData.nEffectKind == (int)E_CONSUMABLES_TYPE.RANKING_POINT_UP)
                {
                    // Ranking point items pack the event id in the last three digits and the bonus
                    // above them. For example, 15012 gives event 12 and bonus 15, which counts
                    // only when event 12 is the selected one.
                    int nEventID = consumablesData.nEffectValue % 1000;
                    int nBonus = Mathf.FloorToInt(consumablesData.nEffectValue / 1000);
                    if (GameWorkData.Instance.cHome_SelectedEventData != null && GameWorkData.Instance.cHome_SelectedEventData.nEventID == nEventID)
                    {
                        nPlus += nBonus;
                    }
                }

                // The same effect value is also looked up as a passive skill id. Each of its four
                // effects of type IncreaseRankingPoint adds its parameter.
                ConstPassiveSkill cConstPassiveSkill = ConstData.Instance.passiveSkill[consumablesData.nEffectValue];

                if (cConstPassiveSkill != null)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        //効果IDがイベントポイントアップだった場合
                        if (cConstPassiveSkill.effect[i].nID == (int)PassiveSkillEffectID.IncreaseRankingPoint)
                        {
                            //効果を計算して反映
                            nPlus += cConstPassiveSkill.effect[i].nParam;
                        }
                    }
                }
            }

			// The player's own group ranking bonus is added when it is positive.
			if( this.rankingInfo != null && GameWorkData.Instance.dailyGroupRankingManager.ContainsKey(rankingInfo.rankingID))
			{
				GroupRankingManager manager = GameWorkData.Instance.dailyGroupRankingManager[this.rankingInfo.rankingID];

                GroupRankingDataOne own = manager.GetGroupOwn();
                if (own != null && own.ranking_bonus > 0)
                {
                    nPlus += own.ranking_bonus;
                }
			}

			// A total of zero or less hides both the info and its parent.
			if( nPlus > 0 )
			{
                objEventBonusInfo.ChangeText(string.Format(StringExtension.Localize("{0}%"), nPlus));
				objEventBonusInfo.SetActive(true);
				objEventBonusParent.SetActive(true);
			}
			else
			{
				objEventBonusInfo.SetActive(false);
				objEventBonusParent.SetActive(false);
			}
		}
	}

    public void RefreshExpeditionInfo()
    {
		// An expedition without a selection hides the formation editor button. Any other mode, or
		// a missing selection, hides the expedition panel and stops.
		if( GameWorkData.Instance.isExpeditionFormation )
		{
			if( this.cSelectedExpedition == null || this.cSelectedExpeditionDifficulty == null )
			{
				this.gameObject.FindFromNameInChild("FormationButton").SetActive(false);
			}
		}

        if (GameWorkData.Instance.isExpeditionFormation == false || this.cSelectedExpedition == null || this.cSelectedExpeditionDifficulty == null)
        {
            this.gameObject.FindFromNameInChild("ExpeditionInfo").SetActive(false);
            return;
        }

		ConstExpeditionDungeon eDungeon = ConstData.Instance.expeditionDungeon[this.cSelectedExpedition.nDungeonID];
        if (eDungeon == null)
        {
            return;
        }

        ConstDungeonCategory cDungeon = ConstData.Instance.dungeonCategory[eDungeon.nDungeonID];
        ExpeditionModifierOne expeditionModifier = GameWorkData.Instance.expedition.GetModifierByCategory(this.cSelectedExpedition.nCategory);

		GameObject objExpeditionInfo_ = this.gameObject.FindFromNameInChild("ExpeditionInfo");

        int nTempMapStillID = 0;

        if (cDungeon != null)
        {
            nTempMapStillID = cDungeon.nMapStillID;
        }

        // The map still loads only when the category's still id changes. The sprite stays empty
        // until OnUpdate sees the load finish.
        if(nTempMapStillID != 0 && nTempMapStillID != nMapStillID)
        {
            nMapStillID = nTempMapStillID;

            mapRenderer = objExpeditionInfo_.GetComponentInChildren<SpriteRenderer>();
            mapRenderer.sprite = null;
            DungeonStillReader.Instance.Get(nMapStillID, true);
        }

        objExpeditionInfo_.FindFromNameInChild("TextName").ChangeText(eDungeon.name);


		// ボーナス倍率。
		int nBouns1 = 0;
		string szBouns = string.Empty;
        int nBonusType1 = 0;
        nExpeditionInstructionPnum1 = 0;
		ConstExpeditionInstruction cEI;
		// Up to three instructions contribute. Their names are joined with " / ", and each one's
		// evaluation and discovery bonus is later multiplied by the number of members that match
		// it. A missing entry contributes nothing.
		if (this.cSelectedExpedition.nInstructionID1 > 0)
		{
			cEI = ConstData.Instance.expeditionInstruction[this.cSelectedExpedition.nInstructionID1];
			if (cEI != null)
			{
				szBouns = cEI.name;
				nBouns1 = cEI.nEvaluationBonus;
                nBonusType1 = cEI.nSpecialDungeonDiscoveryRateUp;
			}
		}
		int nBouns2 = 0;
        int nBonusType2 = 0;
        nExpeditionInstructionPnum2 = 0;
        if (this.cSelectedExpedition.nInstructionID2 > 0)
		{
			cEI = ConstData.Instance.expeditionInstruction[this.cSelectedExpedition.nInstructionID2];
			if (cEI != null)
			{
				szBouns += " / " + cEI.name;
				nBouns2 = cEI.nEvaluationBonus;
                nBonusType2 = cEI.nSpecialDungeonDiscoveryRateUp;
            }
		}

        int nBouns3 = 0;
        int nBonusType3 = 0;
        nExpeditionEventPowerInstructionPnum = 0;
        if (this.cSelectedExpedition.nEventPowerInstruction > 0)
		{
			cEI = ConstData.Instance.expeditionInstruction[this.cSelectedExpedition.nEventPowerInstruction];
			if(cEI != null)
			{
				szBouns += " / " + cEI.name;
				nBouns3 = cEI.nEvaluationBonus;
                nBonusType3 = cEI.nSpecialDungeonDiscoveryRateUp;
            }
		}

		// Member counts use the expedition's saved formation, which MoveGroup updates before
		// calling this method.
		int nIndex = GameWorkData.Instance.expedition.nSelectedFormation;
		foreach(FormationDataPlayer p in GameData.Instance.formationData[nIndex].formation)
		{
            if(p != null && p.player != null)
            {
                if(p.player.isMatchExpeditionInstruction(this.cSelectedExpedition.nInstructionID1) == true)
                {
                    nExpeditionInstructionPnum1++;
                }
                if(p.player.isMatchExpeditionInstruction(this.cSelectedExpedition.nInstructionID2) == true)
                {
                    nExpeditionInstructionPnum2++;
                }
                if(p.player.isMatchExpeditionInstruction(this.cSelectedExpedition.nEventPowerInstruction) == true)
                {
                    nExpeditionEventPowerInstructionPnum++;
                }
            }
		}

		int nBouns4 = 0;
		int nBonusType4 = 0;

        // Modifier bonus instructions apply only when no event power instruction is set. Only the
        // first valid one's name is appended, but every valid one adds its bonuses once per
        // matching member.
        if(cSelectedExpedition.nEventPowerInstruction == 0 && expeditionModifier.aBonusInstructions.Length > 0)//イベントポイントブーストをやっていない場合
        { 
            bool bFirst = true;
		    foreach( int nID in expeditionModifier.aBonusInstructions )
            {
                ConstExpeditionInstruction cInstruction = ConstData.Instance.expeditionInstruction[nID];
                if( cInstruction != null )
                {
                    if( bFirst == true )
                    {
                        szBouns += " / " + cInstruction.name;
                        bFirst = false;
                    }
                    foreach( FormationDataPlayer p in GameData.Instance.formationData[nIndex].formation)
                    {
                        if( p != null && p.player != null && p.player.isMatchExpeditionInstruction(nID) == true )
                        {
                            nBouns4 += cInstruction.nEvaluationBonus;
                            nBonusType4 += cInstruction.nSpecialDungeonDiscoveryRateUp;
                        }
                    }
                }
            }
        }

		// Bonus characters add their great success and discovery bonuses when they are in the
		// formation. With none, the BonusPlayers button is hidden.
		ExpeditionBonusCharacter[] bonusCharacterArray = GameWorkData.Instance.expedition.GetBonusCharacterForDungeon(this.cSelectedExpedition.nDungeonID).ToArray();
		if (bonusCharacterArray.Length > 0) {
			foreach (FormationDataPlayer p in GameData.Instance.formationData[nIndex].formation) {
				foreach (ExpeditionBonusCharacter bc in bonusCharacterArray) {
					if (p != null && p.player != null && p.player.id == bc.nPlayerID) {
						nBouns4 += bc.nGreatSuccessBonus;
						nBonusType4 += bc.nDiscoveryBonus;
					}
				}
			}
		} else {
			GameObject objPlayers = objExpeditionInfo_.FindFromNameInChild("BonusPlayers");
			objPlayers.SetActive(false);
		}



        // The combined modifier and character bonus is pushed to the expedition state under the
        // selection's sort id.
        GameWorkData.Instance.expedition.UpdateExpeditionAdditionalInstructionBonus(this.cSelectedExpedition.nSortID, nBouns4, nBonusType4);

		objExpeditionInfo_.FindFromNameInChild("TextBonus1").ChangeText(szBouns);

		objExpeditionInfo_.FindFromNameInChild("TextTimeLimit").ChangeText(this.cSelectedExpeditionDifficulty.nTimeLimit.ToString());

		// Example: instruction 1 with bonus 10 and 2 matching members, instruction 2 with bonus 5
		// and 1 member, no event power, nBouns4 of 15 and a modifier rate of 10 give 20 + 5 + 0 +
		// 15 + 10 = 50%. The display is capped at 100.
		int nEvaluation = (nBouns1 * nExpeditionInstructionPnum1) + (nBouns2 * nExpeditionInstructionPnum2) + (nBouns3 * nExpeditionEventPowerInstructionPnum) + nBouns4;
		if (expeditionModifier.nGreatSuccessRate > 0)
		{
			nEvaluation += expeditionModifier.nGreatSuccessRate;
		}
		GameObject objEvaluation = objExpeditionInfo_.FindFromNameInChild("Evaluation_Param");
		if (objEvaluation != null)
		{
			objEvaluation.ChangeText(string.Format("{0}%", Mathf.Min(nEvaluation, 100)));
			if (expeditionModifier.nGreatSuccessRate > 0)
			{
				objEvaluation.SetObjectColor(GameColor.PlusValue);
			}
		}

		int nDiscovery = 0;

		string szResultDungeon = string.Empty;

		ExpeditionDataOne eDataOne = GameWorkData.Instance.expedition.GetData(this.cSelectedExpedition.nDungeonID);
		if (eDataOne != null)
		{
			// The discovery rate adds each instruction's discovery bonus times its matching
			// members, the expedition's base rate and the modifier rate, capped at 100.
			nDiscovery = (nBonusType1 * nExpeditionInstructionPnum1) + (nBonusType2 * nExpeditionInstructionPnum2) + (nBonusType3 * nExpeditionEventPowerInstructionPnum) + eDataOne.nDiscoveryRate + expeditionModifier.nSpecialDungeonRate;

            if (nDiscovery > 100)
            {
                nDiscovery = 100;
            }

			if( eDataOne.nReservedSpecialDungeonRule > 0 )
			{
				ConstExpeditionSpecialDungeonRule cSpecialRule = ConstData.Instance.expeditionSpecialDungeonRule[eDataOne.nReservedSpecialDungeonRule];

				if( cSpecialRule != null )
				{
					szResultDungeon = cSpecialRule.name;
				}
			}
		}
		else
		{//なぜか遠征IDの情報がなかった(メインメニューに復帰)
			// Missing expedition data sends OnBackExpeditionSelect to the receiver, and the rest
			// of the panel is still filled with 0% and no rule name.
			objMessageReciever.SendMessage("OnBackExpeditionSelect");
		}
		
	    objExpeditionInfo_.FindFromNameInChild("SpecialDungeon_Param").ChangeText(string.Format("{0}%", nDiscovery));

		// Reaching 100%, or having a modifier boost, uses the PlusValue colour; otherwise
		// YellowNum.
		if( nDiscovery >= 100 || expeditionModifier.nSpecialDungeonRate > 0 )
		{
			objExpeditionInfo_.FindFromNameInChild("SpecialDungeon_Param").SetObjectColor(GameColor.PlusValue);
		}
		else
		{
			objExpeditionInfo_.FindFromNameInChild("SpecialDungeon_Param").SetObjectColor(GameColor.YellowNum);
		}

		objExpeditionInfo_.FindFromNameInChild("SpecialDungeonRule_Param").ChangeText(szResultDungeon);
    }

    /// <summary>
    /// Hides the assault panel unless every assault selection is present, the same test StartButton
    /// uses. A missing master row returns early and leaves the panel as it is.
    /// </summary>
    public void RefreshAssaultInfo()
    {
        //このダンジョンは存在しない
        if (GameWorkData.Instance.isAssaultFormation == false
            || GameWorkData.Instance.dataAssaultEvent == null 
            || GameWorkData.Instance.dataAssaultEvent.selectedData == null
            || GameWorkData.Instance.dataAssaultEvent.selectedFloor == 0
            || GameWorkData.Instance.dataAssaultEvent.selectedDiff == 0
            || GameWorkData.Instance.dataAssaultEvent.selectedOrder[0] == 0
            || GameWorkData.Instance.dataAssaultEvent.selectedOrder[1] == 0
            || GameWorkData.Instance.dataAssaultEvent.dbAssaultData == null)
        {
            this.gameObject.FindFromNameInChild("AssaultInfo").SetActive(false);
            return;
        }

        //このダンジョンは存在しない
        ConstAssaultDungeon cAssaultDungeon = ConstData.Instance.assaultDungeon[GameWorkData.Instance.dataAssaultEvent.selectedData.nEventID];
        if (cAssaultDungeon == null)
        {
            return;
        }

        ConstAssaultDungeonLevel cAssaultDungeonLevel = ConstData.Instance.assaultDungeonLevel[GameWorkData.Instance.dataAssaultEvent.selectedFloor];
        if (cAssaultDungeonLevel == null)
        {
            return;
        }

        ConstAssaultDifficulty cAssaultDifficulty = ConstData.Instance.assaultDifficulty[GameWorkData.Instance.dataAssaultEvent.selectedDiff];
        if (cAssaultDifficulty == null)
        {
            return;
        }

        // The hell condition help is only switched on here, never off.
        if (cAssaultDungeonLevel.IsHellConditionValid() == true)
        {
            objHellConditionDetail.SetActive(true);
        }

        GameObject objBase = this.gameObject.FindFromNameInChild("AssaultInfo");

        int nTempMapStillID = 0;

        if (cAssaultDungeon != null)
        {
            nTempMapStillID = cAssaultDungeon.nBannerID;
        }

        // The banner load uses the same change test as the expedition map.
        if (nTempMapStillID != 0 && nTempMapStillID != nMapStillID)
        {
            nMapStillID = nTempMapStillID;

            mapRenderer = objBase.GetComponentInChildren<SpriteRenderer>();
            mapRenderer.sprite = null;
            DungeonStillReader.Instance.Get(nMapStillID, true);
        }
        objBase.FindFromNameInChild("TextName").ChangeText(cAssaultDungeon.name);
        objBase.FindFromNameInChild("TextFloor").ChangeText(cAssaultDungeonLevel.szDisplayName);
        objBase.FindFromNameInChild("TextDifficulty").ChangeText(cAssaultDifficulty.szDisplayName);
        // The remaining count is shown as the record's value over the master maximum, for example
        // 3/5.
        objBase.FindFromNameInChild("Remain").ChangeText(GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nRemain + "/" + cAssaultDungeon.nRemain);
        objBase.FindFromNameInChild("Move").ChangeText(cAssaultDifficulty.nMove.ToString());
    }

	public void RefreshGroupInfo()
	{
		// Lights the dot at the same modulo index RefreshEventBonusInfo uses and darkens all the
		// others, then re-evaluates the start button.
		int nIndex = nWorkFormationIndex - nStartIndex;
		nIndex = (nIndex + nGroupIndex) % nUsableFormation;

		int ii = 0; //カウンタ
		for (ii = 0; ii < nUsableFormation; ii++)
		{
			if (ii == nIndex)
			{
                GameObject objectTmp1 = this.gameObject.FindFromNameInChildWithCache("GroupIndex" + ii + "_On", ref aObjGroupIndexOn[ii]);
				objectTmp1.SetActive(true);
                GameObject objectTmp2 = this.gameObject.FindFromNameInChildWithCache("GroupIndex" + ii + "_Off", ref aObjGroupIndexOff[ii]);
                objectTmp2.SetActive(false);
			}
			else {
                GameObject objectTmp1 = this.gameObject.FindFromNameInChildWithCache("GroupIndex" + ii + "_On", ref aObjGroupIndexOn[ii]);
				objectTmp1.SetActive(false);
                GameObject objectTmp2 = this.gameObject.FindFromNameInChildWithCache("GroupIndex" + ii + "_Off", ref aObjGroupIndexOff[ii]);
                objectTmp2.SetActive(true);
			}
		}

        if (IsRaid())
        {
            nIndex += 20;
        }
        else if (GameWorkData.Instance.isAssaultFormation)
        {
            nIndex += 30;
        }
        else if (ConstData.Instance.dungeonDetail[nSelectedStage].isForceEvent)
        {
            nIndex += 10;
        }

        if(GameWorkData.Instance.isAssaultFormation)
        {
            nIndex += 10;
        }

        buttonGoBattle.enable = IsEnableGoBattle(nIndex);
	}

    public void RefreshWarGodInfo()
    {
        // Expedition hides the war god panel entirely.
        if (GameWorkData.Instance.isExpeditionFormation)
        {
            objWarGod.SetActive(false);
            return;
        }

        ConstDungeonDetail detail = ConstData.Instance.dungeonDetail[nSelectedStage];
        ConstAssaultDungeonLevel cAssaultDungeonLevel = ConstData.Instance.assaultDungeonLevel[GameWorkData.Instance.dataAssaultEvent.selectedFloor];

        // Tutorial dungeons hide both the panel and the no-war-god marker.
        if(detail.IsTutorialDungeon())//チュートリアルダンジョンであるといの表示なし
        {
            objWarGod.SetActive(false);
            objNoWarGod.SetActive(false);
        }
        //戦神召喚条件がついている場合
        else if (detail.subDungeon != null && detail.subDungeon.IsHellConditionValid(WorldType.Auto) == true && detail.subDungeon.HasHellConditionType(HellConditionType.NoWarGod)
            || GameWorkData.Instance.isAssaultFormation == true && cAssaultDungeonLevel.IsHellConditionValid() == true && cAssaultDungeonLevel.HasHellConditionType(HellConditionType.NoWarGod))
        {
            // A NoWarGod hell condition keeps the panel visible but disabled, with text instead of
            // an icon and the marker shown.
            objWarGod.SetActive(true);
            objWarGodIcon.SetActive(false);
            objWarGodText.SetActive(true);
            btnWarGodButton.disable = true;
            btnWarGodButton.isFlashOnPush = false;
            objNoWarGod.SetActive(true);
        }
        else if (nWarGod != GameWorkData.Instance.nSelectedWarGod)
        {
            // Updates only when the selection has changed since the last call: the icon is tinted
            // with the war god's colour when one is chosen, text is shown otherwise, and the whole
            // panel is hidden while war gods are not yet enabled.
            nWarGod = GameWorkData.Instance.nSelectedWarGod;
            if (ProgressManager.IsWarGodEnabled())
            {
                objWarGod.SetActive(true);

                if (nWarGod > 0 && ConstData.Instance.warGodData[nWarGod] != null)
                {
                    objWarGodIcon.SetActive(true);
                    objWarGodText.SetActive(false);

                    SpriteRenderer sr = objWarGodIcon.GetComponent<SpriteRenderer>();
                    if (sr != null)
                    {
                        sr.color = ConstData.Instance.warGodData[nWarGod].iconColor;
                    }
                }
                else {
                    objWarGodIcon.SetActive(false);
                    objWarGodText.SetActive(true);
                }
            }
            else {
                objWarGod.SetActive(false);
            }
        }
        else if(0 < GameData.Instance.warGodData.Count())
        {
            // With no change, the panel is shown if the player owns any war god and hidden
            // otherwise.
            objWarGod.SetActive(true);
        }
        else
        {
            objWarGod.SetActive(false);
        }


    }
	public void RefreshConsumablesInfo()
	{
        // The text objects are found by name, with the serialized fields used as caches.
        GameObject objName = this.gameObject.FindFromNameInChildWithCache("Consumables_Param", ref objConsumablesParam);
        GameObject objExplain = this.gameObject.FindFromNameInChildWithCache("Consumables_Param2", ref objConsumablesParam2);

        ConstAssaultDungeonLevel cAssaultDungeonLevel = ConstData.Instance.assaultDungeonLevel[GameWorkData.Instance.dataAssaultEvent.selectedFloor];
        ConstDungeonDetail detail = ConstData.Instance.dungeonDetail[nSelectedStage];

        // A NoConsumable hell condition, on an assault floor or a sub dungeon, shows the panel
        // with a not-allowed text, disables the picker and stops the last item from being
        // auto-selected.
        if (GameWorkData.Instance.isAssaultFormation == true && cAssaultDungeonLevel.IsHellConditionValid() == true && cAssaultDungeonLevel.HasHellConditionType(HellConditionType.NoConsumable))
        {
            objName.ChangeText(string.Format(StringExtension.Localize("出陣式不可")));
            objExplain.ChangeText(string.Format(StringExtension.Localize("出陣式はできません")));
            objectConsumableSelect.SetActive(true);
            consumableScript.gameObject.SetActive(true);
            objName.SetActive(true);
            objExplain.SetActive(true);
            btnConsumableButton.disable = true;
            btnConsumableButton.isFlashOnPush = false;
            objNoConsumable.SetActive(true);
            prevConsumableSet = false;
        }
        else if (detail.subDungeon != null && detail.subDungeon.IsHellConditionValid(WorldType.Auto) == true && detail.subDungeon.HasHellConditionType(HellConditionType.NoConsumable))
        {
            objName.ChangeText(string.Format(StringExtension.Localize("出陣式不可")));
            objExplain.ChangeText(string.Format(StringExtension.Localize("出陣式はできません")));
            objectConsumableSelect.SetActive(true);
            consumableScript.gameObject.SetActive(true);
            objName.SetActive(true);
            objExplain.SetActive(true);
            btnConsumableButton.disable = true;
            btnConsumableButton.isFlashOnPush = false;
            objNoConsumable.SetActive(true);
            prevConsumableSet = false;
        }
        else if (ProgressManager.IsBattleCeremonyEnable(this.nSelectedStage))
        {
            // When the item ceremony is enabled for this stage, the panel shows the selected
            // item's name and explanation (blank when none), and auto-select is allowed.
            if (consumablesData != null)
            {
                objName.ChangeText(consumablesData.name);
                objExplain.ChangeText(consumablesData.strExplain);
            }
            else {
                objName.ChangeText(string.Empty);
                objExplain.ChangeText(string.Empty);
            }

            objectConsumableSelect.SetActive(true);
            consumableScript.gameObject.SetActive(true);
            objName.SetActive(true);
            objExplain.SetActive(true);
            prevConsumableSet = true;
        }
        else {
            // Otherwise the whole item area is hidden and auto-select is off.
            objectConsumableSelect.SetActive(false);
            consumableScript.gameObject.SetActive(false);
            objName.SetActive(false);
            objExplain.SetActive(false);
            prevConsumableSet = false;
        }
	}

    public void RefreshDungeonFeatureInfo()
    {
        // There is no feature button in expedition or assault mode. Elsewhere it is shown only
        // when the stage has at least one feature entry.
        if(GameWorkData.Instance.isExpeditionFormation == true || GameWorkData.Instance.isAssaultFormation == true)
        {
            objDungeonFeatureButton.SetActive(false);
            return;
        }

        ConstDungeonDetail detail = ConstData.Instance.dungeonDetail[nSelectedStage];
        Dictionary<string, string> featureList = DungeonFeatureFunc.GetFeatureList(detail);

        objDungeonFeatureButton.SetActive(0 < featureList.Count);
    }

    /// <summary>
    /// Decides whether the formation at nIndex may start. The checks run in order and the first
    /// failure decides the answer.
    /// </summary>
    private bool IsEnableGoBattle(int nIndex)
    {
		if( GameWorkData.Instance.isExpeditionFormation )
		{
			if( GameWorkData.Instance.expedition.GetSpecialDungeonID() != 0 )
			{
				// nop
			}
			else
			{
				// Outside a special expedition dungeon, a usable formation count that differs from
				// the one captured in OnStart shows a message. It then rebuilds this UI on the
				// home scene, or returns home from any other scene, and answers false.
				if( GameData.Instance.FormationUsableCount != nUsableFormation )
				{
					KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
					StartCoroutine(yesNo.Message(StringExtension.Localize("編成枠数が変わりました")));

					if(GameController.Instance.scene == GameController.GameScene.Home)
					{
						if( HomeMain.Instance != null )
						{
							HomeMain.Instance.ReCreateBattleGroupSelectUI();
						}
					}
					else
					{
						GameController.Instance.ChangeScene(GameController.GameScene.Home);
					}
					return false;
				}
			}
		}
		else
		{
			if( GameData.Instance.FormationUsableCount != nUsableFormation )
			{
				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				StartCoroutine(yesNo.Message(StringExtension.Localize("編成枠数が変わりました")));

				if(GameController.Instance.scene == GameController.GameScene.Home)
				{
					if( HomeMain.Instance != null )
					{
						HomeMain.Instance.ReCreateBattleGroupSelectUI();
					}
				}
				else
				{
					GameController.Instance.ChangeScene(GameController.GameScene.Home);
				}
				return false;
			}
		}

		if( GameWorkData.Instance.isExpeditionFormation )
		{
			if( GameWorkData.Instance.expedition.GetSpecialDungeonID() != 0 )
			{
				// 特殊
			}
			else
			{
				// An expedition outside a special dungeon ignores nIndex and only needs one main
				// member in the expedition's saved formation.
				nIndex = GameWorkData.Instance.expedition.nSelectedFormation;
				for (int nNo = 0; nNo < GameDefine.MAX_PLAYER_FORMATION; nNo++)
				{
					if (GameData.Instance.formationData[nIndex].formation[nNo] != null && GameData.Instance.formationData[nIndex].formation[nNo].player != null)
					{
						return true;
					}
				}
				return false;
			}
		}


        bool bEnableGoBattle = true;
        bool bForceEvent = false;

        if (GameWorkData.Instance.isAssaultFormation)
        {
            ConstAssaultDungeonLevel cAssaultDungeonLevel = ConstData.Instance.assaultDungeonLevel[GameWorkData.Instance.dataAssaultEvent.selectedFloor];
            // On assault floors with a valid hell condition, that condition judges the formation
            // together with the friend player.
            if (GameWorkData.Instance.isAssaultFormation == true && cAssaultDungeonLevel.IsHellConditionValid() == true)
            {
                bEnableGoBattle = cAssaultDungeonLevel.CheckHellCondition(nIndex, GameWorkData.Instance.friendPlayerData);
            }
        }
        else
        {
            ConstDungeonDetail detail = ConstData.Instance.dungeonDetail[nSelectedStage];
            // A skill dungeon needs the event's player among the main members and no valid sub
            // member. Otherwise a valid sub dungeon hell condition decides.
            if (detail.nSkillDungeon > 0)
            {
                bEnableGoBattle = false;

                ConstSkillUpgradeEvent cEvent = ConstData.Instance.skillUpgrade[detail.nSkillDungeon];

                for (int nNo = 0; nNo < GameDefine.MAX_PLAYER_FORMATION; nNo++)
                {
                    if (GameData.Instance.formationData[nIndex].formation[nNo] != null && GameData.Instance.formationData[nIndex].formation[nNo].player != null && GameData.Instance.formationData[nIndex].formation[nNo].player.id == cEvent.nPlayerID)
                    {
                        bEnableGoBattle = true;
                    }
                }

                if (bEnableGoBattle == true && GameData.Instance.formationData[nIndex].subMemberValidCount() > 0)
                {
                    bEnableGoBattle = false;
                }
            }
            else if (detail.subDungeon != null && detail.subDungeon.IsHellConditionValid(WorldType.Auto) == true)
            {
                bEnableGoBattle = detail.subDungeon.CheckHellCondition(nIndex, GameWorkData.Instance.friendPlayerData);
            }

            bForceEvent = detail.isForceEvent;
        }

        if (bEnableGoBattle)
        {
			if( GameWorkData.Instance.isExpeditionFormation == false )
			{
				// While an expedition is running, any main or sub member who is away on it blocks
				// the start.
				if( GameWorkData.Instance.expedition != null && GameWorkData.Instance.expedition.onExpedition() )
				{
					for (int nNo = 0; nNo < GameDefine.MAX_PLAYER_FORMATION; nNo++)
					{
						if( GameData.Instance.formationData[nIndex].formation[nNo] != null && GameData.Instance.formationData[nIndex].formation[nNo].player != null)
						{
							if(GameWorkData.Instance.expedition.isExpeditionPlayer(GameData.Instance.formationData[nIndex].formation[nNo].player) == true)
							{
								bEnableGoBattle = false;
								break;
							}
						}
					}
					
					for (int nNo = 0; nNo < GameDefine.MAX_BATTLE_SUB_MEMBER; nNo++)
					{
						PlayerData submember = GameData.Instance.formationData[nIndex].getSubMember(nNo);
						if(submember != null && GameWorkData.Instance.expedition.isExpeditionPlayer(submember) == true)
						{
							bEnableGoBattle = false;
							break;
						}
					}
				}
			}

            // A raid needs at least one main member and a formation that is not locked.
            if (IsRaid() == true)
            {
                bool isExist = false;

                for (int nNo = 0; nNo < GameDefine.MAX_PLAYER_FORMATION; nNo++)
                {
                    if (GameData.Instance.formationData[nIndex].formation[nNo] != null && GameData.Instance.formationData[nIndex].formation[nNo].player != null)
                    {
                        isExist = true;
                        break;
                    }
                }

                if (isExist == false)
                {
                    bEnableGoBattle = false;
                }

                if (GameData.Instance.eventWorkData != null && GameData.Instance.eventWorkData.IsLockedFormation(nIndex))
                {
                    bEnableGoBattle = false;
                }
            }
            else if (bForceEvent == true)
            {
                // A force event needs at least one main member, and the level check below must
                // pass for the members it examines.
                ConstDungeonDetail detail = ConstData.Instance.dungeonDetail[nSelectedStage];
                bool isExist = false;
                bool isOverLevelLimit = false;

                for (int nNo = 0; nNo < GameDefine.MAX_PLAYER_FORMATION; nNo++)
                {
                    if (GameData.Instance.formationData[nIndex].formation[nNo] != null && GameData.Instance.formationData[nIndex].formation[nNo].player != null)
                    {
                        isExist = true;

                        // Only the last main member checked before a failure decides the result.
                        // The sub-member loop below can only set it to true.
                        isOverLevelLimit = !GameData.Instance.formationData[nIndex].formation[nNo].player.CanEnterForceEventDungeon(detail);
                        if (isOverLevelLimit == true)
                        {
                            break;
                        }
                    }
                }

                for (int nNo = 0; nNo < GameDefine.MAX_BATTLE_SUB_MEMBER; nNo++)
                {
                    PlayerData submember = GameData.Instance.formationData[nIndex].getSubMember(nNo);
                    if (submember != null)
                    {
                        isOverLevelLimit = isOverLevelLimit || !submember.CanEnterForceEventDungeon(detail);
                        if (isOverLevelLimit == true)
                        {
                            break;
                        }
                    }
                }

                if (isExist == false || isOverLevelLimit == true)
                {
                    bEnableGoBattle = false;
                }
            }
            else if(GameWorkData.Instance.isAssaultFormation == true)
            {
                // Assault needs at least one main member.
                bool isExist = false;

                for (int nNo = 0; nNo < GameDefine.MAX_PLAYER_FORMATION; nNo++)
                {
                    if (GameData.Instance.formationData[nIndex].formation[nNo] != null && GameData.Instance.formationData[nIndex].formation[nNo].player != null)
                    {
                        isExist = true;
                        break;
                    }
                }

                if (isExist == false)
                {
                    bEnableGoBattle = false;
                }
            }
        }
        return bEnableGoBattle;
    }

    private bool IsRaid()
    {
        // Assault is never treated as a raid. Otherwise the stage's sub dungeon raid flag decides.
        if(GameWorkData.Instance.isAssaultFormation == true)
        {
            return false;
        }

        ConstDungeonDetail detail = ConstData.Instance.dungeonDetail[nSelectedStage];

        return detail.subDungeon != null && detail.subDungeon.isRaidDungeon == true;
    }

    public override string GetHelpMessage()
	{
        // The help text mentions the item ceremony only when it is enabled for this stage.
        if(ProgressManager.IsBattleCeremonyEnable(this.nSelectedStage))
        {
            return StringExtension.Localize("出撃する部隊を選択してください。\t出陣式を行い、部隊の士気を上げることもできます。\t");
        }
        else
        {
            return StringExtension.Localize("出撃する部隊を選択してください。");
        }
	}

    #region COMPONENTS Impliment

    void _AddSelfToCOMPONENTS()
    {
        GameController.COMPONENTS.Add(this);
    }

    void _RemoveSelfFromCOMPONENTS()
    {
        GameController.COMPONENTS.Remove(this);
    }

	#endregion

	///////////////////////////////////////////////////////////////////////////
	//	ホームでアイテムを変更した後に反映させる
	///////////////////////////////////////////////////////////////////////////
	public void SetTempConsumables()
	{
		// Restores the item chosen before the formation editor, which FormationButton saved as
		// nTempUseItemID. The master row is looked up only when GetConsumableItem returns an item,
		// and the id is consumed by setting it to -1.
		if( GameWorkData.Instance.nTempUseItemID > 0 )
		{
			consumableScript.consumableData = GameData.Instance.consumableData.GetConsumableItem(GameWorkData.Instance.nTempUseItemID);
			if( consumableScript.consumableData != null )
			{
				consumablesData = ConstData.Instance.consumablesData[GameWorkData.Instance.nTempUseItemID];
			}
			GameWorkData.Instance.nTempUseItemID = -1;
		}
	}
}
