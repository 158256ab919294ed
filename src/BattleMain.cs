/*
 * Runs one battle scene as a state machine that OnUpdate advances each frame, with coroutines
 * playing the effects and writing the next state when they end. The flow goes from data loading
 * and enemy appearance through turn start, formation input, turn resolution and end-of-turn
 * checks. Input comes from the player, a replay, or the auto-positioning AI. The flow then reaches
 * stage clear, drop display, result upload or next-stage setup, or game over with continue or
 * retreat. The battle data itself lives in shared singletons such as BattleData, GameWorkData and
 * GameData; this class moves the state, updates HUD objects and sends results to the server. The
 * AI part plans a target position for each player, then searches sequences of moves that bring
 * players to those targets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using System.Linq;

public class BattleMain : CameraBase
{
	/// <summary>
	/// Anchors resolved by GetEffectPos: ScreenCenter gives the origin, EnemyCenter and
	/// PlayerCenter read the world position of an object owned by the enemy set or the effect
	/// manager.
	/// </summary>
	public enum SpriteStudioPos
	{
		ScreenCenter,
		EnemyCenter,
		PlayerCenter,
	};

	/// <summary>
	/// Steps of the battle flow dispatched by OnUpdate. WaitStateChange means a coroutine owns the
	/// flow and will write the next value; OnUpdate has no case for it, nor for
	/// WaitFormationChange, BattleEffectShowing, AI or Num, so those states idle until something
	/// outside the switch changes them. String2BattleState parses member names, so renaming members
	/// changes which texts it accepts.
	/// </summary>
	public enum State
	{
		WaitStateChange = -1,
		None = 0,
		StartBattle,
		StartBattle2,
		StartBattle3,
		BeforeTurn,
		BeforeTurn_InitObject,
		StartEffect,
		FormationChange,
		WaitFormationChange,
		FinishFormationChange,
		StartBattleTurn,
		StartBattleTurn_BreakedBattle_DispEffect,
		StartBattleTurn_DispEffect,
		BattleEffect,
		BeforeEndTurn,
		EndTurn,
		StageClear,
		StageClear2,
		FinishStageClear,
		StageFinish,
		GameOver,
		ReadyNextStage,
		DebugControl,
		WaitDataReading,
		BattleEffectShowing,
		StartBattleTurn_SendToBreakedBattle,
		AI,
		Num,
	}

	/// <summary>
	/// During a replay OnAwake hides the child renderers of these objects and turns off every
	/// KTUIButton found beneath them, so the layout stays but nothing there can be seen or pressed.
	/// </summary>
	public GameObject[] replayHideUI;

	public KTUIDrawFont exitButtonText;

	public Info_SubMember playerRemain;

	public GameObject objectDropBasic;
	public GameObject objectDropExtra;
	public GameObject objectDropParts;
	public GameObject objectGetCardNum;
	public GameObject objectGetItemNum;
	public GameObject objectGetShizukuNum;
	public GameObject objectExpeditionParts;

	public GameObject objectExpeditionClearAnime;
	public GameObject objectClearAnime;
	public GameObject objectWinAnime;
	public GameObject objectReachAnime;
	public GameObject objectNiohClearAnime;
	public GameObject objectLoseAnime;
	public GameObject objectRetreatAnime;
	public GameObject objectNiohRetreatAnime;
	public GameObject objectTurnStart;
	public GameObject objectBattleStart;
	public GameObject objectBattleCounter;
	public GameObject objectFloorCounter;
	public GameObject objectRemainCounter;
	public GameObject[] objFormationComboEffect;
	public Sprite[] spriteBattleCounter;
	public Sprite spriteBattleCounterSlash;
	public GameObject objectBossAppearance;
	public GameObject objectBossAppearance2;
	public GameObject objectBossDestroy;
	public GameObject objectMiddleUIParent;
	public Sprite[] spriteGeneralDrop;
	public Sprite[] spriteItemDrop;
	public Sprite[] spriteShizukuDrop;
	public Sprite[] spriteRaceIcon;
	public GameObject objectGeneralIconPos;
	public GameObject objectItemIconPos;
	public GameObject objectShizukuIconPos;

	public Info_Turn turnRemain;

	public GameObject[] objectPauseErase; //一時停止時に消すもの
	/// <summary>
	/// Pause sets each of these active exactly when GameMath.isPause is true, so they show only
	/// while paused.
	/// </summary>
	public GameObject[] objectPauseDisp;
	/// <summary>
	/// Init deactivates these during a tutorial stage and activates them otherwise.
	/// </summary>
	public GameObject[] objectTutorialErase;

	/// <summary>
	/// OnUpdate enables this at the end of every frame while the state is WaitFormationChange and
	/// disables it in every other state.
	/// </summary>
	public KTUIButton buttonExec;
	public KTUIButton buttonPause;

	public BattleSimpleFade enemyFade;
	public BattleSimpleFade enemyFadeAdd;

	public GameObject objectGUIRoot;

	/// <summary>
	/// Its ResetProcess runs in LateUpdate, after the frame's Update calls, so whatever it measures
	/// restarts once per frame.
	/// </summary>
	public KTUISynchroTimeList battleSynchroTime = new KTUISynchroTimeList(false);
	public GameObject objEnemyDamageLine;
	public GameObject objPlayingReplay;

	public GameObject[] objEraseAtWeaponUse;
	/// <summary>
	/// Switched only through SetKeyDisable: steps that play effects or wait on the server pass
	/// true, and steps that wait for the player pass false.
	/// </summary>
	public GameObject objDisableColl;

	public GameObject objBattleNumTitle;
	public GameObject objBattleNum;

	public GameObject objMoveNumTitle;
	public GameObject objMoveNum;
	public GameObject objMoveNumMax;
	public GameObject objMoveReset;

	/// <summary>
	/// Instance refers to the most recently constructed BattleMain, since the constructor assigns
	/// it before Awake runs.
	/// </summary>
	private static BattleMain __Instance = null;
	public static BattleMain Instance { get { return __Instance; } }
	
	BattleMain()
	{
		__Instance = this;
	}

	/// <summary>
	/// Written by OnUpdate, by coroutines that finish an effect, and by UI callbacks, which is why
	/// OnUpdate keeps re-dispatching until a pass leaves it unchanged.
	/// </summary>
	private State state;
	public PlayerSet playerSet;
	public PlayerOverlayIcon playerOverlayIcon;
	public EnemySet enemySet;
	public BattleEffectManager effectManager;
	public BattleLimitTime limitTime;
	public BattleBG scriptBG;
	public GameObject objDebugSimpleEffectDisp;

	/// <summary>
	/// When true, a finished result goes to SceneReply_Battle_NoBattleResult instead of
	/// SceneReply_BattleResult1.
	/// </summary>
	[System.NonSerialized] public bool isNoBattleReport = false;
	/// <summary>
	/// When true, a finished dungeon is not treated as the end: the coop super-boss game-over test
	/// in EndTurn fails, and StageClear2 plays the intermediate clear effect unless the expedition
	/// halt is set.
	/// </summary>
	[System.NonSerialized] public bool isContinueBattle = false;
	/// <summary>
	/// Suppresses the background clear effect in OnEnemyDeadAll for the final battle; the debug
	/// dungeon scene sets it regardless.
	/// </summary>
	[System.NonSerialized] public bool isNoBGClearEffect = false;
	/// <summary>
	/// Set by UpdateDropFlag when the matching After counter in BattleData exceeds its Before
	/// counter; StageClear plays a drop animation when the general, item or shizuku flag is set.
	/// </summary>
	[System.NonSerialized] public bool isItemDrop = false;
	[System.NonSerialized] public bool isGeneralDrop = false;
	[System.NonSerialized] public bool isWarGodDrop = false;
	[System.NonSerialized] public bool isShizukuDrop = false;

	/// <summary>
	/// Chooses which reward counter DispDropEffectOne redraws when its flying sprites reach the
	/// icon.
	/// </summary>
	enum DropType
	{
		General,
		Item,
		Shizuku,
	}

	public GameObject objDebugUI;
	public GameObject objDebugBattleMenu;

	public Sprite[] spriteSpecialEffect;
	/// <summary>
	/// True from FormationChange until BeforeEndTurn clears it, so it covers the formation and
	/// battle-effect steps of a turn.
	/// </summary>
	[HideInInspector] public bool isFormationComboEffectDisp = false;

	/// <summary>
	/// OnStart shows this only when the debug battle menu flag is set, no replay is playing and the
	/// stage is not a tutorial.
	/// </summary>
	public GameObject btnAuto;
	public GameObject btnAutoOn;
	public GameObject btnAutoOff;

	public State GetState()
	{
		return state;
	}

	/// <summary>
	/// Tests GameController.sceneWithNext; OnEnemyDeadAll compares the current scene instead, and
	/// OnStart uses GameController.isDebugMode, so the three checks can disagree.
	/// </summary>
	public static bool isDebugMode
	{
		get
		{
			return GameController.Instance != null && GameController.Instance.sceneWithNext == GameController.GameScene.DebugDungeonBattle;
		}
	}

	/// <summary>
	/// Runs before OnStart: takes the entry state from BattleController, prepares replay-only UI,
	/// copies the enemy appear-animation setting and fetches shared effect prefabs.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_BackButton();

		// The first state comes from BattleController, so the point where the flow begins is
		// chosen by the controller rather than fixed here.
		state = BattleController.Instance.startState;

		// Replay mode: the listed UI is made invisible and inert, and the exit button gets a
		// localized label.
		if (BattleData.Instance != null && BattleData.Instance.isPlayingReplay == true)
		{
			if (replayHideUI != null)
			{
				for (int i = 0; i < replayHideUI.Length; ++i)
				{
					GameObjectExtension.EnableRendererChildAll(replayHideUI[i], false);

					KTUIButton[] btn = replayHideUI[i].GetComponentsInChildren<KTUIButton>();
					if (btn != null)
					{
						for (int j = 0; j < btn.Length; j++)
						{
							if (btn[j] != null)
							{
								btn[j].enable = false;
							}
						}
					}
				}
			}
			if (exitButtonText != null)
			{
				exitButtonText.Text = "終了".Localize();
			}
		}

		// Copied once here; NextStage later forces it to true for each following stage.
		enemySet.isDispAppearAnimation = BattleController.Instance.isDispAppearAnimation;

		// Effect prefabs are fetched by resource ID from fixed slots of effectConversionTable. A
		// slot whose asynchronous read has not finished leaves its property untouched, which for
		// effectEnemySkillUse means null because it is cleared first.
		effectEnemySkillUse = null;
		if (SpriteEffectReader.Instance != null)
		{
			ResourceManager<GameObject, GameObject>.ResourceReadAsync resource = SpriteEffectReader.Instance.Get(ConstData.Instance.effectConversionTable[4].nEffectResourceID);
			if (resource.isFinish == true)
			{
				effectEnemySkillUse = resource.resource;
			}
			resource = SpriteEffectReader.Instance.Get(ConstData.Instance.effectConversionTable[5].nEffectResourceID);
			if (resource.isFinish == true)
			{
				effectToWeaponGageMax = resource.resource;
			}
			resource = SpriteEffectReader.Instance.Get(ConstData.Instance.effectConversionTable[6].nEffectResourceID);
			if (resource.isFinish == true)
			{
				effectWeaponGagePlus = resource.resource;
			}
			resource = SpriteEffectReader.Instance.Get(ConstData.Instance.effectConversionTable[7].nEffectResourceID);
			if (resource.isFinish == true)
			{
				effectWeaponUse = resource.resource;
			}
			resource = SpriteEffectReader.Instance.Get(ConstData.Instance.effectConversionTable[8].nEffectResourceID);
			if (resource.isFinish == true)
			{
				effectDead = resource.resource;
			}
			resource = SpriteEffectReader.Instance.Get(ConstData.Instance.effectConversionTable[9].nEffectResourceID);
			if (resource.isFinish == true)
			{
				effectSummon = resource.resource;
			}
			resource = SpriteEffectReader.Instance.Get(ConstData.Instance.effectConversionTable[10].nEffectResourceID);
			if (resource.isFinish == true)
			{
				effectWeaponCombo = resource.resource;
			}
			resource = SpriteEffectReader.Instance.Get(ConstData.Instance.effectConversionTable[11].nEffectResourceID);
			if (resource.isFinish == true)
			{
				effectWeaponMax = resource.resource;
			}
			resource = SpriteEffectReader.Instance.Get(ConstData.Instance.effectConversionTable[12].nEffectResourceID);
			if (resource.isFinish == true)
			{
				effectEnemyAura = resource.resource;
			}
		}

		// The debug overlay is only created when the next scene is the debug dungeon battle.
		if(isDebugMode)
		{
			GameObject obj = Instantiate(objDebugUI);
			obj.transform.localPosition = new Vector3(0.0f, -1.85f, 10.0f);
		}

		// Re-enables keys that were disabled with the SwitchScene reason while the scene was
		// loading.
		if(MouseManager_InputPlane.Instance != null)
		{
			MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
		}
	}

	/// <summary>
	/// Init runs first so the HUD is set up before the opening sound and the debug, replay and
	/// blessing panels are adjusted.
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart();
		Init();

		SoundManager.Instance.PlaySE(SE_ID.Battle_OpenWar, 1.0f, false, 0.0f);

		// Debug panels need both GameController's debug mode and the matching DebugData flag.
		if (GameController.Instance != null && DebugData.Instance != null && GameController.isDebugMode == true)
		{
			if (DebugData.Instance.isEffectDebug == true && objDebugSimpleEffectDisp != null)
			{
				objDebugSimpleEffectDisp.SetActive(true);
			}

			if (DebugData.Instance.isDebugBattleMenu == true && objDebugBattleMenu != null)
			{
				objDebugBattleMenu.SetActive(true);
			}
		}
		// The replay marker is shown during a replay and hidden otherwise.
		if(BattleData.Instance.isPlayingReplay == true)
		{
            objPlayingReplay.SetActive(true);
		}
		else
		{
			objPlayingReplay.SetActive(false);
		}

		// Both HUD lines start visible here, but each honours replay status and client settings
		// inside its Show method.
		ShowEnemyDamageLine(true);
		ShowBattleNum(true);

		// When the stage forbids the blessing or none valid is equipped, objWarGod is hidden and
		// set to null. The counter refresh in OnUpdate and both button handlers test objWarGod for
		// null, so clearing it turns those off as well.
		if(objWarGod != null)
		{
			// The assault branch reads only assaultDungeonDetail and the normal branch only
			// dungeonDetail and its subDungeon, so each side touches the detail object that
			// belongs to its stage type.
			if((GameWorkData.Instance.stage.assaultEvent == true && GameWorkData.Instance.stage.assaultDungeonDetail.IsHellConditionValid() == true && GameWorkData.Instance.stage.assaultDungeonDetail.HasHellConditionType(HellConditionType.NoWarGod) == true)
				|| (GameWorkData.Instance.stage.assaultEvent == false && (GameWorkData.Instance.stage.dungeonDetail.nExpeditionSpecialID > 0
					|| (GameWorkData.Instance.stage.dungeonDetail.subDungeon != null && GameWorkData.Instance.stage.dungeonDetail.subDungeon.IsHellConditionValid() == true && GameWorkData.Instance.stage.dungeonDetail.subDungeon.HasHellConditionType(HellConditionType.NoWarGod) == true))))
			{ // 業火条件：加護禁止の場合は加護を表示しない
				// 探索あたりにかかっている場合は加護を表示しない
				objWarGod.SetActive(false);
				objWarGod = null;
			}
			else if(BattleData.Instance.nWarGodID > 0)
			{
				// An equipped ID that resolves to no blessing data is handled like having no
				// blessing.
				WarGodData warGodData = WarGodDataExtension.Get(GameData.Instance.warGodData, BattleData.Instance.nWarGodID);
				if(warGodData != null)
				{
					objWarGod.SetActive(true);
					if(objWarGodIcon != null)
					{
						objWarGodIcon.color = warGodData.warGod.iconColor;
					}
					if(objWarGodIconBlink != null)
					{
						objWarGodIconBlink.color = warGodData.warGod.iconColor;

						// The blink icon gets an AnimationCos added at run time that animates
						// colour and scale with a cycle value of 1.0, tinted with the blessing
						// colour.
						AnimationCos animationCos = objWarGodIconBlink.gameObject.AddComponent<AnimationCos>();
						animationCos.isColorAnime = true;
						animationCos.colorAnime = new Color(1.0f, 1.0f, 1.0f, 0.5f);
						animationCos.scaleAnime = Vector2.one * 0.25f;
						animationCos.m_fCycle = 1.0f;
					}
					if(objWarGodCountGroup != null)
					{
						// The count group is shown only for blessings with a limited number of
						// uses, that is nTriggerCount above zero.
						objWarGodCountGroup.SetActive(warGodData.nTriggerCount > 0);
						// 加護の回数表示
						if(warGodData.nTriggerCount > 0)
						{
							if(objWarGodCount != null)
							{
								// Remaining uses are the trigger count minus uses so far; for
								// example 3 − 1 shows 2 next to a maximum of 3. The value is
								// cached so OnUpdate redraws only when it changes.
								nWarGodCountDisplay = warGodData.nTriggerCount - GameWorkData.Instance.nWarGodUseCount;
								objWarGodCount.ChangeText(nWarGodCountDisplay.ToString());
							}
							if(objWarGodMax != null)
							{
								objWarGodMax.ChangeText(warGodData.nTriggerCount.ToString());
							}

							// A blessing already used up starts with the dark icon instead of the
							// blinking one.
							if(nWarGodCountDisplay <= 0)
							{
								if(objWarGodIconBlink != null)
								{
									objWarGodIconBlink.gameObject.SetActive(false);
								}
								if(objWarGodIconDark != null)
								{
									objWarGodIconDark.gameObject.SetActive(true);
								}
							}
						}
					}
					// With the target alpha at zero, the gradual darkening block in OnUpdate stays
					// idle until the count changes during the battle.
					fWarGodDarkAlpha = 0.0f; // だんだん暗くするのをやめて、即座に暗くするように変更
				}
				else
				{
					objWarGod.SetActive(false);
					objWarGod = null;
				}
			}
			else
			{
				objWarGod.SetActive(false);
				objWarGod = null;
			}
		}

		if(btnAuto != null)
		{
			btnAuto.SetActive(DebugData.Instance.isDebugBattleMenu == true && BattleData.Instance.isPlayingReplay == false && GameWorkData.Instance.specialRule.isTutorial == false);
		}
	}

	// 敵データを表示
	bool isShowEnemyDamageLine = true;
	/// <summary>
	/// Remembers the requested visibility so UpdateEnemyDamageLine can apply it again later. During
	/// a replay, or when the client setting turns off enemy race display, the object stays hidden
	/// whatever isShow says.
	/// </summary>
	public void ShowEnemyDamageLine(bool isShow)
	{
		isShowEnemyDamageLine = isShow;
		if (BattleData.Instance.isPlayingReplay == true || ClientSettingData.Instance.isBattleShowEnemyRace == false)
		{
			objEnemyDamageLine.SetActive(false);
		}
		else
		{
			objEnemyDamageLine.SetActive(isShow);
		}
	}

	/// <summary>
	/// Re-applies the last requested visibility; Pause calls it after toggling so the client
	/// setting is checked again.
	/// </summary>
	public void UpdateEnemyDamageLine()
	{
		ShowEnemyDamageLine(isShowEnemyDamageLine);
	}

	bool isShowBattleNum = true;
	/// <summary>
	/// Remembers the request for UpdateBattleNum; replay and the client setting hide both objects
	/// regardless of isShow.
	/// </summary>
	public void ShowBattleNum(bool isShow)
	{
		isShowBattleNum = isShow;
		if (BattleData.Instance.isPlayingReplay == true || ClientSettingData.Instance.isBattleShowBattleNum == false)
		{
			objBattleNumTitle.SetActive(false);
			objBattleNum.SetActive(false);
		}
		else
		{
			if (isShow == true)
			{
				// Shows current/total, with current clamped to total: stage index 4 of 5 battles
				// gives 5/5, and index 5 still gives 5/5. In an assault event both sides add
				// nStartFloor, so stage 0 of 3 with a start floor of 10 shows 11/13.
				int nCurrent = GameWorkData.Instance.stage.stage + 1;
				int nTotal = GameWorkData.Instance.stage.battleNum;

				if (GameWorkData.Instance.stage.assaultEvent == true)
				{
					nCurrent += GameWorkData.Instance.stage.assaultDungeonDetail.nStartFloor;
					nTotal += GameWorkData.Instance.stage.assaultDungeonDetail.nStartFloor;
				}

				objBattleNum.ChangeText(string.Format("{0}/{1}".Localize(), nCurrent <= nTotal ? nCurrent : nTotal, nTotal));
			}
			objBattleNumTitle.SetActive(isShow);
			objBattleNum.SetActive(isShow);
		}
	}

	public void UpdateBattleNum()
	{
		ShowBattleNum(isShowBattleNum);
	}

	//--------------------------------
	// 夢幻の祭り進行状況更新
	//--------------------------------
	public void UpdateExpeditionNum()
	{
		// Refreshes the expedition progress counter for the dungeon's rule: 1 counts enemies
		// defeated against the dungeon total, 2 counts turns, 3 counts battles won. In each rule
		// the CurrentNum, Slash and TotalNum texts take the PlusValue colour once the clear
		// threshold is met and YellowNum below it. The OnUpdate callers test expeditionDetail for
		// null before calling.
		if (expeditionDetail.nRule == 1)
		{
			if (BattleData.Instance.isPlayingReplay == true)
			{
				// リプレイの場合、戦闘トロフィー等の確認を行うために
				// 倒した敵の数を敵データから算出して格納する
				int nNum = 0;
				// Defeated count = enemies of earlier stages (nStageEnemyCount from Init) +
				// enemies placed in this stage − the value UpdateLine returns for what remains.
				// For example 12 earlier, lineMax 2 + 3 + 1 = 6 here and 2 left gives 12 + 6 − 2 =
				// 16.
				DungeonEnemyListID eid = GameWorkData.Instance.stage.dungeonDetail.enemyList[GameWorkData.Instance.stage.stage];
				if (eid.listID > 0)
				{
					// 残が、現バトルでの敵数
					nNum += ConstData.Instance.dungeonEnemyList[eid.listID].lineMax[0] + ConstData.Instance.dungeonEnemyList[eid.listID].lineMax[1] + ConstData.Instance.dungeonEnemyList[eid.listID].lineMax[2];
				}

				// 残減るごとに+する
				GameWorkData.Instance.battleEvaluation.nEnemyDestroyNum = nStageEnemyCount + nNum - BattleEnemyDataExtension.UpdateLine(BattleData.Instance.enemyData);
			}

			objectExpeditionParts.FindFromNameInChild("CurrentNum").ChangeText(GameWorkData.Instance.battleEvaluation.nEnemyDestroyNum.ToString());

			// The colour switches once the defeated count reaches the total of all enemies in the
			// dungeon's lists.
			if (GameWorkData.Instance.battleEvaluation.nEnemyDestroyNum >= nEnemyTotalCount)
			{
				objectExpeditionParts.FindFromNameInChild("CurrentNum").SetObjectColor(GameColor.PlusValue);
				objectExpeditionParts.FindFromNameInChild("Slash").SetObjectColor(GameColor.PlusValue);
				objectExpeditionParts.FindFromNameInChild("TotalNum").SetObjectColor(GameColor.PlusValue);
			}
			else
			{
				objectExpeditionParts.FindFromNameInChild("CurrentNum").SetObjectColor(GameColor.YellowNum);
				objectExpeditionParts.FindFromNameInChild("Slash").SetObjectColor(GameColor.YellowNum);
				objectExpeditionParts.FindFromNameInChild("TotalNum").SetObjectColor(GameColor.YellowNum);
			}
		}
		else if(expeditionDetail.nRule == 2)
		{
			// The threshold test uses nowTurn lowered by one after a wipe, while the text shows
			// nowTurn itself; with nowTurn 7 and the party gone, 6 is compared with nClearMinimum
			// and 7 is displayed.
			int nTurn = GameWorkData.Instance.stage.nowTurn;
			if (playerSet.IsMemberLess() == true)
			{
				// 討伐失敗して、ターンが進んでしまっているので内部用のターンをひく
				nTurn--;
			}
			int nChangeIndex = GameWorkData.Instance.stage.nowTurn;

			objectExpeditionParts.FindFromNameInChild("CurrentNum").ChangeText(nChangeIndex.ToString());
			if (nTurn >= expeditionDetail.nClearMinimum)
			{
				objectExpeditionParts.FindFromNameInChild("CurrentNum").SetObjectColor(GameColor.PlusValue);
				objectExpeditionParts.FindFromNameInChild("Slash").SetObjectColor(GameColor.PlusValue);
				objectExpeditionParts.FindFromNameInChild("TotalNum").SetObjectColor(GameColor.PlusValue);
			}
			else
			{
				objectExpeditionParts.FindFromNameInChild("CurrentNum").SetObjectColor(GameColor.YellowNum);
				objectExpeditionParts.FindFromNameInChild("Slash").SetObjectColor(GameColor.YellowNum);
				objectExpeditionParts.FindFromNameInChild("TotalNum").SetObjectColor(GameColor.YellowNum);
			}
		}
		else if (expeditionDetail.nRule == 3)
		{
			// Battles won = stage index, plus one when this battle's enemies are gone; stage index
			// 2 with no enemies left shows 3.
			int nNum = GameWorkData.Instance.stage.stage;
			if (BattleEnemyDataExtension.UpdateLine(BattleData.Instance.enemyData) <= 0)
			{
				// 敵を倒していたら　一つ倒した、でカウント
				nNum++;
			}

			objectExpeditionParts.FindFromNameInChild("CurrentNum").ChangeText(nNum.ToString());
			if (nNum >= expeditionDetail.nClearMinimum)
			{
				objectExpeditionParts.FindFromNameInChild("CurrentNum").SetObjectColor(GameColor.PlusValue);
				objectExpeditionParts.FindFromNameInChild("Slash").SetObjectColor(GameColor.PlusValue);
				objectExpeditionParts.FindFromNameInChild("TotalNum").SetObjectColor(GameColor.PlusValue);
			}
			else
			{
				objectExpeditionParts.FindFromNameInChild("CurrentNum").SetObjectColor(GameColor.YellowNum);
				objectExpeditionParts.FindFromNameInChild("Slash").SetObjectColor(GameColor.YellowNum);
				objectExpeditionParts.FindFromNameInChild("TotalNum").SetObjectColor(GameColor.YellowNum);
			}
		}
	}

	/// <summary>
	/// Input blocking is driven through this object's active flag.
	/// </summary>
	private void SetKeyDisable(bool isDisable)
	{
		objDisableColl.SetActive(isDisable);
	}

	/// <summary>
	/// Processes player data, then advances the state machine. The loop re-dispatches while a case
	/// changes the state, so chains of instant states such as BeforeTurn → BeforeTurn_InitObject →
	/// StartEffect finish within one frame. A case that starts a coroutine sets a state with no
	/// case first, so the loop stops unless that coroutine writes a new state before its first
	/// yield. Afterwards the exec button and the blessing counter are refreshed.
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();

		BattlePlayerDataExtension.Process(BattleData.Instance.playerData);

		// Starting from None forces at least one pass; when the current state is None itself, the
		// loop body does not run.
		State oldState = State.None;
		while (oldState != state)
		{
			oldState = state;
			switch (state)
			{
				case State.WaitDataReading:
				{
					// No pending load, or a finished one, lets the flow start; NextStage skips
					// this state by setting StartBattle directly.
					if (readRequest == null || readRequest.isDone)
					{
						state = State.StartBattle;
					}
				}
				break;
				case State.StartBattle:
				{
					// チュートリアル用の処理待ち
					if(GameWorkData.Instance.specialRule.isWaitChangePhase_StartBattle == false)
					{
						state = State.StartBattle2;
					}
				}
				break;
				case State.StartBattle2:
				{
					// WaitStateChange is set before the coroutine starts; EnemyAppearanceEffect
					// writes StartBattle3 when done, and bossNum decides whether the boss path is
					// used.
					state = State.WaitStateChange;
					StartCoroutine(EnemyAppearanceEffect(GameWorkData.Instance.stage.bossNum > 0)); // 敵出現演出
				}
				break;
				case State.StartBattle3:
				{
					// Input is unblocked while StageStartEffect waits for resources and the enemy
					// appear animation.
					SetKeyDisable(false);
					state = State.WaitStateChange;
					StartCoroutine(StageStartEffect()); // ステージ開始演出
				}
				break;
				case State.BeforeTurn:
				{
					// Turn data is prepared in this order: InitBeforeTurn, StartTurn, then the
					// enemy horizon update, and sorting orders are refreshed after the enemy data
					// has changed.
					SetKeyDisable(true);
					BattleData.Instance.InitBeforeTurn();
					BattleData.Instance.StartTurn();
					BattleEnemyDataExtension.UpdateHorizon(BattleData.Instance.enemyData);
					bTurnBeforeLogWritten = true;

					EnemySet.Instance.UpdateEnemySortingOrder();

					state = (State.BeforeTurn_InitObject);
				}
				break;
				case State.BeforeTurn_InitObject:
				{
					SetKeyDisable(true);
					playerSet.StartTurn();
					playerOverlayIcon.StartTurn();
					state = State.StartEffect;
				}
				break;
				case State.StartEffect:
				{
					SetKeyDisable(false);
					state = State.BattleEffectShowing;
					turnRemain.Set(GameWorkData.Instance.stage.nowTurn);
					// BGM pitch rises when few turns remain. The threshold is (limitTurn × 2 + 1)
					// / 10 in integer arithmetic: limitTurn 20 gives 41 / 10 = 4, so 4 or fewer
					// remaining turns raise it; limitTurn 4 gives 0. A limitTurn of 0 means no
					// limit and keeps the normal pitch.
					if(GameWorkData.Instance.stage.limitTurn != 0 && GameWorkData.Instance.stage.limitTurn - GameWorkData.Instance.stage.nowTurn <= (GameWorkData.Instance.stage.limitTurn * 2 + 1) / 10) // 残りターン数が 1 / 10
					{
						SoundManager.Instance.SetBGMPitch(1.1f);
					}
					else
					{
						SoundManager.Instance.SetBGMPitch(1.0f);
					}

					// 移動回数
					nMoveCount = 0;
					// The move counter display restarts each turn at limitMove, in the normal
					// colour with blinking stopped; MoveReset does the same.
					objMoveNum.ChangeText(GameWorkData.Instance.stage.limitMove.ToString());
					objMoveNum.SetObjectColor(GameColor.NormalText);
					GameObjectExtension.SetBlink(Instance.objMoveNum, false);
					Instance.objMoveNum.GetComponent<AnimationColorBlink>().enabled = false;

					// BattleEffectShowing has no case, so the loop stops here until
					// TurnStartEffect sets FormationChange.
					StartCoroutine(TurnStartEffect()); // ターン開始演出
				}
				break;
				case State.FormationChange:
				{
					// In a replay the recorded moves play through playerSet.StartReplay while
					// input stays blocked. Otherwise input opens, the AI plan is reset so it is
					// computed for this turn's board, and with auto on the AI coroutine takes
					// over.
					isFormationComboEffectDisp = true;
					if (BattleData.Instance.isPlayingReplay == true)
					{
						state = State.WaitFormationChange;
						SetKeyDisable(true);
						StartCoroutine(playerSet.StartReplay());
					}
					else
					{
						playerSet.StartInput();
						SetKeyDisable(false);
						// ResetAI has to come before AutoBattle, which skips planning when
						// targetPositionsFinalized is still true from an earlier turn.
						ResetAI();
						if (bUseAI == true)
						{
							state = State.AI;
							StartCoroutine(AutoBattle());
						}
						else
						{
							state = State.WaitFormationChange;
						}
					}
				}
				break;
				case State.FinishFormationChange:
				{
					if(GameWorkData.Instance.specialRule.isWaitChangePhase_FinishFormationChange == false)
					{
						state = State.StartBattleTurn;
					}
				}
				break;
				case State.StartBattleTurn:
				{
					SetKeyDisable(false);
					// Input closes before the counters move and before CreateTurnData builds this
					// turn's data.
					playerSet.FinishInput();
					// Both counters move together here; ClearEveryTurn and ClearEveryBattle decide
					// which one is reset when. They move before the turn is made, so the progress
					// it saves (resumed past this state) counts the turn.
					GameWorkData.Instance.battleEvaluation.nTotalTurn++;
					GameWorkData.Instance.battleEvaluation.nPassedTurn++;
					BattleData.Instance.CreateTurnData();
					state = State.StartBattleTurn_DispEffect;
				}
				break;
				case State.StartBattleTurn_BreakedBattle_DispEffect:
				{
					// A resumed battle enters here instead of StartBattleTurn, so the turn
					// counters are not advanced again.
					playerOverlayIcon.StartTurn();
					// The resumed battle is announced to the server (P84) before its turn effects play.
					state = State.StartBattleTurn_SendToBreakedBattle;
				}
				break;
				case State.StartBattleTurn_SendToBreakedBattle:
				{
					// BattleSendToBreakedBattle sets WaitStateChange before its first yield, so
					// this case starts it once and the dispatch loop stops in the same pass.
					StartCoroutine(BattleSendToBreakedBattle());
				}
				break;
				case State.StartBattleTurn_DispEffect:
				{
					state = State.WaitStateChange;
					SetKeyDisable(false);
					StartCoroutine(BattleStartEffect());//ターン開始演出
				}
				break;
				case State.BattleEffect:
				{
					// Push speed-up is enabled for the resolution effect. The moves entered during
					// formation are applied to the battle data and the player sprites are reset
					// before turnResult is played. BattleEffectFinish is the public entry that
					// moves on to BeforeEndTurn.
					GameMath.EnablePushSpeedup(true, 3.0f, true);
					state = State.BattleEffectShowing;
					SetKeyDisable(true);
					BattleData.Instance.RefrectPlayerMove();
					playerSet.ResetPosition(true);
					StartCoroutine(effectManager.BattleEffectDisp(BattleData.Instance.turnResult));
				}
				break;
				case State.BeforeEndTurn:
				{
					// The moves are applied and positions reset again before InitFinishTurn, then
					// the member-change effect runs and BattleBeforeEndTurn sets EndTurn.
					BattleData.Instance.RefrectPlayerMove();
					playerSet.ResetPosition(true);
					isFormationComboEffectDisp = false;

					SetKeyDisable(true);
					BattleData.Instance.InitFinishTurn();
					turnRemain.Set(GameWorkData.Instance.stage.nowTurn);
					state = State.WaitStateChange;
					StartCoroutine(BattleBeforeEndTurn());//ターン終了演出
				}
				break;
				case State.EndTurn:
				{
					// Outcome checks, in order. First, won on the final battle → clear, or game
					// over for an unfinished coop super boss. Next, party wiped → game over. Then,
					// turn limit reached → game over. Last, won → clear, and otherwise the next
					// turn begins. For a wipe or the turn limit, an expedition special dungeon
					// whose rule is met ends as a clear instead. Because the final-battle test
					// comes first, a wipe in the turn that defeats the last enemy still counts as
					// a clear.
					if(expeditionDetail != null)
					{
						UpdateExpeditionNum();
					}

					GameMath.EnablePushSpeedup(false, 3.0f, false);
					GameWorkData.Instance.battleEvaluation.ClearEveryTurn();
					SetKeyDisable(false);
					// The battle counts as won when UpdateLine returns zero or less.
					bool isBattleFinish = (BattleEnemyDataExtension.UpdateLine(BattleData.Instance.enemyData) <= 0);

					// In an assault event nowTurn serves as the Remain counter against limitTurn.
					// Winning subtracts a bonus, the boss bonus for boss battles, and
					// nLastIncrement keeps the amount for the next floor's display. For example
					// nowTurn 8 with nAddRemain 3 becomes 5. This runs before the turn-limit test,
					// so the bonus can keep the run going.
					if (isBattleFinish == true && GameWorkData.Instance.stage.assaultEvent == true)
					{
						if(GameWorkData.Instance.stage.bossNum > 0)
						{
							GameWorkData.Instance.stage.nowTurn -= GameWorkData.Instance.stage.assaultDungeonDetail.nBossAddRemain;
							GameWorkData.Instance.stage.nLastIncrement = GameWorkData.Instance.stage.assaultDungeonDetail.nBossAddRemain;
						}
						else
						{
							GameWorkData.Instance.stage.nowTurn -= GameWorkData.Instance.stage.assaultDungeonDetail.nAddRemain;
							GameWorkData.Instance.stage.nLastIncrement = GameWorkData.Instance.stage.assaultDungeonDetail.nAddRemain;
						}

						// A bonus larger than the remaining count is clamped so nowTurn does not
						// go below zero.
						if(GameWorkData.Instance.stage.nowTurn < 0)
						{
							GameWorkData.Instance.stage.nowTurn = 0;
						}
					}

					if (isBattleFinish == true && GameWorkData.Instance.stage.IsDungeonFinish() == true)
					{
						// 協闘Bossの場合
						if (GameWorkData.Instance.dataCoopEventBattle.bCoopEventBattle == true 
								&& GameWorkData.Instance.dataCoopEventBattle.bSuperBoss == true 
								&& GameWorkData.Instance.dataCoopEventBattle.bBossKill == false 
								&& GameWorkData.Instance.stage.IsDungeonFinish() == true
								&& isContinueBattle == false)
						{
							// 進行不能状態
							state = State.GameOver;
						}
						else
						{
							state = State.StageClear;
						}
					}
					else if(playerSet.IsMemberLess() == true)
					{ // プレイヤーが全滅してた場合は監獄でも終わる(討伐）
						// A wipe in an expedition special dungeon asks the rule whether the run
						// still counts; a null expeditionDetail counts as met.
						if(GameWorkData.Instance.stage.assaultEvent == false && GameWorkData.Instance.stage.dungeonDetail != null && GameWorkData.Instance.stage.dungeonDetail.nExpeditionSpecialID > 0)
						{
							if(expeditionDetail == null || expeditionDetail.IsRuleCleared(true, isBattleFinish) == true)
							{
								state = State.StageClear;
								if (isBattleFinish == false)
								{
									// StageClear adds one to nToppaNum, so a clear reached without
									// winning subtracts one first and the total stays unchanged.
									GameWorkData.Instance.battleEvaluation.nToppaNum -= 1;
								}
								// The halt makes StageClear2 play the final clear effect, lets
								// FinishStageClear skip the tutorial wait, and makes StageFinish
								// end the dungeon without advancing the stage.
								bExpeditionForceHalt = true;
							}
							else
							{
								state = State.GameOver;
							}
						}
						else
						{
							state = State.GameOver;
						}
					}
					else if(GameWorkData.Instance.stage.limitTurn > 0 && GameWorkData.Instance.stage.nowTurn >= GameWorkData.Instance.stage.limitTurn)
					{
						// Same expedition rule check as for a wipe, but IsRuleCleared receives
						// false for the wipe argument.
						if (GameWorkData.Instance.stage.assaultEvent == false && GameWorkData.Instance.stage.dungeonDetail != null && GameWorkData.Instance.stage.dungeonDetail.nExpeditionSpecialID > 0)
						{
							if(expeditionDetail == null || expeditionDetail.IsRuleCleared(false, isBattleFinish) == true)
							{
								state = State.StageClear;
								if (isBattleFinish == false)
								{
									GameWorkData.Instance.battleEvaluation.nToppaNum -= 1;
								}
								bExpeditionForceHalt = true;
							}
							else
							{
								state = State.GameOver;
							}
						}
						else
						{
							state = State.GameOver;
						}
					}
					else if (isBattleFinish == true)
					{
						// 協闘Bossの場合
						if (GameWorkData.Instance.dataCoopEventBattle.bCoopEventBattle == true 
								&& GameWorkData.Instance.dataCoopEventBattle.bSuperBoss == true 
								&& GameWorkData.Instance.dataCoopEventBattle.bBossKill == false 
								&& GameWorkData.Instance.stage.IsDungeonFinish() == true
								&& isContinueBattle == false)
						{
							// 進行不能状態
							state = State.GameOver;
						}
						else
						{
							state = State.StageClear;
						}
					}
					else
					{
						// Moving to BeforeTurn lets the same OnUpdate pass start the next turn.
						state = State.BeforeTurn;
					}
				}
				break;
				case State.StageClear:
				{
					// Push speed-up stays on through the drop effect and is switched off in
					// StageClear2.
					GameMath.EnablePushSpeedup(true, 3.0f, true);

					if (BattleData.Instance.isPlayingReplay == false)
					{
						// Outside a replay the round is marked cleared in the result and report
						// data. In an assault event the rounds are indexed by boss group: every
						// group whose level equals the 1-based stage number is marked, so stage
						// index 4 marks groups with level 5.
						if (GameWorkData.Instance.stage.assaultEvent == true)
						{
							for(int i = 0; i < GameWorkData.Instance.stage.assaultDungeonDetail.nBossGroupLevel.Length; i++)
							{
								if(GameWorkData.Instance.stage.assaultDungeonDetail.nBossGroupLevel[i] > 0
									&& GameWorkData.Instance.stage.assaultDungeonDetail.nBossGroupLevel[i] == GameWorkData.Instance.stage.stage + 1)
								{
									GameData.Instance.battleResultData.acRound[i].isClear = true; // 終了したらフラグをON
									GameData.Instance.battleReportData.aisClear[i] = true; // リプレイ用
								}
							}
						}
						else
						{
							GameData.Instance.battleResultData.acRound[GameWorkData.Instance.stage.stage].isClear = true; // 終了したらフラグをON
							GameData.Instance.battleReportData.aisClear[GameWorkData.Instance.stage.stage] = true; // リプレイ用
						}
					}

					// Per-battle evaluation values are cleared before nToppaNum is increased.
					GameWorkData.Instance.battleEvaluation.ClearEveryBattle();
					GameWorkData.Instance.battleEvaluation.nToppaNum++;
					if (expeditionDetail != null)
					{
						UpdateExpeditionNum();
					}

					// The drop flags must be current before choosing between the drop effect and
					// StageClear2.
					UpdateDropFlag();
					//アイテムドロップ演出
					if (isItemDrop == true || isGeneralDrop == true || isShizukuDrop == true)
					{
						SetKeyDisable(true);
						state = State.WaitStateChange;
						StartCoroutine(DispDropEffect());
					}
					else
					{
						state = State.StageClear2;
					}
				}
				break;
					case State.StageClear2:
					{
						// BattleData.InitStageClear runs before the clear effect starts.
						GameMath.EnablePushSpeedup(false, 3.0f, false);

						SetKeyDisable(false);
						BattleData.Instance.InitStageClear();
						state = State.WaitStateChange;
						// The final clear effect plays when the dungeon is finished without
						// isContinueBattle, or when an expedition halt is set; otherwise the
						// intermediate one plays.
						if (GameWorkData.Instance.stage.IsDungeonFinish() == true
								 && isContinueBattle == false)
						{
							StartCoroutine(StageClearEffect(true)); // ステージクリア演出(エリア終端入った)
						}
						else if (bExpeditionForceHalt == true)
						{
							StartCoroutine(StageClearEffect(true));
						}
						else
						{
							StartCoroutine(StageClearEffect(false)); // ステージクリア演出
						}
					}
					break;
					case State.FinishStageClear:
					{
						// An expedition halt moves on even while the tutorial wait flag is set,
						// because it is checked second and overwrites the state.
						if (GameWorkData.Instance.specialRule.isWaitChangePhase_FinishStageClear == false)
						{
							state = State.StageFinish;
						}
						if (bExpeditionForceHalt == true)
						{
							state = State.StageFinish;
						}
					}
					break;
					case State.StageFinish:
					{
						// Input is blocked while StageFinish saves data and talks to the server.
						SetKeyDisable(true);
						state = State.WaitStateChange;
						StartCoroutine(StageFinish());
					}
					break;
					case State.GameOver:
					{
						// Input stays open because GameOverEffect may show dialogs.
						SetKeyDisable(false);
						state = State.WaitStateChange;
						StartCoroutine(GameOverEffect());
					}
					break;
					case State.ReadyNextStage:
				{
					// isFirstBattle is cleared before NextStage reruns Init. The coroutine body
					// runs synchronously up to its yield break, so state is already StartBattle
					// when the loop checks it again.
					isFirstBattle = false;
					StartCoroutine(ReadyNextStage());
				}
				break;
				case State.DebugControl:
				{
				}
				break;
			}
		}

		// The flag is also set in BeforeTurn, so this branch matters only when a turn reaches
		// WaitFormationChange without passing BeforeTurn.
		if (state == State.WaitFormationChange)
		{
			buttonExec.enable = true;
			if (bTurnBeforeLogWritten == false)
			{
				bTurnBeforeLogWritten = true;
			}
		}
		else
		{
			buttonExec.enable = false;
		}

		// 加護の残数表示（カウント減る度に更新）
		if((objWarGod != null) && (BattleData.Instance.nWarGodID > 0) && (objWarGodCount != null))
		{
			// The counter is redrawn only when trigger count minus uses differs from the cached
			// nWarGodCountDisplay.
			WarGodData warGodData = WarGodDataExtension.Get(GameData.Instance.warGodData, BattleData.Instance.nWarGodID);
			if(warGodData.nTriggerCount > 0 && nWarGodCountDisplay != warGodData.nTriggerCount - GameWorkData.Instance.nWarGodUseCount)
			{
				nWarGodCountDisplay = warGodData.nTriggerCount - GameWorkData.Instance.nWarGodUseCount;
				objWarGodCount.ChangeText(nWarGodCountDisplay.ToString());

				// Reaching zero swaps the blink icon for the dark one, keeps its current alpha as
				// the fade target and starts it from 0. A count that rises again brings back the
				// blink icon and stops the fade.
				if(nWarGodCountDisplay <= 0)
				{
					if(objWarGodIconBlink != null)
					{
						objWarGodIconBlink.gameObject.SetActive(false);
					}
					if(objWarGodIconDark != null)
					{
						objWarGodIconDark.gameObject.SetActive(true);
						fWarGodDarkAlpha = objWarGodIconDark.color.a;
						objWarGodIconDark.color = new Color(objWarGodIconDark.color.r, objWarGodIconDark.color.g, objWarGodIconDark.color.b, 0.0f);
					}
				}
				else
				{
					if(objWarGodIconBlink != null && objWarGodIconBlink.gameObject.activeSelf == false)
					{
						objWarGodIconBlink.gameObject.SetActive(true);
					}
					if(objWarGodIconDark != null && objWarGodIconDark.gameObject.activeSelf == true)
					{
						objWarGodIconDark.gameObject.SetActive(false);
						fWarGodDarkAlpha = 0.0f;
						objWarGodIconDark.color = new Color(objWarGodIconDark.color.r, objWarGodIconDark.color.g, objWarGodIconDark.color.b, 0.0f);
					}
				}
			}

			// 加護を使い切った場合に徐々に色を暗くする
			if(objWarGodIconDark != null && fWarGodDarkAlpha > 0.0f)
			{
				// Each frame the alpha grows by target × deltaTime while it is at or below the
				// target, so any target is reached in about one second; a target of 0.8 adds 0.8
				// per second.
				Color c = objWarGodIconDark.color;
				if(c.a <= fWarGodDarkAlpha)
				{
					objWarGodIconDark.color = new Color(objWarGodIconDark.color.r, objWarGodIconDark.color.g, objWarGodIconDark.color.b, fWarGodDarkAlpha * Time.deltaTime + objWarGodIconDark.color.a);
				}
			}
		}
	}

	private void LateUpdate()
	{
		// LateUpdate follows every Update of the frame, so the reset closes the frame's
		// measurement.
		battleSynchroTime.ResetProcess(); //コンポーネント同期用計測リセット
	}
	
	/// <summary>
	/// False from the second stage on; EnemyAppearanceEffect then fades enemies out, re-initialises
	/// them and plays the march sound.
	/// </summary>
	private bool isFirstBattle = true;
	/// <summary>
	/// Sets up the HUD for the current stage. OnStart calls it, and NextStage calls it again for
	/// each following stage, so every value it shows is recomputed each time.
	/// </summary>
	private void Init()
	{
		if (objectTutorialErase != null)
		{
			for (int i = 0; i < objectTutorialErase.Length; ++i)
			{
				objectTutorialErase[i].SetActive(GameWorkData.Instance.specialRule.isTutorial == false);
			}
		}
		// Reset sets the limit before Set shows the current turn.
		turnRemain.Reset(GameWorkData.Instance.stage.limitTurn);
		turnRemain.Set(GameWorkData.Instance.stage.nowTurn);
		if(GameWorkData.Instance.stage.assaultEvent == true)
		{ // 残り
			turnRemain.gameObject.FindFromNameInChild("Title").ChangeText("Remain");
			objBattleNumTitle.ChangeText("Floor");
		}

		// The move counter UI appears only for stages with a move limit; in an assault event the
		// time limit is hidden as well.
		if(GameWorkData.Instance.stage.limitMove > 0)
		{ 
			if(GameWorkData.Instance.stage.assaultEvent == true)
			{ // 制限時間非表示
				limitTime.isVisible = false;
			}
			objMoveNum.ChangeText(GameWorkData.Instance.stage.limitMove.ToString());
			objMoveNumMax.ChangeText("/" + GameWorkData.Instance.stage.limitMove);
			objMoveReset.SetActive(true);
			// The move reset button stays visible but does not react when the difficulty restricts
			// move resets.
			objMoveReset.GetComponent<KTUIButton>().enable = !GameWorkData.Instance.stage.assaultDungeonDifficulty.isMoveResetRestricted;
			objMoveNum.SetActive(true);
			objMoveNumMax.SetActive(true);
			objMoveNumTitle.SetActive(true);
		}

		// Reserve members and reward counts start from the values held in BattleData; the rewards
		// show their Before counts.
		UpdateSubPlayerNum();

		UpdateRewardNum();

		// 夢幻の祭りダンジョン判定
		if (GameWorkData.Instance.stage.assaultEvent == false && GameWorkData.Instance.stage.dungeonDetail != null && GameWorkData.Instance.stage.dungeonDetail.nExpeditionSpecialID > 0)
		{
			// The expedition table is indexed directly by nExpeditionSpecialID, and nRule selects
			// the counter layout; the drop panel is hidden for each of the three rules.
			expeditionDetail = ConstData.Instance.expeditionSpecialDungeon[GameWorkData.Instance.stage.dungeonDetail.nExpeditionSpecialID];
			if(expeditionDetail.nRule == 1)
			{
				// The replay enemy tally for earlier stages is rebuilt on every call, since Init
				// runs again for each stage.
				if(BattleData.Instance.isPlayingReplay == true)
				{
					// リプレイの場合、戦闘トロフィー等の確認を行うために
					// 本来のやり方でカウントできないので格納に使う
					nStageEnemyCount = 0;
					// The loop is bounded by both the list length and the stage index; at stage
					// index 2 it sums the lineMax values of entries 0 and 1, skipping entries
					// whose listID is 0.
					for(int i = 0; i < GameWorkData.Instance.stage.dungeonDetail.enemyList.Length && i < GameWorkData.Instance.stage.stage; i++)
					{
						DungeonEnemyListID eid = GameWorkData.Instance.stage.dungeonDetail.enemyList[i];
						if(eid.listID > 0)
						{
							// 残が、現バトルでの敵数
							nStageEnemyCount += ConstData.Instance.dungeonEnemyList[eid.listID].lineMax[0] + ConstData.Instance.dungeonEnemyList[eid.listID].lineMax[1] + ConstData.Instance.dungeonEnemyList[eid.listID].lineMax[2];
						}
					}
				}

				objectDropParts.SetActive(false);
				// The total covers every list entry with a positive listID, each contributing the
				// sum of its three lineMax values.
				nEnemyTotalCount = 0;
				for(int i = 0; i < GameWorkData.Instance.stage.dungeonDetail.enemyList.Length; i++)
				{
					DungeonEnemyListID eid = GameWorkData.Instance.stage.dungeonDetail.enemyList[i];
					if(eid.listID > 0)
					{
						nEnemyTotalCount += ConstData.Instance.dungeonEnemyList[eid.listID].lineMax[0] + ConstData.Instance.dungeonEnemyList[eid.listID].lineMax[1] + ConstData.Instance.dungeonEnemyList[eid.listID].lineMax[2];
					}
				}

				objectExpeditionParts.FindFromNameInChild("TotalNum").ChangeText(nEnemyTotalCount.ToString());
				objectExpeditionParts.FindFromNameInChild("MinimumNum").ChangeText(expeditionDetail.nClearMinimum.ToString());
				objectExpeditionParts.gameObject.SetActive(true);
			}
			else if (expeditionDetail.nRule == 2)
			{
                // In a replay nToppaNum is rebuilt as one per earlier battle, since the live count
                // was not recorded.
                if(BattleData.Instance.isPlayingReplay == true)
                {
                    GameWorkData.Instance.battleEvaluation.nToppaNum = GameWorkData.Instance.stage.stage;
                }

                objectDropParts.SetActive(false);

                objectExpeditionParts.FindFromNameInChild("TotalNum").ChangeText(GameWorkData.Instance.stage.limitTurn.ToString());
                objectExpeditionParts.FindFromNameInChild("Turn").ChangeText(string.Format("{0} Turn".Localize(), expeditionDetail.nClearMinimum));
                objectExpeditionParts.gameObject.SetActive(true);
            }
            else if (expeditionDetail.nRule == 3)
			{
                if (BattleData.Instance.isPlayingReplay == true)
                {
                    GameWorkData.Instance.battleEvaluation.nToppaNum = GameWorkData.Instance.stage.stage;
                }

                objectDropParts.SetActive(false);

                objectExpeditionParts.FindFromNameInChild("TotalNum").ChangeText(expeditionDetail.nClearMinimum.ToString());
                objectExpeditionParts.FindFromNameInChild("Turn").ChangeText(string.Format("{0} Battle".Localize(), expeditionDetail.nClearMinimum));
                objectExpeditionParts.gameObject.SetActive(true);
            }
            else
			{ // 対象ルールにのっとっていない状態は考えづらいので、nullを設定
				expeditionDetail = null;
			}

			UpdateExpeditionNum();
		}
	}

	/// <summary>
	/// Releases BattleData and creates a fresh instance before StartBattle(false), so no per-battle
	/// data carries over. It also starts resource loading for the stage and calls Init again for
	/// the new stage.
	/// </summary>
	private void NextStage()
	{
		BattleData.ReleaseInstance();
		BattleData.CreateInstance();

		BattleData.Instance.StartBattle(false);
		enemySet.isDispAppearAnimation = true;
		state = State.StartBattle;
		BattleController.Instance.PlayBGM(false);

		// readRequest is awaited by EnemyAppearanceEffect and StageStartEffect. The handle
		// returned with it is kept so StageStartEffect can close the processing display.
		readRequest = GameWorkData.Instance.ReadyBattleResource(GameWorkData.ReadyBattleResourceFlag.NoReservedAll);
		readProcessHandle = KTUIRoot.ShowProcessingDelay(5.0f, false, readRequest);

		Init();
	}

	private KTUIRoot.ShowProcessingDelay_Handle readProcessHandle;
	/// <summary>
	/// Null on the first stage because OnAwake does not set it; every wait treats null as already
	/// loaded.
	/// </summary>
	private GameWorkData.ReadyBattleResourceRequest readRequest = null;
	[HideInInspector] public bool isEndBattle = false;

	// Debug用
	public void SetWeaponGage(int nPlayerID , int nValue)
	{
		// nValue is a percentage of the weapon's full wait: with GetWait 300 and nValue 50 the
		// wait becomes 150, truncated by integer division.
		BattlePlayerData data = BattlePlayerDataExtension.GetPlayerFromID(BattleData.Instance.playerData, nPlayerID);
		if (data != null && data.weapon != null)
		{
			data.nWeaponWait = (data.weapon.GetWait() * nValue) / 100;
		}
	}

	public int GetWeaponGageDiffer(int nPlayerID, int nValue)
	{
		// Returns how far the requested percentage is from the current wait, as a percentage of
		// the full wait: target 50% of 300 = 150, current 90, so (150 − 90) × 100 / 300 = 20. It
		// returns 0 without a player or weapon.
		BattlePlayerData data = BattlePlayerDataExtension.GetPlayerFromID(BattleData.Instance.playerData, nPlayerID);
		if (data != null && data.weapon != null)
		{
			int n = ((data.weapon.GetWait() * nValue) / 100) - data.nWeaponWait;
			return (n * 100) / data.weapon.GetWait();
		}
		return 0;
	}

	// チュートリアル用だが、特に不審ではないので許可
	public void TutorailWeaponAdd(int nPlayerID, int nWeaponID)
	{
		// Weapon ID 0 removes the equipped weapon; any other ID equips a new weapon object that
		// carries that ID.
		BattlePlayerData data = BattlePlayerDataExtension.GetPlayerFromID(BattleData.Instance.playerData, nPlayerID);
		if(data != null)
		{
			if(nWeaponID == 0)
			{
				data.playerData.equipedWeapon = null;
			}
			else
			{
				EquipItemData.Weapon weapon = new EquipItemData.Weapon();
				weapon.uniqueID = ulong.MaxValue; // 武器と認識させるためにuniqueIDが必要
												  // 不正な処理の可能性があるので、武器データを使わんように ulong.maxValue を設定する

				data.playerData.equipedWeapon = weapon;
				data.playerData.equipedWeapon.nWeaponID = nWeaponID;
			}
		}
	}
	
	public void ClearAllPlayer()
	{
		playerSet.ClearAllPlayer();
	}


	/// <summary> 敵出現演出 </summary>
	private IEnumerator EnemyAppearanceEffect(bool isBoss)
	{
		// Plays the enemy appearance and ends by setting StartBattle3. Normal stages with
		// nStartEffectID play that start effect and skip the enemies' own appear animation. Other
		// stages show a battle counter, floor counter or boss banner while resources load, held
		// for at least one second. From the second stage, or for a boss, enemies fade out first
		// and fade back in at the end.
		GameMath.EnablePushSpeedup(true, 3.0f, true);

		bool isSpecialEffect = false;
		// Push speed-up is switched off for the start effect and left on for the counter path.
		if(GameWorkData.Instance.stage.assaultEvent == false && GameWorkData.Instance.stage.dungeonDetail.nStartEffectID != 0)
		{
			isSpecialEffect = true;
			SetKeyDisable(true);

			GameMath.EnablePushSpeedup(false, 3.0f, false);

			// ステージ開始演出
			animationStageStart = enemySet.gameObject.AddComponent<AnimationBattleBase_SS>();
			animationStageStart.m_nEffectID = GameWorkData.Instance.stage.dungeonDetail.nStartEffectID;
			animationStageStart.m_cEffectPos = new Vector3(0.0f, 0.0f, 80.0f);
			animationStageStart_Status = animationStageStart.GetStatus();

			// The enemies are not touched until the start effect reports that it has started.
			while(animationStageStart.IsStart() == false)
			{
				yield return null;
			}
		}
		// ボス戦や二回目以降は戦闘開始前にフェードアウト
		else if (isFirstBattle == false || isBoss == true)
		{
			// The BGM stops only for a boss battle while boss BGM is not already playing; the
			// enemy fade-out runs for any later stage or boss.
			if(BattleController.Instance.isPlaingBossBGM == false)
			{
				if(isBoss == true)
				{ // 二回目以降のボス戦の時のみフェード演出
					SoundManager.Instance.StopBGM(1.0f);
				}
			}
			yield return StartCoroutine(enemySet.Fadeout(0.5f, true));
		}

		if (isFirstBattle == false)
		{
			enemySet.Init(); //二回目には敵を初期化（外部api経由で攻撃されてたら不正）
		}

		if (isSpecialEffect == true)
		{
			// With a start effect the enemies' appear animation is skipped by setting the Skip
			// flag, unpausing it and pushing its time to 100 before FinishAppearAnimation.
			AnimationTime animTime = enemySet.enemyAppearAnimationTime;
			if(animTime != null)
			{
				animTime.SetFlag(AnimationTime.Flag.Skip);
				animTime.isPause = false;
				animTime.fTime = 100.0f;
			}
			enemySet.FinishAppearAnimation();

			GameController.Instance.FadeIn(1.0f);

			if(animationStageStart_Status != null)
			{
				// The flow waits for the start effect to end and then for the resource load, if
				// one is pending.
				while (animationStageStart_Status.isFinish == false) // 再生終了を待つ
				{
					yield return null;
				}
			}

			if(readRequest != null)
			{
				while (readRequest.isDone == false) // 通信終了を待つ
				{
					yield return null;
				}
			}

			SetKeyDisable(false);
		}
		else
		{
			GameObject objInstance = null;
			GameObject objInstance2 = null;

			// Boss battles use the boss banner, assault events the floor counter plus an optional
			// remain counter, and other battles the battle counter.
			if (isBoss == true)
			{
				objInstance = objectBossAppearance;
			}
			else if(GameWorkData.Instance.stage.assaultEvent == true)
			{
				objInstance = objectFloorCounter;
				objInstance2 = objectRemainCounter;
			}
			else
			{
				objInstance = objectBattleCounter;
			}

			GameObject objEffect = Instantiate(objInstance);
			GameObject objEffect2 = null;

			objEffect.transform.parent = effectManager.transform;
			objEffect.transform.localPosition = GetEffectPos(SpriteStudioPos.EnemyCenter);
			objEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);

			EffectSpriteStudio script = objEffect.AddComponent<EffectSpriteStudio>();
			script.isWaitShuriken = false;

			if (isBoss == false)
			{
				int currt = GameWorkData.Instance.stage.stage + 1;
				int total = GameWorkData.Instance.stage.battleNum;

				if (GameWorkData.Instance.stage.assaultEvent == true)
				{
					GameMath.EnablePushSpeedup(false, 3.0f, false);

					// The floor number fills three digit slots, hundreds, tens and ones, with the
					// zero sprite in leading places: floor 57 uses 0, 5, 7 and floor 123 uses 1,
					// 2, 3. The counter is raised 0.4 so the remain counter can sit 0.4 below
					// centre.
					currt += GameWorkData.Instance.stage.assaultDungeonDetail.nStartFloor;
					
					objEffect.transform.localPosition = new Vector3(objEffect.transform.localPosition.x, objEffect.transform.localPosition.y + 0.4f, objEffect.transform.localPosition.z);

					if (currt < 100)
					{
						script.Add(new EffectSpriteStudio.AddObject("txt_0", OtherExtension.CreateGameObject(spriteBattleCounter[0], "BattleNum"), EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));
					}
					else
					{
						script.Add(new EffectSpriteStudio.AddObject("txt_0", OtherExtension.CreateGameObject(spriteBattleCounter[currt / 100], "BattleNum"), EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));
					}
					if (currt < 10)
					{
						script.Add(new EffectSpriteStudio.AddObject("txt_00", OtherExtension.CreateGameObject(spriteBattleCounter[0], "BattleNum"), EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));
					}
					else
					{
						script.Add(new EffectSpriteStudio.AddObject("txt_00", OtherExtension.CreateGameObject(spriteBattleCounter[(currt / 10) % 10], "BattleNum"), EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));
					}
					script.Add(new EffectSpriteStudio.AddObject("txt_000", OtherExtension.CreateGameObject(spriteBattleCounter[currt % 10], "BattleNum"), EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));

					// The remain bonus from the last win is shown with nLastIncrement used
					// directly as a sprite index.
					if (GameWorkData.Instance.stage.nLastIncrement > 0)
					{ // 残ったのを表示
						objEffect2 = Instantiate(objInstance2);

						objEffect2.transform.parent = effectManager.transform;
						objEffect2.transform.localPosition = GetEffectPos(SpriteStudioPos.EnemyCenter);
						objEffect2.transform.localPosition = new Vector3(objEffect2.transform.localPosition.x, objEffect2.transform.localPosition.y - 0.4f, objEffect2.transform.localPosition.z);
						objEffect2.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);

						EffectSpriteStudio script2 = objEffect2.AddComponent<EffectSpriteStudio>();
						script2.isWaitShuriken = false;

						script2.Add(new EffectSpriteStudio.AddObject("txt_1", OtherExtension.CreateGameObject(spriteBattleCounter[GameWorkData.Instance.stage.nLastIncrement], "BattleNum"), EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));
						script2.m_isAutoLoopFinish = true;

						objEffect2.SetLayerChildAll(effectManager.gameObject, 0);
					}
				}
				else
				{
					// The normal counter indexes sprites by the raw numbers: battle 3 of 5 uses
					// spriteBattleCounter[3] and [5], so the array has to cover battleNum.
					script.Add(new EffectSpriteStudio.AddObject("dummy_figure_molecule", OtherExtension.CreateGameObject(spriteBattleCounter[currt], "BattleNum"), EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));
					script.Add(new EffectSpriteStudio.AddObject("dummy_figure_slush", OtherExtension.CreateGameObject(spriteBattleCounterSlash, "BattleNum"), EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));
					script.Add(new EffectSpriteStudio.AddObject("dummy_figure_denominator", OtherExtension.CreateGameObject(spriteBattleCounter[total], "BattleNum"), EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));
				}

				// The march sound is played only from the second stage on.
				if (isFirstBattle == false)
				{
					// マーチ音を強制再生させる（ボス以外の普通の音）
					SoundManager.Instance.PlaySE(SE_ID.Battle_March, 1.0f, false, 0.0f);
				}
			}
			else
			{
				// The boss banner hides the enemy damage line; it comes back after the banner.
				SoundManager.Instance.PlaySE(SE_ID.Battle_Boss_Warning, 1.0f, false, 0.0f);

				ShowEnemyDamageLine(false);
			}

			AnimationStatus status = script.GetStatus();
			objEffect.SetLayerChildAll(effectManager.gameObject, 0);

			// 通信終了待ち
			float fTimeTotal = 0.0f;
			// Time spent waiting for the load counts toward the one-second minimum: a 0.4 s load
			// leaves 0.6 s more, and a 2 s load adds no extra wait.
			if (readRequest != null)
			{
				while (readRequest.isDone == false)
				{
					fTimeTotal += Time.deltaTime;
					yield return null;
				}
			}

			// 最小再生時間を満たすように待つ（フレーム落ち対策）
			while(fTimeTotal < 1.0f)
			{
				fTimeTotal += Time.deltaTime;
				yield return null;
			}

			script.m_isAutoLoopFinish = true; // 再生終了させる

			yield return StartCoroutine(status.WaitEnd());
		}

		// Battle BGM, the battle number and the damage line are restored before the enemies fade
		// back in.
		BattleController.Instance.PlayBGM(true);
		UpdateBattleNum();
		ShowEnemyDamageLine(true);

		if (isFirstBattle == false || isBoss == true)
		{
			yield return StartCoroutine(enemySet.Fadeout(0.5f, false));
		}

		GameMath.EnablePushSpeedup(true, 3.0f, false);

		state = State.StartBattle3;
	}

	/// <summary> 作動戦開始演出 </summary>
	private IEnumerator StageStartEffect()
	{
		// Waits for stage resources first. On a load error it closes the processing display and
		// sends the player to the title. On success it closes the display and clears both
		// references, so later waits see null.
		if(readRequest != null)
		{
			while(true)
			{
				if(readRequest.IsError() == true)
				{
					readProcessHandle.Finish(); //ロード中破棄
					GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.DOWNLOAD_FAILED);
					yield break;
				}
				if(readRequest.isDone == true)
				{
					break;
				}
				yield return null;
			}
			readProcessHandle.Finish(); //ロード中破棄
			readProcessHandle = null;
			readRequest = null;
		}

		AnimationTime animTime = enemySet.enemyAppearAnimationTime;
		if(animTime != null)
		{
			animTime.isPause = false;
		}

		GameMath.EnablePushSpeedup(true, 3.0f, true);

		AnimationStatus animeStatus = effectManager.CreateAnimeSprite("Click", SpriteCorrecter.Find("White"),
			new Vector3(0.0f, 0.0f, 15.0f), "COL:0:0,A:0:0,S:0:10000,A:100:0,EV:0:KeyDisable:1,EV:100:SkipFrame", animTime).GetStatus();

		yield return StartCoroutine(enemySet.WaitAppearAnimation());

		// Without an appear-animation timer, or when it was flagged to skip, the appearance is
		// forced to its end.
		if(animTime == null || animTime.IsSet(AnimationTime.Flag.Skip) == true)
		{
			enemySet.FinishAppearAnimation();
		}
		//敵が入場する演出スキップの場合
		yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));

		GameMath.EnablePushSpeedup(false, 3.0f, false);

		animeStatus.Destroy();
		if (BattleData.Instance.isPlayingReplay == false)
		{
			// Outside a replay, battle-stage scripts are checked: a failed check sends the player
			// to the title, and a started script is waited on until ScriptController stops
			// executing. BeforeTurn is then set.
			GameController.CheckScriptResult result = new GameController.CheckScriptResult();
			yield return StartCoroutine(GameController.Instance.CheckScript(result, GameController.GameScene.None, ScriptData.Tag_Condition.ExecCase.BattleStage));
			if (result.isSuccess == false)
			{
				GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.UNKNOWN);
			}
			if (result.isStart == true)
			{
				while (ScriptController.Instance.isExecuting == true)
				{
					yield return null;
				}
			}
		}		
		state = State.BeforeTurn;
	}

	/// <summary>
	/// Returns the anchor's world position with z replaced by fZ; ScreenCenter keeps x and y at
	/// zero. Callers assign the result to localPosition under effectManager.
	/// </summary>
	public Vector3 GetEffectPos(SpriteStudioPos posID, float fZ = 1.0f)
	{
		Vector3 value = Vector3.zero;

		switch (posID)
		{
			case SpriteStudioPos.ScreenCenter:
				{
				}
				break;
			case SpriteStudioPos.EnemyCenter:
				{
					value = enemySet.objTelopCenter.transform.position;
				}
				break;
			case SpriteStudioPos.PlayerCenter:
				{
					value = effectManager.objSkillEffectCenter.transform.position;
				}
				break;
		}

		value.z = fZ;

		return value;
	}
	
	/// <summary> 再生・待機するSpriteStudioエフェクトを設置 </summary>
	private IEnumerator ShowSpriteStudioEffect(GameObject obj, SpriteStudioPos posID = SpriteStudioPos.ScreenCenter, bool isClickEnd = false, bool isAutoEnd = false, params SE_ID[] ses)
	{
		// Instantiates the effect prefab under the effect manager at 0.01 scale, queues each sound
		// at time 0, and waits until the effect reports its end. isClickEnd lets a tap end it and
		// isAutoEnd ends it after its loop; with neither, the effect decides when it ends.
		GameObject objEffect = Instantiate(obj);
		
		objEffect.transform.parent = effectManager.transform;
		objEffect.transform.localPosition = GetEffectPos(posID);
		objEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);

		EffectSpriteStudio script = objEffect.AddComponent<EffectSpriteStudio>();

		if(ses != null)
		{
			foreach(SE_ID se_id in ses)
			{
				script.AddSE(0, se_id);
			}
		}

		script.isWaitShuriken = false;

		if (isClickEnd == true)
		{
			script.EnableClickEnd();
		}
		if (isAutoEnd == true)
		{
			script.m_isAutoLoopFinish = true; // 再生終了させる
		}

		objEffect.SetLayerChildAll(effectManager.gameObject, 0);

		yield return StartCoroutine(script.GetStatus().WaitEnd()); // 再生終了を待つ
	}

	/// <summary> 再生・待機するSpriteStudioエフェクトを設置 </summary>
	private IEnumerator ShowSpriteStudioEffectInLayer(GameObject obj, SpriteStudioPos posID = SpriteStudioPos.ScreenCenter, bool isClickEnd = false, bool isAutoEnd = false, LayerID layer = LayerID.Effect, params SE_ID[] ses)
	{
		// Differs from the plain version by setting the root layer before adding the component,
		// using the effect's own layer for its children, and clearing isLayerSetup; GameOverEffect
		// uses it with the GUI layer.
		GameObject objEffect = Instantiate(obj);
		objEffect.transform.parent = effectManager.transform;
		objEffect.transform.localPosition = GetEffectPos(posID);
		objEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
		objEffect.layer = (int)layer;

		EffectSpriteStudio script = objEffect.AddComponent<EffectSpriteStudio>();

		if(ses != null)
		{
			foreach(SE_ID se_id in ses)
			{
				script.AddSE(0, se_id);
			}
		}

		script.isWaitShuriken = false;

		if (isClickEnd == true)
		{
			script.EnableClickEnd();
		}
		if (isAutoEnd == true)
		{
			script.m_isAutoLoopFinish = true; // 再生終了させる
		}

		objEffect.SetLayerChildAll(objEffect, 0);

		script.isLayerSetup = false;

		yield return StartCoroutine(script.GetStatus().WaitEnd()); // 再生終了を待つ
	}

	private IEnumerator TurnStartEffect()
	{
		// After the turn banner, the limit timer is loaded with the stage limit, and the rate
		// display is on only when moves have a cost.
		GameMath.EnablePushSpeedup(true, 3.0f, true);
		yield return StartCoroutine(ShowSpriteStudioEffect(objectTurnStart, SpriteStudioPos.EnemyCenter, true, false, SE_ID.Battle_TurnStart));
		GameMath.EnablePushSpeedup(false, 3.0f, false);

		limitTime.fLimitTime = GameWorkData.Instance.stage.limitTime;
		limitTime.isEnableRate = ((GameWorkData.Instance.stage.fMoveCost > 0.0f) ? true : false);
		limitTime.isVisible = true;

		// The timer starts at once only in no-wait mode after the first turn; otherwise it starts
		// later, for example when AutoMove begins moving.
		if (GameFuncs.isBattleNoWait() == true && BattleData.Instance.thisBattleTurn > 1)
		{
			limitTime.isTimeStart = true;
		}

		state = State.FormationChange;
	}

	private IEnumerator BattleStartEffect()
	{
		// Push speed-up covers only the battle-start banner; BattleEffect is set once it ends.
		GameMath.EnablePushSpeedup(true, 3.0f, true);
		yield return StartCoroutine(ShowSpriteStudioEffect(objectBattleStart, SpriteStudioPos.EnemyCenter, true));
		GameMath.EnablePushSpeedup(false, 3.0f, false);

		state = State.BattleEffect;

		yield return 0;
	}

	private IEnumerator BattleBeforeEndTurn()
	{
		// メンバー交代演出
		yield return StartCoroutine(playerSet.MemberChangeEffect());
		state = State.EndTurn;
	}

	private IEnumerator DispDropEffectOne_BL(Sprite[] sprite, Vector2 pos, float fScale, bool isReverse, float fScaleMin, float fScaleMax, float fTimeTotal)
	{
		// Burst of eight stacked sprites at one point, each with a base sprite and an overlay
		// child in front. Copies are staggered across 40% of the duration and scale from fScaleMin
		// to fScaleMax times fScale. isReverse mirrors how the two alphas change. The objects go
		// under the GUI root on the UI root's layer.
		var fTime = 0.0f;
		var fTimeDelay = fTimeTotal * 0.4f;

		var objs = new GameObject[8];
		var objsC = new GameObject[8];

		for (int i = 0; i < 8; ++i)
		{
			objs[i] = new GameObject("DDSP");
			var sr = objs[i].AddSpriteRenderer();
			sr.sprite = sprite[0];
			sr.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			objsC[i] = new GameObject("DDSP_C");
			objsC[i].transform.parent = objs[i].transform;
			objsC[i].transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
			objsC[i].transform.localScale = Vector3.one;
			var cSr = objsC[i].AddSpriteRenderer();
			cSr.sprite = sprite[1];
			cSr.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

			objs[i].transform.parent = objectGUIRoot.transform;
			objs[i].SetLayerChildAll(KTUIRoot.Instance.gameObject, 10);
			objs[i].transform.localPosition = new Vector3(pos.x, pos.y, 10.0f);
			objs[i].transform.localScale = new Vector3(fScale, fScale, 1.0f);
		}

		while (fTime < fTimeTotal)
		{
			fTime += GameMath.DeltaTime();

			for (int i = 0; i < 8; ++i)
			{
				var sr = objs[i].GetComponent<Renderer>() as SpriteRenderer;
				var cSr = objsC[i].GetComponent<Renderer>() as SpriteRenderer;

				// The time axis is stretched so the staggered copies share one run: local = t × (T
				// + D) / T − (i / 8) × D. With T = 0.75 and D = 0.3, at t = 0.375 copy 0 is at
				// 0.525 and copy 4 at 0.375.
				var localTime = (fTime * (fTimeTotal + fTimeDelay) / fTimeTotal) - (i / 8.0f) * fTimeDelay;

				if (localTime > 0.0f && localTime < fTimeTotal)
				{
					var rate = localTime / fTimeTotal;
					var power = GameMath.Cos01(Mathf.Pow(rate, 0.3f));
					var localRate = rate;
					if (isReverse == true)
					{
						localRate = 1.0f - localRate;
					}

					var alpha1 = (power - power * localRate) / (1.0f - power * localRate);
					var alpha2 = power * localRate;

					sr.color = new Color(1.0f, 1.0f, 1.0f, alpha1);
					cSr.color = new Color(1.0f, 1.0f, 1.0f, alpha2);

					var currScale = fScale * (rate * (fScaleMax - fScaleMin) + fScaleMin);
					objs[i].transform.localScale = new Vector3(currScale, currScale, 1.0f);
				}
				else
				{
					sr.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
					cSr.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				}
			}

			yield return null;
		}

		for (int i = 0; i < 8; ++i)
		{
			var sr = objs[i].GetComponent<Renderer>() as SpriteRenderer;
			var cSr = objsC[i].GetComponent<Renderer>() as SpriteRenderer;

			sr.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			cSr.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

			// Destroying each parent also removes its overlay child.
			Destroy(objs[i]);
		}
	}

	private IEnumerator DispDropEffectOne_FL(Sprite[] sprite, Vector2 posFrom, Vector2 posTo, float fScaleFrom, float fScaleTo, float fTimeTotal)
	{
		// Eight sprites fly from posFrom to posTo with a stagger of 10% of the duration, at half
		// alpha.
		var fTime = 0.0f;
		var fTimeDelay = fTimeTotal * 0.1f;

		var objs = new GameObject[8];

		for (int i = 0; i < 8; ++i)
		{
			objs[i] = new GameObject("DDSP");
			var sr = objs[i].AddSpriteRenderer();
			sr.sprite = sprite[1];
			sr.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

			objs[i].transform.parent = objectGUIRoot.transform;
			objs[i].SetLayerChildAll(KTUIRoot.Instance.gameObject, 9);
			objs[i].transform.localPosition = new Vector3(posFrom.x, posFrom.y, 10.0f);
			objs[i].transform.localScale = new Vector3(fScaleFrom, fScaleFrom, 1.0f);
		}

		while (fTime < fTimeTotal)
		{
			fTime += GameMath.DeltaTime();

			for (int i = 0; i < 8; ++i)
			{
				var sr = objs[i].GetComponent<Renderer>() as SpriteRenderer;

				var localTime = (fTime * (fTimeTotal + fTimeDelay) / fTimeTotal) - (i / 8.0f) * fTimeDelay;

				if (localTime > 0.0f && localTime < fTimeTotal)
				{
					var rate = localTime / fTimeTotal;
					// Rate is stretched from 0..1 to −0.05..1.05, so each copy fades in before it
					// leaves and fades out after it arrives, holding its end points meanwhile.
					rate *= 1.1f;
					rate -= 0.05f;

					float alpha;
					Vector3 pos;
					float scale;

					if (rate < 0.0f)
					{
						alpha = (rate / 0.05f) + 1.0f;
						scale = fScaleFrom;
						pos = new Vector3(posFrom.x, posFrom.y, 10.0f);
					}
					else if (rate > 1.0f)
					{
						alpha = 1.0f - ((rate - 1.0f) / 0.05f);
						scale = fScaleTo;
						pos = new Vector3(posTo.x, posTo.y, 10.0f);
					}
					else
					{
						alpha = 1.0f;
						var startTime = 0.2f;
						// x follows rate^1.5. y follows b1 × (r − 0.2)² − b1 × 0.04 with b1 = 1 /
						// 0.6, which is 0 at r = 0, about −0.067 at r = 0.2 and 1 at r = 1. The
						// path first moves slightly away from posTo in y, then arcs onto it.
						var t1 = Mathf.Pow(rate, 1.5f);
						var b1 = 1.0f / (1.0f - startTime * 2.0f);
						var t2 = b1 * (rate - startTime) * (rate - startTime) - b1 * startTime * startTime;
						pos = new Vector3(posFrom.x + (posTo.x - posFrom.x) * t1, posFrom.y + (posTo.y - posFrom.y) * t2, 10.0f);
						scale = fScaleFrom + (fScaleTo - fScaleFrom) * rate;
					}

					sr.color = new Color(1.0f, 1.0f, 1.0f, alpha * 0.5f);
					objs[i].transform.localPosition = pos;
					objs[i].transform.localScale = new Vector3(scale, scale, 1.0f);
				}
				else
				{
					sr.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				}
			}

			yield return null;
		}

		for (int i = 0; i < 8; ++i)
		{
			var sr = objs[i].GetComponent<Renderer>() as SpriteRenderer;

			sr.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			Destroy(objs[i]);
		}
	}

	private IEnumerator DispDropEffectOne(Sprite[] sprite, GameObject objPos, DropType dropType)
	{
		// Both ends are converted to UI coordinates. The burst starts at the enemy effect centre;
		// 0.3 s later a 1.5 s flight begins. At 1.7 s the counter switches to its After value and
		// the sound plays, and a reversed burst at the icon's scale closes the sequence while the
		// flight finishes.
		var posFrom = KTUIRoot.Instance.ConvPos(enemySet, effectManager.objectEffectCenter.transform.position);
		var posTo = KTUIRoot.Instance.ConvPos(objPos.GetCameraBase(), objPos.transform.position);

		StartCoroutine(DispDropEffectOne_BL(sprite, posFrom, 1.0f, false, 0.7f, 2.0f, 0.75f));
		yield return StartCoroutine(GameFuncs.WaitForSeconds(0.3f));
		StartCoroutine(DispDropEffectOne_FL(sprite, posFrom, posTo, 1.0f, objPos.transform.localScale.x, 1.5f));
		yield return StartCoroutine(GameFuncs.WaitForSeconds(1.4f));
		switch (dropType)
		{
			case DropType.General:
				UpdateRewardPlayerNum(true);
				break;
			case DropType.Item:
				UpdateRewardItemNum(true);
				break;
			case DropType.Shizuku:
				UpdateRewardShizukuNum(true);
				break;
			default:
				break;
		}
		SoundManager.Instance.PlaySE(SE_ID.Battle_GetDrop_B, 1.0f, false, 0.0f);
		yield return StartCoroutine(DispDropEffectOne_BL(sprite, posTo, objPos.transform.localScale.x, true, 0.5f, 6.0f, 0.75f));
	}

	private IEnumerator DispDropEffect()
	{
		// Drop sequences start 0.5 s apart in the order general, item, shizuku, and StageClear2 is
		// set after they are awaited.
		Coroutine c1 = null, c2 = null;

		if (isGeneralDrop == true)
		{
			c1 = StartCoroutine(DispDropEffectOne(spriteGeneralDrop, objectGeneralIconPos, DropType.General));
			SoundManager.Instance.PlaySE(SE_ID.Battle_GetDrop, 1.0f, false, 0.0f);
			yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
		}
		if (isItemDrop == true)
		{
			c2 = StartCoroutine(DispDropEffectOne(spriteItemDrop, objectItemIconPos, DropType.Item));
			SoundManager.Instance.PlaySE(SE_ID.Battle_GetDrop, 1.0f, false, 0.0f);
			yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
		}
		if (isShizukuDrop == true)
		{
			c2 = StartCoroutine(DispDropEffectOne(spriteShizukuDrop, objectShizukuIconPos, DropType.Shizuku));
			SoundManager.Instance.PlaySE(SE_ID.Battle_GetDrop, 1.0f, false, 0.0f);
			yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
		}

		// Item and shizuku share c2, so the one started later is awaited; the sequences have equal
		// length, so it is also the one that ends last.
		if (c1 != null)
		{
			yield return c1;
		}
		if (c2 != null)
		{
			yield return c2;
		}

		state = State.StageClear2; //ステージクリア処理へ
	}
	
	/// <summary> ステージクリア演出 </summary>
	private IEnumerator StageClearEffect(bool isCleard)
	{
		// A final clear hides the exec and pause buttons, plays the win BGM and a tap-to-end
		// animation chosen by stage type. An intermediate win plays a short auto-ending animation
		// under push speed-up. Both paths then set FinishStageClear.
		if (isCleard)
		{
			buttonExec.gameObject.SetActive(false);
			buttonPause.gameObject.SetActive(false);

			if (GameWorkData.Instance.stage.assaultEvent == false && GameWorkData.Instance.stage.dungeonDetail != null && GameWorkData.Instance.stage.dungeonDetail.nEndAnime > 0)
			{
				SoundManager.Instance.PlayBGM(BGM_PACK_ID.Win, float.MinValue);
			}
			else
			{
				SoundManager.Instance.PlayBGM(BGM_PACK_ID.Win, float.MinValue);
			}

			ShowEnemyDamageLine(false);

			bool isAutoEnd = false;

			if (GameWorkData.Instance.stage.assaultEvent == false && GameWorkData.Instance.stage.dungeonDetail != null && GameWorkData.Instance.stage.dungeonDetail.nEndAnime > 0)
			{
				yield return StartCoroutine(ShowSpriteStudioEffect(objectNiohClearAnime, SpriteStudioPos.EnemyCenter, true, isAutoEnd, SE_ID.Battle_ZoneClear, SE_ID.Battle_AreaClear));
			}
			else if (GameWorkData.Instance.stage.assaultEvent == false && GameWorkData.Instance.stage.dungeonDetail != null && GameWorkData.Instance.stage.dungeonDetail.nExpeditionSpecialID > 0)
			{
				yield return StartCoroutine(ShowSpriteStudioEffect(objectExpeditionClearAnime, SpriteStudioPos.EnemyCenter, true, isAutoEnd, SE_ID.Battle_ZoneClear, SE_ID.Battle_AreaClear));
			}
			else if (GameWorkData.Instance.stage.assaultEvent == true)
			{
				yield return StartCoroutine(ShowSpriteStudioEffect(objectReachAnime, SpriteStudioPos.EnemyCenter, true, isAutoEnd, SE_ID.Battle_ZoneClear, SE_ID.Battle_AreaClear));
			}
			else
			{
				yield return StartCoroutine(ShowSpriteStudioEffect(objectClearAnime, SpriteStudioPos.EnemyCenter, true, isAutoEnd, SE_ID.Battle_ZoneClear, SE_ID.Battle_AreaClear));
			}
		}
		else
		{
            GameMath.EnablePushSpeedup(true, 3.0f, true);

            yield return StartCoroutine(ShowSpriteStudioEffect(objectWinAnime, SpriteStudioPos.EnemyCenter, false, true, SE_ID.Battle_AreaClear));

            GameMath.EnablePushSpeedup(false, 3.0f, false);
        }
		state = State.FinishStageClear; //ドロップ演出へ
	}

	/// <summary> ステージクリアエフェクトデバッグ用 </summary>
	public IEnumerator DebugStageClearEffect(bool isCleard)
	{
		// Plays clear animations like StageClearEffect but leaves the state and the buttons alone.
		if (isCleard)
		{
			if (GameWorkData.Instance.stage.assaultEvent == false && GameWorkData.Instance.stage.dungeonDetail != null && GameWorkData.Instance.stage.dungeonDetail.nEndAnime > 0)
			{
				SoundManager.Instance.PlayBGM(BGM_PACK_ID.Win, float.MinValue);
				yield return StartCoroutine(ShowSpriteStudioEffect(objectNiohClearAnime, SpriteStudioPos.EnemyCenter, true, false, SE_ID.Battle_ZoneClear, SE_ID.Battle_AreaClear));
			}
			else if (GameWorkData.Instance.stage.assaultEvent == true)
			{
				SoundManager.Instance.PlayBGM(BGM_PACK_ID.Win, float.MinValue);
				yield return StartCoroutine(ShowSpriteStudioEffect(objectReachAnime, SpriteStudioPos.EnemyCenter, true, false, SE_ID.Battle_ZoneClear, SE_ID.Battle_AreaClear));
			}
			else
			{
				SoundManager.Instance.PlayBGM(BGM_PACK_ID.Win, float.MinValue);
				yield return StartCoroutine(ShowSpriteStudioEffect(objectClearAnime, SpriteStudioPos.EnemyCenter, true, false, SE_ID.Battle_ZoneClear, SE_ID.Battle_AreaClear));
			}
		}
		else
		{
			yield return StartCoroutine(ShowSpriteStudioEffect(objectWinAnime, SpriteStudioPos.EnemyCenter, false, true, SE_ID.Battle_AreaClear));
		}
	}

	#region ゲームオーバー
	/// <summary>
	/// Both callbacks end the wait on bDeadSalvageConfirm in the salvage loops; Confirm records yes
	/// and Cancel records no.
	/// </summary>
	public void OnForceSalvageConfirm()
	{
		bDeadSalvageConfirm = false;
		bDeadSalvageYesNo = true;
	}
	public void OnForceSalvageCancel()
	{
		bDeadSalvageConfirm = false;
		bDeadSalvageYesNo = false;
	}
	/// <summary> ゲームオーバー演出 </summary>
	private IEnumerator GameOverEffect()
	{
		// Plays the defeat animation, then decides what the defeat leads to. It can continue at
		// once for a resumed battle, retreat a coop battle with a damage upload, or treat a met
		// expedition rule as a result. Otherwise it offers a paid continue or retreats. A continue
		// returns to EndTurn; a retreat may offer to salvage dead members, uploads the cleared
		// battle data and leaves the scene.
		if (GameWorkData.Instance.stage.assaultEvent == false && GameWorkData.Instance.stage.dungeonDetail != null && GameWorkData.Instance.stage.dungeonDetail.nEndAnime > 0)
		{
			SoundManager.Instance.PlayBGM(BGM_PACK_ID.BGM_22, float.MinValue);
		}
		else
		{
			SoundManager.Instance.PlayBGM(BGM_PACK_ID.GameOver, float.MinValue);
		}

		ShowEnemyDamageLine(false);
		
		effectManager.PostEffectGameOver(true);

		GameObject objLoseAnime = objectLoseAnime;

		// Coop battles use the retreat animation; dungeons with an end animation replace it with
		// their own retreat animation on the GUI layer.
		if (GameWorkData.Instance.dataCoopEventBattle.bCoopEventBattle == true)
		{ // 撤退に変更
			objLoseAnime = objectRetreatAnime;
		}

		if (GameWorkData.Instance.stage.assaultEvent == false && GameWorkData.Instance.stage.dungeonDetail != null && GameWorkData.Instance.stage.dungeonDetail.nEndAnime > 0)
		{
			objLoseAnime = objectNiohRetreatAnime;

			yield return StartCoroutine(ShowSpriteStudioEffectInLayer(objLoseAnime, SpriteStudioPos.ScreenCenter, true, false, LayerID.GUI));
		}
		else
		{
			yield return StartCoroutine(ShowSpriteStudioEffect(objLoseAnime, SpriteStudioPos.ScreenCenter, true));
		}

		bool isContinue = false;
		bool isAutoContinue = false;
		if (BattleData.Instance.isPlayingReplay == false)
		{
			// The resumed-battle continue is taken once, and the flag is cleared so a later defeat
			// goes through the normal choices.
			if (GameWorkData.Instance.isBattleBreakedContinue == true)
			{
				isContinue = true;
				isAutoContinue = true;
				GameWorkData.Instance.isBattleBreakedContinue = false;
			}
			else if (GameWorkData.Instance.specialRule.isTutorial == false)
			{//チュートリアル中ではない
				// The continue and retreat choices below are offered only when the formation for
				// this battle has at least one valid member.
				if (OtherExtension.ValidCount(GameData.Instance.formationData[GameData.Instance.battleResultData.nGroupIndex].formation) > 0)
				{
					if (GameWorkData.Instance.dataCoopEventBattle.bCoopEventBattle == true)
					{ // 撤退方法を変更（連続挑戦OK）
						KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

						string strMsg = string.Format("戦闘から撤退します。\n\n討伐戦ではボスの生命力は\n攻略情報として維持されます。\n\n別エリアの攻略を開始すると\n攻略情報は失われます。".Localize());
						if (GameWorkData.Instance.dataCoopEventBattle.bSuperBoss == true)
						{
							strMsg = string.Format("超級幽魔が撤退しました。\n\n引き続き攻撃を加え、\n超級幽魔を撃退しましょう！\n\n超級幽魔へのダメージは討伐隊\n全体で共有、蓄積されます。".Localize());
						}

						// Damage is the boss's max HP minus current HP; for a super boss it is the
						// shared nBossHp minus current HP, so nBossHp 10000 with 7500 left sends
						// 2500.
						int nDamage = 0;
						if(BattleEnemyDataExtension.GetBossData(BattleData.Instance.enemyData) != null)
						{
							nDamage = BattleEnemyDataExtension.GetBossData(BattleData.Instance.enemyData).GetMaxHP() - BattleEnemyDataExtension.GetBossData(BattleData.Instance.enemyData).GetHP();
							if (GameWorkData.Instance.dataCoopEventBattle.bSuperBoss == true)
							{
								nDamage = GameWorkData.Instance.dataCoopEventBattle.nBossHp - BattleEnemyDataExtension.GetBossData(BattleData.Instance.enemyData).GetHP();
							}
						}
						// The message and the upload happen only when damage was done or the boss
						// is a super boss.
						if (nDamage > 0 || GameWorkData.Instance.dataCoopEventBattle.bSuperBoss == true)
						{
							yield return StartCoroutine(yesNo.Message(strMsg, null, false));

							AsyncProcess proc = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_CoopEventBattleResult, NetworkReceiveData_CoopEventBattleResult>(new NetworkSendData_CoopEventBattleResult(
								GameWorkData.Instance.stage.dungeonID, nDamage, GameWorkData.Instance.dataCoopEventBattle.bSuperBoss)));

							yield return proc.WaitEnd();

							if (proc.isSuccess == true)
							{
								AsyncProcess_ResultData_Network<NetworkReceiveData_CoopEventBattleResult> data = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_CoopEventBattleResult>;

								if (data.recieveData.ced != null)
								{
									GameWorkData.Instance.dataCoopEvent.RecieveData(data.recieveData.ced);
								}
							}
							else
							{
								if (GameWorkData.Instance.dataCoopEvent.IsErrorCoopEvent(proc.m_nErrorCode) == true)
								{
									GameWorkData.Instance.dataCoopEvent.ErrorCoopEventFunc(proc.m_nErrorCode, null);
								}
								else
								{
									strMsg = string.Format("討伐隊の情報保存に失敗しました\nエラーコード：{0}".Localize(), proc.m_nErrorCode);
									yield return StartCoroutine(yesNo.Message(strMsg, null, false));
								}
							}
						}
					}
					else
					{
						if (GameWorkData.Instance.stage.assaultEvent == false && GameWorkData.Instance.stage.dungeonDetail != null && GameWorkData.Instance.stage.dungeonDetail.nExpeditionSpecialID > 0)
						{
							// When the expedition rule is met the defeat becomes a normal result.
							// SetBattleResultData already sends failures to the title, so this
							// path only stops afterwards.
							if(expeditionDetail == null || expeditionDetail.IsRuleCleared(playerSet.IsMemberLess(), BattleEnemyDataExtension.UpdateLine(BattleData.Instance.enemyData) <= 0) == true)
							{ // 夢幻の祭りでちゃんとしたかな？
								GameWorkData.Instance.battleEvaluation.CalcResult(); //戦闘評価決定		
								int nDamage = 0;
								Async_Result result = new Async_Result();
								yield return StartCoroutine(SetBattleResultData(GameWorkData.Instance.stage.dungeonID, nDamage, result, null, false, false, 0, 0));
								if (result.isSuccess == true)
								{
									BattleData.Instance.FinishBattle(false);
									if (isNoBattleReport == false)
									{
										GameController.Instance.SceneReply_BattleResult1();
									}
									else
									{
										GameController.Instance.SceneReply_Battle_NoBattleResult();
									}
								}
								yield break;
							}
						}

						// The paid continue is offered outside hell worlds and assault events, and
						// only when the dungeon allows continuing.
						if (GameWorkData.Instance.stage.eWorldType != WorldType.Hell && GameWorkData.Instance.stage.assaultEvent == false && GameWorkData.Instance.stage.dungeonDetail.isContinueNG == false)
						{
							// isContinueYesNoWindow中のみ一時停止を解除した表示にするためisPauseは解除しない
							isContinue = true;
							isContinueYesNoWindow = true;
							SetKeyDisable(false);

							KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
							while (true)
							{
								// The price shown is nStone; the loop returns to the offer each
								// time the player declines and then backs out of the retreat
								// warning.
								int nStone = 5;
								string strTop = string.Format("コンティニューしますか？".Localize());
								string strButtom = string.Format("貴石{0}個で\nコンティニューしますか？".Localize(), nStone);
								string strTopBuy = string.Format("コンティニューするには貴石が{0}個必要です。".Localize(), nStone);
								string strButtomBuy = "貴石を購入しますか？".Localize();

								yesNo.isSelect = false;

								ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNoOther(strTop, strButtom, strTopBuy, strButtomBuy, nStone, gameObject);
								// 継続料金通知
								yesNoWindow.resultReciever = yesNo;

								while (yesNo.isSelect == false)
								{
									yield return null;
								}

								// Yes keeps isContinue true; no shows the retreat warning, where
								// confirming clears isContinue and leaves the loop.
								if (yesNo.isYes == true)
								{
									isContinueYesNoWindow = false;
									break;
								}
								else
								{
									yesNo.isErrorSE = true;

									string szMsg = "撤退すると、今までに獲得した\n報酬が破棄されてしまいます。\n\n本当に撤退しますか？".Localize();
									if (GameWorkData.Instance.stage.assaultEvent == true)
									{
										szMsg = string.Format("撤退すると、\n今までに獲得した報酬が破棄され、\nRemainが{0}減少します。\n(最低でも1残ります)\n\n本当に撤退しますか？".Localize(), GameWorkData.Instance.stage.assaultDungeonDifficulty.nEscapeRemain);
									}
									yield return StartCoroutine(yesNo.YesNo(szMsg, null, KTUIYesNo.ButtonID.Yes));

									yesNo.isErrorSE = false;
									if (yesNo.isYes == true)
									{
										isContinue = false;
										isContinueYesNoWindow = false;
										break;
									}
								}
							}
						}
					}
				}
			}
		}

		// A replay also takes this path, so a defeat during playback continues without dialogs or
		// server calls.
		if (BattleData.Instance.isPlayingReplay == true || isContinue == true)
		{
			// The continue request is sent unless this is a replay or the automatic continue; a
			// failure sends the player to the title.
			if (BattleData.Instance.isPlayingReplay == false && isAutoContinue == false)
			{
				AsyncProcess proc = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_BattleContinue, NetworkRecieveData_BattleContinue>(new NetworkSendData_BattleContinue(
					GameWorkData.Instance.battleBreakedID)));

				yield return proc.WaitEnd();

				if (proc.isSuccess == true)
				{
					AsyncProcess_ResultData_Network<NetworkRecieveData_BattleContinue> data = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_BattleContinue>;
					GameData.Instance.RecieveData(data.recieveData.gd);
				}
				else
				{
					GameController.Instance.SceneReply_Error_GotoTitle(proc.m_nErrorCode);
					yield break;
				}
				GameWorkData.Instance.battleControlRecord.AddContinueEvent(); // コンティニュー記録
			}

			ShowEnemyDamageLine(true);

			BattleController.Instance.PlayBGM(true);
			effectManager.PostEffectGameOver(false);
			// GameWorkData continues before BattleData, and returning to EndTurn re-runs the
			// outcome checks with the restored data.
			GameWorkData.Instance.Continue();
			BattleData.Instance.Continue();

			playerSet.ResetPosition(true);

			UpdateSubPlayerNum();

			state = State.EndTurn;

			GameWorkData.Instance.battleEvaluation.nContinueNum++; // 記録
		}
		else
		{
			// Dead member IDs are sent only when at least one was recorded; otherwise null is
			// sent.
			ulong[] auDeadMembers = null;
			if (GameWorkData.Instance.battleEvaluation != null && GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Count > 0)
			{
				auDeadMembers = GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.ToArray();
			}
			bool bForceSalvage = false;
			bool bAssaultRemainUpdate = false;
			int nAssaultRemain = 0;
			int nFormation = 0;

			// An assault retreat records the current nowTurn as the remain value to send.
			if(GameWorkData.Instance.stage.assaultEvent == true)
			{ // 消費して記録する
				bAssaultRemainUpdate = true;
				nAssaultRemain = GameWorkData.Instance.stage.nowTurn;
			}
			else if (GameWorkData.Instance.stage.dungeonDetail.isForceEvent == true && (auDeadMembers != null && auDeadMembers.Length > 0))
			{
				// Loops until the player declines or confirms a salvage. With the consumable in
				// stock a yes/no asks to use it; otherwise a stone payment window shows a price of
				// 25. A yes opens the dead-member selection, and cancelling that selection returns
				// to the offer.
				while (true)
				{
					KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

					int nItemCount = ConsumableDataArrayExtension.GetConsumableCount(GameData.Instance.consumableData, 41);
					string sItemName = ConstData.Instance.consumablesData[41].name;
					if (nItemCount > 0)
					{
						yield return StartCoroutine(yesNo.YesNo(string.Format("{0}により\nこの戦闘における武将の撤退を\n無効にすることが可能です。\n\n{1}を使用しますか？\n（現在の所持数：{2}個）".Localize(), sItemName, sItemName, nItemCount), null, KTUIYesNo.ButtonID.Yes));
					}
					else
					{
						int nStone = 25;
						string strTop = string.Format("貴石{0}個で\nこの戦闘における武将の撤退を\n無効にすることが可能です。".Localize(), nStone);
						string strButtom = string.Format("使用しますか？".Localize());
						string strTopBuy = string.Format("貴石{0}個で\nこの戦闘における武将の撤退を\n無効にすることが可能です。".Localize(), nStone);
						string strButtomBuy = "貴石を購入しますか？".Localize();

						ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNoOther(strTop, strButtom, strTopBuy, strButtomBuy, nStone, gameObject);
						// 継続料金通知
						yesNoWindow.resultReciever = yesNo;

						while (yesNo.isSelect == false)
						{
							yield return null;
						}
					}

					if(yesNo.isYes == false)
					{
						break;
					}
					else
					{
						List<PlayerData> deadPlayerList = new List<PlayerData>();
						foreach (var uid in auDeadMembers)
						{
							var data = GameData.Instance.playerData.GetPlayerFromUniqueID(uid);
							if (data != null)
							{
								deadPlayerList.Add(data);
							}
						}
						bDeadSalvageConfirm = true;
						KTUIRoot.PlayerSelectYesNoLong(this.gameObject, deadPlayerList.ToArray(), nItemCount > 0 ? PlayerSelectSYesNo.Mode.ForceSalvageItem : PlayerSelectSYesNo.Mode.ForceSalvageStone);
						while (bDeadSalvageConfirm == true)
						{
							yield return null;
						}
					}

					bForceSalvage = bDeadSalvageYesNo;

					if (bForceSalvage == true)
					{
						break;
					}
				}

			}
			//戦闘進行不能

			//戦闘情報破棄
			BattleData.Instance.FinishBattle(false);
			// Battle data is finished and cleared before the cleared result is sent, and work data
			// is cleared after it, before the scene changes.
			GameWorkData.Instance.ClearBattleData(false);
			yield return StartCoroutine(GameWorkData.Instance.SendClearBattleResultData(auDeadMembers, bForceSalvage, bAssaultRemainUpdate, nAssaultRemain, nFormation));
			GameWorkData.Instance.ClearBattleWorkData();

			GameController.Instance.SceneReply_BattleMain_GameOver();
		}
	}
	#endregion

	/// <summary> ステージのクリアした際の処理 </summary>
	private IEnumerator StageFinish()
	{
		// A replay without a log ends at once without any server work.
		if (BattleData.Instance.isPlayingReplay == true
			&& BattleData.Instance.replayLog == null)
		{ // リプレイ記録を持っていない
			BattleData.Instance.FinishBattle(false);
			GameWorkData.Instance.ClearBattleData(false);
			GameController.Instance.SceneReply_BattleMain_EndReplay();
			yield break;
		}

		// Replay log, player data, reserve, dead players and skill positions are handed to
		// GameWorkData before the result or the next stage uses them.
		GameWorkData.Instance.battleReplayLogBring = BattleData.Instance.replayLog;
		GameWorkData.Instance.playerDataBring		= BattleData.Instance.playerData;
		GameWorkData.Instance.subPlayerDataBring	= BattleData.Instance.subPlayerData;
		GameWorkData.Instance.deadPlayerDataBring	= BattleData.Instance.deadPlayerData;
		GameWorkData.Instance.skillPosBring			= BattleData.Instance.battleSkillPos;
		if(BattleData.Instance.isRecordingReplay == true && GameWorkData.Instance.specialRule.isTutorial == false)
		{
			int nDataIndex;
			// The recorded replay is written to a temporary slot; if that write fails the entry is
			// deleted. The header is then rewritten from tempReplay either way.
			byte[] data = BattleData.Instance.StopRecordReplay(out nDataIndex);
			if (data != null)
			{
				AsyncProcess proc = new AsyncProcess(new AsyncProcess_WriteData(
					new AsyncProcess_BaseClass.DataType.Replay(AsyncProcess_BaseClass.DataType.Replay.TempIndex2ID((ulong)nDataIndex)), data)); //ストリーミングでは無いならProcesWrite使って非同期で書き込むべき、ポーズ中でリプレイ撮影等を許容するため
				proc.m_isShowProgress = false;
				yield return proc.WaitEnd();

				if (proc.isSuccess == false)
				{ // エラー用の処理
					BattleReplayData.tempReplay.DeleteFromDataIndex((ulong)nDataIndex);
				}
				data = BattleReplayData.tempReplay.GetReplayHeaderData(true);
				if (data != null)
				{
					proc = new AsyncProcess(new AsyncProcess_WriteData(new AsyncProcess_BaseClass.DataType.Replay(
						AsyncProcess_BaseClass.DataType.Replay.TempIndex2ID(0)), data));
					proc.m_isShowProgress = false;
					yield return proc.WaitEnd();
				}
			}
		}

		// bExpeditionForceHalt short-circuits, so the stage does not advance when halting.
		// Otherwise the dungeon ends when GameWorkData.stage.NextStage() returns true, and false
		// leads to the next stage.
		if (bExpeditionForceHalt == true || GameWorkData.Instance.stage.NextStage() == true)
		{//次に進めるならば
			ulong[] auDeadMembers = null;
			if(GameWorkData.Instance.battleEvaluation != null && GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Count > 0)
			{
				auDeadMembers = GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.ToArray();
			}

			// A replay stops here without uploading anything.
			if(BattleData.Instance.isPlayingReplay == true)
			{
				BattleData.Instance.FinishBattle(false);
				GameWorkData.Instance.ClearBattleData(false);
				GameController.Instance.SceneReply_BattleMain_EndReplay();
				yield break;
			}

			//戦闘評価決定
			GameWorkData.Instance.battleEvaluation.CalcResult();

			bool bForceSalvage = false;
			bool bAssaultRemainUpdate = false;
			int nAssaultRemain = 0;
			int nAssaultOrder = 0;

			if (GameWorkData.Instance.stage.assaultEvent == true)
			{
				// 残も反映する
				turnRemain.Set(GameWorkData.Instance.stage.nowTurn);
				bAssaultRemainUpdate = true;
				nAssaultRemain = GameWorkData.Instance.stage.nowTurn;

				// orderを計算する
				int mul = 1;
				// The order value is a bit mask, bit i set when order i is cleared: orders 0 and 2
				// cleared give 1 + 4 = 5.
				for(int i = 0; i < 4; i++)
				{
					ConstAssaultOrder order = ConstData.Instance.assaultOrder[GameWorkData.Instance.dataAssaultEvent.dbAssaultData.OrderID(i)];
					if(order.isClear(true) == true)
					{
						nAssaultOrder += mul;
					}
					mul *= 2;
				}
			}
			else if (GameWorkData.Instance.stage.dungeonDetail.isForceEvent == true && (auDeadMembers != null && auDeadMembers.Length > 0))
			{
				while (true)
				{
					// No salvage offer is made when both the dungeon and its sub-dungeon are of
					// type Last.
					if (GameWorkData.Instance.stage.dungeonDetail.type == DungeonType.Last && GameWorkData.Instance.stage.dungeonDetail.subDungeon.type == DungeonType.Last) // 最後の場合は選択しない
					{
						break;
					}

					KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

					int nItemCount = ConsumableDataArrayExtension.GetConsumableCount(GameData.Instance.consumableData, 41);
					string sItemName = ConstData.Instance.consumablesData[41].name;
					if(nItemCount > 0)
					{
						yield return StartCoroutine(yesNo.YesNo(string.Format("{0}により\nこの戦闘における武将の撤退を\n無効にすることが可能です。\n\n{1}を使用しますか？\n（現在の所持数：{2}個）".Localize(), sItemName, sItemName, nItemCount), null, KTUIYesNo.ButtonID.Yes));
					}
					else
					{
						int nStone = 25;
						string strTop = string.Format("貴石{0}個で\nこの戦闘における武将の撤退を\n無効にすることが可能です。".Localize(), nStone);
						string strButtom = string.Format("使用しますか？".Localize());
						string strTopBuy = string.Format("貴石{0}個で\nこの戦闘における武将の撤退を\n無効にすることが可能です。".Localize(), nStone);
						string strButtomBuy = "貴石を購入しますか？".Localize();

						ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNoOther(strTop, strButtom, strTopBuy, strButtomBuy, nStone, gameObject);
						// 継続料金通知
						yesNoWindow.resultReciever = yesNo;

						while (yesNo.isSelect == false)
						{
							yield return null;
						}
					}

					if (yesNo.isYes == false)
					{
						break;
					}
					else
					{
						List<PlayerData> deadPlayerList = new List<PlayerData>();
						foreach (var uid in auDeadMembers)
						{
							var data = GameData.Instance.playerData.GetPlayerFromUniqueID(uid);
							if (data != null)
							{
								deadPlayerList.Add(data);
							}
						}
						bDeadSalvageConfirm = true;
						KTUIRoot.PlayerSelectYesNoLong(this.gameObject, deadPlayerList.ToArray(), nItemCount > 0 ? PlayerSelectSYesNo.Mode.ForceSalvageItem : PlayerSelectSYesNo.Mode.ForceSalvageStone);
						while (bDeadSalvageConfirm == true)
						{
							yield return null;
						}
					}
					bForceSalvage = bDeadSalvageYesNo;

					if(bForceSalvage == true)
					{
						break;
					}
				}

			}

			// 通常と協闘で扱いに差が出てきた master側ではない
			int nDamage = 0;
			// Damage is sent only for a killed super boss in a coop battle, as the shared HP minus
			// the boss's current HP.
			if (GameWorkData.Instance.dataCoopEventBattle.bCoopEventBattle == true 
					&& GameWorkData.Instance.dataCoopEventBattle.bSuperBoss == true 
					&& GameWorkData.Instance.dataCoopEventBattle.bBossKill == true 
					&& BattleEnemyDataExtension.GetBossData(BattleData.Instance.enemyData) != null)
			{
				nDamage = GameWorkData.Instance.dataCoopEventBattle.nBossHp - BattleEnemyDataExtension.GetBossData(BattleData.Instance.enemyData).GetHP();
			}

			// live夢幻スキルトロフィーへの対策(後に処理落ち状態を起こすこと 繋ぎで)
			if(GameWorkData.Instance.stage.assaultEvent == false)
			{
				// Outside assault events the cleared skill dungeon is recorded, or cleared when
				// this dungeon is not a skill dungeon.
				if (GameWorkData.Instance.stage.dungeonDetail.nSkillDungeon > 0)
				{
					GameWorkData.Instance.skillDungeonCleared = GameWorkData.Instance.stage.dungeonDetail;
				}
				else
				{
					GameWorkData.Instance.skillDungeonCleared = null;
				}
			}

			Async_Result result = new Async_Result();
			yield return StartCoroutine(SetBattleResultData(GameWorkData.Instance.stage.dungeonID, nDamage, result, auDeadMembers, bForceSalvage, bAssaultRemainUpdate, nAssaultRemain, nAssaultOrder));
			if (result.isSuccess == true)
			{
				// The cleared assault dungeon ID is stored on ScriptController before the scene
				// changes.
				if (GameWorkData.Instance.stage.assaultEvent == true)
				{ // 夢幻のクリアしたフラグを更新
					ScriptController.Instance.m_nClearedAssaultEvent = GameWorkData.Instance.stage.assaultDungeonDetail.id; //外部から値取得してバトル履歴チュートリアルデータに使っている
				}

				BattleData.Instance.FinishBattle(false);

				if (isNoBattleReport == false)
				{
					GameController.Instance.SceneReply_BattleResult1();
				}
				else
				{
					GameController.Instance.SceneReply_Battle_NoBattleResult();
				}
			}
			else
			{
				// SetBattleResultData has already sent the player to the title on failure.
				yield break;
			}
		}
		else
		{
			// OnUpdate handles ReadyNextStage on its next pass.
			BattleData.Instance.FinishBattle(true);
			state = State.ReadyNextStage;
		}
	}

	/// <summary> ステージのクリアした際の処理 </summary>
	private IEnumerator ReadyNextStage()
	{
		NextStage();
		yield break;
	}

	/// <summary> 戦闘結果情報をマスターへ送信 </summary>
	private IEnumerator SetBattleResultData(int nDungeonDetailID, int nDamage, Async_Result result, ulong[] auForceEventDead, bool bForceSalvage, bool bAssaultUpdate, int nRemain, int nAssaultOrder)
	{
		// result.isSuccess starts false and ends as the request's outcome. On success, game data,
		// trophies, unlock data and event data are taken from the response. On failure the player
		// is sent to the title with the error code, so callers only need to stop.
		result.isSuccess = false;

		AsyncProcess proc = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SetBattleResultData, NetworkRecieveData_SetBattleResultData>(new NetworkSendData_SetBattleResultData(
			nDungeonDetailID,
			GameData.Instance.battleResultData,
			GameData.Instance.battleReportData,
			GameWorkData.Instance.battleEvaluation,

			GameWorkData.Instance.friendPlayerData,
			GameWorkData.Instance.friendPlayerPos,
			GameWorkData.Instance.battleControlRecord.GetSaveString(),

			BattleLog.GetMemoryLog_Compressed(),

			GameWorkData.Instance.szUsingDataPath,
			nDamage, auForceEventDead, bForceSalvage, bAssaultUpdate, nRemain, nAssaultOrder)));

		yield return proc.WaitEnd();

		result.isSuccess = proc.isSuccess;

		if (proc.isSuccess == true)
		{
			AsyncProcess_ResultData_Network<NetworkRecieveData_SetBattleResultData> data = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SetBattleResultData>;
			GameData.Instance.RecieveData(data.recieveData.gd);
			if (data.recieveData.trp != null)
			{
				// 初期化しないとリトライが出来ない
				GameWorkData.Instance.torophyData = new TorophyData[256];
				GameWorkData.Instance.torophyData = GameWorkData.Instance.torophyData.RecieveData(data.recieveData.trp);
				// The index restarts so trophy handling begins again from the first entry.
				GameWorkData.Instance.nTorophyProcessIndex = 0;
			}
			else
			{
				GameWorkData.Instance.torophyData = null;
				GameWorkData.Instance.nTorophyProcessIndex = 0;
			}

			if(data.recieveData.sch != null)
			{
				GameWorkData.Instance.SearchOpen = data.recieveData.sch;
			}

			if(data.recieveData.pb != null)
			{
				GameWorkData.Instance.PowerBuffOpen = data.recieveData.pb;
			}
			
			if (data.recieveData.rmd != null)
			{
				GameWorkData.Instance.rankMatchEvent.RecieveData(data.recieveData.rmd);
			}

			if (data.recieveData.ced != null)
			{
				GameWorkData.Instance.dataCoopEvent.RecieveData(data.recieveData.ced);
			}

			if(data.recieveData.fef != null)
			{
				GameWorkData.Instance.forceEventTempFormation = data.recieveData.fef;
			}

			if(data.recieveData.ase != null)
			{
				GameWorkData.Instance.dataAssaultEvent.dbAssaultData.RecieveData(data.recieveData.ase);
			}

			// The selected event formation is updated only when the response carries a positive
			// value.
			if(data.recieveData.gd.slf != null && data.recieveData.gd.slf.sef > 0)
			{
				GameWorkData.Instance.tempSelectedEventFormation = data.recieveData.gd.slf.sef;
			}

		}
		else
		{
			GameController.Instance.SceneReply_Error_GotoTitle(proc.m_nErrorCode);
		}
	}
	
	// ○×チェック 入力できるか
	public bool isPlayerInputEnable()
	{
		//フォーメーションチェンジ中は入力不可（例えば再生中など）
		if(BattleData.Instance.isPlayingReplay == true)
		{
			return false;
		}
		// Input is open only while waiting for the player's formation; the AI state returns false.
		if(state == State.WaitFormationChange)
		{
			return true;
		}

		return false;
	}
	
	public void PlayerInputFinish()
	{
		// A call after the state has moved on is ignored. Open windows close and the timer is
		// hidden before FinishFormationChange.
		if(state == State.WaitFormationChange || state == State.AI)
		{
			KTUIWindowBase.CloseAll();
			limitTime.isVisible = false;
			state = (State.FinishFormationChange);
		}
	}
	
	public void BeforeBattleEffectFinish()
	{
		playerSet.FinishEffect();
		enemySet.FinishEffect();
	}
	
	public void BattleEffectFinish()
	{
		// Ends the BattleEffectShowing wait; OnUpdate then runs BeforeEndTurn.
		state = State.BeforeEndTurn;
	}

	private IEnumerator ShowCheckBattleResultError()
	{
		yield break;
	}

	/// <summary> 予備メンバーの数を取得 </summary>
	public int GetSubMemberNum()
	{
		// Counts reserve members not on the field, meaning their posID is InvalidPos; a missing
		// reserve array counts as 0.
		if (BattleData.Instance.subPlayerData == null)
		{
			return 0;
		}

		int i;
		int nCount = 0;

		for (i = 0; i < BattleData.Instance.subPlayerData.Length; i++)
		{
			if (BattleData.Instance.subPlayerData[i] != null)
			{
				if (BattleData.Instance.subPlayerData[i].posID == PlayerPosID.InvalidPos)
				{// 表示中の場合は次に送りのカウントにしない
					nCount++;
				}
			}
		}
		return nCount;
	}

	public void UpdateSubPlayerNum()
	{
		// Rebuilds the reserve display from the same filter that GetSubMemberNum uses.
		playerRemain.Reset();

		if (BattleData.Instance.subPlayerData == null)
		{
			return;
		}

		for (int i = 0; i < BattleData.Instance.subPlayerData.Length; i++)
		{
			if (BattleData.Instance.subPlayerData[i] != null)
			{
				if (BattleData.Instance.subPlayerData[i].posID == PlayerPosID.InvalidPos)
				{
					playerRemain.Add(BattleData.Instance.subPlayerData[i]);
				}
			}
		}
	}

	public void UpdateDropFlag()
	{
		// Each flag compares the counter after this battle with the counter before it, so a flag
		// is set only when the count grew.
		isGeneralDrop = BattleData.Instance.nGeneralDropAfter > BattleData.Instance.nGeneralDropBefore;
		isItemDrop = BattleData.Instance.nItemDropAfter > BattleData.Instance.nItemDropBefore;
		isWarGodDrop = BattleData.Instance.nWarGodDropAfter > BattleData.Instance.nWarGodDropBefore;
		isShizukuDrop = BattleData.Instance.nShizukuDropAfter > BattleData.Instance.nShizukuDropBefore;
	}

	public void UpdateRewardPlayerNum(bool isClear)
	{
		// Init shows the Before value, and DispDropEffectOne switches to After when the flying
		// sprites land.
		objectGetCardNum.ChangeText(string.Format("{0}", isClear ? BattleData.Instance.nGeneralDropAfter : BattleData.Instance.nGeneralDropBefore));
	}

	public void UpdateRewardItemNum(bool isClear)
	{
		objectGetItemNum.ChangeText(string.Format("{0}", isClear ? BattleData.Instance.nItemDropAfter : BattleData.Instance.nItemDropBefore));
	}

	public void UpdateRewardShizukuNum(bool isClear)
	{
		objectGetShizukuNum.ChangeText(string.Format("{0}", isClear ? BattleData.Instance.nShizukuDropAfter : BattleData.Instance.nShizukuDropBefore));
	}

	public void UpdateRewardNum()
	{
		UpdateRewardPlayerNum(false);
		UpdateRewardItemNum(false);
		UpdateRewardShizukuNum(false);
	}

	// チュートリアル用処理をまとめておくための関数
	public void TutorialCommand(string szCommand)
	{
		// The command is matched case-insensitively. ResetTurn returns to FormationChange, reloads
		// the timer as TurnStartEffect does, plays the move animation and clears the entered
		// moves; any other command is logged as an error.
		if (string.Compare(szCommand, "ResetTurn", true) == 0)
		{
			state = State.FormationChange;
			limitTime.fLimitTime = GameWorkData.Instance.stage.limitTime;
			limitTime.isEnableRate = ((GameWorkData.Instance.stage.fMoveCost > 0.0f) ? true : false);
			limitTime.isVisible = true;

			playerSet.ApplyAnimationMove();
			BattleData.Instance.playerMoveData.Clear();
		}
		else
		{
			Debug.LogError("Unknown RULE Command=" + szCommand);
		}
	}

	/// <summary>
	/// Nesting counter: the objects are hidden on the first EraseUI and shown again when RestoreUI
	/// brings the count back to zero, so two erases need two restores.
	/// </summary>
	private int nNormalUI_EraseCounter = 0; // 一時的に消した
	public void EraseUI()
	{
		if (nNormalUI_EraseCounter == 0 && objectPauseErase != null)
		{
			for (int i = 0; i < objectPauseErase.Length; ++i)
			{
				objectPauseErase[i].SetActive(false);
			}
		}
		nNormalUI_EraseCounter++;
	}

	public void RestoreUI()
	{
		nNormalUI_EraseCounter--;
		if (nNormalUI_EraseCounter == 0 && objectPauseErase != null)
		{
			for (int i = 0; i < objectPauseErase.Length; ++i)
			{
				objectPauseErase[i].SetActive(true);
			}
		}
	}

	public void Pause()
	{
		// Pausing is refused while the continue offer is open.
		if (isContinueYesNoWindow == true)
		{
			return;
		}

		GameMath.isPause = !GameMath.isPause;
		if (GameMath.isPause == true)
		{
			EraseUI();
		}
		else
		{
			RestoreUI();
		}

		if (objectPauseDisp != null)
		{
			for (int i = 0; i < objectPauseDisp.Length; ++i)
			{
				objectPauseDisp[i].SetActive(GameMath.isPause);

				// In an assault event the pause screen refreshes its assault values each time it
				// is toggled.
				if (GameWorkData.Instance.stage.assaultEvent == true && objectPauseDisp[i].GetComponent<BattlePauseMain>())
				{
					objectPauseDisp[i].GetComponent<BattlePauseMain>().UpdateAssaultParam();
				}
			}
		}

		// The script object is hidden while paused and shown again on resume.
		if (ScriptObjectMain.Instance != null)
		{
			ScriptObjectMain.Instance.gameObject.SetActive(!GameMath.isPause);
		}

		UpdateEnemyDamageLine();
		UpdateBattleNum();
	}

	public IEnumerator OnPushButton(string name)
	{
		// Buttons are told apart by object name.
		if (name == "Pause" || name == "Button_Continue")
		{
			Pause();
		}
		else if(name == "Auto")
		{
			// Turning auto on while the player is choosing starts the AI at once. Turning it off
			// during the AI returns to waiting, and AutoMove checks bUseAI between moves, so it
			// stops moving.
			bUseAI = !bUseAI;
			KTUIButton button = btnAutoOn.GetComponent<KTUIButton>();
			if(bUseAI == true)
			{
				if(state == State.WaitFormationChange)
				{
					state = State.AI;
					StartCoroutine(AutoBattle());
				}
				if(button != null && button.textObject != null)
				{
					button.textObject.SetObjectColor(GameColor.Dark);
				}
			}
			else
			{
				if(state == State.AI)
				{
					state = State.WaitFormationChange;
				}
				if(button != null && button.textObject != null)
				{
					button.textObject.SetObjectColor(GameColor.FixText);
				}
			}
			if(btnAutoOff != null)
			{
				btnAutoOff.SetActive(!bUseAI);
			}
			if(btnAutoOn != null)
			{
				btnAutoOn.SetActive(bUseAI);
			}
		}
		else if(name == "MoveReset")
		{
			// Clears the entered moves and restores the move counter display in the same way
			// StartEffect does.
			BattleData.Instance.playerMoveData.Clear();
			nMoveCount = 0;
			objMoveNum.ChangeText(GameWorkData.Instance.stage.limitMove.ToString());
			objMoveNum.SetObjectColor(GameColor.NormalText);
			GameObjectExtension.SetBlink(Instance.objMoveNum, false);
			Instance.objMoveNum.GetComponent<AnimationColorBlink>().enabled = false;
		}
		// おまけ機能（戦闘終了）
		else if (name == "Button_Exit")
		{
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

			// Leaving a replay stops speed-up, unmutes the BGM, unpauses and clears all battle
			// data before returning.
			if (BattleData.Instance.isPlayingReplay == true)
			{
				yield return StartCoroutine(yesNo.YesNo("リプレイを終了しますか？".Localize(), null, KTUIYesNo.ButtonID.Yes));
				if (yesNo.isYes == true)
				{
					GameMath.EnablePushSpeedup(false, 3.0f, false);
					SoundManager.Instance.MuteBGM(false, 0.0f);

					GameMath.isPause = false;

					BattleData.Instance.FinishBattle(false);
					GameWorkData.Instance.ClearBattleData(false);
					GameWorkData.Instance.ClearBattleWorkData();

					GameController.Instance.SceneReply_BattleMain_EndReplay();
					yield break;
				}
			}
			else
			{
				// A retreat needs two confirmations, then runs the same salvage offer and
				// cleared-result upload as GameOverEffect, ending in the exit scene.
				yesNo.isErrorSE = true;

				yield return StartCoroutine(yesNo.YesNo("撤退しますか？".Localize(), null, KTUIYesNo.ButtonID.Yes));
				if (yesNo.isYes == true)
				{
					{
						string szMsg = "撤退すると、今までに獲得した\n報酬が破棄されてしまいます。\n\n本当に撤退しますか？".Localize();
						if(GameWorkData.Instance.stage.assaultEvent == true)
						{
							szMsg = string.Format("撤退すると、\n今までに獲得した報酬が破棄され、\nRemainが{0}減少します。\n(最低でも1残ります)\n\n本当に撤退しますか？".Localize(), GameWorkData.Instance.stage.assaultDungeonDifficulty.nEscapeRemain);
						}
						yield return StartCoroutine(yesNo.YesNo(szMsg, null, KTUIYesNo.ButtonID.Yes));

						if (yesNo.isYes == true)
						{
							ulong[] auDeadMembers = null;
							if (GameWorkData.Instance.battleEvaluation != null && GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Count > 0)
							{
								auDeadMembers = GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.ToArray();
							}

							bool bForceSalvage = false;

							bool bAssaultRemainUpdate = false;
							int nAssaultRemain = 0;
							int nFormation = 0;

							if (GameWorkData.Instance.stage.assaultEvent == true)
							{ // 消費して記録する
								bAssaultRemainUpdate = true;
								nAssaultRemain = GameWorkData.Instance.stage.nowTurn;
							}
							else if (GameWorkData.Instance.stage.dungeonDetail.isForceEvent == true && (auDeadMembers != null && auDeadMembers.Length > 0))
							{
								while (true)
								{
									int nItemCount = ConsumableDataArrayExtension.GetConsumableCount(GameData.Instance.consumableData, 41);
									string sItemName = ConstData.Instance.consumablesData[41].name;
									if (nItemCount > 0)
									{
										yield return StartCoroutine(yesNo.YesNo(string.Format("{0}により\nこの戦闘における武将の撤退を\n無効にすることが可能です。\n\n{1}を使用しますか？\n（現在の所持数：{2}個）".Localize(), sItemName, sItemName, nItemCount), null, KTUIYesNo.ButtonID.Yes));
									}
									else
									{
										// The payment window reports into a new Blocked object, so
										// a selection left over from the earlier dialogs cannot
										// end the wait at once.
										yesNo = new KTUIYesNo.Blocked();

										int nStone = 25;
										string strTop = string.Format("貴石{0}個で\nこの戦闘における武将の撤退を\n無効にすることが可能です。".Localize(), nStone);
										string strButtom = string.Format("使用しますか？".Localize());
										string strTopBuy = string.Format("貴石{0}個で\nこの戦闘における武将の撤退を\n無効にすることが可能です。".Localize(), nStone);
										string strButtomBuy = "貴石を購入しますか？".Localize();

										ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNoOther(strTop, strButtom, strTopBuy, strButtomBuy, nStone, gameObject);
										// 継続料金通知
										yesNoWindow.resultReciever = yesNo;

										while (yesNo.isSelect == false)
										{
											yield return null;
										}
									}

									if (yesNo.isYes == false)
									{
										break;
									}
									else
									{
										List<PlayerData> deadPlayerList = new List<PlayerData>();
										foreach (var uid in auDeadMembers)
										{
											var data = GameData.Instance.playerData.GetPlayerFromUniqueID(uid);
											if (data != null)
											{
												deadPlayerList.Add(data);
											}
										}
										bDeadSalvageConfirm = true;
										KTUIRoot.PlayerSelectYesNoLong(this.gameObject, deadPlayerList.ToArray(), nItemCount > 0 ? PlayerSelectSYesNo.Mode.ForceSalvageItem : PlayerSelectSYesNo.Mode.ForceSalvageStone);
										while (bDeadSalvageConfirm == true)
										{
											yield return null;
										}
									}

									bForceSalvage = bDeadSalvageYesNo;

									if (bForceSalvage == true)
									{
										break;
									}
								}

							}

							// Speed-up, mute and pause are cleared before the battle data is
							// cleared and sent.
							GameMath.EnablePushSpeedup(false, 3.0f, false);
							SoundManager.Instance.MuteBGM(false, 0.0f);

							GameMath.isPause = false;

							BattleData.Instance.FinishBattle(false);
							GameWorkData.Instance.ClearBattleData(false);
							yield return StartCoroutine(GameWorkData.Instance.SendClearBattleResultData(auDeadMembers, bForceSalvage, bAssaultRemainUpdate, nAssaultRemain, nFormation));
							GameWorkData.Instance.ClearBattleWorkData();

							GameController.Instance.SceneReply_BattleMain_Exit();
							yield break;
						}
					}
				}
			}
		}
		else if (name == "DropParts")
		{
			yield break;

		}
		else if (objWarGod != null && name == objWarGod.name && warGodStatus == null)
		{
			// The blessing window opens when objWarGod's button is pressed and warGodStatus holds
			// no window; a long press does the same.
			WarGodData warGodData = WarGodDataExtension.Get(GameData.Instance.warGodData, BattleData.Instance.nWarGodID);
			warGodStatus = KTUIRoot.WarGodStatus(warGodData, false);
			GameObjectExtension.Open(warGodStatus.gameObject);
		}
	}

	public void OnPushButtonLong(string name)
	{
		if (objWarGod != null && name == objWarGod.name && warGodStatus == null)
		{
			WarGodData warGodData = WarGodDataExtension.Get(GameData.Instance.warGodData, BattleData.Instance.nWarGodID);
			warGodStatus = KTUIRoot.WarGodStatus(warGodData, false);
			GameObjectExtension.Open(warGodStatus.gameObject);
		}
	}

	public static State String2BattleState(string text)
	{
		// Unknown names parse as None.
		return OtherExtension.ToEnumValue<State>(text, State.None);
	}

    /// <summary>
    /// While true, Pause returns without toggling, so the continue dialog keeps its display.
    /// </summary>
    private bool isContinueYesNoWindow = false;

	/// <summary>
	/// Holds the open blessing window; the button handlers open a new one only while this is null.
	/// </summary>
	private WarGodStatus warGodStatus = null;
	
	public GameObject objWarGod = null; // 加護を使用するかどうか
	public SpriteRenderer objWarGodIcon = null;
	public SpriteRenderer objWarGodIconBlink = null; // 点滅
	public SpriteRenderer objWarGodIconDark = null; // 暗い
	public GameObject objWarGodCount = null;
	public GameObject objWarGodMax = null;		
	public GameObject objWarGodCountGroup = null;
	/// <summary>
	/// Last remaining-use count written to the counter text; OnUpdate compares against it to redraw
	/// only on change.
	/// </summary>
	private int nWarGodCountDisplay = 0; // 表示中の回数
	/// <summary>
	/// Target alpha for the dark icon's fade; zero means no fade is running.
	/// </summary>
	private float fWarGodDarkAlpha = 0.0f;

	/// <summary> 敵が死亡してた際に実行される </summary>
	public void OnEnemyDead()
	{
		// The all-enemies-dead handling runs only when UpdateLine reports no enemies left.
		bool isBattleFinish = (BattleEnemyDataExtension.UpdateLine(BattleData.Instance.enemyData) <= 0);
		if (isBattleFinish == true)
		{ // 最後の敵が死亡した
			OnEnemyDeadAll(); // 敵全滅演出
		}
	}

	/// <summary> 敵が復帰してた際に実行される </summary>
	public void OnEnemyResurrect()
	{
	}

	/// <summary> 敵が全員死亡した際に実行される </summary>
	public void OnEnemyDeadAll()
	{
		// Enemy presence in the background is turned off on every full defeat.
		BattleBG.Instance.isEnemyExist = false; // 魚群off

		// The clear effect plays in the debug scene, or on the final battle unless suppressed; in
		// a coop battle it is skipped only for a super boss that was not killed.
		if (GameController.Instance.scene == GameController.GameScene.DebugDungeonBattle
				|| (GameWorkData.Instance.stage.IsDungeonFinish() && isNoBGClearEffect == false && 
					(GameWorkData.Instance.dataCoopEventBattle.bCoopEventBattle == false 
					|| GameWorkData.Instance.dataCoopEventBattle.bSuperBoss == false 
					|| GameWorkData.Instance.dataCoopEventBattle.bBossKill == true))) // 最後の敵が倒した際にクリアエフェクトを作る
		{
			scriptBG.isClear = true; // ボスクリアエフェクト
		}
	}

	// 強制的にボス背景を出す
	public void BGClearEffect()
	{
		// Same as OnEnemyDeadAll without any of its conditions.
		BattleBG.Instance.isEnemyExist = false; // 魚群off
		scriptBG.isClear = true;
	}

	[System.Diagnostics.Conditional("DEBUG_NAVIGATION")]
	private void _DebugForceSkip()
	{
		// The Conditional attribute removes calls to this method unless DEBUG_NAVIGATION is
		// defined. It presses the win effect's skip by sending a mouse-down event.
		GameObject objSkip = GameObject.Find("ss_battle_enact_battle_win_Control(Clone)");
		if (null == objSkip)
		{
			return;
		}

		EffectSpriteStudio skip = objSkip.GetComponent<EffectSpriteStudio>();
		if (null == skip)
		{
			return;
		}

		skip.OnMouseEvent_MouseDown(null);
	}

	/// <summary>
	/// Filled in OnAwake from the effect conversion table; each stays unset when its resource read
	/// had not finished.
	/// </summary>
	public GameObject effectEnemySkillUse { get; set; }
	public GameObject effectToWeaponGageMax { get; set; }
	public GameObject effectWeaponGagePlus { get; set; }
	public GameObject effectWeaponUse { get; set; }
	public GameObject effectDead { get; set; }
	public GameObject effectSummon { get; set; }
	public GameObject effectWeaponCombo { get; set; }
	public GameObject effectWeaponMax { get; set; }
	public GameObject effectEnemyAura { get; set; }
	
	public GameObject prefabDebugSpecialEffect;
	private BattleActorData debugSetSpecialEffectActor = null;
	
	public void DebugSetSpecialEffect(BattleActorData actor)
	{
		// Lists the actor's current special effects plus a New entry with ID 0, then opens an
		// editor that reports back through OnSelectSpecialEffect.
		StartCoroutine(DebugSetSpecialEffectInside(actor));
	}

	private IEnumerator DebugSetSpecialEffectInside(BattleActorData actor)
	{
		List<SimpleSelect.Item> items = new List<SimpleSelect.Item>();
		foreach(BattleActorData.SpecialEffectData data in actor.GetSpecialEffectList())
		{
			items.Add(new SimpleSelect.Item((int)data.effect, string.Format("{0} T:{1} P1:{2} P2:{3}", data.effect.ToString(), data.turnRemain, data.param1, data.param2)));
		}
		items.Add(new SimpleSelect.Item(0, "New"));

		SimpleSelect.Blocked select = new SimpleSelect.Blocked();
		yield return StartCoroutine(select.Select(items.ToArray()));

		// New starts from INVALID with 100 turns; an existing entry is fetched by the selected ID
		// cast back to the effect enum.
		BattleActorData.SpecialEffectData specialEffect = BattleActorData.SpecialEffectData.INVALID;
		if (select.nSelectedID != 0)
		{
			specialEffect = actor.GetSpecialEffect((BattleActorData.SpecialEffect)select.nSelectedID);
		}
		else
		{
			specialEffect.turnRemain = 100;
		}

		debugSetSpecialEffectActor = actor;

		GameObject obj = Instantiate(prefabDebugSpecialEffect);
		DebugBattleSpecialEffect script = obj.GetComponent<DebugBattleSpecialEffect>();
		script.objReciever = gameObject;
		script.specialEffect = specialEffect;
		GameObjectExtension.Open(obj);
	}

	public void OnSelectSpecialEffect(BattleActorData.SpecialEffectData specialEffect)
	{
		// Any edit marks the battle as debug-modified; zero or fewer turns removes the effect and
		// otherwise it is added.
		GameWorkData.Instance.isBattleDebugUse = true;
		if (specialEffect.turnRemain <= 0)
		{
			debugSetSpecialEffectActor.RemoveSpecialEffect(specialEffect.effect, 0);
		}
		else
		{
			debugSetSpecialEffectActor.AddSpecialEffect(specialEffect);
		}
	}

	/// <summary> 中断戦闘の進行をサーバーへ送信 </summary>
	private IEnumerator BattleSendToBreakedBattle()
	{
		// The state is set before the request, so OnUpdate stops dispatching while the request
		// runs.
		state = State.WaitStateChange;

		AsyncProcess proc = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_BreakedBattleContinue, NetworkRecieveData_BreakedBattleContinue>(new NetworkSendData_BreakedBattleContinue(
			false, GameWorkData.Instance.battleBreakedInfo.uBattleID)));

		yield return proc.WaitEnd();

		// On an accepted response the saved flag is cleared, the new battle ID stored and progress
		// saved before the turn effects play.
		if (proc.isSuccess == true)
		{
			AsyncProcess_ResultData_Network<NetworkRecieveData_BreakedBattleContinue> data = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_BreakedBattleContinue>;
			if (data.recieveData.ok == true)
			{
				GameWorkData.Instance.battleBreakedInfo.isBreakedContinue = false;
				GameWorkData.Instance.battleBreakedInfo.uBattleID = data.recieveData.bi;
				BattleData.Instance.SaveProgressData(SaveDataRWStatus.Mode.BattleProgressAfterTurnData);
				state = State.StartBattleTurn_DispEffect;
				yield break;
			}
		}

		// A failed request or a refused continue deletes the saved progress and work data and
		// sends the player to the title.
		GameController.Instance.DeleteBattleProgressData();
		GameWorkData.Instance.ClearBattleWorkData();
		GameController.Instance.SceneReply_Error_GotoTitle(proc.m_nErrorCode);
	}

	/// <summary>
	/// Auto toggle, flipped by the Auto button and checked by FormationChange, AutoBattle and
	/// AutoMove.
	/// </summary>
	private bool bUseAI = false;
	/// <summary>
	/// True once this turn's plan is computed; ResetAI clears it so the next AutoBattle plans
	/// again.
	/// </summary>
	private bool targetPositionsFinalized = false;

	/// <summary>
	/// Null outside expedition special dungeons or for an unknown rule; many checks treat null as
	/// the rule being met.
	/// </summary>
	private ConstExpeditionSpecialDungeon expeditionDetail;
	/// <summary>
	/// Set when EndTurn ends an expedition early; StageClear2, FinishStageClear and StageFinish
	/// treat the dungeon as finished.
	/// </summary>
	private bool bExpeditionForceHalt = false;

	/// <summary>
	/// Sum of every enemy in the dungeon's lists, computed by Init for rule 1.
	/// </summary>
	private int nEnemyTotalCount = 0;
	/// <summary>
	/// Enemies of the stages before the current one, built only for replays so the defeated count
	/// can be reconstructed.
	/// </summary>
	private int nStageEnemyCount = 0;
	/// <summary>
	/// Reset to 0 at each turn start and by MoveReset.
	/// </summary>
	public int nMoveCount = 0;

	bool bTurnBeforeLogWritten = false;

	AnimationBattleBase_SS animationStageStart = null;
	AnimationStatus animationStageStart_Status = null;

	/// <summary>
	/// Confirm is true while the dead-member selection is open; YesNo holds the last answer from
	/// its callbacks.
	/// </summary>
	private bool bDeadSalvageConfirm = false;
	private bool bDeadSalvageYesNo = false;

	/// <summary>
	/// 他に応じて位置を決める（AI) 明示的に不正な位置を指定しない限りは合法的な位置を指定する
	/// </summary>
	private System.Collections.Generic.Dictionary<ulong, PlayerPosID> targetPositions = new System.Collections.Generic.Dictionary<ulong, PlayerPosID>();
	/// <summary>
	/// Clears the plan so the next AutoBattle computes it again; FormationChange calls this at the
	/// start of each player input.
	/// </summary>
	public void ResetAI()
	{
		this.targetPositions.Clear();
		this.targetPositionsFinalized = false;
	}
	private IEnumerator AutoBattle()
	{
		// The plan is built once per turn and reused when auto is turned off and on again within
		// the same turn.
		if (!targetPositionsFinalized)
		{
			this.targetPositions.Clear();

			// Combos are pursued when a boss is alive or on the last battle, for example stage
			// index 4 of a battleNum of 5.
			int aliveEnemyCount = BattleActorDataExtension.GetLivingMemberNum(BattleData.Instance.enemyData);
			BattleEnemyData[] bosses = Array.FindAll(BattleData.Instance.enemyData, x => x != null && x.isValid() && x.isLiving && x.isBoss);
			bool useCombo = bosses.Length > 0 || (GameWorkData.Instance.stage.stage + 1 == GameWorkData.Instance.stage.battleNum);
			// The target starts at the number of skill positions and is lowered to the combo's
			// count when GetAvailableCombo gives a positive value.
			int totalUseSkillTarget = BattleData.Instance.battleSkillPos.nPos;
			int baselineSkillCount = 0;
			int useSkillTarget = totalUseSkillTarget;
			int[] useSkillByColumn = new int[3] { 0, 0, 0 };
			List<PlayerPosID> skillPos = new List<PlayerPosID>();
			// useSkillByColumn is indexed by the position's y, which the line loop below compares
			// with each PlayerLine's integer value, so lines without a skill position are skipped.
			foreach (PlayerPosID playerPos in PlayerPosID.GetList())
			{
				if (BattleData.Instance.battleSkillPos.isSkillPos(playerPos))
				{
					skillPos.Add(playerPos);
					useSkillByColumn[playerPos.y] += 1;
				}
			}
			int count = 0;
			// GetAvailableCombo may rewrite skillPos through ref, putting the positions to fill
			// first at the front.
			FormationCombo latestFormationCombo = this.GetAvailableCombo(ref skillPos, useCombo, out count);
			if (count > 0)
			{
				useSkillTarget = count;
			}
			// Without a recognisable combo, useCombo is turned off even in a boss battle.
			if (latestFormationCombo == FormationCombo.None)
			{
				useCombo = false;
			}

			Dictionary<ulong, int> skillAttackNum = new Dictionary<ulong, int>();
			Dictionary<ulong, List<PlayerLine>> skillAttackMulti = new Dictionary<ulong, List<PlayerLine>>();
			Dictionary<ulong, List<PlayerLine>> skillAttackSingle = new Dictionary<ulong, List<PlayerLine>>();
			Dictionary<ulong, int> skillAttackRate = new Dictionary<ulong, int>();

			Dictionary<ulong, List<PlayerLine>> skillHeal = new Dictionary<ulong, List<PlayerLine>>();
			Dictionary<ulong, Dictionary<PlayerLine, List<ConstEnemySkillTarget>>> skillHealTarget = new Dictionary<ulong, Dictionary<PlayerLine, List<ConstEnemySkillTarget>>>();
			Dictionary<ulong, int> skillHealRate = new Dictionary<ulong, int>();

			Dictionary<ulong, List<PlayerLine>> skillSupport = new Dictionary<ulong, List<PlayerLine>>();
			Dictionary<ulong, Dictionary<PlayerLine, List<ConstEnemySkillTarget>>> skillSupportTarget = new Dictionary<ulong, Dictionary<PlayerLine, List<ConstEnemySkillTarget>>>();

			Dictionary<ulong, List<PlayerLine>> skillCharge = new Dictionary<ulong, List<PlayerLine>>();

			Dictionary<ulong, int> needHeal = new Dictionary<ulong, int>();

			PlayerLine[] lineArray = { PlayerLine.Front, PlayerLine.Middle, PlayerLine.Back };
			foreach (var player in BattleData.Instance.playerData)
			{
				// Invalid and dead players get no plan.
				if (player == null || !player.isValid() || !player.isLiving)
				{
					continue;
				}
				if (player.IsCantMove())
				{ // 移動できない枚の1Pを見て、存在位置を固定
					this.targetPositions.Add(player.playerData.uniqueID, player.posID);
					continue;
				}
				else if (player.IsParalysis() || player.IsSkillCantUse())
				{
					continue;
				}
				else
				{
					ConstPlayerSkill playerSkill = player.playerData.skill;
					ulong playerID = player.playerData.uniqueID;
					// Missing HP is recorded for the heal scoring, for example 1200 max and 900
					// current gives 300.
					if (player.GetHP() < player.GetMaxHP())
					{
						needHeal.Add(playerID, player.GetMaxHP() - player.GetHP());
					}

					foreach (PlayerLine line in lineArray)
					{
						if (useSkillByColumn[(int)line] == 0)
						{
							continue;
						}
						int rateSum = 0;
						// A player's skill type depends on the line, so one player can appear in
						// several of the per-type maps for different lines.
						PlayerSkillType playerSkillType = playerSkill.GetSkillType(line);
						switch (playerSkillType)
						{
							case PlayerSkillType.Attack:
								{
									// Estimates how many enemies the attack reaches from this
									// line. All adds every living enemy; limited or conditional
									// kinds add min(count, targetParam2) when above 1, otherwise
									// raise the sum to at least 1; Single raises it to 1. The
									// total is capped at the living count, so an All action with 5
									// alive plus a Single gives 5.
									int targetSum = 0;
									int targetGain = 0;
									rateSum = 0;
									ConstPlayerSkill.ActionAddInfo actionAddInfo = new ConstPlayerSkill.ActionAddInfo();
									// A clone placed in this line is used so conditional targets
									// are evaluated as if the player stood there.
									BattlePlayerData player2 = player.Clone() as BattlePlayerData;
									player2.posID = new PlayerPosID(player2.posID.column, line);
									foreach (ConstPlayerSkill.SkillAction action in playerSkill.skillAction)
									{
										rateSum += action.nRate;
										if (action.nActionID > 0 && ConstData.Instance.playerAction[action.nActionID] != null)
										{
											ConstPlayerAction playerAction = ConstData.Instance.playerAction[action.nActionID];
											switch (playerAction.targetEnemy.targetNum)
											{
												case PlayerActionTargetNum.All:
													targetSum += aliveEnemyCount;
													break;
												case PlayerActionTargetNum.All_Condition:
													actionAddInfo.nConditionID = action.nConditionID;
													actionAddInfo.RecalcCondition(BattleData.Instance.playerData, BattleData.Instance.enemyData, player2);
													targetGain = Mathf.Min(OtherExtension.ValidCount(actionAddInfo.targetList), (int)playerAction.targetParam2);
													if (targetGain > 1)
													{
														targetSum += targetGain;
													}
													else if (targetSum < 1)
													{
														targetSum = 1;
													}
													break;
												case PlayerActionTargetNum.All_Limit:
													targetGain = Mathf.Min(aliveEnemyCount, (int)playerAction.targetParam2);
													if (targetGain > 1)
													{
														targetSum += targetGain;
													}
													else if (targetSum < 1)
													{
														targetSum = 1;
													}
													break;
												case PlayerActionTargetNum.Line:
												case PlayerActionTargetNum.Line_Limit:
												case PlayerActionTargetNum.Line_Condition:
													BattleEnemyData[] targetEnemies = null;
													switch (ConstData.Instance.playerAction[action.nActionID].targetEnemy.__targetLine)
													{
														case PlayerActionTargetLine.Front:
															targetEnemies = Array.FindAll(BattleData.Instance.enemyData, x => x != null && x.isValid() && x.nLine == EnemyLine.Front);
															break;
														case PlayerActionTargetLine.Middle:
															targetEnemies = Array.FindAll(BattleData.Instance.enemyData, x => x != null && x.isValid() && x.nLine == EnemyLine.Middle);
															break;
														case PlayerActionTargetLine.Back:
															targetEnemies = Array.FindAll(BattleData.Instance.enemyData, x => x != null && x.isValid() && x.nLine == EnemyLine.Back);
															break;
														case PlayerActionTargetLine.All:
															targetEnemies = BattleData.Instance.enemyData;
															break;
														default:
															break;
													}
													if (targetEnemies != null)
													{
														if (playerAction.targetEnemy.targetNum == PlayerActionTargetNum.Line_Condition)
														{
															actionAddInfo.nConditionID = action.nConditionID;
															actionAddInfo.RecalcCondition(BattleData.Instance.playerData, BattleData.Instance.enemyData, player2);
															targetGain = Mathf.Min(OtherExtension.ValidCount(actionAddInfo.targetList), (int)playerAction.targetParam2);
														}
														else if (playerAction.targetEnemy.targetNum == PlayerActionTargetNum.Line_Limit)
														{
															targetGain = Mathf.Min(OtherExtension.ValidCount(targetEnemies), (int)playerAction.targetParam2);
														}
														else
														{
															targetGain = OtherExtension.ValidCount(targetEnemies);
														}
														if (targetGain > 1)
														{
															targetSum += targetGain;
														}
														else if (targetSum < 1)
														{
															targetSum = 1;
														}
													}
													break;
												case PlayerActionTargetNum.Single:
													if (targetSum < 1)
													{
														targetSum = 1;
													}
													break;
												default:
													break;
											}
										}
									}
									if (targetSum > aliveEnemyCount)
									{
										targetSum = aliveEnemyCount;
									}
									// The rate is kept from the first line that adds it, while the
									// target count keeps the largest value over all lines.
									if (!skillAttackRate.ContainsKey(playerID))
									{
										skillAttackRate.Add(playerID, rateSum);
									}
									if (!skillAttackNum.ContainsKey(playerID))
									{
										skillAttackNum.Add(playerID, targetSum);
									}
									else if (skillAttackNum[playerID] < targetSum)
									{
										skillAttackNum[playerID] = targetSum;
									}
									// Lines reaching more than one enemy feed the multi-attack
									// list, the rest the single-attack list.
									if (targetSum > 1)
									{
										if (!skillAttackMulti.ContainsKey(playerID))
										{
											skillAttackMulti.Add(playerID, new List<PlayerLine>());
										}
										skillAttackMulti[playerID].Add(line);
									}
									else
									{
										if (!skillAttackSingle.ContainsKey(playerID))
										{
											skillAttackSingle.Add(playerID, new List<PlayerLine>());
										}
										skillAttackSingle[playerID].Add(line);
									}
									break;
								}
							case PlayerSkillType.Heal:
								{
									rateSum = 0;
									foreach (ConstPlayerSkill.SkillAction action in playerSkill.skillAction)
									{
										// Heal strength is the sum of action rates times the
										// player's attack, for example rates 50 and 30 with attack
										// 200 give 16000. HealSkillSelection caps each target's
										// share at that target's missing HP.
										rateSum += action.nRate * player.GetAttack(false);
										if (action.nActionID > 0 && ConstData.Instance.playerAction[action.nActionID] != null)
										{
											ConstPlayerAction playerAction = ConstData.Instance.playerAction[action.nActionID];
											if (playerAction != null)
											{
												if (!skillHealTarget.ContainsKey(playerID))
												{
													skillHealTarget.Add(playerID, new Dictionary<PlayerLine, List<ConstEnemySkillTarget>>());
												}
												if (!skillHealTarget[playerID].ContainsKey(line))
												{
													skillHealTarget[playerID].Add(line, new List<ConstEnemySkillTarget>());
												}
												skillHealTarget[playerID][line].Add(playerAction.targetFriend.target);
											}
										}
									}
									if (!skillHeal.ContainsKey(playerID))
									{
										skillHeal.Add(playerID, new List<PlayerLine>());
									}
									skillHeal[playerID].Add(line);
									if (!skillHealRate.ContainsKey(playerID))
									{
										skillHealRate.Add(playerID, rateSum);
									}
									break;
								}
							case PlayerSkillType.Support:
								{
									// Support target shapes are collected per line so a later step
									// can count which planned allies a support position would
									// reach.
									foreach (ConstPlayerSkill.SkillAction action in playerSkill.skillAction)
									{
										if (action.nActionID > 0 && ConstData.Instance.playerAction[action.nActionID] != null)
										{
											ConstPlayerAction playerAction = ConstData.Instance.playerAction[action.nActionID];
											if (playerAction != null)
											{
												if (!skillSupportTarget.ContainsKey(playerID))
												{
													skillSupportTarget.Add(playerID, new Dictionary<PlayerLine, List<ConstEnemySkillTarget>>());
												}
												if (!skillSupportTarget[playerID].ContainsKey(line))
												{
													skillSupportTarget[playerID].Add(line, new List<ConstEnemySkillTarget>());
												}
												skillSupportTarget[playerID][line].Add(playerAction.targetFriend.target);
											}
										}
									}
									if (!skillSupport.ContainsKey(playerID))
									{
										skillSupport.Add(playerID, new List<PlayerLine>());
									}
									skillSupport[playerID].Add(line);
									break;
								}
							case PlayerSkillType.Charge:
								{
									if (!skillCharge.ContainsKey(playerID))
									{
										skillCharge.Add(playerID, new List<PlayerLine>());
									}
									skillCharge[playerID].Add(line);
									break;
								}
						}
					}
				}
			}

			// overSkillTarget stays above zero when the chosen multi-attackers cannot cover the
			// enemies, which triggers placing the remaining attackers.
			List<ulong> uniqList = new List<ulong>();
			int overSkillTarget = 0;

			// マルチアタックからの選定
			if (skillAttackMulti.Count > 0 && aliveEnemyCount > 1)
			{
				// Enemies to cover are the non-boss ones when any exist, or the bosses when more
				// than two remain; 4 alive with 1 boss gives 3.
				if (aliveEnemyCount > bosses.Length)
				{
					uniqList = this.MultiAttackSelection(ref baselineSkillCount, totalUseSkillTarget, skillAttackNum, skillAttackRate, aliveEnemyCount - bosses.Length, out overSkillTarget);
				}
				else if (bosses.Length > 2)
				{
					uniqList = this.MultiAttackSelection(ref baselineSkillCount, totalUseSkillTarget, skillAttackNum, skillAttackRate, bosses.Length, out overSkillTarget);
				}
			}
			if (uniqList.Count > 0)
			{
				this.AssignPosition(skillAttackMulti, PlayerSkillType.Attack, skillPos, uniqList);
				uniqList.Clear();
			}
			skillAttackMulti.Clear();

			// シングルアタックからの選定
			foreach (var targetPos in this.targetPositions)
			{
				// Players already placed, such as immobile ones, are removed from the
				// single-attack candidates.
				if (skillAttackSingle.ContainsKey(targetPos.Key))
				{
					skillAttackSingle.Remove(targetPos.Key);
				}
			}
			// Single attackers are chosen only while the target count is not met and the enemy is
			// alone or a boss is present.
			if (baselineSkillCount < useSkillTarget && skillAttackSingle.Count > 0)
			{
				if (aliveEnemyCount == 1 || bosses.Length > 0)
				{
					uniqList = this.SingleAttackSelection(ref baselineSkillCount, useCombo, useSkillTarget, skillAttackSingle, skillAttackRate);
				}
			}
			if (uniqList.Count > 0)
			{
				this.AssignPosition(skillAttackSingle, PlayerSkillType.Attack, skillPos, uniqList);
				uniqList.Clear();
			}
			skillAttackSingle.Clear();

			// 回復・サポート位置を取る前に、攻撃位置確認用のスキルターゲットから同一のものを削る
			foreach (var targetPos in this.targetPositions)
			{
				if (skillSupport.ContainsKey(targetPos.Key))
				{
					skillSupport.Remove(targetPos.Key);
				}
				if (skillSupportTarget.ContainsKey(targetPos.Key))
				{
					skillSupportTarget.Remove(targetPos.Key);
				}
			}
			// 倒しきれない敵が残る場合は残りの攻撃持ちも配置する
			if (overSkillTarget > 0)
			{
				// Every attacker without a plan is then placed through the null-line path of
				// AssignPosition, which uses positions that are not skill positions.
				foreach (var targetPos in this.targetPositions)
				{
					if (skillAttackNum.ContainsKey(targetPos.Key))
					{
						skillAttackNum.Remove(targetPos.Key);
					}
				}
				uniqList = new List<ulong>(skillAttackNum.Keys);
				if (uniqList.Count > 0)
				{
					this.AssignPosition(null, PlayerSkillType.Attack, skillPos, uniqList);
					uniqList.Clear();
				}
			}

			// 確定済みの位置から、回復スキルの位置を求める
			if (baselineSkillCount < useSkillTarget || useCombo)
			{
				// Healers are scored only when someone is hurt.
				if (skillHeal.Count > 0 && needHeal.Count > 0)
				{
					this.HealSkillSelection(ref baselineSkillCount, skillPos, skillHeal, skillHealTarget, skillHealRate, needHeal);
					skillHealTarget.Clear();
				}
			}

			// 確定済みの位置から、サポートスキルの位置を求める
			if (baselineSkillCount < useSkillTarget || useCombo)
			{
				if (skillSupport.Count > 0)
				{
					uniqList = this.SupportSkillSelection(ref baselineSkillCount, useSkillTarget, skillPos, skillSupport, skillSupportTarget);
					if (uniqList.Count > 0)
					{
						this.AssignPosition(skillSupport, PlayerSkillType.Support, skillPos, uniqList);
						uniqList.Clear();
					}
					skillSupportTarget.Clear();
				}
			}

			// チャージスキル所持者が、チャージ0でかつスキル位置にいない場合は、たとえ今余っている位置がなくても入れ替わった方が良い
			if (baselineSkillCount < useSkillTarget && skillCharge.Count > 0)
			{
				// Chargers with no charge left are queued up to the remaining target count.
				foreach (var player in skillCharge)
				{
					var user = BattleData.Instance.playerData.GetPlayerFromUID(player.Key);
					if (user != null && user.GetCharge() <= 0)
					{
						uniqList.Add(player.Key);
						if (++baselineSkillCount >= useSkillTarget)
						{
							break;
						}
					}
				}
			}
			if (uniqList.Count > 0)
			{
				this.AssignPosition(skillCharge, PlayerSkillType.Charge, skillPos, uniqList);
				uniqList.Clear();
			}
			skillCharge.Clear();

			// コンボ形成中で空きが埋まらないなら、攻撃・サポート・回復持ちの順に空いているスキル位置へ充てる
			if (latestFormationCombo != FormationCombo.None && baselineSkillCount < useSkillTarget)
			{
				// Each skill position still open takes the first free attacker, then supporter,
				// then healer, stopping when the target count is met.
				foreach (PlayerPosID pId in skillPos)
				{
					bool assigned = false;
					foreach (var attack in skillAttackNum)
					{
						if (!targetPositions.ContainsKey(attack.Key) && !targetPositions.ContainsValue(pId))
						{
							targetPositions.Add(attack.Key, pId);
							++baselineSkillCount;
							assigned = true;
							break;
						}
					}
					if (baselineSkillCount >= useSkillTarget)
					{
						break;
					}
					if (assigned)
					{
						continue;
					}

					foreach (var support in skillSupport)
					{
						if (!targetPositions.ContainsKey(support.Key) && !targetPositions.ContainsValue(pId))
						{
							targetPositions.Add(support.Key, pId);
							++baselineSkillCount;
							assigned = true;
							break;
						}
					}
					if (baselineSkillCount >= useSkillTarget)
					{
						break;
					}
					if (assigned)
					{
						continue;
					}

					foreach (var heal in skillHeal)
					{
						if (!targetPositions.ContainsKey(heal.Key) && !targetPositions.ContainsValue(pId))
						{
							targetPositions.Add(heal.Key, pId);
							++baselineSkillCount;
							break;
						}
					}
					if (baselineSkillCount >= useSkillTarget)
					{
						break;
					}
				}
			}

			// 位置を割り当て済みのキャラクターを候補から外す
			foreach (var heal in targetPositions)
			{
				if (skillSupport.ContainsKey(heal.Key))
				{
					skillSupport.Remove(heal.Key);
				}
				if (skillHeal.ContainsKey(heal.Key))
				{
					skillHeal.Remove(heal.Key);
				}
			}

			// 必要であれば、サポート所持者の優先度を上げる
			uniqList = new List<ulong>(skillSupport.Keys);
			if (uniqList.Count > 0)
			{
				// Remaining supporters are placed with the Support line order, Front, Back,
				// Middle, on positions that are not skill positions.
				this.AssignPosition(null, PlayerSkillType.Support, skillPos, uniqList);
				uniqList.Clear();
			}
			foreach (var fix in targetPositions)
			{
				if (skillSupport.ContainsKey(fix.Key))
				{
					skillSupport.Remove(fix.Key);
				}
			}

			// 必要であれば、回復所持者の優先度を上げる
			uniqList = new List<ulong>(skillHeal.Keys);
			if (uniqList.Count > 0)
			{
				this.AssignPosition(null, PlayerSkillType.Support, skillPos, uniqList);
				uniqList.Clear();
			}

			if (!useCombo)
			{ // 空き位置を満たすためでないケースでは、Healer・Support持ちよりも、Attack持ちを優先する
				foreach (var fix in targetPositions)
				{
					if (skillSupport.ContainsKey(fix.Key))
					{
						skillSupport.Remove(fix.Key);
					}
					if (skillHeal.ContainsKey(fix.Key))
					{
						skillHeal.Remove(fix.Key);
					}
				}

				uniqList = new List<ulong>(skillSupport.Keys);
				if (uniqList.Count > 0)
				{
					// PlayerSkillType.None accepts any line, so remaining supporters and healers
					// take the first free position that is not a skill position.
					this.AssignPosition(null, PlayerSkillType.None, skillPos, uniqList);
					uniqList.Clear();
				}

				skillSupport.Clear();
				uniqList = new List<ulong>(skillHeal.Keys);

				if (uniqList.Count > 0)
				{
					this.AssignPosition(null, PlayerSkillType.None, skillPos, uniqList);
					uniqList.Clear();
				}

				skillHeal.Clear();
			}

			// 被りがないことを確認
			foreach (var fix in targetPositions)
			{
				if (skillAttackNum.ContainsKey(fix.Key))
				{
					skillAttackNum.Remove(fix.Key);
				}
			}
			List<ulong> attackFix = new List<ulong>();
			// Attackers with a Charge skill in some line and no charge go to Charge lines; the
			// rest go to Attack lines, back to front.
			foreach (var attack in skillAttackNum)
			{
				var player = BattleData.Instance.playerData.GetPlayerFromUID(attack.Key);
				if (player != null)
				{
					bool hasCharge = false;
					foreach (PlayerLine check in lineArray)
					{
						if (player.playerData.job.skill(check).GetSkillType(check) == PlayerSkillType.Charge)
						{
							hasCharge = true;
							break;
						}
					}
					if (hasCharge && player.GetCharge() <= 0)
					{ // Chargeを持っている枚数についてはチャージ不足の枚はAttackは充てない
						uniqList.Add(attack.Key);
						continue;
					}
					attackFix.Add(attack.Key);
				}
			}

			skillAttackNum.Clear();
			if(uniqList.Count > 0)
			{
				this.AssignPosition(null, PlayerSkillType.Charge, skillPos, uniqList);
				uniqList.Clear();
			}

			if(attackFix.Count > 0)
			{
				this.AssignPosition(null, PlayerSkillType.Attack, skillPos, attackFix);
				attackFix.Clear();
			}

			// AI用の位置決定
			this.targetPositionsFinalized = true;
		}

		// The plan is kept even when auto was turned off during planning, and no move is made.
		if (!bUseAI)
		{
			yield break;
		}

		yield return StartCoroutine(AutoMove());
	}
	/// <summary>
	/// Column order 1, 0, 2, or 2, 0, 1 when reversed.
	/// </summary>
	private IEnumerable<int> ColumnPriority(bool reverse = false)
	{
		if (!reverse)
		{
			yield return 1;
			yield return 0;
			yield return 2;
		}
		else
		{
			yield return 2;
			yield return 0;
			yield return 1;
		}
	}
	private FormationCombo GetAvailableCombo(ref List<PlayerPosID> skillPos, bool useCombo, out int useSkillTarget)
	{
		// Finds the combo the skill positions form and reorders skillPos so the positions to fill
		// first come first. It checks a full line (Row, 3), the Circle or Square sets (4), either
		// diagonal (Slanting, 3), then a full column (Column). After that comes a column holding
		// two (None, count − 2, at least 1), and otherwise None with 1.
		useSkillTarget = -1;
		int[] columnCount = new int[3] { 0, 0, 0 };
		int[] lineCount = new int[3] { 0, 0, 0 };

		List<PlayerPosID> combo_Circle = new List<PlayerPosID>(new PlayerPosID[] { PlayerPosID.FrontMiddle, PlayerPosID.BackMiddle, PlayerPosID.MiddleLeft, PlayerPosID.MiddleRight });
		List<PlayerPosID> combo_Square = new List<PlayerPosID>(new PlayerPosID[] { PlayerPosID.FrontLeft, PlayerPosID.FrontRight, PlayerPosID.BackLeft, PlayerPosID.BackRight });
		List<PlayerPosID> combo_Slanting = new List<PlayerPosID>(new PlayerPosID[] { PlayerPosID.FrontLeft, PlayerPosID.BackRight, PlayerPosID.MiddleMiddle });
		List<PlayerPosID> combo_SlantingR = new List<PlayerPosID>(new PlayerPosID[] { PlayerPosID.FrontRight, PlayerPosID.BackLeft, PlayerPosID.MiddleMiddle });

		foreach (PlayerPosID posId in skillPos)
		{
			// x is the column and y the line; each combo list loses every position present, so an
			// empty list means the shape is complete.
			columnCount[posId.x]++;
			lineCount[posId.y]++;
			if (combo_Circle.Contains(posId))
			{
				combo_Circle.Remove(posId);
			}
			if (combo_Square.Contains(posId))
			{
				combo_Square.Remove(posId);
			}
			if (combo_Slanting.Contains(posId))
			{
				combo_Slanting.Remove(posId);
			}
			if (combo_SlantingR.Contains(posId))
			{
				combo_SlantingR.Remove(posId);
			}
		}

		for (int i = 0; i < 3; ++i)
		{
			// A line with three skill positions makes a Row; when more than three positions exist
			// the list is rebuilt around the first column, in order 2, 0, 1, that holds two.
			if (lineCount[i] == 3)
			{
				useSkillTarget = 3;
				if (skillPos.Count > 3)
				{
					foreach (int j in this.ColumnPriority(true))
					{
						if (columnCount[j] == 2)
						{
							List<PlayerPosID> modify = new List<PlayerPosID>();
							foreach (PlayerPosID posId in skillPos)
							{
								if (posId.x != j)
								{
									modify.Add(posId);
								}
							}
							modify.Add(new PlayerPosID(j, i));
							foreach (PlayerPosID posId in skillPos)
							{
								if (posId.y != i)
								{
									modify.Add(posId);
								}
							}
							skillPos = modify;
							break;
						}
					}
				}
				return FormationCombo.Row;
			}
		}

		// A combo is complete when all four of its positions are skill positions.
		if (combo_Circle.Count == 0)
		{
			useSkillTarget = 4;
			return FormationCombo.Circle;
		}

		if (combo_Square.Count == 0)
		{
			useSkillTarget = 4;
			return FormationCombo.Square;
		}

		if (combo_Slanting.Count == 0)
		{
			useSkillTarget = 3;
			if (skillPos.Count > 3)
			{
				foreach (int j in this.ColumnPriority(true))
				{
					if (columnCount[j] == 2)
					{
						List<PlayerPosID> modify = new List<PlayerPosID>();
						foreach (PlayerPosID posId in skillPos)
						{
							if (posId.x != j)
							{
								modify.Add(posId);
							}
						}

						// The first two kept positions are ordered so the one with the larger y
						// comes first.
						if (modify[1].y > modify[0].y)
						{
							var swap = modify[0];
							modify[0] = modify[1];
							modify[1] = swap;
						}

						// The missing diagonal positions are appended, then one more original
						// position, so the list ends with the diagonal and one extra.
						if (!modify.Contains(PlayerPosID.FrontLeft))
						{
							modify.Add(PlayerPosID.FrontLeft);
						}
						if (!modify.Contains(PlayerPosID.BackRight))
						{
							modify.Add(PlayerPosID.BackRight);
						}
						if (!modify.Contains(PlayerPosID.MiddleMiddle))
						{
							modify.Add(PlayerPosID.MiddleMiddle);
						}
						foreach (PlayerPosID pId in skillPos)
						{
							if (!modify.Contains(pId))
							{
								modify.Add(pId);
								break;
							}
						}
						skillPos = modify;
						break;
					}
				}
			}
			return FormationCombo.Slanting;
		}

		if (combo_SlantingR.Count == 0)
		{
			useSkillTarget = 3;
			if (skillPos.Count > 3)
			{
				foreach (int j in this.ColumnPriority(true))
				{
					if (columnCount[j] == 2)
					{
						List<PlayerPosID> modify = new List<PlayerPosID>();
						foreach (PlayerPosID posId in skillPos)
						{
							if (posId.x != j)
							{
								modify.Add(posId);
							}
						}

						if (modify[1].y > modify[0].y)
						{
							var swap = modify[0];
							modify[0] = modify[1];
							modify[1] = swap;
						}

						if (!modify.Contains(PlayerPosID.FrontRight))
						{
							modify.Add(PlayerPosID.FrontRight);
						}
						if (!modify.Contains(PlayerPosID.BackLeft))
						{
							modify.Add(PlayerPosID.BackLeft);
						}
						if (!modify.Contains(PlayerPosID.MiddleMiddle))
						{
							modify.Add(PlayerPosID.MiddleMiddle);
						}
						foreach (PlayerPosID pId in skillPos)
						{
							if (!modify.Contains(pId))
							{
								modify.Add(pId);
								break;
							}
						}
						skillPos = modify;
						break;
					}
				}
			}
			return FormationCombo.Slanting;
		}

		bool existBroken = false;

		// Columns are checked in order 2, 0, 1, and the first full or two-high column decides the
		// result.
		foreach (int j in this.ColumnPriority(true))
		{
			if (columnCount[j] == 3)
			{
				List<PlayerPosID> modify = new List<PlayerPosID>();
				// Without a combo the target is 1: one position outside the column, then the
				// column from y 2 to 0.
				if (!useCombo)
				{
					useSkillTarget = 1;
					foreach (PlayerPosID posId in skillPos)
					{
						if (posId.x != j)
						{
							modify.Add(posId);
							break;
						}
					}
					for (int i = 2; i >= 0; --i)
					{
						modify.Add(new PlayerPosID(j, i));
					}
				}
				else
				{ // コンボ狙いするケース
					// Aiming for a combo puts the column from y 2 to 0 first, then one other
					// position, with a target of 3.
					useSkillTarget = 3;
					for (int i = 2; i >= 0; --i)
					{
						modify.Add(new PlayerPosID(j, i));
					}
					foreach (PlayerPosID posId in skillPos)
					{
						if (posId.x != j)
						{
							modify.Add(posId);
							break;
						}
					}
				}
				skillPos = modify;
				return FormationCombo.Column;
			}
			else if (columnCount[j] == 2)
			{
				// A two-high column lists the other columns' positions by y from 2 to 0 in column
				// order 1, 0, 2, then that column last.
				existBroken = true;

				// 場所を再設定する
				List<PlayerPosID> skillPosTemp = new List<PlayerPosID>();
				for (int i = 2; i >= 0; --i)
				{
					foreach (int columnIndex in this.ColumnPriority())
					{
						if (columnIndex == j)
						{
							continue;
						}
						PlayerPosID posID = new PlayerPosID(columnIndex, i);
						if (skillPos.Contains(posID))
						{
							skillPosTemp.Add(posID);
						}
					}
				}
				for (int i = 2; i >= 0; --i)
				{
					PlayerPosID posID = new PlayerPosID(j, i);
					if (skillPos.Contains(posID))
					{
						skillPosTemp.Add(posID);
					}
				}
				skillPos = skillPosTemp;
				break;
			}
		}
		if (existBroken)
		{
			// Target = positions − 2, at least 1; 5 skill positions give 3.
			useSkillTarget = skillPos.Count - 2;
			if (useSkillTarget == 0)
			{
				useSkillTarget = 1;
			}
		}
		else
		{
			// No column pattern: positions sorted by y from 2 to 0, then column order 1, 0, 2,
			// with a target of 1.
			List<PlayerPosID> modify = new List<PlayerPosID>();
			for (int i = 2; i >= 0; --i)
			{
				foreach (int j in this.ColumnPriority())
				{
					PlayerPosID posID = new PlayerPosID(j, i);
					if (skillPos.Contains(posID))
					{
						modify.Add(posID);
					}
				}
			}
			skillPos = modify;

			useSkillTarget = 1;
		}

		return FormationCombo.None;
	}
	private List<ulong> MultiAttackSelection(ref int useSkillCount, int skillCount, Dictionary<ulong, int> skillAttackNum, Dictionary<ulong, int> skillAttackRate, int nZakoCount, out int remaining)
	{
		// Takes attackers whose estimated count covers nZakoCount: a single qualifier is taken
		// directly, and among several the largest attack × (charge + 100) × rate wins.
		remaining = 0;
		List<ulong> skillPlayer = new List<ulong>();
		List<ulong> uniq = new List<ulong>();
		foreach (var attack in skillAttackNum)
		{
			if (attack.Value >= nZakoCount)
			{
				uniq.Add(attack.Key);
			}
		}
		if (uniq.Count == 1)
		{
			++useSkillCount;
			skillPlayer.Add(uniq[0]);
		}
		else if (uniq.Count > 1)
		{
			// Power example: attack 100, charge 50 and rate 80 give 100 × 150 × 80 = 1,200,000.
			int attackPower = 0;
			ulong selectedPlayer = 0;
			foreach (ulong uid in uniq)
			{
				BattlePlayerData player = BattleData.Instance.playerData.GetPlayerFromUID(uid);
				if (player != null)
				{
					int powerVal = player.GetAttack(false) * (player.GetCharge() + 100) * skillAttackRate[uid];
					if (powerVal > attackPower)
					{
						attackPower = powerVal;
						selectedPlayer = uid;
					}
				}
			}
			if (selectedPlayer > 0)
			{
				++useSkillCount;
				skillPlayer.Add(selectedPlayer);
			}
		}

		// いないか削った
		if (skillPlayer.Count == 0)
		{
			// With no single attacker covering all, it adds the one reaching the most enemies
			// (ties broken by power) and subtracts its count. It stops when enemies are covered,
			// the skill target is reached or attackers run out; 5 enemies with attackers covering
			// 3 and 2 picks both and leaves 0.
			int minor = nZakoCount;
			while (minor > 0 && skillPlayer.Count < skillAttackNum.Count && useSkillCount < skillCount)
			{
				ulong selectedPlayer = 0;
				int maxEnemy = 0;
				foreach (var attack in skillAttackNum)
				{
					if (skillPlayer.Contains(attack.Key))
					{
						continue;
					}

					if (attack.Value > maxEnemy)
					{
						selectedPlayer = attack.Key;
						maxEnemy = attack.Value;
					}
					else if (attack.Value == maxEnemy)
					{
						var oldSelected = BattleData.Instance.playerData.GetPlayerFromUID(selectedPlayer);
						int oldPower = (oldSelected.GetAttack(false) * (oldSelected.GetCharge() + 100)) * skillAttackRate[selectedPlayer];
						var currentSelected = BattleData.Instance.playerData.GetPlayerFromUID(attack.Key);
						int newPower = (currentSelected.GetAttack(false) * (currentSelected.GetCharge() + 100)) * skillAttackRate[attack.Key];
						if (newPower > oldPower)
						{
							selectedPlayer = attack.Key;
						}
					}
				}
				++useSkillCount;
				skillPlayer.Add(selectedPlayer);
				minor -= maxEnemy;
			}
			// What is left uncovered is returned through remaining.
			remaining = minor;
		}
		return skillPlayer;
	}
	private List<ulong> SingleAttackSelection(ref int useSkillCount, bool useCombo, int useSkillTarget, Dictionary<ulong, List<PlayerLine>> skillAttackSingle, Dictionary<ulong, int> skillAttackRate)
	{
		List<ulong> skillPlayer = new List<ulong>();
		// Without a combo one single attacker is taken; with a combo up to the target count,
		// strongest first, each removed from the candidates once taken.
		int attackCount = (!useCombo) ? 1 : useSkillTarget;
		while (useSkillCount < useSkillTarget && skillPlayer.Count < attackCount)
		{
			ulong selectedPlayer = 0;
			int attackPower = int.MinValue;
			foreach (var attack in skillAttackSingle)
			{
				var uid = attack.Key;
				var player = BattleData.Instance.playerData.GetPlayerFromUID(uid);
				if (player != null)
				{
					int powerVal = player.GetAttack(false) * (player.GetCharge() + 100) * skillAttackRate[uid];
					if (powerVal > attackPower)
					{
						attackPower = powerVal;
						selectedPlayer = uid;
					}
				}
			}
			++useSkillCount;
			skillPlayer.Add(selectedPlayer);
			skillAttackSingle.Remove(selectedPlayer);
		}
		return skillPlayer;
	}
	private List<ulong> SupportSkillSelection(ref int useSkillCount, int useSkillTarget, List<PlayerPosID> skillPos, Dictionary<ulong, List<PlayerLine>> skillSupport, Dictionary<ulong, Dictionary<PlayerLine, List<ConstEnemySkillTarget>>> skillSupportTarget)
	{
		// For each free skill position, supporters whose support line includes that line score one
		// per target position that is already planned or is the position itself.
		List<ulong> skillPlayer = new List<ulong>();
		foreach (PlayerPosID posId in skillPos)
		{
			if (this.targetPositions.ContainsValue(posId))
			{
				continue;
			}
			ulong selectedPlayer = 0;
			int supportPower = 0;
			foreach (var support in skillSupport)
			{
				int suportNum = 0;
				if (support.Value.Contains(posId.line) )
				{
					if(skillSupportTarget[support.Key].ContainsKey(posId.line) )
					{
						foreach (ConstEnemySkillTarget target in skillSupportTarget[support.Key][posId.line])
						{
							foreach (PlayerPosID pId in target.GetPosList(posId))
							{
								if (this.targetPositions.ContainsValue(pId) || pId == posId)
								{
									++suportNum;
								}
							}
						}
					}
				}
				if (suportNum > supportPower)
				{
					selectedPlayer = support.Key;
					supportPower = suportNum;
				}
			}
			// The best scorer with at least one hit takes the position and leaves the candidates,
			// and the loop ends when the target count is met.
			if (selectedPlayer > 0)
			{
				skillPlayer.Add(selectedPlayer);
				skillSupport.Remove(selectedPlayer);
				if (++useSkillCount >= useSkillTarget)
				{
					break;
				}
			}
		}
		return skillPlayer;
	}
	private void HealSkillSelection(ref int useSkillCount, List<PlayerPosID> skillPos, Dictionary<ulong, List<PlayerLine>> skillHeal, Dictionary<ulong, Dictionary<PlayerLine, List<ConstEnemySkillTarget>>> skillHealTarget, Dictionary<ulong, int> skillHealRate, Dictionary<ulong, int> needHeal)
	{
		// Counts hurt players without a plan; that many patients may be moved next to a healer.
		int requireTarget = 0;
		foreach (var healTarget in needHeal)
		{
			if (!this.targetPositions.ContainsKey(healTarget.Key))
			{
				requireTarget += 1;
			}
		}
		// Each free skill position scores every healer by the healing it would deliver from there.
		foreach (PlayerPosID posId in skillPos)
		{
			if (this.targetPositions.ContainsValue(posId))
			{
				continue;
			}
			ulong selectedPlayer = 0;
			int healPower = 0;
			Dictionary<ulong, List<PlayerPosID>> posList = new Dictionary<ulong, List<PlayerPosID>>();
			// 複数回復するキャラクターが被ることを避ける
			Dictionary<ulong, List<ulong>> healerCount = new Dictionary<ulong, List<ulong>>();
			foreach (var heal in skillHeal)
			{
				int healRate = skillHealRate[heal.Key];
				int healNum = 0;
				posList.Add(heal.Key, new List<PlayerPosID>());
				// Planned allies standing on the healer's target positions add min(missing HP,
				// heal strength), and so does the healer itself at this position. With strength
				// 300, allies missing 500 and 120 add 300 and 120.
				if (heal.Value.Contains(posId.line) && skillHealTarget[heal.Key].ContainsKey(posId.line))
				{
					foreach (ConstEnemySkillTarget target in skillHealTarget[heal.Key][posId.line])
					{
						foreach (PlayerPosID pId in target.GetPosList(posId))
						{
							if (!this.targetPositions.ContainsValue(pId) && !skillPos.Contains(pId))
							{
								posList[heal.Key].Add(pId);
							}
							// 回復効果の概算
							foreach(var targetPos in this.targetPositions)
							{
								if(needHeal.ContainsKey(targetPos.Key) && pId == targetPos.Value)
								{
									healNum += (needHeal[targetPos.Key] <= healRate) ? needHeal[targetPos.Key] : healRate;
								}
							}
							if(needHeal.ContainsKey(heal.Key) && pId == posId)
							{
								healNum += (needHeal[heal.Key] <= healRate) ? needHeal[heal.Key] : healRate;
							}
						}
					}
					healerCount.Add(heal.Key, new List<ulong>());
					// Unplanned hurt players are reserved for this healer, largest missing HP
					// first, and their healing is counted too.
					while (healerCount[heal.Key].Count < posList.Count && healerCount[heal.Key].Count < requireTarget)
					{
						ulong maxRequireId = 0ul;
						int maxRequire = 0;
						foreach (var neededHeal in needHeal)
						{
							if (neededHeal.Key != heal.Key && neededHeal.Value > maxRequire 
								&& !healerCount[heal.Key].Contains(neededHeal.Key)
								&& !this.targetPositions.ContainsKey(neededHeal.Key))
							{
								maxRequire = neededHeal.Value;
								maxRequireId = neededHeal.Key;
							}
						}
						if (maxRequireId > 0)
						{
							healerCount[heal.Key].Add(maxRequireId);
						}
						else
						{
							break;
						}
					}
					foreach (ulong requireHealId in healerCount[heal.Key])
					{
						// 他の対象の回復キャラクターのHPを取得して計算に加味する
						healNum += (needHeal[requireHealId] <= healRate) ? needHeal[requireHealId] : healRate;
					}
				}
				if (healNum > healPower)
				{
					selectedPlayer = heal.Key;
					healPower = healNum;
				}
			}
			// The winner is placed, and each reserved patient moves into a free target position of
			// the winner that is not a skill position.
			if (selectedPlayer > 0)
			{
				this.targetPositions.Add(selectedPlayer, posId);
				foreach(ulong healPlayer in healerCount[selectedPlayer])
				{
					foreach (PlayerPosID healPos in posList[selectedPlayer])
					{
						if (!this.targetPositions.ContainsValue(healPos))
						{
							this.targetPositions.Add(healPlayer, healPos);
							if (skillHeal.ContainsKey(healPlayer))
							{
								skillHeal.Remove(healPlayer);
							}
							--requireTarget;
							break;
						}
					}
				}
				skillHeal.Remove(selectedPlayer);
				++useSkillCount;
			}
		}
	}

	private IEnumerable<PlayerLine> AttackPriority()
	{
		// Attack lines are tried back to front, Charge lines Middle then Back, Support and other
		// types Front, Back, Middle.
		yield return PlayerLine.Back;
		yield return PlayerLine.Middle;
		yield return PlayerLine.Front;

	}
	private IEnumerable<PlayerLine> ChargePriority()
	{
		yield return PlayerLine.Middle;
		yield return PlayerLine.Back;
	}
	private IEnumerable<PlayerLine> SupportPriority()
	{
		yield return PlayerLine.Front;
		yield return PlayerLine.Back;
		yield return PlayerLine.Middle;
	}
	private void AssignPosition(Dictionary<ulong, List<PlayerLine>> validLines, PlayerSkillType type, List<PlayerPosID> skillPos, List<ulong> playerIDs)
	{
		// Without validLines, each unplanned player takes a free position that is not a skill
		// position, in a line where its skill type matches (None matches any line). Supporters
		// instead take the free position that reaches the most planned allies, provided it reaches
		// at least one.
		if (validLines == null)
		{
			IEnumerable<PlayerLine> check = this.SupportPriority();
			switch (type)
			{
				case PlayerSkillType.Attack:
					check = this.AttackPriority();
					break;
				case PlayerSkillType.Charge:
					check = this.ChargePriority();
					break;
				case PlayerSkillType.Support:
					check = this.SupportPriority();
					break;
			}

			foreach (ulong uid in playerIDs)
			{
				if (this.targetPositions.ContainsKey(uid))
				{
					continue;
				}
				var player = BattleData.Instance.playerData.GetPlayerFromUID(uid);
				if (player != null)
				{
					bool assigned = false;
					Dictionary<PlayerPosID, int> targetCount = new Dictionary<PlayerPosID, int>();
					foreach (PlayerLine line in check)
					{
						if (type == PlayerSkillType.None || player.playerData.job.skill(line).GetSkillType(line) == type)
						{ // 他位置の味方との回復系スキルの対象が被らないようにする
							List<ConstEnemySkillTarget> targetTypes = new List<ConstEnemySkillTarget>();
							if (type == PlayerSkillType.Support)
							{
								var pSkill = player.playerData.job.skill(line);
								foreach(ConstPlayerSkill.SkillAction action in pSkill.skillAction)
								{
									if(action.nActionID > 0 && ConstData.Instance.playerAction[action.nActionID] != null)
									{
										ConstPlayerAction playerAction = ConstData.Instance.playerAction[action.nActionID];
										if (playerAction != null)
										{
											targetTypes.Add(playerAction.targetFriend.target);
										}
									}
								}
							}
							foreach (PlayerPosID posID in PlayerPosID.GetLineList(line))
							{
								if (this.targetPositions.ContainsValue(posID))
								{
									continue;
								}
								if (!BattleData.Instance.battleSkillPos.isSkillPos(posID))
								{
									if(targetTypes.Count > 0)
									{ // 回復の対象が被っていないかを確認する
										int targetNum = 0;
										foreach(ConstEnemySkillTarget target in targetTypes)
										{
											foreach(PlayerPosID pId in target.GetPosList(posID) )
											{ // 他の回復の対象になっているか
												if(this.targetPositions.ContainsValue(pId) )
												{
													++targetNum;
												}
											}
										}
										targetCount.Add(posID, targetNum);
										continue;
									}
									else
									{
										this.targetPositions.Add(uid, posID);
										assigned = true;
										break;
									}
								}
							}
						}
						if (assigned)
						{
							break;
						}
					}
					if(!assigned && targetCount.Count > 0)
					{
						int maxTarget = 0;
						PlayerPosID targetPos = PlayerPosID.InvalidPos;
						foreach(var target in targetCount)
						{
							if(target.Value > maxTarget)
							{
								maxTarget = target.Value;
								targetPos = target.Key;
							}
						}
						if(targetPos != PlayerPosID.InvalidPos)
						{
							this.targetPositions.Add(uid, targetPos);
							assigned = true;
						}
					}
				}
			}
		}
		else
		{
			// With validLines, each unplanned player takes the first free skill position, in
			// skillPos order, whose line gives its skill the requested type and is one of its
			// listed lines.
			foreach (ulong uid in playerIDs)
			{
				if (this.targetPositions.ContainsKey(uid))
				{
					continue;
				}
				var player = BattleData.Instance.playerData.GetPlayerFromUID(uid);
				if (player != null)
				{
					foreach (PlayerPosID pId in skillPos)
					{
						if (this.targetPositions.ContainsValue(pId))
						{
							continue;
						}
						if (player.playerData.skill.GetSkillType(pId.line) != type)
						{
							continue;
						}
						if (validLines.ContainsKey(uid) && !validLines[uid].Contains(pId.line))
						{
							continue;
						}
						this.targetPositions.Add(uid, pId);
						break;
					}
				}
			}
		}
	}
	private IEnumerable<PlayerMoveDataOne> MoveList(List<PlayerLine> cantMoveLine, List<PlayerColumn> cantMoveColumn)
	{
		// Yields the single moves the search may use, two per column and two per line. A column or
		// line holding an immobile living player is left out so no shift carries that player.
		if(!cantMoveColumn.Contains(PlayerColumn.Left) )
		{
			yield return PlayerMoveDataOne.Create(0, 0, 0);
			yield return PlayerMoveDataOne.Create(0, 0, 2);
		}
		if (!cantMoveColumn.Contains(PlayerColumn.Middle))
		{
			yield return PlayerMoveDataOne.Create(1, 0, 0);
			yield return PlayerMoveDataOne.Create(1, 0, 2);
		}
		if (!cantMoveColumn.Contains(PlayerColumn.Right))
		{
			yield return PlayerMoveDataOne.Create(2, 0, 0);
			yield return PlayerMoveDataOne.Create(2, 0, 2);
		}
		if (!cantMoveLine.Contains(PlayerLine.Back))
		{
			yield return PlayerMoveDataOne.Create(0, 0, 1);
			yield return PlayerMoveDataOne.Create(0, 0, 3);
		}
		if (!cantMoveLine.Contains(PlayerLine.Middle))
		{
			yield return PlayerMoveDataOne.Create(0, 1, 1);
			yield return PlayerMoveDataOne.Create(0, 1, 3);
		}
		if (!cantMoveLine.Contains(PlayerLine.Front))
		{
			yield return PlayerMoveDataOne.Create(0, 2, 1);
			yield return PlayerMoveDataOne.Create(0, 2, 3);
		}
	}
	private IEnumerator AutoMove() 
	{
		// 必ずキャラクターが移動するわけではない
		int nTotalDist = GetTotalDistance();
		// A plan already reached needs no search, and input finishes straight away.
		List<MovePath> pathCandidates = new List<MovePath>();
		List<PlayerLine> cantMoveLine = new List<PlayerLine>();
		List<PlayerColumn> cantMoveColumn = new List<PlayerColumn>();
		// Immobile players block their whole line and column from the move list.
		foreach (var player in BattleData.Instance.playerData)
		{
			if (player != null && player.isLiving && player.IsCantMove())
			{
				if (!cantMoveLine.Contains(player.posID.line))
				{
					cantMoveLine.Add(player.posID.line);
				}
				if (!cantMoveColumn.Contains(player.posID.column))
				{
					cantMoveColumn.Add(player.posID.column);
				}
			}
		}
		// The search starts from every single move and each round extends the survivors by every
		// move, yielding once per round so the work spreads over frames.
		if (nTotalDist > 0)
		{
			foreach (var newPath in this.MoveList(cantMoveLine, cantMoveColumn))
			{
				var path = new MovePath(this.targetPositions);
				if (path.AddPath(newPath))
				{
					pathCandidates.Add(path);
				}
			}
			while (nTotalDist > 0)
			{
				// Candidates more than 2 above the best distance are dropped; a best of 4 keeps 6
				// and drops 7.
				nTotalDist = int.MaxValue;
				foreach (var path in pathCandidates)
				{
					if (path.distance < nTotalDist)
					{
						nTotalDist = path.distance;
					}
				}
				for (int i = 0; i < pathCandidates.Count;)
				{
					if (pathCandidates[i].distance > (nTotalDist + 2))
					{
						pathCandidates.RemoveAt(i);
					}
					else
					{
						++i;
					}
				}
				if (nTotalDist > 0)
				{
					List<MovePath> newCandidates = new List<MovePath>();
					foreach (var path in pathCandidates)
					{
						foreach (var newPath in this.MoveList(cantMoveLine, cantMoveColumn))
						{
							var newMovePath = new MovePath(path);
							if (newMovePath.AddPath(newPath))
							{
								newCandidates.Add(newMovePath);
							}
						}
					}
					pathCandidates = newCandidates;
				}
				else
				{
					// Once some candidate reaches the plan, only candidates at distance 0 are
					// kept.
					pathCandidates.RemoveAll(x => x.distance > 0);
				}
				yield return null;
			}
		}

		if (pathCandidates.Count > 0)
		{
			// The candidate with the fewest moves wins; the first one found wins ties.
			int nSelectedPath = 0;
			int nShortestPath = int.MaxValue;
			for (int i = 0; i < pathCandidates.Count; ++i)
			{
				if (pathCandidates[i].path.Count < nShortestPath)
				{
					nShortestPath = pathCandidates[i].path.Count;
					nSelectedPath = i;
				}
			}
			// The limit timer starts when the AI begins moving, if it is shown and not yet
			// running.
			if (limitTime.isVisible && !limitTime.isTimeStart)
			{
				limitTime.isTimeStart = true;
			}
			foreach (PlayerMoveDataOne moveData in pathCandidates[nSelectedPath].path)
			{
				// Moves play one at a time, each waiting for the animation, and stop when auto is
				// turned off.
				if (!bUseAI) { break; }
				Instance.playerSet.ForceMovePlayer(moveData, 1);
				while (Instance.playerSet.IsAnimate())
				{
					yield return null;
				}
			}
		}

		if (!bUseAI)
		{
			yield break;
		}

		// Reaching the end with auto still on finishes input as a manual confirm would.
		PlayerInputFinish();
	}
	private int GetTotalDistance()
	{
		// Sums each planned player's distance from the position after the moves already entered to
		// the target.
		int nTotalDist = 0;
		foreach(var target in this.targetPositions)
		{
			var player = BattleData.Instance.playerData.GetPlayerFromUID(target.Key);
			if (player != null && player.isValid())
			{
				int prePosX, prePosY;
				BattleData.Instance.playerMoveData.GetPos(out prePosX, out prePosY, player.posID.x, player.posID.y);
				PlayerPosID newPosID = new PlayerPosID(prePosX, prePosY);
				nTotalDist += newPosID.GetMoveDistanceTo(target.Value);
			}
		}
		return nTotalDist;
	}

	private class MovePath
	{
		/// <summary>
		/// Position of each living player after this candidate's moves, keyed by unique ID.
		/// </summary>
		private System.Collections.Generic.Dictionary<ulong, PlayerPosID> players;
		/// <summary>
		/// The plan; copies share this dictionary rather than duplicating it.
		/// </summary>
		private System.Collections.Generic.Dictionary<ulong, PlayerPosID> target;
		public System.Collections.Generic.List<PlayerMoveDataOne> path = new System.Collections.Generic.List<PlayerMoveDataOne>();

		/// <summary>
		/// Sum of distances to the plan after the last AddPath.
		/// </summary>
		public int distance { get; private set; }

		public MovePath(Dictionary<ulong, PlayerPosID> targetPositions)
		{
			// Start positions include the moves already entered this turn, as GetTotalDistance
			// does.
			this.players = new Dictionary<ulong, PlayerPosID>();
			foreach (var player in BattleData.Instance.playerData)
			{
				if(player != null && player.isLiving)
				{
					int prePosX, prePosY;
					BattleData.Instance.playerMoveData.GetPos(out prePosX, out prePosY, player.posID.x, player.posID.y);
					this.players.Add(player.playerData.uniqueID, new PlayerPosID(prePosX, prePosY));
				}
			}
			target = targetPositions;
		}

		public MovePath(MovePath prev)
		{ // temp複製
			// Copies positions and the move list so a branch can extend without changing its
			// parent.
			this.players = new Dictionary<ulong, PlayerPosID>();
			foreach (var player in prev.players)
			{
				this.players.Add(player.Key, player.Value);
			}
			target = prev.target;
			foreach(var data in prev.path)
			{
				path.Add(data);
			}
		}

		public bool AddPath(PlayerMoveDataOne moveData)
		{
			// A move that undoes the previous one, with the same type and line and the opposite
			// direction, is rejected.
			if (this.path.Count > 0)
			{
				var last = this.path[this.path.Count - 1];
				if (last.type == moveData.type && last.nLine == moveData.nLine && last.nDir == (-moveData.nDir))
				{ // 打ち消し
					return false;
				}
			}
			this.path.Add(moveData);
			// Affected players are collected before being updated, because changing a Dictionary
			// while enumerating it throws.
			List<ulong> temp = new List<ulong>();
			foreach (var player in this.players)
			{
				if (moveData.IsMovePos(player.Value.x, player.Value.y))
				{
					temp.Add(player.Key);
				}
			}
			foreach (var uid in temp)
			{
				this.players[uid] = moveData.GetPos(this.players[uid]);
			}
			this.distance = CalcDistance();
			return true;
		}

		private int CalcDistance()
		{
			// Only planned players count toward the distance; unplanned ones may move freely.
			int nTotalDist = 0;
			foreach (var target in this.target)
			{
				nTotalDist += this.players[target.Key].GetMoveDistanceTo(target.Value);
			}
			return nTotalDist;
		}
	}
}
