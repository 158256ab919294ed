/*
 * Runs the result screen shown after a battle or an expedition. OnStart totals user exp, unit exp
 * and credit from the cleared rounds, passives and extra rewards, primes every gauge and sets
 * eState to StartAnime. OnUpdate then steps a per-frame state machine through evaluation, user
 * exp, unit exp, drops and credit, and redraws the labels and bars on every frame. Several popups
 * set m_bWait, which holds the current state until an exit callback or OnStartButtonNext clears
 * it. After the states finish, each call to OnStartButtonNext shows the next pending reward popup
 * or sale confirmation, and the last call leaves the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Each isEnd* flag is only ever set to true, so every reward popup or message tied to one appears
/// at most once for the life of this component.
/// </summary>
public class BattleReport_Main : ExMonoBehaviour
{
	/// <summary>
	/// Chooses the data source behind battleReport, the title text and which evaluation block
	/// RefreshMode shows; several reward steps in OnStart and OnStartButtonNext also run only in
	/// Battle.
	/// </summary>
	public enum Mode
	{
		Battle,
		Expedition
	}

	/// <summary>
	/// Starts as Battle, the enum's default. The setter calls RefreshMode only when the value
	/// changes, so a Battle screen never runs RefreshMode and keeps the title and visibility set up
	/// in the scene.
	/// </summary>
	private Mode _eMode;

	/// <summary>
	/// OnStart reads this, so SetExpedition has to be called before OnStart for the expedition
	/// report, formation and difficulty to be used.
	/// </summary>
	public Mode eMode
	{
		get
		{
			return _eMode;
		}
		private set
		{
			if (_eMode != value)
			{
				_eMode = value;
				RefreshMode();
			}
		}
	}

	/// <summary>
	/// Set only by SetExpedition; OnStart reads nRecommendLevel from it as the level for the unit
	/// exp penalty in expedition mode.
	/// </summary>
	private ConstExpeditionDifficulty selectedDifficulty;

	/// <summary>
	/// Formation index that GetGroupIndex returns in expedition mode.
	/// </summary>
	private int nExpeditionFormation = GameDefine.MAX_FORMATION_EXPEDITION_START_INDEX;

	/// <summary>
	/// In expedition mode the final OnStartButtonNext step sends sMessage to this object with
	/// SendMessage, but only when both are set, and then closes the window.
	/// </summary>
	public GameObject messageReceiver;

	public string sMessage = string.Empty;

	/// <summary>
	/// OnUpdate moves through these in ascending order and SkipState compares them with &lt;, so
	/// the numeric order matters. States without a case in OnUpdate, Num included, run its default
	/// branch, which unlocks the Detail and Cancel buttons.
	/// </summary>
	private enum State
	{
		Wait = -1,
		None = 0,
		StartAnime = 1,
		EvaluationParamAnime = 2,
		EvaluationAnime = 3,
		EvaluationSMessage = 4,
		SelfExpAnime = 5,
		RankupMessage = 6,
		PlayerExpAnime = 7,
		DropAnime = 8,
		CreditAnime = 9,
		Num = 10
	}

	/// <summary>
	/// Display state for one exp gauge. nNowExp is exp into the displayed level, nNextExp that
	/// level's threshold, nRestExp the exp still missing, nAddExp the gain, and nEndExp the
	/// starting exp plus the gain before any level threshold is taken off.
	/// </summary>
	private struct DispLevelupInfo
	{
		public int nNextExp;

		public int nNowExp;

		/// <summary>
		/// Only the user gauge uses this; as a float it lets the bar move between whole exp values
		/// while nNowExp is truncated.
		/// </summary>
		public float fNowExp;

		public int nNowLevel;

		public int nNextLevel;

		public int nRestExp;

		public int nEndExp;

		public int nAddExp;
	}

	/// <summary>
	/// Current phase of the report animation; OnStart sets it to StartAnime and it ends at Num once
	/// everything has been shown.
	/// </summary>
	private State eState;

	/// <summary>
	/// Shared timer for the phases; most transitions reset it to 0 so the next phase times itself
	/// from its own start.
	/// </summary>
	private float m_fTime;

	/// <summary>
	/// In DropAnime, the combined unit-then-item drop position to try next; SetDropEnd opens
	/// everything from this position onward when skipping.
	/// </summary>
	private int nAnimeCount;

	/// <summary>
	/// Set when the evaluation or rank-up popups open or a new drop's status window opens. The
	/// message and drop phases do not advance while it is set; the exit callbacks and
	/// OnStartButtonNext clear it.
	/// </summary>
	private bool m_bWait;

	/// <summary>
	/// Set by the Shortcut button and never cleared; afterwards both message phases call SkipState
	/// instead of starting the next animation, so the remaining phases jump to their end values.
	/// </summary>
	private bool m_bSkip;

	/// <summary>
	/// True while a coroutine loads the effect resource for a popup; OnStartButtonNext returns at
	/// once while it is set, so presses during loading are ignored.
	/// </summary>
	private bool m_bLoading;

	/// <summary>
	/// Value shown in Evaluation_Param; counts from 0 up to nAddEvaluation during
	/// EvaluationParamAnime.
	/// </summary>
	private int nDispEvaluation;

	/// <summary>
	/// Target score: the battle evaluation score, and 0 in expedition mode so that phase ends on
	/// its first frame.
	/// </summary>
	private int nAddEvaluation;

	/// <summary>
	/// Total user exp gained, capped in OnStart at battleReport.nAddSelfExp.
	/// </summary>
	private int nUserExp;

	private DispLevelupInfo dispUser;

	/// <summary>
	/// Eight entries filled in display order, main members first and then sub members; every loop
	/// that indexes it must skip the same slots as OnStart so the indices line up.
	/// </summary>
	private DispLevelupInfo[] dispPlayer;

	/// <summary>
	/// Credit figure shown in RewardCredit_Param, clamped to GameDefine.MAX_CREDIT while counting.
	/// </summary>
	private int nDispCredit;

	/// <summary>
	/// Base credit, shown from the start.
	/// </summary>
	private int nAddCredit;

	/// <summary>
	/// Extra credit from the grade rate, assault credit and bonus rates, counted on top of
	/// nAddCredit during CreditAnime.
	/// </summary>
	private int nBonusCredit;

	public GameObject objTitle;

	public GameObject playerDropListItem;

	public KTUIListBox playerDropListUI;

	public GameObject equipDropListItem;

	public GameObject consumableDropListItem;

	public KTUIListBox itemDropListUI;

	/// <summary>
	/// Values shown in DropPlayerNum and DropItemNum, raised by one for each frame OpenDropItem
	/// creates.
	/// </summary>
	private int nDropPlayerCount;

	private int nDropItemCount;

	/// <summary>
	/// Amounts from the stage's one-shot reward; OnStartButtonNext only tests them for being
	/// positive to decide whether the clear-bonus popup is shown.
	/// </summary>
	private int nOneShotCredit;

	private int nOneShotPreciosStones;

	private int nOneShotEmployTicket;

	private int nOneShotSearchTicket;

	private int nOneShotFriendPoint;

	private int nOneShotForcePoint;

	/// <summary>
	/// Counts the positive entries across the one-shot reward's unit, weapon, consumable and
	/// equipment arrays.
	/// </summary>
	private int nOneShotNonResource;

	/// <summary>
	/// Sum of unlike amounts and counts from the dungeon event reward; used only as a nonzero test
	/// before that reward's popup is shown.
	/// </summary>
	private int nDungeonEventReward;

	/// <summary>
	/// Caches for the eight report frames and their bars, found by name with a one-based suffix, so
	/// index 0 holds PlayerFrame_SN1 and PlayerExpBar1.
	/// </summary>
	public GameObject[] aObjPlayerSN = new GameObject[8];

	public GameObject[] aObjPlayerExpBar = new GameObject[8];

	/// <summary>
	/// Caches for drop frames, each filled on first use with the frame named by its position plus
	/// one.
	/// </summary>
	public GameObject[] objPlayerList = new GameObject[128];

	public GameObject[] objEquipItemList = new GameObject[128];

	public GameObject[] objConsumableList = new GameObject[128];

	/// <summary>
	/// Holds the most recently created generic effect; each new one overwrites the reference.
	/// </summary>
	private GameObject objectEffect;

	public GameObject PrefabEffect;

	private GameObject objectUserLevelupEffect;

	public GameObject PrefabUserLevelupEffect;

	private GameObject objectPlayerLevelupEffect;

	public GameObject PrefabPlayerLevelupEffect;

	public AudioClip SE_Open;

	public AudioClip SE_Credit;

	public AudioClip SE_BattleBonus;

	public GameObject objectMsg_EvaluationS;

	private GameObject objMsg_EvaluationSUI;

	public GameObject objectMsgRankup;

	private GameObject objMsgRankupUI;

	public GameObject objectBattleReport_EvaluationList;

	private GameObject objBattleReport_EvaluationListUI;

	public GameObject objectBattleReport_Event;

	private GameObject objBattleReport_EventUI;

	public GameObject objectBattleReport_TreasureEnemy;

	private GameObject objBattleReport_TreasureEnemyUI;

	public GameObject objectBattleReport_WarGod;

	private GameObject objBattleReport_WarGodUI;

	public GameObject objectBattleReport_ClearBonus;

	private GameObject objBattleReport_ClearBonusUI;

	public GameObject objectBattleReport_Shizuku;

	private GameObject objBattleReport_ShizukuUI;

	public GameObject objectBattleReport_Assault;

	private GameObject objBattleReport_AssaultUI;

	/// <summary>
	/// Names of the drop frames chosen for selling, in the order chosen; UpdateSelection numbers
	/// the frames by this order and OnStartButtonNext resolves the names back to frames.
	/// </summary>
	private List<string> aSelection = new List<string>();

	/// <summary>
	/// Used by two phases: in EvaluationAnime it makes OpenEvaluation run on the first frame only,
	/// and in DropAnime it lets the first drop open without the 0.4 s wait. EvaluationAnime sets it
	/// back to true before leaving.
	/// </summary>
	private bool isFirstDrop = true;

	public GameObject prefabFriendInfo;

	/// <summary>
	/// Latches Cancel so further presses are ignored while the sale confirmation runs; a declined
	/// warning in OnConfirmRewardSell and OnCancelRewardSell release it.
	/// </summary>
	private bool isPushStartButton;

	private bool isEndEvaluationSBonusMessage;

	private bool isEndSelfLevelupMessage;

	private bool isEndEventEvaluationMessage;

	private bool isEndTreasureEnemyMessage;

	private bool isEndWarGodMessage;

	private bool isEndShizukuMessage;

	private bool isEndOneShotRewardMessage;

	private bool isEndForceAllSRewardMessage;

	private bool isEndForceClearRewardMessage;

	private bool isEndDungeonEventRewardMessage;

	private bool isEndFriendRequestMessage;

	private bool isEndEmergencyReportMessage;

	private bool isEndBattleResult;

	private bool isEndEvaluationClearMessage;

	private bool isEndAssaultMessage;

	public GameObject PrefabGacyaStar3Effect;

	public GameObject PrefabGacyaStar4Effect;

	public AudioClip seRare3;

	public AudioClip seRare4;

	/// <summary>
	/// Status of the effect being waited on, the user level-up effect or a rare drop effect.
	/// SelfExpAnime and DropAnime wait until it is null or finished, and the status-exit callbacks
	/// mark it finished.
	/// </summary>
	private AnimationStatus statusAnimation;

	/// <summary>
	/// Copied from the dungeon detail in normal battles; it enables the disabled label on frames of
	/// units not entered in the force event and the two force-event reward popups.
	/// </summary>
	private bool isForceEvent;

	/// <summary>
	/// Evaluation-clear reward chosen by battle result; a positive value makes EvaluationSMessage
	/// show that popup.
	/// </summary>
	private int nEvaluationClearRewardID;

	public GameObject objEvaluation;

	public GameObject objUserExp;

	public GameObject objPlayerExp;

	public GameObject objDrop;

	public GameObject objCredit;

	public GameObject objShortcutButton;

	public GameObject objDetailButton;

	public GameObject objDropButton;

	public GameObject objStartButton;

	public GameObject objBattleEval;

	public GameObject objExpeditionEval;

	public GameObject objExpeditionEvaluationMarker;

	public GameObject objEvaluationMarker;

	public GameObject objEvaluationBonus;

	public GameObject objEvaluationExp;

	public GameObject objEvaluationCreditMarker;

	public GameObject objEvaluationBonusParam1;

	public GameObject objEvaluationBonusParam2;

	public GameObject objEvaluationParam;

	public GameObject objUserLevelParam;

	public GameObject objUserExpParam;

	public GameObject objUserExpParam2;

	public GameObject objUserExpBar;

	public GameObject objPremiumCredit;

	public GameObject objPremiumExp;

	public GameObject objPlayerExpParam;

	public GameObject objDropPlayerNum;

	public GameObject objDropItemNum;

	public GameObject objRewardCreditParam;

	public KTUISwitchButton switchSell;

	public GameObject objSellSwitch;

	public GameObject objSellParts;

	public GameObject prefabBattleRewardSelectYesNo;

	private GameObject objParamCredit;

	private GameObject objParamEmployTicket;

	/// <summary>
	/// Sized in OnStart to the report's drop arrays and filled by OpenDropItem at the raw drop
	/// index, which is the frame name's suffix minus one.
	/// </summary>
	private GameObject[] PlayerFrameList;

	private GameObject[] ItemFrameList;

	/// <summary>
	/// Built by OnStartButtonNext from aSelection and read by OnConfirmRewardSell when it sends the
	/// sale.
	/// </summary>
	private List<PlayerData> playerDataList;

	private List<ConsumableData> consumableDataList;

	private List<EquipItemData> equipDataList;

	/// <summary>
	/// Recomputed by UpdateSelection on every selection change; OnConfirmRewardSell adds them to
	/// the owned amounts and checks the caps.
	/// </summary>
	private int nTotalCredit;

	private int nEmployTicket;

	/// <summary>
	/// Applies eMode to the screen: the localized title and whether the battle or the expedition
	/// evaluation block is visible. Each reference is null-checked, so a missing one is skipped.
	/// </summary>
	private void RefreshMode()
	{
		if (objTitle != null)
		{
			switch (_eMode)
			{
			case Mode.Battle:
				objTitle.ChangeText("戦闘報告書".Localize());
				break;
			case Mode.Expedition:
				objTitle.ChangeText("遠征報告書".Localize());
				break;
			}
		}
		if (objBattleEval != null)
		{
			objBattleEval.SetActive(_eMode == Mode.Battle);
		}
		if (objExpeditionEval != null)
		{
			objExpeditionEval.SetActive(_eMode == Mode.Expedition);
		}
	}

	/// <summary>
	/// Switches to expedition mode, which refreshes the title through the eMode setter, then stores
	/// the difficulty looked up by ID and the formation index GetGroupIndex returns.
	/// </summary>
	public void SetExpedition(int difficultyID, int formation)
	{
		eMode = Mode.Expedition;
		selectedDifficulty = ConstData.Instance.expeditionDifficulty[difficultyID];
		nExpeditionFormation = formation;
	}

	/// <summary>
	/// Resolved on every access from eMode: battle results come from GameData and expedition
	/// results from the expedition work data, and both feed the same drop and reward code.
	/// </summary>
	private BattleReportData battleReport
	{
		get
		{
			switch (eMode)
			{
			case Mode.Battle:
				return GameData.Instance.battleReportData;
			case Mode.Expedition:
				return GameWorkData.Instance.expedition.reportData;
			default:
				return null;
			}
		}
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		// Marks in the shared work data that the report is open; OnDestroyCalled clears the mark
		// again.
		GameWorkData.Instance.isBattleReport = true;
	}

	protected override void OnDestroyCalled()
	{
		base.OnDestroyCalled();
		GameWorkData.Instance.isBattleReport = false;
	}

	/// <summary>
	/// Jumps to the end of the current group of phases. Before EvaluationSMessage it finishes the
	/// slide-ins, the score and the marker; before RankupMessage it fills the user gauge; otherwise
	/// it finishes unit exp, opens every remaining drop and sets the final credit. Stopping at the
	/// two message phases lets their popups still appear.
	/// </summary>
	private void SkipState()
	{
		if (eState < State.EvaluationSMessage)
		{
			SetAnimationEnd();
			SetEvaluationParamEnd();
			SetEvaluationEnd();
			eState = State.EvaluationSMessage;
		}
		else if (eState < State.RankupMessage)
		{
			SetSelfExpEnd();
			eState = State.RankupMessage;
		}
		else
		{
			SetPlayerExpEnd();
			SetDropEnd();
			SetCreditEnd();
			// Num has no case in OnUpdate, so its default branch unlocks the buttons on the next
			// frame.
			eState = State.Num;
		}
	}

	/// <summary>
	/// Returns the formation whose members this report shows. Expedition mode uses the stored
	/// formation and assault battles the stage's group index; otherwise the result's group index is
	/// used, replaced by the selected event formation for raid sub-dungeons or by the force event's
	/// formation, raid being tested first. OnUpdate calls this every frame, and it must match
	/// OnStart's answer for dispPlayer indices to line up.
	/// </summary>
	private int GetGroupIndex()
	{
		if (eMode == Mode.Expedition)
		{
			return nExpeditionFormation;
		}
		int result = GameData.Instance.battleResultData.nGroupIndex;
		if (!GameWorkData.Instance.stage.assaultEvent)
		{
			bool isRaid = false;
			ConstDungeonDetail dungeonDetail = GameWorkData.Instance.stage.dungeonDetail;
			// A dungeon without a sub-dungeon counts as not raid.
			if (dungeonDetail.subDungeon != null)
			{
				isRaid = dungeonDetail.subDungeon.isRaidDungeon;
			}
			if (isRaid)
			{
				result = GameData.Instance.selfData.nSelectedEventFormation;
			}
			else if (dungeonDetail.isForceEvent)
			{
				result = GameData.Instance.forceEventData.nSelectedFormation;
			}
		}
		else
		{
			result = GameWorkData.Instance.stage.nGroupIndex;
		}
		return result;
	}

	/// <summary>
	/// Runs the current phase, then redraws the score, user level, rest exp and bar, each unit's
	/// bar and the credit label. Level-ups are resolved in that redraw part, so the phases only
	/// move the raw exp values.
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();
		// Set once the final navigation has started; nothing is updated after that.
		if (isEndBattleResult)
		{
			return;
		}
		int groupIndex = GetGroupIndex();
		int nPlayerID = 0;
		int nSlot = 0;
		int nDispIndex = 0;
		switch (eState)
		{
		// 1.2 s matches the last slide-in, Credit, with its 0.8 s delay plus its 0.4 s length.
		case State.StartAnime:
			m_fTime += GameMath.DeltaTime();
			if (m_fTime >= 1.2f)
			{
				m_fTime = 0f;
				eState = State.EvaluationParamAnime;
			}
			break;
		// Counts the score up linearly over 1.5 s, ending at once when there is nothing to add.
		// Example: nAddEvaluation 300 at m_fTime 0.75 gives fRate 0.5 and shows 150.
		case State.EvaluationParamAnime:
		{
			m_fTime += GameMath.DeltaTime();
			if (!(nAddEvaluation > 0) || !(m_fTime < 1.5f))
			{
				SetEvaluationParamEnd();
				m_fTime = 0f;
				eState = State.EvaluationAnime;
				break;
			}
			float fRate = m_fTime / 1.5f;
			if (fRate > 1f)
			{
				fRate = 1f;
			}
			float fEvaluation = (float)nAddEvaluation * fRate;
			nDispEvaluation = (int)fEvaluation;
			break;
		}
		// Runs OpenEvaluation on the first frame and then waits 0.4 s; m_fTime is already 0 from
		// the previous transition.
		case State.EvaluationAnime:
			if (m_fTime < 0.4f)
			{
				m_fTime += GameMath.DeltaTime();
				if (isFirstDrop)
				{
					isFirstDrop = false;
					OpenEvaluation();
				}
			}
			else
			{
				// Restored so DropAnime can use the same flag to open its first drop without
				// waiting.
				isFirstDrop = true;
				eState = State.EvaluationSMessage;
			}
			break;
		// Checked in order each frame: the first-clear popup for a battle whose result is 6 with
		// isFirstResultS, then the evaluation-clear popup once nothing is waiting, then the move
		// to SelfExpAnime. Each popup sets m_bWait, which holds this phase until it is cleared.
		case State.EvaluationSMessage:
			if (eMode == Mode.Battle && !isEndEvaluationSBonusMessage && GameWorkData.Instance.battleEvaluation.nResult == 6 && GameWorkData.Instance.battleEvaluation.isFirstResultS)
			{
				isEndEvaluationSBonusMessage = true;
				objBattleReport_ClearBonusUI = CreateBattleReport_FirstSClearUI();
			}
			else if (!isEndEvaluationClearMessage && nEvaluationClearRewardID > 0)
			{
				if (!m_bWait)
				{
					isEndEvaluationClearMessage = true;
					objBattleReport_ClearBonusUI = CreateBattleReport_EvaluationClearUI();
				}
			}
			else if (!m_bWait)
			{
				if (!m_bSkip)
				{
					m_fTime = 0f;
					SoundManager.Instance.PlaySE(SE_ID.Battle_ExpGauge);
					eState = State.SelfExpAnime;
				}
				else
				{
					// After Shortcut, SkipState from here fills the user gauge and goes straight
					// to RankupMessage.
					SkipState();
				}
			}
			break;
		// Fills the user gauge over 1.5 s but stays 1.6 s, then also waits for any tracked
		// level-up effect. Exp is rebuilt each frame from the starting exp, so nRestExp can reach
		// 0 or below and the redraw loop turns that into levels. Example: starting exp 50 and
		// nUserExp 200 at m_fTime 0.75 show 150 before any level is taken off.
		case State.SelfExpAnime:
		{
			m_fTime += GameMath.DeltaTime();
			if (!(m_fTime < 1.6f))
			{
				if (statusAnimation == null || (statusAnimation != null && statusAnimation.isFinish))
				{
					SetSelfExpEnd();
					// Cleared so DropAnime does not wait on this finished effect.
					statusAnimation = null;
					eState = State.RankupMessage;
				}
				break;
			}
			float fRate = m_fTime / 1.5f;
			if (fRate > 1f)
			{
				fRate = 1f;
			}
			float fAddExp = (float)nUserExp * fRate;
			dispUser.nNowExp = GameWorkData.Instance.battleReportWork.nSelfExp + (int)fAddExp;
			dispUser.fNowExp = (float)GameWorkData.Instance.battleReportWork.nSelfExp + fAddExp;
			dispUser.nRestExp = GameWorkData.Instance.battleReportWork.nSelfNextExp - dispUser.nNowExp;
			break;
		}
		// Shows the rank-up message once if the redraw loop has raised the displayed level above
		// the starting level; once nothing waits, it moves on to unit exp with the gauge sound and
		// the bonus label animations.
		case State.RankupMessage:
			if (!isEndSelfLevelupMessage && dispUser.nNowLevel > GameWorkData.Instance.battleReportWork.nSelfLevel)
			{
				isEndSelfLevelupMessage = true;
				objMsgRankupUI = CreateMsgRankupUI();
			}
			else if (!m_bWait)
			{
				if (!m_bSkip)
				{
					m_fTime = 0f;
					SoundManager.Instance.PlaySE(SE_ID.Battle_ExpGauge);
					eState = State.PlayerExpAnime;
					AddAnimationCos_PlayerExp();
				}
				else
				{
					// From here SkipState finishes unit exp, drops and credit in one step.
					SkipState();
				}
			}
			break;
		// Fills every unit gauge over 1.5 s toward the per-unit gains GetCorrectionExp computed in
		// OnStart.
		case State.PlayerExpAnime:
		{
			m_fTime += GameMath.DeltaTime();
			if (!(m_fTime < 1.5f))
			{
				SetPlayerExpEnd();
				m_fTime = 0f;
				eState = State.DropAnime;
				break;
			}
			float fRate = m_fTime / 1.5f;
			if (fRate > 1f)
			{
				fRate = 1f;
			}
			// nDispIndex is the filled-slot index into dispPlayer. It advances only for slots that pass
			// the same checks used in OnStart.
			nDispIndex = 0;
			nSlot = 0;
			for (; nSlot < 5; nSlot++)
			{
				if (GameData.Instance.formationData[groupIndex].formation[nSlot] == null || !GameData.Instance.formationData[groupIndex].formation[nSlot].isValid())
				{
					continue;
				}
				nPlayerID = GameData.Instance.formationData[groupIndex].formation[nSlot].player.id;
				if (nPlayerID > 0)
				{
					float fAddExp = (float)dispPlayer[nDispIndex].nAddExp * fRate;
					dispPlayer[nDispIndex].nNowExp = GameWorkData.Instance.battleReportWork.anPlayerExp[nSlot] + (int)fAddExp;
					// Rest exp is measured against the starting level's threshold, matching
					// nNextExp from OnStart; the redraw loop subtracts thresholds once it reaches
					// 0 or below.
					dispPlayer[nDispIndex].nRestExp = (int)ConstData.Instance.playerLevel[GameWorkData.Instance.battleReportWork.anPlayerLevel[nSlot]].unExp - dispPlayer[nDispIndex].nNowExp;
					nDispIndex++;
				}
			}
			nSlot = 0;
			for (; nSlot < GameDefine.MAX_BATTLE_SUB_MEMBER; nSlot++)
			{
				if (GameData.Instance.formationData[groupIndex].getSubMember(nSlot) != null)
				{
					nPlayerID = GameData.Instance.formationData[groupIndex].getSubMember(nSlot).id;
					if (nPlayerID > 0)
					{
						float fAddExp = (float)dispPlayer[nDispIndex].nAddExp * fRate;
						dispPlayer[nDispIndex].nNowExp = GameWorkData.Instance.battleReportWork.anSubPlayerExp[nSlot] + (int)fAddExp;
						dispPlayer[nDispIndex].nRestExp = (int)ConstData.Instance.playerLevel[GameWorkData.Instance.battleReportWork.anSubPlayerLevel[nSlot]].unExp - dispPlayer[nDispIndex].nNowExp;
						nDispIndex++;
					}
				}
			}
			break;
		}
		// GetDropNextIndex moves past positions that are not shown drops. The first drop opens at
		// once; each later one waits 0.4 s, for the tracked rare effect to finish and for any
		// status window to close. When all are open and nothing waits, the credit phase starts.
		case State.DropAnime:
			nAnimeCount = GetDropNextIndex(nAnimeCount);
			if (nAnimeCount < battleReport.GetTotalCount(BattleReportData.DropType.Drop))
			{
				m_fTime += GameMath.DeltaTime();
				if (isFirstDrop || (m_fTime >= 0.4f && (statusAnimation == null || (statusAnimation != null && statusAnimation.isFinish)) && !m_bWait))
				{
					isFirstDrop = false;
					statusAnimation = null;
					m_fTime = 0f;
					OpenDropItem(nAnimeCount);
					nAnimeCount++;
				}
			}
			else if (!m_bWait)
			{
				m_fTime = 0f;
				eState = State.CreditAnime;
				SoundManager.Instance.PlaySE(SE_Credit);
				AddAnimationCos_Credit();
			}
			break;
		// Counts from nAddCredit up by nBonusCredit over 1.5 s, ending at once when there is no
		// bonus. Example: 1000 base and 500 bonus at m_fTime 0.3 give fRate 0.2 and show 1100.
		case State.CreditAnime:
		{
			m_fTime += GameMath.DeltaTime();
			if (!(nBonusCredit > 0) || !(m_fTime < 1.5f))
			{
				SetCreditEnd();
				eState = State.Num;
				break;
			}
			float fRate = m_fTime / 1.5f;
			if (fRate > 1f)
			{
				fRate = 1f;
			}
			float fBonusCredit = (float)nBonusCredit * fRate;
			nDispCredit = nAddCredit + (int)fBonusCredit;
			if (nDispCredit > GameDefine.MAX_CREDIT)
			{
				nDispCredit = GameDefine.MAX_CREDIT;
			}
			break;
		}
		// Runs every frame in Num after all phases and for any state without a case; it unlocks
		// the Detail and Cancel buttons OnStart disabled and hides Shortcut.
		default:
		{
			base.gameObject.FindFromNameInChildWithCache("Button_Shortcut", ref objShortcutButton);
			objShortcutButton.SetActive(false);
			base.gameObject.FindFromNameInChildWithCache("Button_Detail", ref objDetailButton);
			KTUIButton detailButton = objDetailButton.GetComponent<KTUIButton>();
			detailButton.enable = true;
			base.gameObject.FindFromNameInChildWithCache("Cancel", ref objStartButton);
			KTUIButton startButton = objStartButton.GetComponent<KTUIButton>();
			startButton.enable = true;
			break;
		}
		}
		// The redraw from here runs every frame in every phase.
		base.gameObject.FindFromNameInChildWithCache("Evaluation_Param", ref objEvaluationParam);
		objEvaluationParam.ChangeText(nDispEvaluation.ToString());
		// Turns a non-positive rest into level-ups. It restarts from the starting level each frame
		// while dispUser.nNowLevel keeps the highest level reached, so the effect, sound and
		// statusAnimation come once per new level. Example: level 10, threshold 100, exp 80 plus
		// 50 gives 130; one pass takes 100 off, leaving 30 at level 11 with rest
		// selfLevelData[11].uExp minus 30.
		if (dispUser.nRestExp <= 0)
		{
			int nLevel = GameWorkData.Instance.battleReportWork.nSelfLevel;
			int nNextLevel = nLevel + 1;
			while (dispUser.nRestExp <= 0)
			{
				// The first pass subtracts nSelfNextExp, the threshold for the starting level. The
				// next threshold comes from selfLevelData[nNextLevel]. Later passes subtract
				// selfLevelData[nLevel].uExp, the threshold of the level being left.
				int nLevelExp = (nLevel == GameWorkData.Instance.battleReportWork.nSelfLevel) ? GameWorkData.Instance.battleReportWork.nSelfNextExp : (int)ConstData.Instance.selfLevelData[nLevel].uExp;
				dispUser.nNowExp -= nLevelExp;
				// fNowExp is reduced by the same amount so the bar matches the label.
				dispUser.fNowExp -= nLevelExp;
				dispUser.nRestExp = (int)ConstData.Instance.selfLevelData[nNextLevel].uExp - dispUser.nNowExp;
				nLevel++;
				nNextLevel++;
				// Only a level not reached before on this screen triggers the effect and the
				// sound.
				if (nLevel > dispUser.nNowLevel)
				{
					dispUser.nNowLevel = nLevel;
					dispUser.nNextLevel = nNextLevel;
					dispUser.nNextExp = (int)ConstData.Instance.selfLevelData[dispUser.nNowLevel].uExp;
					objectUserLevelupEffect = Object.Instantiate(PrefabUserLevelupEffect);
					objectUserLevelupEffect.transform.parent = base.transform;
					objectUserLevelupEffect.transform.localPosition = new Vector3(0f, 2.55f, 1f);
					objectUserLevelupEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
					EffectSpriteStudio effectSpriteStudio = objectUserLevelupEffect.AddComponent<EffectSpriteStudio>();
					effectSpriteStudio.isWaitShuriken = false;
					effectSpriteStudio.nSortingLayerOffset = 100;
					SoundManager.Instance.PlaySE(SE_ID.RankUp);
					// Stored so SelfExpAnime does not leave before this effect finishes.
					statusAnimation = effectSpriteStudio.GetStatus();
				}
			}
		}
		base.gameObject.FindFromNameInChildWithCache("UserLevel_Param", ref objUserLevelParam);
		objUserLevelParam.ChangeText(dispUser.nNowLevel.ToString());
		base.gameObject.FindFromNameInChildWithCache("UserExp_Param2", ref objUserExpParam2);
		// At the player's maximum level the rest is replaced by a fixed placeholder string.
		if (dispUser.nNowLevel < GameData.Instance.selfData.nMaxLevel)
		{
			objUserExpParam2.ChangeText(dispUser.nRestExp.ToString());
		}
		else
		{
			objUserExpParam2.ChangeText("－－－");
		}
		// Uses the float exp so the user bar moves smoothly while the label shows the truncated
		// value.
		float fBarRate = dispUser.fNowExp / (float)dispUser.nNextExp;
		base.gameObject.FindFromNameInChildWithCache("UserExpBar", ref objUserExpBar);
		objUserExpBar.GetComponent<KTUIBar>().rate = fBarRate;
		// Positions for unit level-up effects by display index, two rows of four, one per frame.
		Vector3[] aEffectPos = new Vector3[8];
		aEffectPos[0] = new Vector3(-2.2f, 1.4f, 1f);
		aEffectPos[1] = new Vector3(-0.75f, 1.4f, 1f);
		aEffectPos[2] = new Vector3(0.7f, 1.4f, 1f);
		aEffectPos[3] = new Vector3(2.15f, 1.4f, 1f);
		aEffectPos[4] = new Vector3(-2.2f, 0.2f, 1f);
		aEffectPos[5] = new Vector3(-0.75f, 0.2f, 1f);
		aEffectPos[6] = new Vector3(0.7f, 0.2f, 1f);
		aEffectPos[7] = new Vector3(2.15f, 0.2f, 1f);
		nDispIndex = 0;
		nSlot = 0;
		// Same slot filter as OnStart, so nDispIndex reaches the same dispPlayer entry and the
		// same numbered frame and bar.
		for (; nSlot < 5; nSlot++)
		{
			if (GameData.Instance.formationData[groupIndex].formation[nSlot] == null || !GameData.Instance.formationData[groupIndex].formation[nSlot].isValid())
			{
				continue;
			}
			nPlayerID = GameData.Instance.formationData[groupIndex].formation[nSlot].player.id;
			if (nPlayerID <= 0)
			{
				continue;
			}
			base.gameObject.FindFromNameInChildWithCache("PlayerExpBar" + (nDispIndex + 1), ref aObjPlayerExpBar[nDispIndex]);
			// Unit version of the level loop; every pass takes its threshold from playerLevel,
			// which is also where OnStart read nNextExp.
			if (dispPlayer[nDispIndex].nRestExp <= 0)
			{
				int nLevel = GameWorkData.Instance.battleReportWork.anPlayerLevel[nSlot];
				int nNextLevel = nLevel + 1;
				while (dispPlayer[nDispIndex].nRestExp <= 0)
				{
					dispPlayer[nDispIndex].nNowExp -= (int)ConstData.Instance.playerLevel[nLevel].unExp;
					dispPlayer[nDispIndex].nRestExp = (int)ConstData.Instance.playerLevel[nNextLevel].unExp - dispPlayer[nDispIndex].nNowExp;
					nLevel++;
					nNextLevel++;
					if (nLevel > dispPlayer[nDispIndex].nNowLevel)
					{
						dispPlayer[nDispIndex].nNowLevel = nLevel;
						dispPlayer[nDispIndex].nNextLevel = nNextLevel;
						dispPlayer[nDispIndex].nNextExp = (int)ConstData.Instance.playerLevel[dispPlayer[nDispIndex].nNowLevel].unExp;
						base.gameObject.FindFromNameInChildWithCache("PlayerFrame_SN" + (nDispIndex + 1), ref aObjPlayerSN[nDispIndex]);
						PlayerFrameSN playerFrame = aObjPlayerSN[nDispIndex].GetComponent<PlayerFrameSN>();
						PlayerData playerFromUniqueID = GameData.Instance.playerData.GetPlayerFromUniqueID(GameData.Instance.formationData[groupIndex].formation[nSlot].player.uniqueID);
						// Writes the displayed level into the shared PlayerData so the frame shows
						// it; OnStart had set it to the starting level.
						playerFromUniqueID.nLevel = dispPlayer[nDispIndex].nNowLevel;
						playerFrame.playerData = playerFromUniqueID;
						// In a force event that is not cleared, a unit whose force state is not
						// Entered keeps its frame disabled with the localized label, as OnStart
						// set it.
						if (isForceEvent && playerFromUniqueID.eForceState != PlayerData.ForceEventState.Entered && !GameData.Instance.forceEventData.bClearFlag)
						{
							playerFrame.DisableIgnoreButton("撤退".Localize());
						}
						playerFrame.UpdateItem();
						// The level-up effect is placed over this unit's position from aEffectPos.
						objectPlayerLevelupEffect = Object.Instantiate(PrefabPlayerLevelupEffect);
						objectPlayerLevelupEffect.transform.parent = base.transform;
						objectPlayerLevelupEffect.transform.localPosition = aEffectPos[nDispIndex];
						objectPlayerLevelupEffect.transform.localScale = new Vector3(0.002f, 0.002f, 1f);
						EffectSpriteStudio effectSpriteStudio = objectPlayerLevelupEffect.AddComponent<EffectSpriteStudio>();
						effectSpriteStudio.isWaitShuriken = false;
						effectSpriteStudio.nSortingLayerOffset = 100;
						SoundManager.Instance.PlaySE(SE_ID.LevelUp);
					}
				}
			}
			fBarRate = (float)dispPlayer[nDispIndex].nNowExp / (float)dispPlayer[nDispIndex].nNextExp;
			aObjPlayerExpBar[nDispIndex].GetComponent<KTUIBar>().rate = fBarRate;
			nDispIndex++;
		}
		// Sub members follow the main members in display order, starting at the nDispIndex the
		// main loop stopped at.
		nSlot = 0;
		for (; nSlot < GameDefine.MAX_BATTLE_SUB_MEMBER; nSlot++)
		{
			if (GameData.Instance.formationData[groupIndex].getSubMember(nSlot) == null)
			{
				continue;
			}
			nPlayerID = GameData.Instance.formationData[groupIndex].getSubMember(nSlot).id;
			if (nPlayerID <= 0)
			{
				continue;
			}
			base.gameObject.FindFromNameInChildWithCache("PlayerExpBar" + (nDispIndex + 1), ref aObjPlayerExpBar[nDispIndex]);
			if (dispPlayer[nDispIndex].nRestExp <= 0)
			{
				int nLevel = GameWorkData.Instance.battleReportWork.anSubPlayerLevel[nSlot];
				int nNextLevel = nLevel + 1;
				while (dispPlayer[nDispIndex].nRestExp <= 0)
				{
					dispPlayer[nDispIndex].nNowExp -= (int)ConstData.Instance.playerLevel[nLevel].unExp;
					dispPlayer[nDispIndex].nRestExp = (int)ConstData.Instance.playerLevel[nNextLevel].unExp - dispPlayer[nDispIndex].nNowExp;
					nLevel++;
					nNextLevel++;
					if (nLevel > dispPlayer[nDispIndex].nNowLevel)
					{
						dispPlayer[nDispIndex].nNowLevel = nLevel;
						dispPlayer[nDispIndex].nNextLevel = nNextLevel;
						dispPlayer[nDispIndex].nNextExp = (int)ConstData.Instance.playerLevel[dispPlayer[nDispIndex].nNowLevel].unExp;
						base.gameObject.FindFromNameInChildWithCache("PlayerFrame_SN" + (nDispIndex + 1), ref aObjPlayerSN[nDispIndex]);
						PlayerFrameSN playerFrame = aObjPlayerSN[nDispIndex].GetComponent<PlayerFrameSN>();
						PlayerData playerFromUniqueID = GameData.Instance.playerData.GetPlayerFromUniqueID(GameData.Instance.formationData[groupIndex].getSubMember(nSlot).uniqueID);
						playerFromUniqueID.nLevel = dispPlayer[nDispIndex].nNowLevel;
						playerFrame.playerData = playerFromUniqueID;
						if (isForceEvent && playerFromUniqueID.eForceState != PlayerData.ForceEventState.Entered && !GameData.Instance.forceEventData.bClearFlag)
						{
							playerFrame.DisableIgnoreButton("撤退".Localize());
						}
						playerFrame.UpdateItem();
						objectPlayerLevelupEffect = Object.Instantiate(PrefabPlayerLevelupEffect);
						objectPlayerLevelupEffect.transform.parent = base.transform;
						objectPlayerLevelupEffect.transform.localPosition = aEffectPos[nDispIndex];
						objectPlayerLevelupEffect.transform.localScale = new Vector3(0.002f, 0.002f, 1f);
						EffectSpriteStudio effectSpriteStudio = objectPlayerLevelupEffect.AddComponent<EffectSpriteStudio>();
						effectSpriteStudio.isWaitShuriken = false;
						effectSpriteStudio.nSortingLayerOffset = 100;
						SoundManager.Instance.PlaySE(SE_ID.LevelUp);
					}
				}
			}
			fBarRate = (float)dispPlayer[nDispIndex].nNowExp / (float)dispPlayer[nDispIndex].nNextExp;
			aObjPlayerExpBar[nDispIndex].GetComponent<KTUIBar>().rate = fBarRate;
			nDispIndex++;
		}
		base.gameObject.FindFromNameInChildWithCache("RewardCredit_Param", ref objRewardCreditParam);
		// N0 adds group separators, such as +12,345 under a culture that groups with commas.
		objRewardCreditParam.ChangeText("+" + nDispCredit.ToString("N0"));
	}

	/// <summary>
	/// Prepares everything the phases animate toward. It starts the staggered slide-ins and sets
	/// the marker, adds up user exp, unit exp and credit from cleared rounds, passives and extra
	/// rewards, builds the user gauge and one dispPlayer entry per shown unit, and splits credit
	/// into a base and a bonus. The multipliers run in a fixed order, so moving a step changes the
	/// results.
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart();
		// Each section slides in 0.2 s after the previous one.
		base.gameObject.FindFromNameInChildWithCache("Evaluation", ref objEvaluation);
		AddAnimation(objEvaluation, 0f);
		base.gameObject.FindFromNameInChildWithCache("UserExp", ref objUserExp);
		AddAnimation(objUserExp, 0.2f);
		base.gameObject.FindFromNameInChildWithCache("PlayerExp", ref objPlayerExp);
		AddAnimation(objPlayerExp, 0.4f);
		base.gameObject.FindFromNameInChildWithCache("Drop", ref objDrop);
		AddAnimation(objDrop, 0.6f);
		base.gameObject.FindFromNameInChildWithCache("Credit", ref objCredit);
		AddAnimation(objCredit, 0.8f);
		// Only normal battles get a dungeon detail; it stays null for assault battles and
		// expeditions, and most dungeon-specific steps below test it for null.
		ConstDungeonDetail constDungeonDetail = null;
		if (!GameWorkData.Instance.stage.assaultEvent && eMode == Mode.Battle)
		{
			constDungeonDetail = GameWorkData.Instance.stage.dungeonDetail;
		}
		switch (eMode)
		{
		case Mode.Battle:
		{
			base.gameObject.FindFromNameInChildWithCache("Evaluation_Marker", ref objEvaluationMarker);
			SpriteRenderer spriteRenderer = objEvaluationMarker.GetComponent<Renderer>() as SpriteRenderer;
			// The battle result value is cast to BattleRank to choose the marker sprite.
			spriteRenderer.sprite = SpriteCorrecter.GetBattleWeaponIcon((BattleRank)GameWorkData.Instance.battleEvaluation.nResult);
			break;
		}
		case Mode.Expedition:
		{
			base.gameObject.FindFromNameInChildWithCache("Expedition_Marker", ref objExpeditionEvaluationMarker);
			SpriteRenderer spriteRenderer = objExpeditionEvaluationMarker.GetComponent<Renderer>() as SpriteRenderer;
			spriteRenderer.sprite = SpriteCorrecter.GetExpeditionEvalIcon(GameWorkData.Instance.expedition.GetEvaluation());
			// Markers for evaluations below Great are moved 0.32 to the right.
			if (GameWorkData.Instance.expedition.GetEvaluation() < Expedition.Evaluation.Great)
			{
				objExpeditionEvaluationMarker.transform.localPosition += new Vector3(0.32f, 0f, 0f);
			}
			break;
		}
		}
		nDispEvaluation = 0;
		// Grade bonus as a percentage, 100 meaning none. Battle results 6, 5 and 4 give 150, 120
		// and 110, and expedition mode keeps 100. It later scales unit exp and credit.
		int nGradeRate = 100;
		if (eMode == Mode.Battle)
		{
			nAddEvaluation = GameWorkData.Instance.battleEvaluation.nScore;
			base.gameObject.FindFromNameInChildWithCache("Evaluation_Param", ref objEvaluationParam);
			objEvaluationParam.ChangeText(nDispEvaluation.ToString());
			float fGradeRate = 1f;
			if (GameWorkData.Instance.battleEvaluation.nResult == 6)
			{
				fGradeRate = 1.5f;
				nGradeRate = 150;
			}
			else if (GameWorkData.Instance.battleEvaluation.nResult == 5)
			{
				fGradeRate = 1.2f;
				nGradeRate = 120;
			}
			else if (GameWorkData.Instance.battleEvaluation.nResult == 4)
			{
				fGradeRate = 1.1f;
				nGradeRate = 110;
			}
			if (fGradeRate > 1f)
			{
				base.gameObject.FindFromNameInChildWithCache("Evaluation_BonusParam1", ref objEvaluationBonusParam1);
				// Both bonus labels show the float rate, such as ×1.5 or ×1.2.
				objEvaluationBonusParam1.ChangeText("×" + fGradeRate);
				base.gameObject.FindFromNameInChildWithCache("Evaluation_BonusParam2", ref objEvaluationBonusParam2);
				objEvaluationBonusParam2.ChangeText("×" + fGradeRate);
			}
		}
		else
		{
			nAddEvaluation = 0;
		}
		// From here OnUpdate starts the phase sequence.
		eState = State.StartAnime;
		nUserExp = 0;
		int nPlayerExp = 0;
		nAnimeCount = 0;
		int nCredit = 0;
		int nRound = 0;
		// Eight rounds are checked and only those flagged clear in battleReport count; the
		// per-round amounts are read from GameData's battle result in either mode.
		for (nRound = 0; nRound < 8; nRound++)
		{
			if (battleReport.aisClear[nRound])
			{
				nUserExp += GameData.Instance.battleResultData.acRound[nRound].nSelfExp;
				nPlayerExp += GameData.Instance.battleResultData.acRound[nRound].nPlayerExp;
				nCredit += GameData.Instance.battleResultData.acRound[nRound].nCredit;
			}
		}
		int groupIndex = GetGroupIndex();
		// nPassiveCredit and nPassiveExp are summed percentage modifiers for credit and unit exp. They come from
		// main members, sub members, the friend unit and the war-god passive. They can be
		// negative, so the results are floored at zero.
		int nPassiveCredit = 0;
		int nPassiveExp = 0;
		int nSlot = 0;
		for (; nSlot < 5; nSlot++)
		{
			if (GameData.Instance.formationData[groupIndex].formation[nSlot] != null && GameData.Instance.formationData[groupIndex].formation[nSlot].isValid())
			{
				nPassiveCredit += ConstPassiveSkill.GetTotalEffect(GameData.Instance.formationData[groupIndex].formation[nSlot].player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseBattleCredit));
				nPassiveExp += ConstPassiveSkill.GetTotalEffect(GameData.Instance.formationData[groupIndex].formation[nSlot].player.GetPassiveEffectList(PassiveSkillEffectID.IncreaseBattleExp));
			}
		}
		nSlot = 0;
		for (; nSlot < GameDefine.MAX_BATTLE_SUB_MEMBER; nSlot++)
		{
			if (GameData.Instance.formationData[groupIndex].getSubMember(nSlot) != null)
			{
				nPassiveCredit += ConstPassiveSkill.GetTotalEffect(GameData.Instance.formationData[groupIndex].getSubMember(nSlot).GetPassiveEffectList(PassiveSkillEffectID.IncreaseBattleCredit));
				nPassiveExp += ConstPassiveSkill.GetTotalEffect(GameData.Instance.formationData[groupIndex].getSubMember(nSlot).GetPassiveEffectList(PassiveSkillEffectID.IncreaseBattleExp));
			}
		}
		if (GameWorkData.Instance.friendPlayerData != null)
		{
			nPassiveCredit += ConstPassiveSkill.GetTotalEffect(GameWorkData.Instance.friendPlayerData.GetPassiveEffectList(PassiveSkillEffectID.IncreaseBattleCredit));
			nPassiveExp += ConstPassiveSkill.GetTotalEffect(GameWorkData.Instance.friendPlayerData.GetPassiveEffectList(PassiveSkillEffectID.IncreaseBattleExp));
		}
		if (GameWorkData.Instance.warGodPassive != null)
		{
			nPassiveCredit += ConstPassiveSkill.GetTotalEffect(GameWorkData.Instance.warGodPassive.GetEffectList(PassiveSkillEffectID.IncreaseBattleCredit));
			nPassiveExp += ConstPassiveSkill.GetTotalEffect(GameWorkData.Instance.warGodPassive.GetEffectList(PassiveSkillEffectID.IncreaseBattleExp));
		}
		if (nPassiveCredit != 0)
		{
			// Applied before any other credit bonus, so later bonuses scale the result. Example:
			// 1000 credit with +15 gives 1150; with -120 it gives -200 and is floored to 0.
			nCredit += (int)((float)(nCredit * nPassiveCredit) / 100f);
			if (nCredit < 0)
			{
				nCredit = 0;
			}
		}
		if (nPassiveExp != 0)
		{
			// Integer arithmetic drops the fraction: 333 exp with +10 becomes 333 plus 33, 366.
			// User exp is not changed by passives.
			nPlayerExp += nPlayerExp * nPassiveExp / 100;
			if (nPlayerExp < 0)
			{
				nPlayerExp = 0;
			}
		}
		if (eMode == Mode.Battle)
		{
			// One-shot rewards count only while battleReportWork.isClear is false and a reward
			// with a positive ID exists. Exp is added directly; the other amounts are only tallied
			// for the popup test. Each FindAll counts positive IDs or quantities, so unit IDs 5,
			// 0, 0 add 1.
			if (!GameWorkData.Instance.battleReportWork.isClear && GameWorkData.Instance.stage.oneShotReward != null && GameWorkData.Instance.stage.oneShotReward.id > 0)
			{
				nUserExp += GameWorkData.Instance.stage.oneShotReward.nSelfExp;
				nPlayerExp += GameWorkData.Instance.stage.oneShotReward.nPlayerExp;
				nOneShotCredit += GameWorkData.Instance.stage.oneShotReward.nCredit;
				nOneShotPreciosStones += GameWorkData.Instance.stage.oneShotReward.nStone;
				nOneShotEmployTicket += GameWorkData.Instance.stage.oneShotReward.nEmployTicket;
				nOneShotSearchTicket += GameWorkData.Instance.stage.oneShotReward.nSearchTicket;
				nOneShotFriendPoint += GameWorkData.Instance.stage.oneShotReward.nFriendPoint;
				nOneShotForcePoint += GameWorkData.Instance.stage.oneShotReward.nForcePoint;
				nOneShotNonResource += Array.FindAll(GameWorkData.Instance.stage.oneShotReward.nPlayerID, (int x) => x > 0).Length;
				nOneShotNonResource += Array.FindAll(GameWorkData.Instance.stage.oneShotReward.nWeaponID, (int x) => x > 0).Length;
				nOneShotNonResource += Array.FindAll(GameWorkData.Instance.stage.oneShotReward.nConsumablesNum, (int x) => x > 0).Length;
				nOneShotNonResource += Array.FindAll(GameWorkData.Instance.stage.oneShotReward.nSengokuEquipID, (int x) => x > 0).Length;
			}
			// Dungeons with a positive nExpeditionSpecialID grant a reward chosen by battle
			// result; its exp is added now and its ID is kept for the EvaluationSMessage popup.
			if (constDungeonDetail != null && constDungeonDetail.nExpeditionSpecialID > 0)
			{
				nEvaluationClearRewardID = constDungeonDetail.GetRankRewardID(GameWorkData.Instance.battleEvaluation.nResult);
				ConstRewardOneShotDungeon constRewardOneShotDungeon = ConstData.Instance.rewardOneShotDungeon[nEvaluationClearRewardID];
				// With no data for that ID, no exp is added here but nEvaluationClearRewardID
				// stays set.
				if (constRewardOneShotDungeon != null)
				{
					nUserExp += constRewardOneShotDungeon.nSelfExp;
					nPlayerExp += constRewardOneShotDungeon.nPlayerExp;
				}
			}
			// The dungeon event reward adds exp here; all its other amounts are summed into
			// nDungeonEventReward only to know whether anything else is given.
			if (GameWorkData.Instance.battleReportWork.nDungeonEventRewardID > 0)
			{
				DungeonEventRewardDataOne one = GameWorkData.Instance.dungeonEventReward.GetOne(GameWorkData.Instance.battleReportWork.nDungeonEventRewardID);
				if (one != null)
				{
					ConstRewardOneShotDungeon constRewardOneShotDungeon = ConstData.Instance.rewardOneShotDungeon[one.nRewardID];
					if (constRewardOneShotDungeon != null)
					{
						nUserExp += constRewardOneShotDungeon.nSelfExp;
						nPlayerExp += constRewardOneShotDungeon.nPlayerExp;
						nDungeonEventReward += constRewardOneShotDungeon.nCredit;
						nDungeonEventReward += constRewardOneShotDungeon.nStone;
						nDungeonEventReward += constRewardOneShotDungeon.nEmployTicket;
						nDungeonEventReward += constRewardOneShotDungeon.nSearchTicket;
						nDungeonEventReward += constRewardOneShotDungeon.nFriendPoint;
						nDungeonEventReward += constRewardOneShotDungeon.nForcePoint;
						nDungeonEventReward += Array.FindAll(constRewardOneShotDungeon.nPlayerID, (int x) => x > 0).Length;
						nDungeonEventReward += Array.FindAll(constRewardOneShotDungeon.nWeaponID, (int x) => x > 0).Length;
						nDungeonEventReward += Array.FindAll(constRewardOneShotDungeon.nConsumablesNum, (int x) => x > 0).Length;
						nDungeonEventReward += Array.FindAll(constRewardOneShotDungeon.nSengokuEquipID, (int x) => x > 0).Length;
					}
				}
			}
			// Assault battles add the level's rank exp and unit exp on top.
			if (GameWorkData.Instance.stage.assaultEvent)
			{
				ConstAssaultDungeonLevel assaultDungeonDetail = GameWorkData.Instance.stage.assaultDungeonDetail;
				nUserExp += assaultDungeonDetail.nRankExp;
				nPlayerExp += assaultDungeonDetail.nExp;
			}
		}
		// Extra amounts recorded in the report are added unscaled, and total user exp is then
		// capped at battleReport.nAddSelfExp. Example: 500 computed against a cap of 450 shows
		// +450.
		nUserExp += battleReport.nAddedSelfExp;
		nCredit += battleReport.nAddedCredit;
		if (nUserExp > battleReport.nAddSelfExp)
		{
			nUserExp = battleReport.nAddSelfExp;
		}
		// The user gauge starts at the values held in battleReportWork; nEndExp is that exp plus
		// the gain, not yet split into levels.
		dispUser.nNextExp = GameWorkData.Instance.battleReportWork.nSelfNextExp;
		dispUser.nNowExp = GameWorkData.Instance.battleReportWork.nSelfExp;
		dispUser.fNowExp = GameWorkData.Instance.battleReportWork.nSelfExp;
		dispUser.nNowLevel = GameWorkData.Instance.battleReportWork.nSelfLevel;
		dispUser.nNextLevel = dispUser.nNowLevel + 1;
		dispUser.nRestExp = dispUser.nNextExp - dispUser.nNowExp;
		dispUser.nEndExp = dispUser.nNowExp + nUserExp;
		base.gameObject.FindFromNameInChildWithCache("UserLevel_Param", ref objUserLevelParam);
		objUserLevelParam.ChangeText(dispUser.nNowLevel.ToString());
		base.gameObject.FindFromNameInChildWithCache("UserExp_Param", ref objUserExpParam);
		objUserExpParam.ChangeText($"+{nUserExp}");
		base.gameObject.FindFromNameInChildWithCache("UserExp_Param2", ref objUserExpParam2);
		objUserExpParam2.ChangeText(dispUser.nRestExp.ToString());
		float fBarRate = (float)dispUser.nNowExp / (float)dispUser.nNextExp;
		base.gameObject.FindFromNameInChildWithCache("UserExpBar", ref objUserExpBar);
		objUserExpBar.GetComponent<KTUIBar>().rate = fBarRate;
		// These scale unit exp only, after user exp is settled. The order is passives, extra
		// rewards, premium, grade, then the report's added exp unscaled. Example: 100 exp with a
		// premium bonus of 20 and grade 150 becomes 120, then 180.
		int nPremiumExpBonus = GameData.Instance.selfData.nPremiumExpBonus;
		if (nPremiumExpBonus > 0)
		{
			nPlayerExp = nPlayerExp * (100 + nPremiumExpBonus) / 100;
		}
		if (nGradeRate > 100)
		{
			nPlayerExp = nPlayerExp * nGradeRate / 100;
		}
		nPlayerExp += battleReport.nAddedPlayerExp;
		// Debug builds show the shared unit exp before each unit's penalty.
		if (DebugData.Instance.isDebugBattleMenu)
		{
			base.gameObject.FindFromNameInChildWithCache("PlayerExp_Param", ref objPlayerExpParam);
			objPlayerExpParam.ChangeText($"{nPlayerExp}");
		}
		// Eight entries, so five main slots plus the shown sub members must fit in eight, matching
		// PlayerFrame_SN1 to PlayerFrame_SN8.
		dispPlayer = new DispLevelupInfo[8];
		PlayerFrameSN[] aFrame = new PlayerFrameSN[8];
		int nPlayerID = 0;
		int nDispIndex = 0;
		if (constDungeonDetail != null)
		{
			isForceEvent = constDungeonDetail.isForceEvent;
		}
		// Level used for the over-level penalty in GetCorrectionExp, where 0 turns it off. Assault
		// is tested first, so the Battle branch is reached only when constDungeonDetail was taken
		// from the stage.
		int nDungeonLevel = 0;
		if (GameWorkData.Instance.stage.assaultEvent)
		{
			nDungeonLevel = GameWorkData.Instance.stage.assaultDungeonDifficulty.nDisplayLevel;
		}
		else if (eMode == Mode.Battle)
		{
			nDungeonLevel = constDungeonDetail.level;
		}
		else if (eMode == Mode.Expedition)
		{
			nDungeonLevel = selectedDifficulty.nRecommendLevel;
		}
		nSlot = 0;
		// Skips empty, invalid and non-positive-ID slots the same way as OnUpdate, SetPlayerExpEnd
		// and OnPlayerChangeEquip, so display index k names the same unit in all of them.
		for (; nSlot < 5; nSlot++)
		{
			if (GameData.Instance.formationData[groupIndex].formation[nSlot] != null && GameData.Instance.formationData[groupIndex].formation[nSlot].isValid())
			{
				nPlayerID = GameData.Instance.formationData[groupIndex].formation[nSlot].player.id;
				if (nPlayerID <= 0)
				{
					continue;
				}
				base.gameObject.FindFromNameInChildWithCache("PlayerFrame_SN" + (nDispIndex + 1), ref aObjPlayerSN[nDispIndex]);
				aFrame[nDispIndex] = aObjPlayerSN[nDispIndex].GetComponent<PlayerFrameSN>();
				base.gameObject.FindFromNameInChildWithCache("PlayerExpBar" + (nDispIndex + 1), ref aObjPlayerExpBar[nDispIndex]);
				// Frames and bars are activated here only for slots that hold a unit.
				aObjPlayerSN[nDispIndex].SetActive(true);
				aFrame[nDispIndex].SetBattleResultItemParts(true);
				PlayerData playerFromUniqueID = GameData.Instance.playerData.GetPlayerFromUniqueID(GameData.Instance.formationData[groupIndex].formation[nSlot].player.uniqueID);
				// The starting level is set before GetCorrectionExp, which reads playerData.nLevel
				// for both the penalty and the max-level walk.
				playerFromUniqueID.nLevel = GameWorkData.Instance.battleReportWork.anPlayerLevel[nSlot];
				aFrame[nDispIndex].playerData = playerFromUniqueID;
				if (isForceEvent && playerFromUniqueID.eForceState != PlayerData.ForceEventState.Entered && !GameData.Instance.forceEventData.bClearFlag)
				{
					aFrame[nDispIndex].DisableIgnoreButton("撤退".Localize());
				}
				dispPlayer[nDispIndex].nNowLevel = GameWorkData.Instance.battleReportWork.anPlayerLevel[nSlot];
				dispPlayer[nDispIndex].nNextLevel = dispPlayer[nDispIndex].nNowLevel + 1;
				dispPlayer[nDispIndex].nNextExp = (int)ConstData.Instance.playerLevel[dispPlayer[nDispIndex].nNowLevel].unExp;
				dispPlayer[nDispIndex].nNowExp = GameWorkData.Instance.battleReportWork.anPlayerExp[nSlot];
				dispPlayer[nDispIndex].nRestExp = dispPlayer[nDispIndex].nNextExp - dispPlayer[nDispIndex].nNowExp;
				// Each unit gets the shared exp after its own penalty and max-level cut, so units
				// can gain different amounts.
				dispPlayer[nDispIndex].nAddExp = GetCorrectionExp(playerFromUniqueID, dispPlayer[nDispIndex].nNowExp, nPlayerExp, nDungeonLevel);
				dispPlayer[nDispIndex].nEndExp = dispPlayer[nDispIndex].nNowExp + dispPlayer[nDispIndex].nAddExp;
				fBarRate = (float)dispPlayer[nDispIndex].nNowExp / (float)dispPlayer[nDispIndex].nNextExp;
				aObjPlayerExpBar[nDispIndex].SetActive(true);
				aObjPlayerExpBar[nDispIndex].GetComponent<KTUIBar>().rate = fBarRate;
				nDispIndex++;
			}
		}
		nSlot = 0;
		// Sub members continue the display index after the main members.
		for (; nSlot < GameDefine.MAX_BATTLE_SUB_MEMBER; nSlot++)
		{
			if (GameData.Instance.formationData[groupIndex].getSubMember(nSlot) == null)
			{
				continue;
			}
			nPlayerID = GameData.Instance.formationData[groupIndex].getSubMember(nSlot).id;
			if (nPlayerID <= 0)
			{
				continue;
			}
			base.gameObject.FindFromNameInChildWithCache("PlayerFrame_SN" + (nDispIndex + 1), ref aObjPlayerSN[nDispIndex]);
			aFrame[nDispIndex] = aObjPlayerSN[nDispIndex].GetComponent<PlayerFrameSN>();
			base.gameObject.FindFromNameInChildWithCache("PlayerExpBar" + (nDispIndex + 1), ref aObjPlayerExpBar[nDispIndex]);
			aObjPlayerSN[nDispIndex].SetActive(true);
			aFrame[nDispIndex].SetBattleResultItemParts(true);
			PlayerData playerFromUniqueID = GameData.Instance.playerData.GetPlayerFromUniqueID(GameData.Instance.formationData[groupIndex].getSubMember(nSlot).uniqueID);
			playerFromUniqueID.nLevel = GameWorkData.Instance.battleReportWork.anSubPlayerLevel[nSlot];
			aFrame[nDispIndex].playerData = playerFromUniqueID;
			if (isForceEvent && playerFromUniqueID.eForceState != PlayerData.ForceEventState.Entered && !GameData.Instance.forceEventData.bClearFlag)
			{
				aFrame[nDispIndex].DisableIgnoreButton("撤退".Localize());
			}
			dispPlayer[nDispIndex].nNowLevel = GameWorkData.Instance.battleReportWork.anSubPlayerLevel[nSlot];
			dispPlayer[nDispIndex].nNextLevel = dispPlayer[nDispIndex].nNowLevel + 1;
			dispPlayer[nDispIndex].nNextExp = (int)ConstData.Instance.playerLevel[dispPlayer[nDispIndex].nNowLevel].unExp;
			dispPlayer[nDispIndex].nNowExp = GameWorkData.Instance.battleReportWork.anSubPlayerExp[nSlot];
			dispPlayer[nDispIndex].nRestExp = dispPlayer[nDispIndex].nNextExp - dispPlayer[nDispIndex].nNowExp;
			dispPlayer[nDispIndex].nAddExp = GetCorrectionExp(playerFromUniqueID, dispPlayer[nDispIndex].nNowExp, nPlayerExp, nDungeonLevel);
			dispPlayer[nDispIndex].nEndExp = dispPlayer[nDispIndex].nNowExp + dispPlayer[nDispIndex].nAddExp;
			fBarRate = (float)dispPlayer[nDispIndex].nNowExp / (float)dispPlayer[nDispIndex].nNextExp;
			aObjPlayerExpBar[nDispIndex].SetActive(true);
			aObjPlayerExpBar[nDispIndex].GetComponent<KTUIBar>().rate = fBarRate;
			nDispIndex++;
		}
		if (GameData.Instance.selfData.nPremiumExpBonus > 0)
		{
			base.gameObject.FindFromNameInChildWithCache("PremiumExp", ref objPremiumExp);
			objPremiumExp.SetActive(true);
		}
		// Credit is split so the label first shows the base and then counts the bonus. The total
		// is base times the grade rate, plus assault credit, times 100 plus the bonus rate; the
		// bonus is that total minus the base. Example: 1000 base, grade 120 and a bonus rate of 10
		// give 1200, then 1320, a bonus of 320.
		nDispCredit = nCredit;
		nAddCredit = nCredit;
		nBonusCredit = nCredit;
		if (nGradeRate > 100)
		{
			nBonusCredit = (int)((float)(nBonusCredit * nGradeRate) / 100f);
		}
		if (GameWorkData.Instance.stage.assaultEvent)
		{
			ConstAssaultDungeonLevel assaultDungeonDetail = GameWorkData.Instance.stage.assaultDungeonDetail;
			nBonusCredit += assaultDungeonDetail.nCredit;
		}
		int nBonusRate = 0;
		nBonusRate += GameData.Instance.selfData.nPremiumCreditBonus;
		nBonusRate += GameData.Instance.selfData.GetRankMatchRankBonus(ConstRankMatchRankReward.RewardType.CreditBonus);
		// Only a positive combined rate is applied; a zero or negative premium plus rank-match
		// total leaves the credit as it is.
		if (nBonusRate > 0)
		{
			nBonusCredit = (int)((float)(nBonusCredit * (100 + nBonusRate)) / 100f);
		}
		nBonusCredit -= nCredit;
		base.gameObject.FindFromNameInChildWithCache("RewardCredit_Param", ref objRewardCreditParam);
		objRewardCreditParam.ChangeText("+" + nDispCredit.ToString("N0"));
		if (GameData.Instance.selfData.nPremiumCreditBonus > 0)
		{
			base.gameObject.FindFromNameInChildWithCache("PremiumCredit", ref objPremiumCredit);
			objPremiumCredit.SetActive(true);
		}
		if (DebugData.Instance.isDebugBattleMenu)
		{
			base.gameObject.FindFromNameInChildWithCache("Button_Drop", ref objDropButton);
			objDropButton.SetActive(true);
		}
		base.gameObject.FindFromNameInChildWithCache("Button_Detail", ref objDetailButton);
		KTUIButton detailButton = objDetailButton.GetComponent<KTUIButton>();
		// Detail and Cancel stay disabled until OnUpdate's default branch enables them after the
		// last phase.
		detailButton.SetButtonDisableOnly();
		base.gameObject.FindFromNameInChildWithCache("Cancel", ref objStartButton);
		KTUIButton startButton = objStartButton.GetComponent<KTUIButton>();
		startButton.SetButtonDisableOnly();
		// Tutorial dungeons show the switch off without changing the saved setting.
		if (constDungeonDetail != null && constDungeonDetail.IsTutorialDungeon())
		{
			switchSell.isOn = false;
		}
		else
		{
			switchSell.isOn = ClientSettingData.Instance.isBattleSellMode;
		}
		switchSell.UpdatePos(true);
		// Sized to the drop arrays so OpenDropItem can store each frame at its raw drop index.
		PlayerFrameList = new GameObject[battleReport.anPlayerDropType.Length];
		ItemFrameList = new GameObject[battleReport.anItemDropType.Length];
	}

	/// <summary>
	/// Returns the exp this unit actually gains. With a positive dungeon level, a unit more than
	/// five levels above it loses 15 percent per extra level, down to 10 percent, and gets at least
	/// 1. The gain is then walked through the level thresholds and cut so the unit stops at its
	/// maximum level; a unit already at the maximum gets 0.
	/// </summary>
	private int GetCorrectionExp(PlayerData playerData, int nNowExp, int nAddExp, int nDungeonLevel)
	{
		int nExp = nAddExp;
		if (nDungeonLevel > 0)
		{
			int nRate = 100;
			if (playerData.nLevel > nDungeonLevel + 5)
			{
				// Example: dungeon level 20 and unit level 28 is 3 over 25, so the rate is 55 and
				// 1000 exp becomes 550; at level 40 the rate would be -125 and is raised to 10.
				nRate -= (playerData.nLevel - (nDungeonLevel + 5)) * 15;
				if (nRate < 10)
				{
					nRate = 10;
				}
			}
			nExp = nExp * nRate / 100;
			if (nExp <= 0)
			{
				nExp = 1;
			}
		}
		int nLevel = playerData.nLevel;
		int nTotalExp = nNowExp + nExp;
		if (nLevel < playerData.nMaxLevel)
		{
			while (true)
			{
				// The walk stops as soon as the current level's threshold covers what is left.
				if ((int)ConstData.Instance.playerLevel[nLevel].unExp >= nTotalExp)
				{
					break;
				}
				nTotalExp -= (int)ConstData.Instance.playerLevel[nLevel].unExp;
				nLevel++;
				if (nLevel >= playerData.nMaxLevel)
				{
					// On reaching the maximum, the leftover beyond it is removed. Example: level
					// 49 of 50, threshold 100, 80 exp and a gain of 50 give 130, then 30 left at
					// level 50, so the gain is cut to 20.
					nExp -= nTotalExp;
					break;
				}
			}
		}
		else
		{
			nExp = 0;
		}
		return nExp;
	}

	/// <summary>
	/// Adds an AnimationCos colour animation with a white target colour at alpha 92/255;
	/// FinishAnimationCos removes it again.
	/// </summary>
	private AnimationCos AddAnimationCos(GameObject obj)
	{
		AnimationCos animationCos = obj.AddComponent<AnimationCos>();
		animationCos.colorAnime = new Color(1f, 1f, 1f, 92f / 255f);
		animationCos.isColorAnime = true;
		return animationCos;
	}

	/// <summary>
	/// Animates the exp bonus labels while unit exp grows: the grade exp label and its rate in
	/// battles with result 4 or more, and the premium exp badge when a premium bonus exists.
	/// FinishAnimationCos_PlayerExp removes them under the same conditions.
	/// </summary>
	private void AddAnimationCos_PlayerExp()
	{
		if (eMode == Mode.Battle)
		{
			if (GameWorkData.Instance.battleEvaluation.nResult >= 4)
			{
				base.gameObject.FindFromNameInChildWithCache("Evaluation_Exp", ref objEvaluationExp);
				AddAnimationCos(objEvaluationExp);
				base.gameObject.FindFromNameInChildWithCache("Evaluation_BonusParam1", ref objEvaluationBonusParam1);
				AddAnimationCos(objEvaluationBonusParam1);
			}
			if (GameData.Instance.selfData.nPremiumExpBonus > 0)
			{
				base.gameObject.FindFromNameInChildWithCache("PremiumExp", ref objPremiumExp);
				AddAnimationCos(objPremiumExp);
			}
		}
	}

	/// <summary>
	/// Credit counterpart, started as CreditAnime begins and removed by SetCreditEnd.
	/// </summary>
	private void AddAnimationCos_Credit()
	{
		if (eMode == Mode.Battle)
		{
			if (GameWorkData.Instance.battleEvaluation.nResult >= 4)
			{
				base.gameObject.FindFromNameInChildWithCache("Evaluation_CreditMarker", ref objEvaluationCreditMarker);
				AddAnimationCos(objEvaluationCreditMarker);
				base.gameObject.FindFromNameInChildWithCache("Evaluation_BonusParam2", ref objEvaluationBonusParam2);
				AddAnimationCos(objEvaluationBonusParam2);
			}
			if (GameData.Instance.selfData.nPremiumCreditBonus > 0)
			{
				base.gameObject.FindFromNameInChildWithCache("PremiumCredit", ref objPremiumCredit);
				AddAnimationCos(objPremiumCredit);
			}
		}
	}

	/// <summary>
	/// Does nothing when the component is absent, so finishing twice, or finishing what never
	/// started, has no effect.
	/// </summary>
	private void FinishAnimationCos(GameObject obj)
	{
		AnimationCos component = obj.GetComponent<AnimationCos>();
		if (component != null)
		{
			Object.Destroy(component);
		}
	}

	private void FinishAnimationCos_PlayerExp()
	{
		if (eMode == Mode.Battle)
		{
			if (GameWorkData.Instance.battleEvaluation.nResult >= 4)
			{
				base.gameObject.FindFromNameInChildWithCache("Evaluation_Exp", ref objEvaluationExp);
				FinishAnimationCos(objEvaluationExp);
				base.gameObject.FindFromNameInChildWithCache("Evaluation_BonusParam1", ref objEvaluationBonusParam1);
				FinishAnimationCos(objEvaluationBonusParam1);
			}
			if (GameData.Instance.selfData.nPremiumExpBonus > 0)
			{
				base.gameObject.FindFromNameInChildWithCache("PremiumExp", ref objPremiumExp);
				FinishAnimationCos(objPremiumExp);
			}
		}
	}

	private void FinishAnimationCos_Credit()
	{
		if (eMode == Mode.Battle)
		{
			if (GameWorkData.Instance.battleEvaluation.nResult >= 4)
			{
				base.gameObject.FindFromNameInChildWithCache("Evaluation_CreditMarker", ref objEvaluationCreditMarker);
				FinishAnimationCos(objEvaluationCreditMarker);
				base.gameObject.FindFromNameInChildWithCache("Evaluation_BonusParam2", ref objEvaluationBonusParam2);
				FinishAnimationCos(objEvaluationBonusParam2);
			}
			if (GameData.Instance.selfData.nPremiumCreditBonus > 0)
			{
				base.gameObject.FindFromNameInChildWithCache("PremiumCredit", ref objPremiumCredit);
				FinishAnimationCos(objPremiumCredit);
			}
		}
	}

	/// <summary>
	/// Slides an object in from an offset of 0, -9.6 over 0.4 s after the given delay;
	/// UpdateProcess is called right away, before the next frame.
	/// </summary>
	private AnimationSlide AddAnimation(GameObject obj, float fTime)
	{
		AnimationSlide animationSlide = obj.AddComponent<AnimationSlide>();
		animationSlide.animeDelay = fTime;
		animationSlide.animeLength = 0.4f;
		animationSlide.posAnime = new Vector2(0f, -9.6f);
		animationSlide.UpdateProcess();
		return animationSlide;
	}

	/// <summary>
	/// Snaps an unfinished slide to its end; used when skipping.
	/// </summary>
	private void FinishAnimation(GameObject obj)
	{
		AnimationSlide component = obj.GetComponent<AnimationSlide>();
		if (component != null && !component.isFinish)
		{
			component.FinishAnime();
		}
	}

	private void SetAnimationEnd()
	{
		base.gameObject.FindFromNameInChildWithCache("Evaluation", ref objEvaluation);
		FinishAnimation(objEvaluation);
		base.gameObject.FindFromNameInChildWithCache("UserExp", ref objUserExp);
		FinishAnimation(objUserExp);
		base.gameObject.FindFromNameInChildWithCache("PlayerExp", ref objPlayerExp);
		FinishAnimation(objPlayerExp);
		base.gameObject.FindFromNameInChildWithCache("Drop", ref objDrop);
		FinishAnimation(objDrop);
		base.gameObject.FindFromNameInChildWithCache("Credit", ref objCredit);
		FinishAnimation(objCredit);
	}

	/// <summary>
	/// Shows the full score at once.
	/// </summary>
	private void SetEvaluationParamEnd()
	{
		nDispEvaluation = nAddEvaluation;
	}

	/// <summary>
	/// Shows the marker and bonus block in their final look, without animation, sound or effect.
	/// </summary>
	private void SetEvaluationEnd()
	{
		OpenEvaluation(isDirection: false);
	}

	/// <summary>
	/// Puts the user gauge at its end exp. Rest is measured against the starting threshold, so the
	/// next redraw turns any excess into levels, with effects only for levels not reached before.
	/// </summary>
	private void SetSelfExpEnd()
	{
		dispUser.nNowExp = dispUser.nEndExp;
		dispUser.fNowExp = dispUser.nEndExp;
		dispUser.nRestExp = GameWorkData.Instance.battleReportWork.nSelfNextExp - dispUser.nNowExp;
	}

	/// <summary>
	/// Same for every shown unit with the same slot filter as OnStart, then stops the exp bonus
	/// label animations.
	/// </summary>
	private void SetPlayerExpEnd()
	{
		int groupIndex = GetGroupIndex();
		int nPlayerID = 0;
		int nDispIndex = 0;
		int nSlot = 0;
		for (nSlot = 0; nSlot < 5; nSlot++)
		{
			if (GameData.Instance.formationData[groupIndex].formation[nSlot] != null && GameData.Instance.formationData[groupIndex].formation[nSlot].isValid())
			{
				nPlayerID = GameData.Instance.formationData[groupIndex].formation[nSlot].player.id;
				if (nPlayerID > 0)
				{
					dispPlayer[nDispIndex].nNowExp = dispPlayer[nDispIndex].nEndExp;
					dispPlayer[nDispIndex].nRestExp = (int)ConstData.Instance.playerLevel[GameWorkData.Instance.battleReportWork.anPlayerLevel[nSlot]].unExp - dispPlayer[nDispIndex].nNowExp;
					nDispIndex++;
				}
			}
		}
		nSlot = 0;
		for (; nSlot < GameDefine.MAX_BATTLE_SUB_MEMBER; nSlot++)
		{
			if (GameData.Instance.formationData[groupIndex].getSubMember(nSlot) != null)
			{
				nPlayerID = GameData.Instance.formationData[groupIndex].getSubMember(nSlot).id;
				if (nPlayerID > 0)
				{
					dispPlayer[nDispIndex].nNowExp = dispPlayer[nDispIndex].nEndExp;
					dispPlayer[nDispIndex].nRestExp = (int)ConstData.Instance.playerLevel[GameWorkData.Instance.battleReportWork.anSubPlayerLevel[nSlot]].unExp - dispPlayer[nDispIndex].nNowExp;
					nDispIndex++;
				}
			}
		}
		FinishAnimationCos_PlayerExp();
	}

	/// <summary>
	/// Stops both lists scrolling and opens every drop from nAnimeCount on without scrolling, open
	/// animation, sound, status windows or rare effects; OpenDropItem ignores positions that are
	/// not shown drops.
	/// </summary>
	private void SetDropEnd()
	{
		playerDropListUI.StopScroll();
		itemDropListUI.StopScroll();
		for (int i = nAnimeCount; i < battleReport.GetTotalCount(BattleReportData.DropType.Drop); i++)
		{
			OpenDropItem(i, isSkip: true);
		}
	}

	/// <summary>
	/// Shows base plus bonus credit, clamped to MAX_CREDIT, and stops the credit label animations.
	/// </summary>
	private void SetCreditEnd()
	{
		nDispCredit = nAddCredit + nBonusCredit;
		if (nDispCredit > GameDefine.MAX_CREDIT)
		{
			nDispCredit = GameDefine.MAX_CREDIT;
		}
		FinishAnimationCos_Credit();
	}

	/// <summary>
	/// Drops are numbered in one sequence: units at positions 0 to playerCount minus 1, then items
	/// after them. Returns the first position from nOpenIndex whose entry has a nonzero unique ID
	/// and drop type 1, or playerCount plus itemCount when none is left. Example: 2 units and 3
	/// items, nOpenIndex 1 and unit 1 not shown, so it goes on to check the first item at position
	/// 2.
	/// </summary>
	private int GetDropNextIndex(int nOpenIndex)
	{
		int nIndex = 0;
		int playerCount = battleReport.GetPlayerCount(BattleReportData.DropType.Drop);
		int itemCount = battleReport.GetItemCount(BattleReportData.DropType.Drop);
		for (nIndex = nOpenIndex; nIndex < playerCount + itemCount; nIndex++)
		{
			if (nIndex < playerCount)
			{
				int playerIndex = battleReport.GetPlayerIndex(BattleReportData.DropType.Drop, nIndex);
				uint unUniqueID = battleReport.aunPlayerUniqueID[playerIndex];
				if (unUniqueID > 0 && battleReport.anPlayerDropType[playerIndex] == 1)
				{
					return nIndex;
				}
			}
			else
			{
				int itemIndex = battleReport.GetItemIndex(BattleReportData.DropType.Drop, nIndex - playerCount);
				uint unUniqueID = battleReport.aunItemUniqueID[itemIndex];
				if (unUniqueID > 0 && battleReport.anItemDropType[itemIndex] == 1)
				{
					return nIndex;
				}
			}
		}
		return nIndex;
	}

	/// <summary>
	/// Shows the evaluation marker. With isDirection it plays the open animation with the grade
	/// sound and adds the effect, which in expedition mode appears only for evaluation values above
	/// 3; without it the final look is set directly. The bonus block is shown for battle results 4,
	/// 5 and 6 and hidden otherwise.
	/// </summary>
	private void OpenEvaluation(bool isDirection = true)
	{
		GameObject objMarker = null;
		switch (eMode)
		{
		case Mode.Battle:
			// FindFromNameInChildWithCache also returns the object it found or cached.
			objMarker = base.gameObject.FindFromNameInChildWithCache("Evaluation_Marker", ref objEvaluationMarker);
			break;
		case Mode.Expedition:
			objMarker = base.gameObject.FindFromNameInChildWithCache("Expedition_Marker", ref objExpeditionEvaluationMarker);
			break;
		}
		objMarker.SetActive(value: true);
		if (isDirection)
		{
			objMarker.Open2(SE_ID.Battle_Grade);
			switch (eMode)
			{
			case Mode.Battle:
				objectEffect = Object.Instantiate(PrefabEffect);
				objectEffect.transform.parent = base.transform;
				objectEffect.transform.localPosition = new Vector3(-1.6f, 3.4f, 1f);
				objectEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
				objectEffect.SetLayerChildAll(base.gameObject);
				break;
			case Mode.Expedition:
				if ((int)GameWorkData.Instance.expedition.GetEvaluation() > 3)
				{
					objectEffect = Object.Instantiate(PrefabEffect);
					objectEffect.transform.parent = base.transform;
					objectEffect.transform.localPosition = new Vector3(0f, 3.4f, 1f);
					objectEffect.transform.localScale = new Vector3(0.05f, 0.01f, 1f);
					objectEffect.SetLayerChildAll(base.gameObject);
				}
				break;
			}
		}
		if (eMode == Mode.Battle && (GameWorkData.Instance.battleEvaluation.nResult == 6 || GameWorkData.Instance.battleEvaluation.nResult == 5 || GameWorkData.Instance.battleEvaluation.nResult == 4))
		{
			base.gameObject.FindFromNameInChildWithCache("Evaluation_Bonus", ref objEvaluationBonus);
			objEvaluationBonus.SetActive(value: true);
			if (isDirection)
			{
				base.gameObject.FindFromNameInChildWithCache("Evaluation_Exp", ref objEvaluationExp);
				AnimationCurve_Alpha animationCurve_Alpha = objEvaluationExp.Open3();
				animationCurve_Alpha.color = new Color(182f / 255f, 230f / 255f, 230f / 255f, 1f);
				base.gameObject.FindFromNameInChildWithCache("Evaluation_CreditMarker", ref objEvaluationCreditMarker);
				objEvaluationCreditMarker.Open3();
				base.gameObject.FindFromNameInChildWithCache("Evaluation_BonusParam1", ref objEvaluationBonusParam1);
				animationCurve_Alpha = objEvaluationBonusParam1.Open3();
				animationCurve_Alpha.color = new Color(0f, 1f, 1f, 1f);
				base.gameObject.FindFromNameInChildWithCache("Evaluation_BonusParam2", ref objEvaluationBonusParam2);
				animationCurve_Alpha = objEvaluationBonusParam2.Open3();
				animationCurve_Alpha.color = new Color(0f, 1f, 1f, 1f);
			}
			else
			{
				// These are the colours the animated branch sets, so a skipped evaluation ends up
				// looking the same as an animated one.
				base.gameObject.FindFromNameInChildWithCache("Evaluation_Exp", ref objEvaluationExp);
				objEvaluationExp.SetObjectColor(new Color(182f / 255f, 230f / 255f, 230f / 255f, 1f));
				base.gameObject.FindFromNameInChildWithCache("Evaluation_CreditMarker", ref objEvaluationCreditMarker);
				objEvaluationCreditMarker.SetObjectAlpha(1f);
				base.gameObject.FindFromNameInChildWithCache("Evaluation_BonusParam1", ref objEvaluationBonusParam1);
				objEvaluationBonusParam1.SetObjectColor(new Color(0f, 1f, 1f, 1f));
				base.gameObject.FindFromNameInChildWithCache("Evaluation_BonusParam2", ref objEvaluationBonusParam2);
				objEvaluationBonusParam2.SetObjectColor(new Color(0f, 1f, 1f, 1f));
			}
		}
		else
		{
			base.gameObject.FindFromNameInChildWithCache("Evaluation_Bonus", ref objEvaluationBonus);
			objEvaluationBonus.SetActive(value: false);
		}
	}

	/// <summary>
	/// Creates the list frame for one drop position, unit or item, if that position is a shown
	/// drop. Frames are named with the raw index plus one, and that name is how the selection,
	/// status and protect handlers find them later. Unless isSkip, the list scrolls to the end, the
	/// frame opens with a sound, a new entry opens a status window that sets m_bWait, and a rare
	/// unit starts a tracked effect.
	/// </summary>
	private void OpenDropItem(int nOpenIndex, bool isSkip = false)
	{
		int playerCount = battleReport.GetPlayerCount(BattleReportData.DropType.Drop);
		int itemCount = battleReport.GetItemCount(BattleReportData.DropType.Drop);
		// Positions past the last drop return here, before the sell-switch update at the end.
		if (nOpenIndex >= playerCount + itemCount)
		{
			return;
		}
		int nIndex = 0;
		nIndex = 0;
		while (nIndex < playerCount)
		{
			uint unUniqueID = battleReport.aunPlayerUniqueID[nIndex];
			// Units are matched by raw index, so only the entry whose index equals nOpenIndex is
			// opened.
			if (unUniqueID <= 0 || battleReport.anPlayerDropType[nIndex] != 1 || nIndex != nOpenIndex)
			{
				nIndex++;
				continue;
			}
			// Created far off screen at x -10000 before it is added to the list.
			GameObject objPlayerFrame = Object.Instantiate(playerDropListItem, new Vector3(-10000f, 0f, 0f), Quaternion.identity);
			objPlayerFrame.name = "PlayerFrameSN" + (nIndex + 1).ToString();
			KTUIListBox.ReplaceButtonWithListButton(objPlayerFrame, base.gameObject);
			PlayerFrameSN playerFrame = objPlayerFrame.GetComponent<PlayerFrameSN>();
			PlayerData playerFromUniqueID = GameData.Instance.playerData.GetPlayerFromUniqueID(unUniqueID);
			playerFrame.SetBattleDropItemParts(true);
			playerFrame.playerData = playerFromUniqueID;
			bool isNew = battleReport.aisPlayerNew[nIndex];
			playerFrame.SetNew(isNew);
			playerFrame.objSelectedText.SetActive(false);
			playerFrame.objSelected.SetActive(false);
			playerFrame.objDisableText.SetActive(false);
			playerFrame.objDisabler.SetActive(false);
			playerDropListUI.AddListItem(objPlayerFrame);
			base.gameObject.FindFromNameInChildWithCache("DropPlayerNum", ref objDropPlayerNum);
			objDropPlayerNum.ChangeText((++nDropPlayerCount).ToString());
			if (!isSkip)
			{
				playerDropListUI.ScrollToEnd();
				objPlayerFrame.Open2(SE_ID.None);
				SoundManager.Instance.PlaySE(SE_Open);
			}
			// The generic effect is added only when the frame's world x lies within 10 of the
			// origin after it has been added to the list.
			if (objPlayerFrame.transform.position.x < 10f && objPlayerFrame.transform.position.x > -10f)
			{
				objectEffect = Object.Instantiate(PrefabEffect);
				objectEffect.transform.parent = objPlayerFrame.transform;
				objectEffect.transform.localPosition = new Vector3(0f, 0f, 0f);
				objectEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
				objectEffect.SetLayerChildAll(base.gameObject);
			}
			// Stored at the raw index, which GetPlayerObjectFromName recovers from the frame name.
			PlayerFrameList[nIndex] = objPlayerFrame;
			if (!isSkip)
			{
				Transform effectParent = base.transform;
				// For a new unit the status window opens and the rare effect is parented to it
				// instead of to this screen.
				if (isNew)
				{
					PlayerStatus playerStatus = KTUIRoot.PlayerStatus(playerFromUniqueID, false, false, 0, base.gameObject, true);
					effectParent = playerStatus.transform;
					m_bWait = true;
				}
				// A rarity 3 or 4 unit gets its effect only while no other effect is tracked; the
				// status is stored so DropAnime waits for it.
				if (playerFromUniqueID.nRare == 3 && statusAnimation == null)
				{
					GameObject objRareEffect = Object.Instantiate(PrefabGacyaStar3Effect);
					objRareEffect.transform.parent = effectParent;
					objRareEffect.transform.localPosition = new Vector3(0f, 0f, 1f);
					objRareEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
					EffectSpriteStudio effectSpriteStudio = objRareEffect.AddComponent<EffectSpriteStudio>();
					effectSpriteStudio.nLoopCount = 1;
					effectSpriteStudio.nSortingLayerOffset = 100;
					SetSortingLayer setSortingLayer = objRareEffect.AddComponent<SetSortingLayer>();
					setSortingLayer.OrderInLayer = 100;
					SoundManager.Instance.PlaySE(seRare3);
					statusAnimation = effectSpriteStudio.GetStatus();
				}
				else if (playerFromUniqueID.nRare == 4 && statusAnimation == null)
				{
					GameObject objRareEffect = Object.Instantiate(PrefabGacyaStar4Effect);
					objRareEffect.transform.parent = effectParent;
					objRareEffect.transform.localPosition = new Vector3(0f, 0f, 1f);
					objRareEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
					EffectSpriteStudio effectSpriteStudio = objRareEffect.AddComponent<EffectSpriteStudio>();
					effectSpriteStudio.nLoopCount = 1;
					effectSpriteStudio.nSortingLayerOffset = 100;
					// Only the rarity 4 effect can be ended by a click.
					effectSpriteStudio.EnableClickEnd();
					SetSortingLayer setSortingLayer = objRareEffect.AddComponent<SetSortingLayer>();
					setSortingLayer.OrderInLayer = 100;
					SoundManager.Instance.PlaySE(seRare4);
					statusAnimation = effectSpriteStudio.GetStatus();
				}
			}
			break;
		}
		nIndex = 0;
		while (nIndex < itemCount)
		{
			uint unUniqueID = battleReport.aunItemUniqueID[nIndex];
			// Items are matched at position nIndex plus playerCount.
			if (unUniqueID <= 0 || battleReport.anItemDropType[nIndex] != 1 || nIndex + playerCount != nOpenIndex)
			{
				nIndex++;
				continue;
			}
			// Item types up to 2 get the equipment frame, all others the consumable frame.
			if (battleReport.anItemType[nIndex] <= 2)
			{
				GameObject objEquipFrame = Object.Instantiate(equipDropListItem, new Vector3(-10000f, 0f, 0f), Quaternion.identity);
				objEquipFrame.name = "EquipItemFrame_SS" + (nIndex + 1).ToString();
				KTUIListBox.ReplaceButtonWithListButton(objEquipFrame, base.gameObject);
				EquipItemFrame_SS equipFrame = objEquipFrame.GetComponent<EquipItemFrame_SS>();
				equipFrame.equipItemData = GameData.Instance.equipItemData.GetItemFromUniqueID(unUniqueID);
				equipFrame.buttonScript = objEquipFrame.GetComponent<KTUIListButton>();
				equipFrame.SetNew(battleReport.aisItemNew[nIndex]);
				// Items flagged at the holding limit are shown disabled with a localized label,
				// and OnPushButton does not toggle disabled frames for selling.
				if (battleReport.aisItemLimit[nIndex])
				{
					equipFrame.Disable("所持\n上限".Localize());
				}
				itemDropListUI.AddListItem(objEquipFrame);
				base.gameObject.FindFromNameInChildWithCache("DropItemNum", ref objDropItemNum);
				objDropItemNum.ChangeText((++nDropItemCount).ToString());
				if (!isSkip)
				{
					itemDropListUI.ScrollToEnd();
					objEquipFrame.Open2(SE_ID.None);
					SoundManager.Instance.PlaySE(SE_Open);
				}
				if (objEquipFrame.transform.position.x < 10f && objEquipFrame.transform.position.x > -10f)
				{
					objectEffect = Object.Instantiate(PrefabEffect);
					objectEffect.transform.parent = objEquipFrame.transform;
					objectEffect.transform.localPosition = new Vector3(0f, 0f, 0f);
					objectEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
					objectEffect.SetLayerChildAll(base.gameObject);
				}
				if (!isSkip && battleReport.aisItemNew[nIndex])
				{
					KTUIRoot.ItemStatus(GameData.Instance.equipItemData.GetItemFromUniqueID(unUniqueID), base.gameObject);
					m_bWait = true;
				}
				ItemFrameList[nIndex] = objEquipFrame;
			}
			else
			{
				GameObject objConsumableFrame = Object.Instantiate(consumableDropListItem, new Vector3(-10000f, 0f, 0f), Quaternion.identity);
				objConsumableFrame.name = "ConsumableFrame_SS" + (nIndex + 1).ToString();
				KTUIListBox.ReplaceButtonWithListButton(objConsumableFrame, base.gameObject);
				ConsumableFrame_SS consumableFrame = objConsumableFrame.GetComponent<ConsumableFrame_SS>();
				int nConsumableIndex = 0;
				// The held consumable is found by comparing each entry's nID with the drop's
				// unique ID.
				for (nConsumableIndex = 0; nConsumableIndex < GameData.Instance.consumableData.Length; nConsumableIndex++)
				{
					if (GameData.Instance.consumableData[nConsumableIndex].nID == (int)unUniqueID)
					{
						consumableFrame.consumableData = GameData.Instance.consumableData[nConsumableIndex];
						break;
					}
				}
				consumableFrame.buttonScript = objConsumableFrame.GetComponent<KTUIListButton>();
				consumableFrame.SetNew(battleReport.aisItemNew[nIndex]);
				consumableFrame.SetNum(battleReport.anItemNum[nIndex]);
				if (battleReport.aisItemLimit[nIndex])
				{
					consumableFrame.Disable("所持\n上限".Localize());
				}
				itemDropListUI.AddListItem(objConsumableFrame);
				base.gameObject.FindFromNameInChildWithCache("DropItemNum", ref objDropItemNum);
				objDropItemNum.ChangeText((++nDropItemCount).ToString());
				if (!isSkip)
				{
					itemDropListUI.ScrollToEnd();
					objConsumableFrame.Open2(SE_ID.None);
					SoundManager.Instance.PlaySE(SE_Open);
				}
				if (objConsumableFrame.transform.position.x < 10f && objConsumableFrame.transform.position.x > -10f)
				{
					objectEffect = Object.Instantiate(PrefabEffect);
					objectEffect.transform.parent = objConsumableFrame.transform;
					objectEffect.transform.localPosition = new Vector3(0f, 0f, 0f);
					objectEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
					objectEffect.SetLayerChildAll(base.gameObject);
				}
				if (!isSkip && battleReport.aisItemNew[nIndex])
				{
					// nConsumableIndex is the index found in the loop above. If no consumable matched, it
					// equals the array length and this lookup is out of range.
					KTUIRoot.ItemStatusConstData(GameData.Instance.consumableData[nConsumableIndex].consumable, base.gameObject, false);
					m_bWait = true;
				}
				ItemFrameList[nIndex] = objConsumableFrame;
			}
			break;
		}
		// After each opened drop the sell controls are shown, or hidden for tutorial dungeons,
		// with the sell parts following the switch.
		ConstDungeonDetail constDungeonDetail = null;
		if (!GameWorkData.Instance.stage.assaultEvent && eMode == Mode.Battle)
		{
			constDungeonDetail = GameWorkData.Instance.stage.dungeonDetail;
		}
		if (constDungeonDetail != null && constDungeonDetail.IsTutorialDungeon())
		{
			objSellSwitch.SetActive(false);
			objSellParts.SetActive(false);
		}
		else
		{
			objSellSwitch.SetActive(true);
			objSellParts.SetActive(switchSell.isOn);
		}
	}

	/// <summary>
	/// Called back when a unit status window closes; releases m_bWait and marks the tracked effect
	/// finished so DropAnime can continue at once.
	/// </summary>
	public void OnPlayerStatusExit()
	{
		m_bWait = false;
		if (statusAnimation != null)
		{
			statusAnimation.isFinish = true;
		}
	}

	/// <summary>
	/// Reassigns the current PlayerData to each shown report frame and redraws it, using the same
	/// slot filter as OnStart.
	/// </summary>
	public void OnPlayerChangeEquip()
	{
		int nSlot = 0;
		PlayerFrameSN[] aFrame = new PlayerFrameSN[8];
		int groupIndex = GetGroupIndex();
		int nPlayerID = 0;
		int nDispIndex = 0;
		for (nSlot = 0; nSlot < 5; nSlot++)
		{
			if (GameData.Instance.formationData[groupIndex].formation[nSlot] != null && GameData.Instance.formationData[groupIndex].formation[nSlot].isValid())
			{
				nPlayerID = GameData.Instance.formationData[groupIndex].formation[nSlot].player.id;
				if (nPlayerID > 0)
				{
					base.gameObject.FindFromNameInChildWithCache("PlayerFrame_SN" + (nDispIndex + 1), ref aObjPlayerSN[nDispIndex]);
					aFrame[nDispIndex] = aObjPlayerSN[nDispIndex].GetComponent<PlayerFrameSN>();
					PlayerData playerFromUniqueID = GameData.Instance.playerData.GetPlayerFromUniqueID(GameData.Instance.formationData[groupIndex].formation[nSlot].player.uniqueID);
					aFrame[nDispIndex].playerData = playerFromUniqueID;
					aFrame[nDispIndex].UpdateItem();
					nDispIndex++;
				}
			}
		}
		nSlot = 0;
		for (; nSlot < GameDefine.MAX_BATTLE_SUB_MEMBER; nSlot++)
		{
			if (GameData.Instance.formationData[groupIndex].getSubMember(nSlot) != null)
			{
				nPlayerID = GameData.Instance.formationData[groupIndex].getSubMember(nSlot).id;
				if (nPlayerID > 0)
				{
					base.gameObject.FindFromNameInChildWithCache("PlayerFrame_SN" + (nDispIndex + 1), ref aObjPlayerSN[nDispIndex]);
					aFrame[nDispIndex] = aObjPlayerSN[nDispIndex].GetComponent<PlayerFrameSN>();
					PlayerData playerFromUniqueID = GameData.Instance.playerData.GetPlayerFromUniqueID(GameData.Instance.formationData[groupIndex].getSubMember(nSlot).uniqueID);
					aFrame[nDispIndex].playerData = playerFromUniqueID;
					aFrame[nDispIndex].UpdateItem();
					nDispIndex++;
				}
			}
		}
	}

	/// <summary>
	/// Same as OnPlayerStatusExit, for item status windows.
	/// </summary>
	public void OnItemStatusExit()
	{
		m_bWait = false;
		if (statusAnimation != null)
		{
			statusAnimation.isFinish = true;
		}
	}

	/// <summary>
	/// Opens the evaluation list in view mode; its cancel is routed back by method name to
	/// OnCancelEvaluationList.
	/// </summary>
	private GameObject CreateBattleReport_EvaluationListUI()
	{
		GameObject objUI = Object.Instantiate(objectBattleReport_EvaluationList);
		objUI.transform.parent = base.gameObject.transform;
		BattleReport_EvaluationListMain component = objUI.GetComponent<BattleReport_EvaluationListMain>();
		component.methodCanceled = "OnCancelEvaluationList";
		component.objectReciever = base.gameObject;
		component.multiSelect = false;
		component.SetMode_View();
		objUI.Open();
		return objUI;
	}

	/// <summary>
	/// Opens the evaluation message with the bonus sound and holds the phases with m_bWait until
	/// OnEvaluationSMessageExit clears it.
	/// </summary>
	private GameObject CreateMsg_EvaluationSUI()
	{
		GameObject objUI = Object.Instantiate(objectMsg_EvaluationS);
		MsgPopup_EvaluationS component = objUI.GetComponent<MsgPopup_EvaluationS>();
		component.objMessageReciever = base.gameObject;
		objUI.Open();
		SoundManager.Instance.PlaySE(SE_BattleBonus);
		m_bWait = true;
		return objUI;
	}

	public void OnEvaluationSMessageExit()
	{
		m_bWait = false;
		if (objMsg_EvaluationSUI != null)
		{
			objMsg_EvaluationSUI.Close();
			objMsg_EvaluationSUI = null;
		}
	}

	/// <summary>
	/// Clear-bonus popup in FirstSClear mode. The reward ID starts at 295 and is replaced by the
	/// dungeon's nFirstSClearReward when a dungeon detail exists outside assault battles. Sets
	/// m_bWait to hold EvaluationSMessage.
	/// </summary>
	private GameObject CreateBattleReport_FirstSClearUI()
	{
		GameObject objUI = Object.Instantiate(objectBattleReport_ClearBonus);
		BattleReport_ClearBonus component = objUI.GetComponent<BattleReport_ClearBonus>();
		component.m_eMode = BattleReport_ClearBonus.Mode.FirstSClear;
		component.objMessageReciever = base.gameObject;
		component.nDungeonEventRewardID = 295;
		if (!GameWorkData.Instance.stage.assaultEvent)
		{
			ConstDungeonDetail dungeonDetail = GameWorkData.Instance.stage.dungeonDetail;
			if (dungeonDetail != null)
			{
				component.nDungeonEventRewardID = dungeonDetail.nFirstSClearReward;
			}
		}
		objUI.Open();
		m_bWait = true;
		return objUI;
	}

	/// <summary>
	/// Clear-bonus popup for the reward chosen by battle result, holding EvaluationSMessage with
	/// m_bWait as well.
	/// </summary>
	private GameObject CreateBattleReport_EvaluationClearUI()
	{
		GameObject objUI = Object.Instantiate(objectBattleReport_ClearBonus);
		BattleReport_ClearBonus component = objUI.GetComponent<BattleReport_ClearBonus>();
		component.m_eMode = BattleReport_ClearBonus.Mode.Clear;
		component.objMessageReciever = base.gameObject;
		component.nDungeonEventRewardID = nEvaluationClearRewardID;
		component.nBattleRank = GameWorkData.Instance.battleEvaluation.nResult;
		objUI.Open();
		m_bWait = true;
		return objUI;
	}

	/// <summary>
	/// Rank-up message with the bonus sound; m_bWait keeps RankupMessage from moving on until
	/// OnRankupMessageExit clears it.
	/// </summary>
	private GameObject CreateMsgRankupUI()
	{
		GameObject objUI = Object.Instantiate(objectMsgRankup);
		MsgRankup component = objUI.GetComponent<MsgRankup>();
		component.objMessageReciever = base.gameObject;
		objUI.Open();
		SoundManager.Instance.PlaySE(SE_BattleBonus);
		m_bWait = true;
		return objUI;
	}

	public void OnRankupMessageExit()
	{
		m_bWait = false;
		if (objMsgRankupUI != null)
		{
			objMsgRankupUI.Close();
			objMsgRankupUI = null;
		}
	}

	/// <summary>
	/// Treasure-enemy popup opened from OnStartButtonNext; it does not set m_bWait.
	/// </summary>
	private GameObject CreateBattleReport_TreasureEnemyUI()
	{
		GameObject objUI = Object.Instantiate(objectBattleReport_ClearBonus);
		BattleReport_ClearBonus component = objUI.GetComponent<BattleReport_ClearBonus>();
		component.m_eMode = BattleReport_ClearBonus.Mode.TreasureEnemy;
		component.objMessageReciever = base.gameObject;
		component.nTreasureEnemyID = GameData.Instance.battleResultData.treasureEnemy.nEnemyID;
		component.nDungeonEventRewardID = 0;
		objUI.Open();
		return objUI;
	}

	/// <summary>
	/// Loads the effect resource asynchronously, showing the processing indicator while it loads,
	/// then clears m_bLoading and opens the war-god popup with the loaded prefab.
	/// </summary>
	private IEnumerator CreateBattleReport_WarGodUI()
	{
		ResourceManager<GameObject, GameObject>.ResourceReadAsync ara = SpriteEffect2Reader.Instance.Get("ss_ui_common_get_mars_Control");
		while (!ara.IsFinish())
		{
			if (!KTUIRoot.isProcessingActive())
			{
				KTUIRoot.ShowProcessing(true, ara);
			}
			yield return null;
		}
		KTUIRoot.HideProcessing(ara);
		m_bLoading = false;
		objBattleReport_WarGodUI = CreateBattleReport_WarGodUI(ara.resource);
	}

	private GameObject CreateBattleReport_WarGodUI(GameObject objGetPrefab)
	{
		GameObject objUI = Object.Instantiate(objectBattleReport_ClearBonus);
		BattleReport_ClearBonus component = objUI.GetComponent<BattleReport_ClearBonus>();
		component.m_eMode = BattleReport_ClearBonus.Mode.WarGod;
		component.objMessageReciever = base.gameObject;
		component.PrefabGetWarGodEffect = objGetPrefab;
		// brdOverride hands over the report for the current mode, so in expedition mode the popup
		// reads the expedition report.
		component.brdOverride = battleReport;
		objUI.Open();
		return objUI;
	}

	/// <summary>
	/// Same loading steps as the war-god coroutine, ending in the Shizuku popup.
	/// </summary>
	private IEnumerator CreateBattleReport_ShizukuUI()
	{
		ResourceManager<GameObject, GameObject>.ResourceReadAsync ara = SpriteEffect2Reader.Instance.Get("ss_ui_common_get_mars_Control");
		while (!ara.IsFinish())
		{
			if (!KTUIRoot.isProcessingActive())
			{
				KTUIRoot.ShowProcessing(true, ara);
			}
			yield return null;
		}
		KTUIRoot.HideProcessing(ara);
		m_bLoading = false;
		objBattleReport_ShizukuUI = CreateBattleReport_ShizukuUI(ara.resource);
	}

	private GameObject CreateBattleReport_ShizukuUI(GameObject objGetPrefab)
	{
		GameObject objUI = Object.Instantiate(objectBattleReport_Shizuku);
		BattleReport_Shizuku component = objUI.GetComponent<BattleReport_Shizuku>();
		component.objMessageReciever = base.gameObject;
		component.brdOverride = battleReport;
		objUI.Open();
		return objUI;
	}

	private GameObject CreateBattleReport_EventUI()
	{
		GameObject objUI = Object.Instantiate(objectBattleReport_Event);
		BattleReport_Event component = objUI.GetComponent<BattleReport_Event>();
		component.objMessageReciever = base.gameObject;
		objUI.Open();
		return objUI;
	}

	/// <summary>
	/// Clear-bonus popup in ClearBonus mode; the one-shot reward uses the default 0 and the dungeon
	/// event reward passes its ID.
	/// </summary>
	private GameObject CreateBattleReport_ClearBonusUI(int nDungeonEventRewardID = 0, string title = "")
	{
		GameObject objUI = Object.Instantiate(objectBattleReport_ClearBonus);
		BattleReport_ClearBonus component = objUI.GetComponent<BattleReport_ClearBonus>();
		component.m_eMode = BattleReport_ClearBonus.Mode.ClearBonus;
		component.objMessageReciever = base.gameObject;
		component.nDungeonEventRewardID = nDungeonEventRewardID;
		objUI.Open();
		return objUI;
	}

	/// <summary>
	/// The reward ID comes from the stage's dungeon category.
	/// </summary>
	private GameObject CreateBattleReport_ForceAllSClearBonusUI()
	{
		GameObject objUI = Object.Instantiate(objectBattleReport_ClearBonus);
		BattleReport_ClearBonus component = objUI.GetComponent<BattleReport_ClearBonus>();
		component.m_eMode = BattleReport_ClearBonus.Mode.ForceAllSClear;
		component.objMessageReciever = base.gameObject;
		component.nDungeonEventRewardID = GameWorkData.Instance.stage.dungeonCategory.nForceEventAllSRewardID;
		objUI.Open();
		return objUI;
	}

	private GameObject CreateBattleReport_ForceAllClearBonusUI()
	{
		GameObject objUI = Object.Instantiate(objectBattleReport_ClearBonus);
		BattleReport_ClearBonus component = objUI.GetComponent<BattleReport_ClearBonus>();
		component.m_eMode = BattleReport_ClearBonus.Mode.ForceAllClear;
		component.objMessageReciever = base.gameObject;
		objUI.Open();
		return objUI;
	}

	private GameObject CreateBattleReport_AssaultUI()
	{
		GameObject objUI = Object.Instantiate(objectBattleReport_Assault);
		BattleReport_Assault component = objUI.GetComponent<BattleReport_Assault>();
		component.objMessageReciever = base.gameObject;
		objUI.Open();
		return objUI;
	}

	/// <summary>
	/// Redraws the eight report frames and each drop unit frame after a protect flag change; drop
	/// frames are found by name on first use and cached in objPlayerList.
	/// </summary>
	public void OnPlayerProtectSet()
	{
		int nIndex = 0;
		for (nIndex = 0; nIndex < 8; nIndex++)
		{
			base.gameObject.FindFromNameInChildWithCache("PlayerFrame_SN" + (nIndex + 1), ref aObjPlayerSN[nIndex]);
			GameObject objPlayerFrame = aObjPlayerSN[nIndex];
			PlayerFrameSN playerFrame = objPlayerFrame.GetComponent<PlayerFrameSN>();
			if (playerFrame.playerData != null)
			{
				playerFrame.UpdateItem();
			}
		}
		nIndex = 0;
		while (nIndex < battleReport.GetPlayerCount(BattleReportData.DropType.Drop))
		{
			if (objPlayerList[nIndex] == null)
			{
				objPlayerList[nIndex] = base.gameObject.FindFromNameInChild("PlayerFrameSN" + (nIndex + 1));
			}
			GameObject objPlayerFrame = objPlayerList[nIndex];
			if (objPlayerFrame != null)
			{
				PlayerFrameSN playerFrame = objPlayerFrame.GetComponent<PlayerFrameSN>();
				if (playerFrame.playerData != null)
				{
					playerFrame.UpdateItem();
				}
			}
			nIndex++;
		}
	}

	/// <summary>
	/// Redraws the drop unit and equipment frames after an item protect change, with the same lazy
	/// lookup by name.
	/// </summary>
	public void OnItemProtectSet()
	{
		int nIndex = 0;
		for (nIndex = 0; nIndex < battleReport.GetPlayerCount(BattleReportData.DropType.Drop); nIndex++)
		{
			if (objPlayerList[nIndex] == null)
			{
				objPlayerList[nIndex] = base.gameObject.FindFromNameInChild("PlayerFrameSN" + (nIndex + 1));
			}
			GameObject objPlayerFrame = objPlayerList[nIndex];
			if (objPlayerFrame != null)
			{
				PlayerFrameSN playerFrame = objPlayerFrame.GetComponent<PlayerFrameSN>();
				if (playerFrame.playerData != null)
				{
					playerFrame.UpdateItem();
				}
			}
		}
		nIndex = 0;
		while (nIndex < battleReport.GetItemCount(BattleReportData.DropType.Drop))
		{
			if (objEquipItemList[nIndex] == null)
			{
				objEquipItemList[nIndex] = base.gameObject.FindFromNameInChild("EquipItemFrame_SS" + (nIndex + 1));
			}
			GameObject objEquipFrame = objEquipItemList[nIndex];
			if ((bool)objEquipFrame)
			{
				EquipItemFrame_SS equipFrame = objEquipFrame.GetComponent<EquipItemFrame_SS>();
				if (equipFrame.equipItemData != null)
				{
					equipFrame.UpdateItem();
				}
			}
			nIndex++;
		}
	}

	/// <summary>
	/// Opens a status list for the tapped frame, chosen by name prefix: PlayerFrame_SN for report
	/// frames, PlayerFrameSN for dropped units, EquipItemFrame_SS and ConsumableFrame_SS for
	/// dropped items. Each list holds every frame of its kind so the window can page through them,
	/// opened at the tapped entry; names matching no prefix do nothing.
	/// </summary>
	private void ShowStatus(string name)
	{
		int nIndex = 0;
		PlayerData playerData = null;
		List<PlayerData> playerList = new List<PlayerData>();
		// The length test requires a suffix after the prefix, so the bare prefix does not match.
		if (name.Length > 14 && name.Substring(0, 14) == "PlayerFrame_SN")
		{
			for (nIndex = 0; nIndex < 8; nIndex++)
			{
				base.gameObject.FindFromNameInChildWithCache("PlayerFrame_SN" + (nIndex + 1), ref aObjPlayerSN[nIndex]);
				GameObject objPlayerFrame = aObjPlayerSN[nIndex];
				if (objPlayerFrame != null)
				{
					PlayerFrameSN playerFrame = objPlayerFrame.GetComponent<PlayerFrameSN>();
					if (playerFrame.playerData != null)
					{
						playerList.Add(playerFrame.playerData);
						if (name == $"PlayerFrame_SN{nIndex + 1}")
						{
							playerData = playerFrame.playerData;
						}
					}
				}
			}
			if (playerData != null)
			{
				KTUIRoot.PlayerStatusList(playerList.ToArray(), playerData, false, false, 1, base.gameObject, -1, true);
			}
		}
		if (name.Length > 13 && name.Substring(0, 13) == "PlayerFrameSN")
		{
			for (nIndex = 0; nIndex < battleReport.GetPlayerCount(BattleReportData.DropType.Drop); nIndex++)
			{
				if (objPlayerList[nIndex] == null)
				{
					objPlayerList[nIndex] = base.gameObject.FindFromNameInChild("PlayerFrameSN" + (nIndex + 1));
				}
				GameObject objPlayerFrame = objPlayerList[nIndex];
				if (objPlayerFrame != null)
				{
					PlayerFrameSN playerFrame = objPlayerFrame.GetComponent<PlayerFrameSN>();
					if (playerFrame.playerData != null)
					{
						playerList.Add(playerFrame.playerData);
						if (name == $"PlayerFrameSN{nIndex + 1}")
						{
							playerData = playerFrame.playerData;
						}
					}
				}
			}
			if (playerData != null)
			{
				KTUIRoot.PlayerStatusList(playerList.ToArray(), playerData, false, false, 0, base.gameObject, -1, false);
			}
		}
		if ((name.Length > 17 && name.Substring(0, 17) == "EquipItemFrame_SS") || (name.Length > 18 && name.Substring(0, 18) == "ConsumableFrame_SS"))
		{
			EquipItemData equipItemData = null;
			int nConsumableID = -1;
			List<JointItemData> itemList = new List<JointItemData>();
			nIndex = 0;
			// Equipment and consumable frames share the item index range, so one pass checks both
			// names at each index and builds a single mixed list.
			while (nIndex < battleReport.GetItemCount(BattleReportData.DropType.Drop))
			{
				if (objEquipItemList[nIndex] == null)
				{
					objEquipItemList[nIndex] = base.gameObject.FindFromNameInChild("EquipItemFrame_SS" + (nIndex + 1));
				}
				GameObject objEquipFrame = objEquipItemList[nIndex];
				if ((bool)objEquipFrame)
				{
					EquipItemFrame_SS equipFrame = objEquipFrame.GetComponent<EquipItemFrame_SS>();
					if (equipFrame.equipItemData != null)
					{
						itemList.Add(new JointItemData(equipFrame.equipItemData));
						if (name == $"EquipItemFrame_SS{nIndex + 1}")
						{
							equipItemData = equipFrame.equipItemData;
						}
					}
				}
				if (objConsumableList[nIndex] == null)
				{
					objConsumableList[nIndex] = base.gameObject.FindFromNameInChild("ConsumableFrame_SS" + (nIndex + 1));
				}
				GameObject objConsumableFrame = objConsumableList[nIndex];
				if ((bool)objConsumableFrame)
				{
					ConsumableFrame_SS consumableFrame = objConsumableFrame.GetComponent<ConsumableFrame_SS>();
					if (consumableFrame.consumableData != null)
					{
						itemList.Add(new JointItemData(ConstData.Instance.consumablesData[consumableFrame.consumableData.nID]));
						if (name == $"ConsumableFrame_SS{nIndex + 1}")
						{
							nConsumableID = consumableFrame.consumableData.nID;
						}
					}
				}
				nIndex++;
			}
			if (equipItemData != null)
			{
				KTUIRoot.ItemStatusList(itemList.ToArray(), equipItemData, base.gameObject);
			}
			else if (nConsumableID >= 0)
			{
				KTUIRoot.ItemStatusList(itemList.ToArray(), ConstData.Instance.consumablesData[nConsumableID]);
			}
		}
	}

	/// <summary>
	/// Handles every button on this screen by name. Outside DropAnime and with selling off, a press
	/// first goes to ShowStatus. In sell mode a tap on a drop frame toggles its name in aSelection:
	/// protected units cannot be added and disabled items cannot be toggled at all, and
	/// SelectionRefresh then redraws marks and totals.
	/// </summary>
	public void OnPushButton(string name)
	{
		if (eState != State.DropAnime && !switchSell.isOn)
		{
			ShowStatus(name);
		}
		if (name == "Button_Detail")
		{
			if (objBattleReport_EvaluationListUI == null)
			{
				objBattleReport_EvaluationListUI = CreateBattleReport_EvaluationListUI();
			}
			return;
		}
		if (name == "Button_Drop")
		{
			GameController.Instance.SceneReply_BattleResult2();
			return;
		}
		if (name == "Cancel")
		{
			// Later presses do nothing until isPushStartButton is released by a declined or
			// cancelled sale.
			if (!isPushStartButton)
			{
				isPushStartButton = true;
				OnStartButtonNext();
			}
			return;
		}
		if (name == "Button_Shortcut")
		{
			// m_bSkip also makes the message phases skip from here on.
			m_bSkip = true;
			SkipState();
			return;
		}
		if (name.Length >= 13 && name.Substring(0, 13) == "PlayerFrameSN")
		{
			if (!switchSell.isOn)
			{
				return;
			}
			GameObject playerObjectFromName = GetPlayerObjectFromName(name);
			PlayerFrameSN playerFrame = playerObjectFromName.GetComponent<PlayerFrameSN>();
			if (playerFrame.playerData != null)
			{
				if (aSelection.Contains(name))
				{
					aSelection.Remove(name);
				}
				else if (!playerFrame.playerData.isProtect)
				{
					aSelection.Add(name);
				}
			}
			SelectionRefresh();
			return;
		}
		if (name.Length >= 18 && name.Substring(0, 18) == "ConsumableFrame_SS")
		{
			if (!switchSell.isOn)
			{
				return;
			}
			GameObject itemObjectFromName = GetItemObjectFromName(name);
			ConsumableFrame_SS consumableFrame = itemObjectFromName.GetComponent<ConsumableFrame_SS>();
			if (consumableFrame.itemData != null && !consumableFrame.buttonScript.disable)
			{
				if (aSelection.Contains(name))
				{
					aSelection.Remove(name);
				}
				else
				{
					aSelection.Add(name);
				}
			}
			SelectionRefresh();
			return;
		}
		if (name.Length >= 17 && name.Substring(0, 17) == "EquipItemFrame_SS" && switchSell.isOn)
		{
			GameObject itemObjectFromName = GetItemObjectFromName(name);
			EquipItemFrame_SS equipFrame = itemObjectFromName.GetComponent<EquipItemFrame_SS>();
			if (equipFrame.itemData != null && !equipFrame.buttonScript.disable)
			{
				if (aSelection.Contains(name))
				{
					aSelection.Remove(name);
				}
				else
				{
					aSelection.Add(name);
				}
			}
			SelectionRefresh();
		}
	}

	public void OnCancelEvaluationList()
	{
		if (objBattleReport_EvaluationListUI != null)
		{
			objBattleReport_EvaluationListUI.Close();
			objBattleReport_EvaluationListUI = null;
		}
	}

	/// <summary>
	/// Long presses open the status list in any phase, with selling on or off.
	/// </summary>
	public void OnPushButtonLong(string name)
	{
		ShowStatus(name);
	}

	/// <summary>
	/// Advances the post-animation sequence one step per call. It first closes any open reward
	/// popup; if a wait was pending, the call only clears it. Otherwise it takes the first step not
	/// yet done: sale confirmation, treasure enemy, assault, Shizuku, war god, event ranking,
	/// one-shot, force-event and dungeon-event rewards, emergency report, friend offer, and finally
	/// leaving the screen.
	/// </summary>
	public void OnStartButtonNext()
	{
		// Presses are ignored while a popup resource is still loading.
		if (m_bLoading)
		{
			return;
		}
		if (objBattleReport_ShizukuUI != null)
		{
			objBattleReport_ShizukuUI.Close();
			objBattleReport_ShizukuUI = null;
		}
		if (objBattleReport_TreasureEnemyUI != null)
		{
			objBattleReport_TreasureEnemyUI.Close();
			objBattleReport_TreasureEnemyUI = null;
		}
		if (objBattleReport_WarGodUI != null)
		{
			objBattleReport_WarGodUI.Close();
			objBattleReport_WarGodUI = null;
		}
		if (objBattleReport_EventUI != null)
		{
			objBattleReport_EventUI.Close();
			objBattleReport_EventUI = null;
		}
		if (objBattleReport_ClearBonusUI != null)
		{
			objBattleReport_ClearBonusUI.Close();
			objBattleReport_ClearBonusUI = null;
		}
		if (objBattleReport_AssaultUI != null)
		{
			objBattleReport_AssaultUI.Close();
			objBattleReport_AssaultUI = null;
		}
		// A press that only closes a waiting popup is used up here.
		if (m_bWait)
		{
			m_bWait = false;
			return;
		}
		bool isAssaultClear = false;
		if (eMode == Mode.Battle && GameWorkData.Instance.stage.assaultEvent)
		{
			// The assault counts as clear if any of the four order slots reports clear.
			for (int i = 0; i < 4; i++)
			{
				ConstAssaultOrder constAssaultOrder = ConstData.Instance.assaultOrder[GameWorkData.Instance.dataAssaultEvent.dbAssaultData.OrderID(i)];
				if (constAssaultOrder.isClear())
				{
					isAssaultClear = true;
					break;
				}
			}
		}
		// The sale comes first and repeats while selling is on and aSelection is not empty; this
		// call opens the confirmation with the selected units, equipment and consumables.
		if (switchSell.isOn && aSelection.Count > 0)
		{
			playerDataList = new List<PlayerData>();
			consumableDataList = new List<ConsumableData>();
			equipDataList = new List<EquipItemData>();
			for (int j = 0; j < aSelection.Count; j++)
			{
				if (aSelection[j].Length >= 13 && aSelection[j].Substring(0, 13) == "PlayerFrameSN")
				{
					GameObject playerObjectFromName = GetPlayerObjectFromName(aSelection[j]);
					PlayerFrameSN playerFrame = playerObjectFromName.GetComponent<PlayerFrameSN>();
					if (playerFrame.playerData != null)
					{
						playerDataList.Add(playerFrame.playerData);
					}
				}
				else if (aSelection[j].Length >= 18 && aSelection[j].Substring(0, 18) == "ConsumableFrame_SS")
				{
					GameObject itemObjectFromName = GetItemObjectFromName(aSelection[j]);
					ConsumableFrame_SS consumableFrame = itemObjectFromName.GetComponent<ConsumableFrame_SS>();
					if (consumableFrame.itemData != null)
					{
						// The count chosen on the frame is written into the shared ConsumableData
						// before it is listed.
						consumableFrame.itemData.nNum = consumableFrame.GetNum();
						consumableDataList.Add(consumableFrame.itemData);
					}
				}
				else if (aSelection[j].Length >= 17 && aSelection[j].Substring(0, 17) == "EquipItemFrame_SS")
				{
					GameObject itemObjectFromName = GetItemObjectFromName(aSelection[j]);
					EquipItemFrame_SS equipFrame = itemObjectFromName.GetComponent<EquipItemFrame_SS>();
					if (equipFrame.itemData != null)
					{
						equipDataList.Add(equipFrame.itemData);
					}
				}
			}
			GameObject objYesNo = Object.Instantiate(prefabBattleRewardSelectYesNo);
			BattleRewardSelectYesNo selectYesNo = objYesNo.GetComponent<BattleRewardSelectYesNo>();
			selectYesNo.objReciever = base.gameObject;
			selectYesNo.InitializeList(playerDataList.ToArray(), equipDataList.ToArray(), consumableDataList.ToArray());
			objYesNo.Open();
		}
		else if (eMode != Mode.Expedition && !isEndTreasureEnemyMessage && GameData.Instance.battleResultData.treasureEnemy.nEnemyID > 0)
		{
			isEndTreasureEnemyMessage = true;
			objBattleReport_TreasureEnemyUI = CreateBattleReport_TreasureEnemyUI();
		}
		else if (!isEndAssaultMessage && isAssaultClear)
		{
			isEndAssaultMessage = true;
			objBattleReport_AssaultUI = CreateBattleReport_AssaultUI();
		}
		else if (!isEndShizukuMessage && battleReport.nShizuku > 0)
		{
			isEndShizukuMessage = true;
			m_bLoading = true;
			StartCoroutine(CreateBattleReport_ShizukuUI());
		}
		else if (!isEndWarGodMessage && battleReport.GetWarGodCount(BattleReportData.DropType.WarGod) > 0)
		{
			isEndWarGodMessage = true;
			m_bLoading = true;
			StartCoroutine(CreateBattleReport_WarGodUI());
		}
		else if (!isEndEventEvaluationMessage && battleReport.rankingResult != null && battleReport.rankingResult.score > 0)
		{
			isEndEventEvaluationMessage = true;
			objBattleReport_EventUI = CreateBattleReport_EventUI();
		}
		else
		{
			if (!isEndOneShotRewardMessage && (nOneShotCredit > 0 || nOneShotPreciosStones > 0 || nOneShotEmployTicket > 0 || nOneShotSearchTicket > 0 || nOneShotFriendPoint > 0 || nOneShotForcePoint > 0 || nOneShotNonResource > 0))
			{
				isEndOneShotRewardMessage = true;
				objBattleReport_ClearBonusUI = CreateBattleReport_ClearBonusUI();
			}
			else if (isForceEvent && !isEndForceAllSRewardMessage && battleReport.bForceEventAllS)
			{
				isEndForceAllSRewardMessage = true;
				objBattleReport_ClearBonusUI = CreateBattleReport_ForceAllSClearBonusUI();
			}
			else if (isForceEvent && !isEndForceClearRewardMessage && GameData.Instance.forceEventData.bClearFlag && GameData.Instance.forceEventData.nClearCount > 1)
			{
				isEndForceClearRewardMessage = true;
				objBattleReport_ClearBonusUI = CreateBattleReport_ForceAllClearBonusUI();
			}
			else if (!isEndDungeonEventRewardMessage && GameWorkData.Instance.battleReportWork.nDungeonEventRewardID > 0 && nDungeonEventReward > 0)
			{
				isEndDungeonEventRewardMessage = true;
				objBattleReport_ClearBonusUI = CreateBattleReport_ClearBonusUI(GameWorkData.Instance.battleReportWork.nDungeonEventRewardID);
			}
			else
			{
				// The emergency report message shows once, for a report ID that differs from the
				// one stored in client settings and a nonzero discovery flag; its callback calls
				// OnStartButtonNext again to continue.
				if (!isEndEmergencyReportMessage && GameWorkData.Instance.nEmergencyReportID > 0 && ClientSettingData.Instance.nEmergencyReportID_Direction != GameWorkData.Instance.nEmergencyReportID && GameData.Instance.emergencyReportData.DiscoveryUserFlag != 0)
				{
					isEndEmergencyReportMessage = true;
					KTUIRoot.Message("特殊魔境を発見しました！\n緊急報告として\n全エージェントと共有します。".Localize(), base.gameObject, "OnStartButtonNext");
					return;
				}
				// A friend offer appears once when the battle friend's status is
				// OTHER_FRIEND_MARGIN and the friend count is below the limit.
				if (!isEndFriendRequestMessage && GameWorkData.Instance.battleFriendData != null && GameWorkData.Instance.battleFriendData.eStatus == E_FRIEND_STATUS.OTHER_FRIEND_MARGIN && GameData.Instance.friendData.GetFriendAndRequestNum() < GameData.Instance.selfData.nFriendLimit)
				{
					isEndFriendRequestMessage = true;
					GameObject objFriendInfo = Object.Instantiate(prefabFriendInfo);
					FriendInfo friendInfo = objFriendInfo.GetComponent<FriendInfo>();
					friendInfo.friendData = GameWorkData.Instance.battleFriendData;
					friendInfo.parent = base.gameObject;
					friendInfo.eMode = FriendInfo.E_MODE.BATTLE;
				}
				else
				{
					// Last step: stops OnUpdate and leaves. In battles a once-only dungeon event
					// changes to Home first; then the dungeon-clear reply runs, battle data is
					// cleared, and any saved force-event formation and selected event formation
					// are put back. In expedition mode the message is sent and the window closes.
					isEndBattleResult = true;
					if (eMode == Mode.Battle)
					{
						// An event ID outside the table counts as no event.
						ConstDungeonEvent constDungeonEvent = ((GameWorkData.Instance.stage.eventID >= ConstData.Instance.dungeonEvent.Length) ? null : ConstData.Instance.dungeonEvent[GameWorkData.Instance.stage.eventID]);
						if (constDungeonEvent != null && constDungeonEvent.isOnce)
						{
							GameWorkData.Instance.ClearHomeData();
							GameController.Instance.ChangeScene(GameController.GameScene.Home);
						}
						GameController.Instance.SceneReply_DungeonClear_Next();
						GameWorkData.Instance.ClearBattleData(false);
						GameWorkData.Instance.ClearBattleWorkData();
						if (GameWorkData.Instance.forceEventTempFormation != null)
						{
							GameData.Instance.formationData.RecieveData(GameWorkData.Instance.forceEventTempFormation);
							GameWorkData.Instance.forceEventTempFormation = null;
						}
						if (GameWorkData.Instance.tempSelectedEventFormation > 0)
						{
							GameData.Instance.selfData.nSelectedEventFormation = GameWorkData.Instance.tempSelectedEventFormation;
							GameWorkData.Instance.tempSelectedEventFormation = 0;
						}
					}
					else
					{
						if (messageReceiver != null && sMessage != string.Empty)
						{
							messageReceiver.SendMessage(sMessage);
						}
						base.gameObject.Close();
					}
				}
			}
		}
	}

	[Conditional("DEBUG_NAVIGATION")]
	private void _DebugForceSkip()
	{
		GameObject objWindow = GameObject.Find("Window");
		if (null != objWindow && objWindow.GetComponents<ExMonoBehaviour>() != null)
		{
			return;
		}
		objWindow = GameObject.Find("Window");
		if (null != objWindow && (objWindow.GetComponents<KTUISimpleButton>() != null || objWindow.GetComponents<KTUIButton>() != null))
		{
			return;
		}
		GameObject objCancel = GameObject.Find("Cancel");
		if (null != objCancel)
		{
			KTUIButton cancelButton = objCancel.GetComponent<KTUIButton>();
			if (null != cancelButton)
			{
				return;
			}
		}
	}

	/// <summary>
	/// Calls to this and the other DEBUG_NAVIGATION methods are compiled out unless that symbol is
	/// defined; this one sends a mouse-down to each enabled button.
	/// </summary>
	[Conditional("DEBUG_NAVIGATION")]
	private void _DebugForceMouseDown(KTUISimpleButton[] buttons)
	{
		foreach (KTUISimpleButton button in buttons)
		{
			if (!button.IsDisableChild())
			{
				button.OnMouseEvent_MouseDown(null);
			}
		}
	}

	[Conditional("DEBUG_NAVIGATION")]
	private void _DebugForceMouseDown(KTUIButton[] buttons)
	{
		// Sends both mouse-down and mouse-up to each enabled KTUIButton.
		foreach (KTUIButton button in buttons)
		{
			if (!button.IsDisableChild())
			{
				button.OnMouseEvent_MouseDown(null);
				button.OnMouseEvent_MouseUp(true, null);
			}
		}
	}

	[Conditional("DEBUG_NAVIGATION")]
	private void _DebugForceMouseDown(ExMonoBehaviour[] scripts)
	{
		foreach (ExMonoBehaviour script in scripts)
		{
			if (!script.IsDisableChild())
			{
				script.OnMouseEvent_MouseDown(null);
			}
		}
	}

	/// <summary>
	/// When the sell switch changes, the setting is saved in the background; turning it off also
	/// hides the sell controls and clears the selection and its marks.
	/// </summary>
	public void OnChangeValue(string name)
	{
		if (name == "SellSwitch" && switchSell != null)
		{
			StartCoroutine(Save());
			if (switchSell.isOn)
			{
				objSellParts.SetActive(true);
				return;
			}
			objSellParts.SetActive(false);
			aSelection.Clear();
			SelectionRefresh();
		}
	}

	/// <summary>
	/// Stores the switch state in client settings. With server saving enabled it sends the
	/// settings, puts the previous value back in the settings if the request fails and saves
	/// locally only on success; otherwise it saves locally at once. The switch itself is left as it
	/// is.
	/// </summary>
	public IEnumerator Save()
	{
		bool oldMode = ClientSettingData.Instance.isBattleSellMode;
		if (ClientSettingData.isSaveToDB)
		{
			oldMode = ClientSettingData.Instance.isBattleSellMode;
		}
		ClientSettingData.Instance.isBattleSellMode = switchSell.isOn;
		if (ClientSettingData.isSaveToDB)
		{
			ClientSettingData.Instance.isSettingChanged = true;
			AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SetClientSettings, NetworkRecieveData>(new NetworkSendData_SetClientSettings()));
			yield return asyncProcess.WaitEnd();
			if (!asyncProcess.isSuccess)
			{
				ClientSettingData.Instance.isBattleSellMode = oldMode;
			}
			else
			{
				ClientSettingData.Instance.Save();
			}
		}
		else
		{
			ClientSettingData.Instance.Save();
		}
	}

	/// <summary>
	/// Turns a drop unit frame name back into its PlayerFrameList entry, so PlayerFrameSN3 gives
	/// index 2; other names give null.
	/// </summary>
	public GameObject GetPlayerObjectFromName(string name)
	{
		if (name.Length >= 13 && name.Substring(0, 13) == "PlayerFrameSN")
		{
			return PlayerFrameList[int.Parse(name.Substring(13)) - 1];
		}
		return null;
	}

	/// <summary>
	/// Both item frame kinds are stored in ItemFrameList by raw item index, so either suffix minus
	/// one is the index; the longer consumable prefix is tested first.
	/// </summary>
	public GameObject GetItemObjectFromName(string name)
	{
		if (name.Length >= 18 && name.Substring(0, 18) == "ConsumableFrame_SS")
		{
			return ItemFrameList[int.Parse(name.Substring(18)) - 1];
		}
		if (name.Length >= 17 && name.Substring(0, 17) == "EquipItemFrame_SS")
		{
			return ItemFrameList[int.Parse(name.Substring(17)) - 1];
		}
		return null;
	}

	/// <summary>
	/// Clears the selected mark on every drop frame; an item frame counts as equipment if it has
	/// that component with data, otherwise as a consumable.
	/// </summary>
	public void ClearSelection()
	{
		foreach (GameObject objPlayerFrame in PlayerFrameList)
		{
			if (!(objPlayerFrame == null))
			{
				PlayerFrameSN playerFrame = objPlayerFrame.GetComponent<PlayerFrameSN>();
				if (playerFrame != null && playerFrame.playerData != null)
				{
					playerFrame.Selected(false, 0);
				}
			}
		}
		foreach (GameObject objItemFrame in ItemFrameList)
		{
			if (objItemFrame == null)
			{
				continue;
			}
			EquipItemFrame_SS equipFrame = objItemFrame.GetComponent<EquipItemFrame_SS>();
			if (equipFrame != null && equipFrame.itemData != null)
			{
				equipFrame.Selected(false, 0);
				continue;
			}
			ConsumableFrame_SS consumableFrame = objItemFrame.GetComponent<ConsumableFrame_SS>();
			if (consumableFrame != null && consumableFrame.itemData != null)
			{
				consumableFrame.Selected(false, 0);
			}
		}
	}

	/// <summary>
	/// Marks the selected frames and recomputes the sale totals from aSelection. Units and items
	/// are numbered separately from 1 in selection order. Consumables add count times sell price,
	/// so 3 at 50 each add 150; units add their sell reward and employ tickets through the array
	/// helpers; equipment adds a price for weapons and SengokuEquip only.
	/// </summary>
	public void UpdateSelection()
	{
		nTotalCredit = 0;
		nEmployTicket = 0;
		bool isCaution = false;
		List<PlayerData> playerList = new List<PlayerData>();
		List<EquipItemData> equipList = new List<EquipItemData>();
		int nPlayerNo = 0;
		int nItemNo = 0;
		for (int i = 0; i < aSelection.Count; i++)
		{
			if (aSelection[i].Length >= 13 && aSelection[i].Substring(0, 13) == "PlayerFrameSN")
			{
				GameObject playerObjectFromName = GetPlayerObjectFromName(aSelection[i]);
				PlayerFrameSN playerFrame = playerObjectFromName.GetComponent<PlayerFrameSN>();
				if (playerFrame.playerData != null)
				{
					playerFrame.Selected(true, nPlayerNo + 1);
					playerFrame.objSelected.SetActive(true);
					playerList.Add(playerFrame.playerData);
					nPlayerNo++;
				}
			}
			else if (aSelection[i].Length >= 18 && aSelection[i].Substring(0, 18) == "ConsumableFrame_SS")
			{
				GameObject itemObjectFromName = GetItemObjectFromName(aSelection[i]);
				ConsumableFrame_SS consumableFrame = itemObjectFromName.GetComponent<ConsumableFrame_SS>();
				if (consumableFrame.itemData != null)
				{
					consumableFrame.Selected(true, nItemNo + 1);
					consumableFrame.objSelected.SetActive(true);
					nTotalCredit += consumableFrame.GetNum() * consumableFrame.itemData.consumable.GetSellPrice();
					nItemNo++;
				}
			}
			else if (aSelection[i].Length >= 17 && aSelection[i].Substring(0, 17) == "EquipItemFrame_SS")
			{
				GameObject itemObjectFromName = GetItemObjectFromName(aSelection[i]);
				EquipItemFrame_SS equipFrame = itemObjectFromName.GetComponent<EquipItemFrame_SS>();
				if (equipFrame.itemData != null)
				{
					equipFrame.Selected(true, nItemNo + 1);
					equipFrame.objSelected.SetActive(true);
					equipList.Add(equipFrame.itemData);
					nItemNo++;
				}
			}
		}
		nTotalCredit += playerList.ToArray().GetPlayerSellReward(ref isCaution);
		nEmployTicket += playerList.ToArray().GetEmployTicketNum();
		foreach (EquipItemData item in equipList)
		{
			switch (item.GetClassType())
			{
			case EquipItemData.ClassType.Weapon:
			{
				if (item is EquipItemData.Weapon weapon)
				{
					nTotalCredit += weapon.weapon.GetSellPrice();
				}
				break;
			}
			case EquipItemData.ClassType.SengokuEquip:
			{
				if (item is EquipItemData.SengokuEquip sengokuEquip)
				{
					nTotalCredit += sengokuEquip.sengokuEquip.GetSellPrice();
				}
				break;
			}
			}
		}
		// Totals above zero are drawn in the plus-value colour, zero in the normal text colour.
		if (nTotalCredit > 0)
		{
			objSellParts.FindFromNameInChildWithCache("Param_Credit", ref objParamCredit);
			objParamCredit.ChangeText(nTotalCredit.ToString("N0"));
			objSellParts.FindFromNameInChildWithCache("Param_Credit", ref objParamCredit);
			objParamCredit.SetObjectColor(GameColor.PlusValue);
		}
		else
		{
			objSellParts.FindFromNameInChildWithCache("Param_Credit", ref objParamCredit);
			objParamCredit.ChangeText("0");
			objSellParts.FindFromNameInChildWithCache("Param_Credit", ref objParamCredit);
			objParamCredit.SetObjectColor(GameColor.NormalText);
		}
		if (nEmployTicket > 0)
		{
			objSellParts.FindFromNameInChildWithCache("Param_EmployTicket", ref objParamEmployTicket);
			objParamEmployTicket.ChangeText(nEmployTicket.ToString("N0"));
			objSellParts.FindFromNameInChildWithCache("Param_EmployTicket", ref objParamEmployTicket);
			objParamEmployTicket.SetObjectColor(GameColor.PlusValue);
		}
		else
		{
			objSellParts.FindFromNameInChildWithCache("Param_EmployTicket", ref objParamEmployTicket);
			objParamEmployTicket.ChangeText("0");
			objSellParts.FindFromNameInChildWithCache("Param_EmployTicket", ref objParamEmployTicket);
			objParamEmployTicket.SetObjectColor(GameColor.NormalText);
		}
	}

	/// <summary>
	/// Clears every mark first so deselected frames lose theirs, then reapplies marks and totals.
	/// </summary>
	public void SelectionRefresh()
	{
		ClearSelection();
		UpdateSelection();
	}

	/// <summary>
	/// Runs the sale after confirmation. If it would push credit or employ tickets over their caps,
	/// a blocking yes/no warning runs first. On yes it sends unit and equipment unique IDs and
	/// consumable totals per ID, reloads GameData from the reply and continues with
	/// OnStartButtonNext; a failed request goes to the title with the error code. On no it releases
	/// the Cancel latch.
	/// </summary>
	public IEnumerator OnConfirmRewardSell()
	{
		bool bOverCaution = false;
		bool isOK = true;
		if (nTotalCredit + GameData.Instance.selfData.nCredit > GameDefine.MAX_CREDIT || nEmployTicket + GameData.Instance.selfData.nEmployTicket > GameDefine.MAX_EMPLOY_TICKET)
		{
			bOverCaution = true;
		}
		if (bOverCaution && isOK)
		{
			isOK = false;
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			yield return StartCoroutine(yesNo.YesNo(string.Format("所持クレジット、または勾玉が\n上限をオーバーします。\n\n上限を超えた分は\n消失します。\n本当によろしいですか？".Localize())));
			isOK = yesNo.isYes;
		}
		if (isOK)
		{
			ulong[] playerUIDs = new ulong[playerDataList.Count];
			ulong[] equipUIDs = new ulong[equipDataList.Count];
			int nIndex = 0;
			foreach (PlayerData playerData in playerDataList)
			{
				playerUIDs[nIndex] = playerData.uniqueID;
				nIndex++;
			}
			nIndex = 0;
			foreach (EquipItemData equipData in equipDataList)
			{
				equipUIDs[nIndex] = equipData.uniqueID;
				nIndex++;
			}
			// Merges consumables by ID, so two selections of ID 7 with counts 2 and 3 are sent as
			// one entry of 7 with 5.
			Dictionary<int, int> dictionary = new Dictionary<int, int>();
			foreach (ConsumableData consumableData in consumableDataList)
			{
				if (dictionary.ContainsKey(consumableData.nID))
				{
					dictionary[consumableData.nID] += consumableData.nNum;
				}
				else
				{
					dictionary[consumableData.nID] = consumableData.nNum;
				}
			}
			int[] consumableIDs = new int[dictionary.Count];
			int[] consumableNums = new int[dictionary.Count];
			nIndex = 0;
			foreach (KeyValuePair<int, int> item in dictionary)
			{
				consumableIDs[nIndex] = item.Key;
				consumableNums[nIndex] = item.Value;
				nIndex++;
			}
			AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SellMulti, NetworkRecieveData_SellMulti>(new NetworkSendData_SellMulti(playerUIDs, equipUIDs, consumableIDs, consumableNums)));
			yield return asyncProcess.WaitEnd();
			if (asyncProcess.isSuccess)
			{
				// The force-event clear flag is saved before the GameData reload and put back
				// after it; OnStartButtonNext's force-clear step reads it.
				bool bClearFlag = GameData.Instance.forceEventData.bClearFlag;
				AsyncProcess_ResultData_Network<NetworkRecieveData_SellMulti> result = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SellMulti>;
				GameData.Instance.RecieveData(result.recieveData.gd);
				GameData.Instance.forceEventData.bClearFlag = bClearFlag;
				SoundManager.Instance.PlaySE(SE_ID.Global_Credit);
				aSelection.Clear();
				OnStartButtonNext();
			}
			else
			{
				GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
			}
		}
		else
		{
			isPushStartButton = false;
		}
	}

	/// <summary>
	/// Releases the Cancel latch after a cancelled sale; aSelection is kept, so the next Cancel
	/// press shows the confirmation again.
	/// </summary>
	public void OnCancelRewardSell()
	{
		isPushStartButton = false;
	}
}
