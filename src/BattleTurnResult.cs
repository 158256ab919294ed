/*
 * Computes one battle turn: Calc orders the living actors by speed, resolves each player's normal,
 * skill or weapon action, each enemy's attack and special skills and any war god trigger, applies
 * every hit, heal, buff, summon and transformation to the actor objects at once, and records what
 * happened as action roots. Turn-end steps then add splitting, poison, per-turn passive damage,
 * automatic and consumable healing and transformations. Every root passes through AddActionRoot,
 * which also applies weapon gauge gains, into actionCreate, and that list is copied into actions,
 * which RWInside saves and loads together with nAction. Calc has to run before the damage, heal
 * and side lookup helpers, because it sets calcPlayerData and calcEnemyData, which they read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleTurnResult : SavedBaseData {

	/// <summary>
	/// Reused by NormalAttack and Heal, which each call Set on it before reading it, so its
	/// contents belong to whichever of those two ran last. The per-call
	/// BattleTurnResult_CalcSpecialEffect objects, by contrast, are created fresh for each call.
	/// </summary>
	private ConstSpecialEffectWork __specialEffectWork = new ConstSpecialEffectWork();

	/// <summary>
	/// Player side of the turn in progress, assigned at the start of Calc together with the static
	/// copy on BattleActorData. GetActorData, GetFriendActors, GetEnemyActors, the living-actor
	/// enumerators and the war god and neighbour lookups in CalcDamage and CalcHealPoint read it,
	/// so those helpers only give meaningful results during or after a Calc call.
	/// </summary>
	private BattlePlayerData[] calcPlayerData;
	/// <summary>
	/// Enemy side counterpart of calcPlayerData, set at the same point in Calc. Enemy children are
	/// not listed here; they are reached through each entry's child array.
	/// </summary>
	private BattleEnemyData[] calcEnemyData;

	/// <summary>
	/// Collects follow-up roots that BattleTurnResult_CalcSpecialEffect.Output writes at the end of
	/// NormalAttack and Heal. Calc recreates it before the turn-start war god trigger, clears it at
	/// the start of each actor's turn, and flushes it through AddActionRoot right after the root
	/// that caused the follow-ups, so they appear directly after their source in the result.
	/// </summary>
	private ArrayList	actionAdditional;
	/// <summary>
	/// Working copy of the battle's skill positions for this turn, taken with Duplicate in Calc
	/// before any actor acts. A position is cleared when a player's skill fires from it or when an
	/// enemy destroys it, so later isSkillPos checks against this copy treat that player as no
	/// longer holding a skill for the rest of the turn.
	/// </summary>
	public BattleSkillPos	skillPosResult;

	/// <summary>
	/// Starts with an empty result, so saving a freshly created object writes a zero count and a
	/// null list.
	/// </summary>
	public BattleTurnResult() {
		Clear();
	}

	/// <summary>
	/// The turn result. Each element is a BattleTurnResultAction.ActionRoot stored as its base
	/// type, in the order AddActionRoot received them. Calc replaces it only when at least one root
	/// was recorded.
	/// </summary>
	public BattleTurnResultAction.Action[]	actions { get; set; }
	/// <summary>
	/// Number of elements in actions. RWInside handles it before the array, so reading and writing
	/// must keep that order.
	/// </summary>
	public int	nAction { get; set; }

	/// <summary>
	/// Resets only the output; actionCreate, the calc arrays and skillPosResult keep their values
	/// until the next Calc.
	/// </summary>
	public void Clear()
	{
		nAction = 0;
		actions = null;
	}

	/// <summary>
	/// One routine serves both saving and loading through DataRW. param must be a SaveDataRWStatus,
	/// because its members are read without a null check. The result fields take part only for the
	/// battle-turn and after-turn progress statuses; any other status leaves this object unchanged.
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, System.Object param)
	{
		SaveDataRWStatus status = param as SaveDataRWStatus;
		if (status.isBattleTurnData() || status.isBattleProgressAfterTurnData()) {
			// RW_MS works on an unsigned value and returns the value read or written, so the int
			// count travels as uint and is cast back.
			nAction = (int)data.RW_MS((uint)nAction);
			actions = SavedBaseDataExtension.RW<BattleTurnResultAction.Action>(actions, data, param);
		}

		return this;
	}

	// -----------------------------------------------------------------------------------
	// Util
	// -----------------------------------------------------------------------------------
	private BattleActorData GetActor(ActorID actorID, BattlePlayerData[] playerData, BattleEnemyData[] enemyData)
	{
		if (actorID.isValid()) {
			if (actorID.isPlayer) { return playerData[actorID.nActorID]; }
			else { return enemyData[actorID.nActorID]; }
		}

		return null;
	}

	/// <summary>
	/// Tier sizes for the speed score. An ordinary speed part stays far below one tier, so the tier
	/// part decides the order first. Enemies get one tier, and players get their action order times
	/// nAddSpeedUnit. A weapon user at combo step c gets nAddSpeedWeapon minus c tiers, which
	/// equals (10 - c) tiers.
	/// </summary>
	private const int nAddSpeedUnit		= 10000000;
	private const int nAddSpeedWeapon	= 100000000;

	// 速度スコアを得る
	private int GetSpeedScore(BattleActorData actor, bool isWeapon = false)
	{
		// Speed score used for the turn order. It takes base speed times ten, scales it by the
		// speed passives of the actor and its side and by speed buff minus speed debuff, adds a
		// small random amount from btlRand(10), and adds the tier offset described at
		// nAddSpeedUnit. Example: speed 15 with no modifiers gives 150 plus the random part; a
		// player whose action order is 3 then scores about 30000150, and an enemy about 10000150.
		int nSpeed;

		// An actor with a LastAttack passive gets no speed part at all. It keeps only the random
		// amount and its tier, which puts it behind every other actor in the same tier.
		if (ConstPassiveSkill.GetTotalEffect(actor.GetPassiveEffectList(PassiveSkillEffectID.LastAttack)) > 0) {
			nSpeed = 0;
		} else {
			// CalcRate gathers additive modifiers in groups, each group closed by BlockEnd. Its
			// rate property is then read as the factor applied to the base speed; passives form
			// the first group and buffs the second.
			CalcRate rate = new CalcRate();

			// 基礎値を足す
			nSpeed = actor.GetSpeed() * 10;

			// パッシブの足し算効果を追加する
			rate.Add(ConstPassiveSkill.GetTotalEffect(actor.GetPassiveEffectList(PassiveSkillEffectID.IncreaseSpeed)));
			// IncreaseSpeedAll is summed over the actor's whole side as returned by
			// GetFriendActors, so it depends on Calc having set calcPlayerData and calcEnemyData.
			rate.Add(ConstPassiveSkill.GetTotalEffect(GetFriendActors(actor).GetPassiveEffectList(PassiveSkillEffectID.IncreaseSpeedAll)));
			rate.BlockEnd();

			// スペシャルエフェクトの足し算効果（バフ・デバフ）を追加する
			rate.Add(actor.GetSpecialEffectParam1(BattleActorData.SpecialEffect.SpeedBuff)
					- actor.GetSpecialEffectParam1(BattleActorData.SpecialEffect.SpeedDeBuff));
			// After this block the base speed is multiplied by rate.rate and rounded half up by
			// adding 0.5 before truncation; for example, 150 times 1.2 gives 180.
			rate.BlockEnd();

			// 計算
			nSpeed = (int)(nSpeed * rate.rate + 0.5f);
		}

		// ランダム
		nSpeed += GameMath.btlRand(10);

		if (actor is BattlePlayerData) {
			BattlePlayerData playerData = actor as BattlePlayerData;
			if (isWeapon) {
				// Weapon score: nComboWeaponUse 0 gives 100000000 plus speed plus 7, and each
				// further combo step loses one tier. A step-2 user therefore scores 80000000 plus
				// speed plus 7 and acts after the step-0 and step-1 users.
				nSpeed += nAddSpeedWeapon - playerData.nComboWeaponUse * nAddSpeedUnit + 7;
			} else if (playerData.isSkillPos(skillPosResult, true) && playerData.playerData.skill != null) {
				// A player standing on a skill position in skillPosResult who has a skill takes
				// its tier from the skill's action order for the player's line, not from its
				// normal action.
				nSpeed += (int)playerData.playerData.skill.GetActionOrder(playerData.posID.line) * nAddSpeedUnit;
			} else {
				// ラインオーダー
				ConstPlayerAction action = playerData.GetAction();
				// Otherwise the tier comes from the action order of the player's current action.
				nSpeed += (int)action.GetActionOrder() * nAddSpeedUnit;
			}
		} else {
			// Every enemy and enemy child gets exactly one tier. As long as speed parts stay under
			// one tier, players with a higher action order act before enemies and players with
			// order 0 act after them; players with order 1 are compared with enemies on speed.
			nSpeed += nAddSpeedUnit;
		}

		return nSpeed;
	}

	/// <summary>
	/// Adjusts a weapon gauge gain for the actor that receives it. The percentage bonuses are
	/// summed: its own WeaponGageUp, its side's WeaponGageUpAll, and, for players, one point per
	/// full hundred of nEnlighten. They are applied with half-up rounding, and players are then
	/// scaled by their rarity's weaponGageRate with truncation. Example: gain 200 with bonuses of
	/// 25 gives (200 times 125 + 50) / 100 = 250, and weaponGageRate 80 turns that into 200.
	/// </summary>
	private int CorrectWeaponAdd(int nAdd, BattleActorData actor)
	{
		// 武器ゲージ増減
		int add = 0;
		add += ConstPassiveSkill.GetTotalEffect(actor.GetPassiveEffectList(PassiveSkillEffectID.WeaponGageUp));
		add += ConstPassiveSkill.GetTotalEffect(GetFriendActors(actor).GetPassiveEffectList(PassiveSkillEffectID.WeaponGageUpAll));
		if (actor is BattlePlayerData) {
			BattlePlayerData playerData = actor as BattlePlayerData;
			// FloorToInt of a hundredth: nEnlighten 250 adds 2, and 99 adds nothing.
			add += Mathf.FloorToInt(playerData.playerData.nEnlighten * 0.01f);
		}
		if (add != 0) {
			// A bonus total of -100 or lower removes the gain entirely rather than producing a
			// negative value.
			if (add <= -100) {
				nAdd = 0;
			} else {
				nAdd = (nAdd * (100 + add) + 50) / 100;
			}
		}

		if (actor is BattlePlayerData) {
			// レアリティ補正
			BattlePlayerData playerData = actor as BattlePlayerData;
			// Rarity scaling uses integer division, so fractions are dropped; for example, 45 at
			// rate 90 becomes 40.
			nAdd = nAdd * playerData.playerData.rare.weaponGageRate / 100;
		}

		return nAdd;
	}

	/// <summary>
	/// Resolves an ActorID to the live actor object used during the turn. Invalid and war god IDs
	/// give null. Enemy children are addressed by a 1-based nSubID, and only when isSubActor is
	/// true; otherwise, as in AddWeaponWait, a child ID resolves to its parent entry.
	/// </summary>
	private BattleActorData GetActorData(ActorID actor, bool isSubActor = false)
	{
		if (!actor.isValid() || actor.isWarGod) { return null; }

		if (actor.isPlayer) {
			return calcPlayerData[actor.nActorID];
		} else {
			BattleEnemyData act = calcEnemyData[actor.nActorID];
			// A missing child array or a sub ID past its end falls back to the parent instead of
			// failing; for example, nSubID 2 with one child returns the parent.
			if (isSubActor && actor.nSubID > 0 && act.child != null && actor.nSubID <= act.child.Length) {
				act = act.child[actor.nSubID-1];
			}
			return act;
		}
	}

	/// <summary>
	/// Output under construction. It is cleared near the start of Calc and copied into actions at
	/// its end. Everything the turn shows must pass through AddActionRoot, so that its weapon gauge
	/// gains are applied and it lands in this list.
	/// </summary>
	private ArrayList	actionCreate = new ArrayList();
	/// <summary>
	/// Records a root and immediately applies its weapon gauge gains. The root's own weaponWaitAdd
	/// goes to its acting actor, and each damage or heal entry's weaponWaitAdd goes to that entry's
	/// target. Entries of other action kinds keep their recorded values but are not applied here. A
	/// null root is ignored, which lets callers pass results straight through.
	/// </summary>
	private void AddActionRoot(BattleTurnResultAction.ActionRoot actionRoot)
	{
		if (actionRoot != null) {
			actionCreate.Add(actionRoot);
			// War god and invalid actor IDs make GetActorData return null, so roots without a real
			// actor add nothing here.
			AddWeaponWait(actionRoot.actor, actionRoot.weaponWaitAdd);

			// Assumes actions is non-null; every root built in this class sets it, if only to an
			// empty array.
			for (int i = 0; i < actionRoot.actions.Length; i++) {
				if (actionRoot.actions[i] is BattleTurnResultAction.ActionAttack) {
					BattleTurnResultAction.ActionAttack attack = actionRoot.actions[i] as BattleTurnResultAction.ActionAttack;
					for (int j = 0; j < attack.damage.Length; j++) {
						AddWeaponWait(attack.damage[j].actor, attack.damage[j].weaponWaitAdd);
					}
				} else if (actionRoot.actions[i] is BattleTurnResultAction.ActionHeal) {
					BattleTurnResultAction.ActionHeal heal = actionRoot.actions[i] as BattleTurnResultAction.ActionHeal;
					for (int j = 0; j < heal.heal.Length; j++) {
						AddWeaponWait(heal.heal[j].actor, heal.heal[j].weaponWaitAdd);
					}
				}
			}
		}
	}

	/// <summary>
	/// Only positive gains for valid actors are applied; a zero or negative weaponWaitAdd is
	/// skipped.
	/// </summary>
	private void AddWeaponWait(ActorID actorID, int nAdd)
	{
		if (nAdd > 0 && actorID.isValid()) {
			BattleActorData actor = GetActorData(actorID);
			if (actor != null) {
				actor.AddWeaponWait(nAdd);
			}
		}
	}

	// フォーメーションコンボ
	public static FormationCombo GetFormationCombo(PlayerPosID[] posID, int nPlayer, PlayerPosID[] hitPosID, out int nDir)
	{
		// Tests the skill holders' positions against fixed patterns in priority order and returns
		// the first match: the three columns, the three rows, the two diagonals, the four corners
		// (Square) and the four edge midpoints (Circle). nDir reports which column, row or
		// diagonal matched, and stays 0 for Square, Circle and None. Example: holders at
		// FrontLeft, MiddleMiddle, BackRight and FrontMiddle fail every column and row and match
		// the first diagonal, giving Slanting with nDir 0.
		nDir = 0;

		FormationCombo formationCombo = FormationCombo.None;

		if (IsFormationCombo(posID, nPlayer, hitPosID, PlayerPosID.FrontLeft, PlayerPosID.MiddleLeft, PlayerPosID.BackLeft)) {
			formationCombo = FormationCombo.Column;
			nDir = 0;
		} else if (IsFormationCombo(posID, nPlayer, hitPosID, PlayerPosID.FrontMiddle, PlayerPosID.MiddleMiddle, PlayerPosID.BackMiddle)) {
			formationCombo = FormationCombo.Column;
			nDir = 1;
		} else if (IsFormationCombo(posID, nPlayer, hitPosID, PlayerPosID.FrontRight, PlayerPosID.MiddleRight, PlayerPosID.BackRight)) {
			formationCombo = FormationCombo.Column;
			nDir = 2;

		} else if (IsFormationCombo(posID, nPlayer, hitPosID, PlayerPosID.FrontLeft, PlayerPosID.FrontMiddle, PlayerPosID.FrontRight)) {
			formationCombo = FormationCombo.Row;
			nDir = 2;
		} else if (IsFormationCombo(posID, nPlayer, hitPosID, PlayerPosID.MiddleLeft, PlayerPosID.MiddleMiddle, PlayerPosID.MiddleRight)) {
			formationCombo = FormationCombo.Row;
			nDir = 1;
		} else if (IsFormationCombo(posID, nPlayer, hitPosID, PlayerPosID.BackLeft, PlayerPosID.BackMiddle, PlayerPosID.BackRight)) {
			formationCombo = FormationCombo.Row;
			nDir = 0;

		} else if (IsFormationCombo(posID, nPlayer, hitPosID, PlayerPosID.FrontLeft, PlayerPosID.MiddleMiddle, PlayerPosID.BackRight)) {
			formationCombo = FormationCombo.Slanting;
			nDir = 0;
		} else if (IsFormationCombo(posID, nPlayer, hitPosID, PlayerPosID.FrontRight, PlayerPosID.MiddleMiddle, PlayerPosID.BackLeft)) {
			formationCombo = FormationCombo.Slanting;
			nDir = 1;

		} else if (IsFormationCombo(posID, nPlayer, hitPosID, PlayerPosID.FrontLeft, PlayerPosID.FrontRight, PlayerPosID.BackLeft, PlayerPosID.BackRight)) {
			formationCombo = FormationCombo.Square;

		} else if (IsFormationCombo(posID, nPlayer, hitPosID, PlayerPosID.FrontMiddle, PlayerPosID.MiddleLeft, PlayerPosID.MiddleRight, PlayerPosID.BackMiddle)) {
			formationCombo = FormationCombo.Circle;
		}

		// Each IsFormationCombo call rewrites hitPosID. After a match it holds that pattern's
		// positions; after None it holds whatever the final Circle test left, which can be partly
		// filled.
		return formationCombo;
	}

	/// <summary>
	/// True when every position in pos occurs among the first nPlayer entries of posID, in any
	/// order. If hitPosID is given, it is reset and then filled at the index of each required
	/// position, so it must be at least as long as pos. A failed test returns at the first missing
	/// position and leaves the later slots invalid.
	/// </summary>
	public static bool IsFormationCombo(PlayerPosID[] posID, int nPlayer, PlayerPosID[] hitPosID, params PlayerPosID[] pos)
	{
		if (hitPosID != null) {
			for (int i = 0; i < hitPosID.Length; i++) { hitPosID[i].Invalid(); }
		}

		for (int j = 0; j < pos.Length; j++) {
			bool isHit = false;
			for (int i = 0; i < nPlayer; i++) {
				if (posID[i] == pos[j]) {
					// hitPosID follows the order of pos, not of posID, so callers read the matched
					// positions in pattern order.
					if (hitPosID != null) { hitPosID[j] = posID[i]; }
					isHit = true;
					break;
				}
			}
			if (!isHit) {
				return false;
			}
		}

		return true;
	}

	// プレイヤーのアクションのルートを生成する
	private BattleTurnResultAction.ActionRoot MakePlayerActionRoot(BattlePlayerData player,
		BattlePlayerData[] playerData, BattleEnemyData[] enemyData, BattlePlayerData[] deadPlayerData,
		ConstPlayerAction[] playerAction, ConstPlayerSkill.ActionAddInfo[] addInfo,
		BattleTurnResultAction.ActionRoot.Type type, EffectDispData effect, ActionOrder order, TurnInfo turnInfo,
		EquipItemData.Weapon weaponData = null, bool isSkill = false, bool isWarGod = false)
	{
		// Builds one root from the action list of a player, or of the war god when player is null.
		// Each entry of playerAction is paired with the same index of addInfo and turned into an
		// Action by MakePlayerAction. CombineActionRoot then merges entries of the same kind and
		// stamps the effect and actor. Returns null when no entry produced anything, so the caller
		// records nothing.
		BattleTurnResultAction.ActionRoot action = null;
		BattleTurnResultAction.ActionRoot actionMake = new BattleTurnResultAction.ActionRoot(type);
		// Holds up to four produced actions; a list that produces more would overrun this array.
		actionMake.actions = new BattleTurnResultAction.Action[4];

		int nIndex = 0;
		for (int i = 0; i < playerAction.Length; i++) {
			BattleActorData[] targetList = enemyData;
			// Actions whose targets depend on a condition recompute them now, against the current
			// state, and that list replaces the plain enemy array as the candidate list.
			if (playerAction[i].targetEnemy.targetNum.IsConditionTarget() && addInfo[i] != null) {
				addInfo[i].RecalcCondition(playerData, enemyData, player);
				targetList = addInfo[i].targetList;
			}

			BattleTurnResultAction.Action tempAction = null;
			int weaponWaitAdd = 0;
			if (targetList != null) {
				tempAction = MakePlayerAction(player, playerData, targetList, deadPlayerData,
					playerAction[i], addInfo[i], weaponData, isSkill, ref weaponWaitAdd, turnInfo, isWarGod);
			}
			if (tempAction != null) {
				actionMake.actions[nIndex] = tempAction;
				// Only the first action's own gauge gain counts toward the root, and only for a
				// real player without a weapon action. War god roots and weapon roots get nothing
				// from their hits here.
				if (player != null && weaponData == null && i == 0) {
					actionMake.weaponWaitAdd += CorrectWeaponAdd(weaponWaitAdd, player);
				}
				nIndex++;
			} else {
				// 攻撃以外でチャージ継続フラグを立ててたら、解除
				if (!addInfo[i].isChargeContinue) {
					// When an action yields nothing and its addInfo does not ask to keep the
					// charge, the most recent attack already produced loses isChargeContinue.
					// CombineActionAttack keeps the flag only when both parts have it, so this
					// also clears it on the merged attack.
					for (int j = nIndex-1; j >= 0; j--) {
						if (actionMake.actions[j] is BattleTurnResultAction.ActionAttack) {
							(actionMake.actions[j] as BattleTurnResultAction.ActionAttack).isChargeContinue = false;
							break;
						}
					}
				}
			}
		}
		// The four-slot root is only a staging area; CombineActionRoot returns a new root sized to
		// the merged result.
		if (nIndex > 0) {
			// まとめる
			action = CombineActionRoot(actionMake, nIndex, effect, order);
		}

		return action;
	}

	/// <summary>
	/// Turns one ConstPlayerAction into one recorded Action according to its kind, applying the
	/// effect to the actors as it goes. weaponWaitAdd receives the acting side's gauge gain from
	/// the chosen helper; kinds whose helpers do not set it leave it as passed. Returns null when
	/// the kind finds no targets or is not one of the handled kinds.
	/// </summary>
	private BattleTurnResultAction.Action MakePlayerAction(BattlePlayerData player,
		BattlePlayerData[] playerData, BattleActorData[] enemyData, BattlePlayerData[] deadPlayerData,
		ConstPlayerAction playerAction, ConstPlayerSkill.ActionAddInfo addInfo,
		EquipItemData.Weapon weaponData, bool isSkill, ref int weaponWaitAdd, TurnInfo turnInfo, bool isWarGod = false)
	{
		BattleTurnResultAction.Action action = null;

		// 戦神の場合、基礎攻撃力は生存プレイヤー全員の平均。（武器による底上げが強いので上がりすぎるので、戦神にのみ適用）
		int baseDamage = 0;
		// For the war god, baseDamage becomes the average GetAttack(false) of the living normal
		// players: 100, 200 and 300 give 200. With one such player it is that player's attack, and
		// with none it stays 0. Other callers keep 0, because NormalAttack and Heal use baseDamage
		// only when there is no attacker.
		if (isWarGod) {
			int warGodAttackPlayerNum = 0;
			foreach (BattlePlayerData data in playerData) {
				if (data != null && data.isLiving && data.isNormalActor) {
					baseDamage += data.GetAttack(false);
					warGodAttackPlayerNum++;
				} 
			}
			if (warGodAttackPlayerNum > 1) {
				baseDamage /= warGodAttackPlayerNum;
			}
		}

		if (playerAction.isAttack()) {
			// 物理攻撃
			bool isEnemyHitAll;
			BattleActorData.ExtensionParam[] targetFriend = BattlePlayerData.GetTargetParty(player, playerData, playerAction.targetFriend, addInfo);
			BattleActorData.ExtensionParam[] targetEnemy = BattlePlayerData.GetAttackedEnemy(player, out isEnemyHitAll, enemyData, playerAction).ToExtensionParam();
			BattleActorData.ExtensionParam[] target = BattleActorData.ExtensionParam.MargeActor(targetFriend, targetEnemy).ToLast(player);

			if (target != null) {
				// The isEnemyHitAll value reported by GetAttackedEnemy is what NormalAttack
				// receives as its isMagic argument, and there it selects between CalcMagicDamage
				// and CalcPhysicalDamage.
				action = NormalAttack(player, player, target, isEnemyHitAll, addInfo, weaponData, isSkill, ref weaponWaitAdd, playerAction.actionIndex(), turnInfo, baseDamage);
			}
		} else if (playerAction.isHeal()) {
			// 回復
			bool isEnemyHitAll;
			BattleActorData.ExtensionParam[] targetFriend = BattlePlayerData.GetTargetParty(player, playerData, playerAction.targetFriend, addInfo);
			BattleActorData.ExtensionParam[] targetEnemy = BattlePlayerData.GetAttackedEnemy(player, out isEnemyHitAll, enemyData, playerAction).ToExtensionParam();
			BattleActorData.ExtensionParam[] target = BattleActorData.ExtensionParam.MargeActor(targetFriend, targetEnemy).ToLast(player);

			if (target != null) {
				// The heal counts as a real heal for gauge purposes only when fRate exceeds 0.01;
				// otherwise Heal gives flat gauge amounts of 20. isWeapon comes from weaponData,
				// so a weapon heal is based on the weapon attack value.
				action = Heal(player, player, target, addInfo, (weaponData != null), isSkill, ref weaponWaitAdd, (addInfo.fRate > 0.01f), playerAction.actionIndex(), baseDamage);
			}
		} else if (playerAction.isCharge()) {
			// チャージ
			action = Charge(player, addInfo.fRate, ref weaponWaitAdd);
		} else if (playerAction.isAttackSupport()) {
			// 攻撃支援
			BattleActorData[] target = BattlePlayerData.GetTargetParty(player, playerData, playerAction.targetFriend, addInfo).ToLast(player).ToActorArray();
			// Support and cover kinds target friends only, converted to a plain actor array.
			// AttackSupport and the other helpers cast every target to BattlePlayerData for
			// evaluation counting, so these lists must hold players.
			if (target != null) {
				action = AttackSupport(player, target, addInfo.fRate, isSkill, ref weaponWaitAdd);
			}
		} else if (playerAction.isDeffenceSupport()) {
			// 防御支援
			BattleActorData[] target = BattlePlayerData.GetTargetParty(player, playerData, playerAction.targetFriend, addInfo).ToLast(player).ToActorArray();
			if (target != null) {
				action = DeffenceSupport(player, target, addInfo.fRate, isSkill, ref weaponWaitAdd);
			}
		} else if (playerAction.isBothSupport()) {
			// 全支援
			BattleActorData[] target = BattlePlayerData.GetTargetParty(player, playerData, playerAction.targetFriend, addInfo).ToLast(player).ToActorArray();
			if (target != null) {
				action = BothSupport(player, target, addInfo.fRate, isSkill, ref weaponWaitAdd);
			}
		} else if (playerAction.isCover()) {
			// かばう
			BattleActorData[] target = BattlePlayerData.GetTargetParty(player, playerData, playerAction.targetFriend, addInfo).ToLast(player).ToActorArray();
			if (target != null) {
				action = Cover(player, target, addInfo.fRate, ref weaponWaitAdd);
			}

		} else if (playerAction.isAttackWeakening()) {
			// 攻撃弱体
			if (enemyData != null) {
				// Weakening applies to every actor in the candidate list, which may be the
				// condition-filtered list from MakePlayerActionRoot rather than all enemies. It
				// sets no gauge gain.
				action = AttackWeakening(player, enemyData, addInfo.fRate, ref weaponWaitAdd);
			}
		} else if (playerAction.isDeffenceWeakening()) {
			// 防御弱体
			if (enemyData != null) {
				action = DeffenceWeakening(player, enemyData, addInfo.fRate, ref weaponWaitAdd);
			}
		} else if (playerAction.isBothWeakening()) {
			// 全弱体
			if (enemyData != null) {
				action = BothWeakening(player, enemyData, addInfo.fRate, ref weaponWaitAdd);
			}

		} else if (playerAction.isSummon()) {
			// サモン
			float fLevelRate = 1.0f;
			// nRate packs two values: the low five digits are the player ID, and the rest is a
			// level percentage. Example: 5012345 gives ID 12345 and 50, so the summons come in at
			// half the summoner's level. A value below 100000 keeps the full level.
			int nPlayerID = (int)addInfo.nRate % 100000;
			int nNum = (int)addInfo.nRate / 100000;
			if (nNum > 0) {
				fLevelRate = nNum * 0.01f;
			}
			// One summon is requested per position that skillTarget lists for the summoner's
			// position, and those positions are the candidates SummonPlayer picks from.
			action = SummonPlayer(player, playerData, BattleActorData.ActorType.Summon, fLevelRate, nPlayerID,
				(int)playerAction.skillTarget.GetPosList(player.posID).Length,
				playerAction.skillTarget.GetPosList(player.posID)
			);
		} else if (playerAction.isResurrect()) {
			// 蘇生
			action = null;
			// For the war god, player is null, so posList stays null and ResurrectPlayer finds
			// free positions itself.
			PlayerPosID[] posList = player == null ? null : playerAction.skillTarget.GetPosList(player.posID);
			// nRate is a percentage of max HP; for example, 30 revives at 0.3 of max HP.
			float fHPRate = (addInfo.nRate) * 0.01f;
			action = ResurrectPlayer(playerData, deadPlayerData, fHPRate, posList);

		}

		return action;
	}

	/// <summary>
	/// Merges a root's actions by kind. The first pass folds every later attack, heal, attack
	/// support, defence support or both-support action into the first action of the same kind,
	/// whatever lies between them; other kinds stay as they are. Example: [Attack A, Heal H, Attack
	/// B, Charge C] becomes [A+B, H, C]. The second pass copies the survivors into a new root of
	/// exact size, carrying the given effect, the order's actor and the staged weaponWaitAdd.
	/// </summary>
	private BattleTurnResultAction.ActionRoot CombineActionRoot(BattleTurnResultAction.ActionRoot actionRoot, int nIndex, EffectDispData effect, ActionOrder order)
	{
		BattleTurnResultAction.ActionRoot actionCombine = new BattleTurnResultAction.ActionRoot(actionRoot.type);
		actionCombine.actions = new BattleTurnResultAction.Action[nIndex];

		int nNum = 0;

		// まず、同一ターゲットに対しての、同種類のアクションを、まとめましょう。
		bool[] isExec = new bool[nIndex];
		// isExec marks actions not yet absorbed; the outer loop skips an absorbed action when it
		// reaches it.
		for (int i = 0; i < nIndex; i++) {
			isExec[i] = true;
		}
		for (int i = 0; i < nIndex; i++) {
			if (isExec[i]) {
				BattleTurnResultAction.Action action1 = actionRoot.actions[i];
				for (int j = i+1; j < nIndex; j++) {
					// Only the kind is compared here. Matching of individual targets happens
					// inside the Combine helpers, which merge entries for the same actor and keep
					// the other entries side by side.
					if (action1 is BattleTurnResultAction.ActionAttack && actionRoot.actions[j] is BattleTurnResultAction.ActionAttack) {
						action1 = CombineActionAttack(action1, actionRoot.actions[j]);
						isExec[j] = false;
						continue;
					}
					if (action1 is BattleTurnResultAction.ActionHeal && actionRoot.actions[j] is BattleTurnResultAction.ActionHeal) {
						action1 = CombineActionHeal(action1, actionRoot.actions[j]);
						isExec[j] = false;
						continue;
					}
					if (action1 is BattleTurnResultAction.ActionAttackSupport && actionRoot.actions[j] is BattleTurnResultAction.ActionAttackSupport) {
						action1 = CombineActionAttackSupport(action1, actionRoot.actions[j]);
						isExec[j] = false;
						continue;
					}
					if (action1 is BattleTurnResultAction.ActionDeffenceSupport && actionRoot.actions[j] is BattleTurnResultAction.ActionDeffenceSupport) {
						action1 = CombineActionDeffenceSupport(action1, actionRoot.actions[j]);
						isExec[j] = false;
						continue;
					}
					if (action1 is BattleTurnResultAction.ActionBothSupport && actionRoot.actions[j] is BattleTurnResultAction.ActionBothSupport) {
						action1 = CombineActionBothSupport(action1, actionRoot.actions[j]);
						isExec[j] = false;
						continue;
					}
				}
				// The merged action keeps the position of the first action of its kind.
				actionCombine.actions[nNum] = action1;
				nNum++;
			}
		}

		// 次は、アクションごとに合体させて、ヌルを除く。
		BattleTurnResultAction.ActionRoot actionFinal = new BattleTurnResultAction.ActionRoot(actionRoot.type);
		// effect and actor come from the arguments, not from the staged root, which carried only
		// the type, the actions and weaponWaitAdd.
		actionFinal.effect = effect;
		actionFinal.actor = order.actorID;
		actionFinal.weaponWaitAdd = actionRoot.weaponWaitAdd;
		actionFinal.actions = new BattleTurnResultAction.Action[nNum];
		for (int i = 0; i < nNum; i++) {
			actionFinal.actions[i] = actionCombine.actions[i];
		}

		return actionFinal;
	}

	/// <summary>
	/// Merges two attacks. Damage entries with the same actor and actionIndex are combined into
	/// attack1's entry: damage is summed, nRate is averaged with integer division, and flags are
	/// ORed. The matched entry in attack2 is marked with an invalid actor. The result lists
	/// attack1's valid entries, then attack2's leftovers. Example: attack1 hits E1 for 100 at nRate
	/// 20, and attack2 hits E1 for 50 at 0 and E2 for 30; the result is E1 150 at 10 and E2 30.
	/// Both inputs are modified in place.
	/// </summary>
	private BattleTurnResultAction.Action CombineActionAttack(BattleTurnResultAction.Action action1, BattleTurnResultAction.Action action2)
	{
		BattleTurnResultAction.ActionAttack attack1 = action1 as BattleTurnResultAction.ActionAttack;
		BattleTurnResultAction.ActionAttack attack2 = action2 as BattleTurnResultAction.ActionAttack;

		for (int i = 0; i < attack1.GetTargetActorNum(); i++) {
			for (int j = 0; j < attack2.GetTargetActorNum(); j++) {
				if (attack1.damage[i].actor == attack2.damage[j].actor && attack1.damage[i].actionIndex == attack2.damage[j].actionIndex) {
					attack1.damage[i].nDamage += attack2.damage[j].nDamage;
					attack1.damage[i].nRate = (attack1.damage[i].nRate + attack2.damage[j].nRate) / 2;
					attack1.damage[i].uFlag |= attack2.damage[j].uFlag;
					attack2.damage[j].actor.Invalid();
				}
			}
		}

		// Valid actors are counted once to size the new array and again to copy, so the array is
		// exactly as long as the surviving entries.
		int nNum = 0;
		for (int i = 0; i < attack1.GetTargetActorNum(); i++) {
			if (attack1.damage[i].actor.isValid()) { nNum++; }
		}
		for (int i = 0; i < attack2.GetTargetActorNum(); i++) {
			if (attack2.damage[i].actor.isValid()) { nNum++; }
		}

		BattleTurnResultAction.ActionAttack actionAttack = new BattleTurnResultAction.ActionAttack();
		actionAttack.damage = new BattleTurnResultAction.ActionAttack.Damage[nNum];
		// The merged attack keeps the charge only if both parts asked to keep it.
		actionAttack.isChargeContinue = (attack1.isChargeContinue && attack2.isChargeContinue);

		int nList = 0;
		for (int i = 0; i < attack1.GetTargetActorNum(); i++) {
			if (attack1.damage[i].actor.isValid()) {
				actionAttack.damage[nList] = attack1.damage[i];
				nList++;
			}
		}
		for (int i = 0; i < attack2.GetTargetActorNum(); i++) {
			if (attack2.damage[i].actor.isValid()) {
				actionAttack.damage[nList] = attack2.damage[i];
				nList++;
			}
		}

		return actionAttack;
	}

	/// <summary>
	/// Same merge as for attacks, keyed on actor and actionIndex, but absorbed entries are marked
	/// with nHeal -1 and entries are kept when nHeal is zero or more. This relies on recorded heal
	/// amounts never being negative. That holds for entries from Heal, because the Zombie sign flip
	/// is applied only to the value passed to the actor. Example: 40 and 60 on the same target
	/// become one entry of 100.
	/// </summary>
	private BattleTurnResultAction.Action CombineActionHeal(BattleTurnResultAction.Action action1, BattleTurnResultAction.Action action2)
	{
		BattleTurnResultAction.ActionHeal heal1 = action1 as BattleTurnResultAction.ActionHeal;
		BattleTurnResultAction.ActionHeal heal2 = action2 as BattleTurnResultAction.ActionHeal;

		for (int i = 0; i < heal1.GetTargetActorNum(); i++) {
			for (int j = 0; j < heal2.GetTargetActorNum(); j++) {
				if (heal1.heal[i].actor == heal2.heal[j].actor && heal1.heal[i].actionIndex == heal2.heal[j].actionIndex) {
					heal1.heal[i].nHeal += heal2.heal[j].nHeal;
					heal2.heal[j].nHeal = -1;
				}
			}
		}

		int nNum = 0;
		for (int i = 0; i < heal1.GetTargetActorNum(); i++) {
			if (heal1.heal[i].nHeal >= 0) { nNum++; }
		}
		for (int i = 0; i < heal2.GetTargetActorNum(); i++) {
			if (heal2.heal[i].nHeal >= 0) { nNum++; }
		}

		BattleTurnResultAction.ActionHeal actionHeal = new BattleTurnResultAction.ActionHeal();
		actionHeal.heal = new BattleTurnResultAction.ActionHeal.Heal[nNum];

		int nList = 0;
		for (int i = 0; i < heal1.GetTargetActorNum(); i++) {
			if (heal1.heal[i].nHeal >= 0) {
				actionHeal.heal[nList] = heal1.heal[i];
				nList++;
			}
		}
		for (int i = 0; i < heal2.GetTargetActorNum(); i++) {
			if (heal2.heal[i].nHeal >= 0) {
				actionHeal.heal[nList] = heal2.heal[i];
				nList++;
			}
		}

		return actionHeal;
	}

	/// <summary>
	/// Merges attack supports for the same actor by compounding the percentages instead of adding
	/// them: (a + 100)(b + 100)/100 - 100. For example, 20 and 30 give 120 times 130 / 100 - 100 =
	/// 56. Absorbed entries are set to 0, and every entry equal to 0, absorbed or not, is dropped
	/// from the result.
	/// </summary>
	private BattleTurnResultAction.Action CombineActionAttackSupport(BattleTurnResultAction.Action action1, BattleTurnResultAction.Action action2)
	{
		BattleTurnResultAction.ActionAttackSupport attackSupport1 = action1 as BattleTurnResultAction.ActionAttackSupport;
		BattleTurnResultAction.ActionAttackSupport attackSupport2 = action2 as BattleTurnResultAction.ActionAttackSupport;

		for (int i = 0; i < attackSupport1.GetTargetActorNum(); i++) {
			for (int j = 0; j < attackSupport2.GetTargetActorNum(); j++) {
				if (attackSupport1.attackSupport[i].actor == attackSupport2.attackSupport[j].actor) {
					attackSupport1.attackSupport[i].nAttackSupport
						= (attackSupport1.attackSupport[i].nAttackSupport + 100) * (attackSupport2.attackSupport[j].nAttackSupport + 100) / 100 - 100;
					attackSupport2.attackSupport[j].nAttackSupport = 0;
				}
			}
		}

		int nNum = 0;
		for (int i = 0; i < attackSupport1.GetTargetActorNum(); i++) {
			if (attackSupport1.attackSupport[i].nAttackSupport != 0) { nNum++; }
		}
		for (int i = 0; i < attackSupport2.GetTargetActorNum(); i++) {
			if (attackSupport2.attackSupport[i].nAttackSupport != 0) { nNum++; }
		}

		BattleTurnResultAction.ActionAttackSupport actionAttackSupport = new BattleTurnResultAction.ActionAttackSupport();
		actionAttackSupport.attackSupport = new BattleTurnResultAction.ActionAttackSupport.AttackSupport[nNum];

		int nList = 0;
		for (int i = 0; i < attackSupport1.GetTargetActorNum(); i++) {
			if (attackSupport1.attackSupport[i].nAttackSupport != 0) {
				actionAttackSupport.attackSupport[nList] = attackSupport1.attackSupport[i];
				nList++;
			}
		}
		for (int i = 0; i < attackSupport2.GetTargetActorNum(); i++) {
			if (attackSupport2.attackSupport[i].nAttackSupport != 0) {
				actionAttackSupport.attackSupport[nList] = attackSupport2.attackSupport[i];
				nList++;
			}
		}

		return actionAttackSupport;
	}

	/// <summary>
	/// Defence supports compound as reductions: 100 - (100 - a)(100 - b)/100. For example, 20 and
	/// 30 give 100 - 80 times 70 / 100 = 44. Zero entries are dropped the same way as for attack
	/// support.
	/// </summary>
	private BattleTurnResultAction.Action CombineActionDeffenceSupport(BattleTurnResultAction.Action action1, BattleTurnResultAction.Action action2)
	{
		BattleTurnResultAction.ActionDeffenceSupport deffenceSupport1 = action1 as BattleTurnResultAction.ActionDeffenceSupport;
		BattleTurnResultAction.ActionDeffenceSupport deffenceSupport2 = action2 as BattleTurnResultAction.ActionDeffenceSupport;

		for (int i = 0; i < deffenceSupport1.GetTargetActorNum(); i++) {
			for (int j = 0; j < deffenceSupport2.GetTargetActorNum(); j++) {
				if (deffenceSupport1.deffenceSupport[i].actor == deffenceSupport2.deffenceSupport[j].actor) {
					deffenceSupport1.deffenceSupport[i].nDeffenceSupport
						= 100 - (100 - deffenceSupport1.deffenceSupport[i].nDeffenceSupport) * (100 - deffenceSupport2.deffenceSupport[j].nDeffenceSupport) / 100;
					deffenceSupport2.deffenceSupport[j].nDeffenceSupport = 0;
				}
			}
		}

		int nNum = 0;
		for (int i = 0; i < deffenceSupport1.GetTargetActorNum(); i++) {
			if (deffenceSupport1.deffenceSupport[i].nDeffenceSupport != 0) { nNum++; }
		}
		for (int i = 0; i < deffenceSupport2.GetTargetActorNum(); i++) {
			if (deffenceSupport2.deffenceSupport[i].nDeffenceSupport != 0) { nNum++; }
		}

		BattleTurnResultAction.ActionDeffenceSupport actionDeffenceSupport = new BattleTurnResultAction.ActionDeffenceSupport();
		actionDeffenceSupport.deffenceSupport = new BattleTurnResultAction.ActionDeffenceSupport.DeffenceSupport[nNum];

		int nList = 0;
		for (int i = 0; i < deffenceSupport1.GetTargetActorNum(); i++) {
			if (deffenceSupport1.deffenceSupport[i].nDeffenceSupport != 0) {
				actionDeffenceSupport.deffenceSupport[nList] = deffenceSupport1.deffenceSupport[i];
				nList++;
			}
		}
		for (int i = 0; i < deffenceSupport2.GetTargetActorNum(); i++) {
			if (deffenceSupport2.deffenceSupport[i].nDeffenceSupport != 0) {
				actionDeffenceSupport.deffenceSupport[nList] = deffenceSupport2.deffenceSupport[i];
				nList++;
			}
		}

		return actionDeffenceSupport;
	}

	/// <summary>
	/// Applies both compounding rules at once: attack support compounds as increases and defence
	/// support as reductions. Survivors are chosen by nAttackSupport alone. BothSupport always
	/// writes equal attack and defence values, so the two fields agree on which entries are zero.
	/// </summary>
	private BattleTurnResultAction.Action CombineActionBothSupport(BattleTurnResultAction.Action action1, BattleTurnResultAction.Action action2)
	{
		BattleTurnResultAction.ActionBothSupport bothSupport1 = action1 as BattleTurnResultAction.ActionBothSupport;
		BattleTurnResultAction.ActionBothSupport bothSupport2 = action2 as BattleTurnResultAction.ActionBothSupport;

		for (int i = 0; i < bothSupport1.GetTargetActorNum(); i++) {
			for (int j = 0; j < bothSupport2.GetTargetActorNum(); j++) {
				if (bothSupport1.bothSupport[i].actor == bothSupport2.bothSupport[j].actor) {
					bothSupport1.bothSupport[i].nAttackSupport
						= (bothSupport1.bothSupport[i].nAttackSupport + 100) * (bothSupport2.bothSupport[j].nAttackSupport + 100) / 100 - 100;
					bothSupport2.bothSupport[j].nAttackSupport = 0;
					bothSupport1.bothSupport[i].nDeffenceSupport
						= 100 - (100 - bothSupport1.bothSupport[i].nDeffenceSupport) * (100 - bothSupport2.bothSupport[j].nDeffenceSupport) / 100;
					bothSupport2.bothSupport[j].nDeffenceSupport = 0;
				}
			}
		}

		int nNum = 0;
		for (int i = 0; i < bothSupport1.GetTargetActorNum(); i++) {
			if (bothSupport1.bothSupport[i].nAttackSupport != 0) { nNum++; }
		}
		for (int i = 0; i < bothSupport2.GetTargetActorNum(); i++) {
			if (bothSupport2.bothSupport[i].nAttackSupport != 0) { nNum++; }
		}

		BattleTurnResultAction.ActionBothSupport actionBothSupport = new BattleTurnResultAction.ActionBothSupport();
		actionBothSupport.bothSupport = new BattleTurnResultAction.ActionBothSupport.BothSupport[nNum];

		int nList = 0;
		for (int i = 0; i < bothSupport1.GetTargetActorNum(); i++) {
			if (bothSupport1.bothSupport[i].nAttackSupport != 0) {
				actionBothSupport.bothSupport[nList] = bothSupport1.bothSupport[i];
				nList++;
			}
		}
		for (int i = 0; i < bothSupport2.GetTargetActorNum(); i++) {
			if (bothSupport2.bothSupport[i].nAttackSupport != 0) {
				actionBothSupport.bothSupport[nList] = bothSupport2.bothSupport[i];
				nList++;
			}
		}

		return actionBothSupport;
	}

	/// <summary>
	/// Resolves one attack against a list of targets and applies it. For each target it rolls fatal
	/// and critical chances and gets damage from CalcMagicDamage or CalcPhysicalDamage. It then
	/// applies weapon rarity, heal conversion, the critical multiplier, counter damage, the fatal
	/// minimum and the NotDead roll, updates evaluation statistics, queues reflections in turnInfo,
	/// records an entry and damages or heals the target. attacker is null for the war god, which
	/// uses baseDamage. attackerParent is the enemy that owns an attacking child.
	/// </summary>
	private BattleTurnResultAction.Action NormalAttack(BattleActorData attacker, BattleActorData attackerParent,
		BattleActorData.ExtensionParam[] deffender, bool isMagic, ConstPlayerSkill.ActionAddInfo addInfo,
		EquipItemData.Weapon weaponData, bool isSkill, ref int weaponWaitAdd, int nActionIndex,
		TurnInfo turnInfo, int baseDamage = 0)
	{
		ConstSpecialEffectWork seWork = this.__specialEffectWork;	// backgroundworker使用時はGC避けのため
		// Fills the shared work object with this skill's special effects and the current actor
		// lists; the Add calls below append passive-granted effects for this attack.
		seWork.Set(addInfo.specialEffect,
					BattleActorData.GetPlayerList(), BattleActorData.GetEnemyList(),
					attacker, attackerParent);

		// 条件処理
		bool[] isConditionTarget = null;
		// When the condition applies per target, each target is tested once up front. The damage
		// array is sized to the number that passed, and the main loop must skip exactly the
		// targets that failed so that nNum stays inside the array.
		int nAttack = deffender.Length;
		if (addInfo.condition != null && addInfo.condition.target == ConstBattleCondition.Target.Target) {
			isConditionTarget = new bool[deffender.Length];
			nAttack = 0;
			for (int i = 0; i < deffender.Length; i++) {
				isConditionTarget[i] = addInfo.condition.isConditionTrue(null, null, attacker, attacker, deffender[i].actor, addInfo.nConditionRand);
				if (isConditionTarget[i]) {
					nAttack++;
				}
			}
		}

		BattleTurnResultAction.ActionAttack action = new BattleTurnResultAction.ActionAttack();
		action.isChargeContinue = addInfo.isChargeContinue;
		action.damage = new BattleTurnResultAction.ActionAttack.Damage[nAttack];

		// fPointFxTotal sums the values returned by each target's Damage call; the attacker's own
		// gauge gain is computed from it at the end.
		float fPointFxTotal = 0.0f;
		float fCriticalRate = 0.0f;
		float fParalyseRate = 0.0f;
		float fFatalRate = 0.0f;
		float fCounterRate = 0.0f;
		// A critical hit doubles the damage unless a Critical special effect overrides the
		// multiplier with its param2; for example, 150 gives 1.5.
		float fCriticalPower = 2.0f;

		bool isWeapon = (weaponData != null);

		BattleTurnResult_CalcSpecialEffect specialEffectCalc = new BattleTurnResult_CalcSpecialEffect();
		specialEffectCalc.Set(	addInfo.specialEffect,
			BattleActorData.GetPlayerList(), BattleActorData.GetEnemyList(),
			attacker, attackerParent);

		// パッシブスキルのスペシャルエフェクト付加
		if (!isWeapon && !isSkill && attacker != null) {
			// Normal attacks only. Each AddNormalAttackSpecialEffect passive names a special
			// effect by its index into the ConstData table; index 0 and indexes past the table are
			// ignored. The effect is added both to seWork, so the damage calculation sees it, and
			// to specialEffectCalc, so its after-hit effect is processed.
			int nConditionRand = 99;

			foreach (ConstPassiveSkill.Effect effect in attacker.GetPassiveEffectList(PassiveSkillEffectID.AddNormalAttackSpecialEffect)) {
				if (effect.nParam > 0 && effect.nParam < ConstData.Instance.specialEffect.Length) {
					ConstSpecialEffect specialEffect = ConstData.Instance.specialEffect[effect.nParam];
					if (specialEffect != null) {
						seWork.Add(specialEffect, nConditionRand);
						specialEffectCalc.Add(specialEffect);
					}
				}
			}
		}

		// 先に、攻撃ごとに変動しないものを処理する
		ConstSpecialEffect paralyseEffect = null;
		if (attacker != null) {
			if (isWeapon) {
				// クリティカル率
				if (attacker is BattlePlayerData) {
					// Weapon critical chance is the weapon kind's rate times the rarity correction
					// times 0.0001, plus the weapon's own critical value and the WeaponCriticalUp
					// passive, each taken as hundredths. Example: rate 50 and correction 100 give
					// 0.5, and a weapon critical of 10 adds 0.1. A weapon of kind 0 keeps a chance
					// of 0.
					ConstWeaponData weapon = weaponData.weapon;
					if (weapon.nKind > 0) {
						ConstWeaponKind weaponKind = ConstData.Instance.weaponKind[weapon.nKind];
						BattlePlayerData player = attacker as BattlePlayerData;
						fCriticalRate = weaponKind.nCriticalRate * player.playerData.rare.weaponCriticalCorrect;
						fCriticalRate *= 0.0001f;
						fCriticalRate += weaponData.GetCritical() * 0.01f;
						fCriticalRate += ConstPassiveSkill.GetTotalEffect(attacker.GetPassiveEffectList(PassiveSkillEffectID.WeaponCriticalUp)) * 0.01f;
						fCriticalPower = 2.0f;
					}
				}
			} else {
				// パッシブの麻痺攻撃
				if (!isSkill) {
					// The paralysis passive is first read without a target, only to decide whether
					// to add a paralyse after-effect at all; below 0.5 percent none is created.
					fParalyseRate += ConstPassiveSkill.GetTotalPercent(attacker.GetPassiveEffectList(PassiveSkillEffectID.ParalyzeAttack));
					if (fParalyseRate > 0.5f/100.0f) {
						paralyseEffect = new ConstSpecialEffect();
						paralyseEffect.effect = SpecialEffectType.Paralyse;
						paralyseEffect.param1 = Mathf.RoundToInt(fParalyseRate * 100.0f);
						paralyseEffect.param2 = 0;
						paralyseEffect.param3 = 0;
						paralyseEffect.param4 = 0;
						specialEffectCalc.Add(paralyseEffect);
					}
				}
			}
		}

		// 攻撃ごとに処理する
		int nNum = 0;
		// Main per-target loop; nNum counts only the targets actually recorded.
		for (int i = 0; i < deffender.Length; i++) {
			// 条件付きの場合の対象外を除く。
			if (isConditionTarget != null && !isConditionTarget[i]) { continue; }

			// The fatal chance starts at zero for each target; weapons and skills can get one only
			// from Fatal special effects.
			fFatalRate = 0;

			// パッシブのクリティカルを調べる（スぺエフのは調べない）
			if (!isWeapon && !isSkill && attacker != null) {
				// For normal attacks, the passive critical, paralysis, fatal and counter values
				// are read again against this target, so target-conditional passives apply per
				// target. Weapon attacks keep the critical chance computed above.
				fCriticalRate = ConstPassiveSkill.GetTotalPercent(attacker.GetPassiveEffectList(PassiveSkillEffectID.Critical, deffender[i].actor));
				fParalyseRate = ConstPassiveSkill.GetTotalPercent(attacker.GetPassiveEffectList(PassiveSkillEffectID.ParalyzeAttack, deffender[i].actor));
				fFatalRate = ConstPassiveSkill.GetTotalPercent(attacker.GetPassiveEffectList(PassiveSkillEffectID.FatalAttack, deffender[i].actor));
				fCounterRate = ConstPassiveSkill.GetTotalEffect(attacker.GetPassiveEffectList(PassiveSkillEffectID.CounterAttack, deffender[i].actor)) * 0.01f;
			}
			// The same paralyse effect object is reused, and its param1 is rewritten here for each
			// target before specialEffectCalc processes that target, so the chance reflects
			// passives evaluated against that target.
			if (paralyseEffect != null) { paralyseEffect.param1 = Mathf.RoundToInt(fParalyseRate * 100.0f); }

			CalcResultFlag resultFlag = CalcResultFlag.None;

			// スぺエフのクリティカルを調べる
			ConstSpecialEffect[] extraEffect = seWork.Get(SpecialEffectType.Fatal, deffender[i].actor);
			if (extraEffect != null) {
				foreach (ConstSpecialEffect effect in extraEffect) {
					// Fatal chances from several sources combine as independent chances: 1 - (1 -
					// a)(1 - b). A passive 0.2 and an effect of 30 give 1 - 0.8 times 0.7 = 0.44.
					fFatalRate = 1.0f - (1.0f - fFatalRate) * (1.0f - effect.param1 * 0.01f);
				}
			}

			if (fFatalRate > 0.00001f) {
				float fAmari = fFatalRate;
				// The defender's FatalDeffence passive scales the chance down: 0.44 against a 50
				// percent defence leaves 0.22, which is then compared with a btlRandF roll.
				fAmari *= 1.0f - ConstPassiveSkill.GetTotalPercent(deffender[i].actor.GetPassiveEffectList(PassiveSkillEffectID.FatalDeffence, attacker));
				float fRandamChoise = GameMath.btlRandF();
				if (fRandamChoise < fAmari) {
					resultFlag |= CalcResultFlag.Fatal;
				}
			}

			extraEffect = seWork.Get(SpecialEffectType.Critical, deffender[i].actor);
			if (extraEffect != null) {
				foreach (ConstSpecialEffect effect in extraEffect) {
					// Each Critical special effect rolls on its own param1 percentage. A success
					// sets the flag, marks the defender as critical and takes that effect's param2
					// as the multiplier, so when several effects succeed, the last one's
					// multiplier wins.
					fCriticalRate = effect.param1 * 0.01f;
					float fRandamChoise = GameMath.btlRandF();
					if (fRandamChoise < fCriticalRate) {
						resultFlag |= CalcResultFlag.Critical;
						deffender[i].actor.isCritical = true;
						fCriticalPower = effect.param2 * 0.01f;
					}
				}
			} else if (fCriticalRate > 0.0f) {
				// Without such effects, the passive or weapon chance rolls once.
				float fRandamChoise = GameMath.btlRandF();
				if (fRandamChoise < fCriticalRate) {
					resultFlag |= CalcResultFlag.Critical;
					deffender[i].actor.isCritical = true;
				}
			}

			// ForceMove effects for this target are looked up now and acted on after the damage
			// has been applied.
			ConstSpecialEffect[] forceMoveEffect = seWork.Get(SpecialEffectType.ForceMove, deffender[i].actor);

			// ダメージ計算
			int nDamage;
			float fDamageRate;
			// Both helpers return 0 with a damage rate of 0 when fRate is below 0.0001. A negative
			// result means the defender's reduction turned the hit into healing.
			if (isMagic) {
				nDamage = CalcMagicDamage(attacker, deffender[i].actor, addInfo.fRate, deffender[i].paramF, out fDamageRate, isWeapon, isSkill, seWork, ref resultFlag, baseDamage);
			} else {
				nDamage = CalcPhysicalDamage(attacker, deffender[i].actor, addInfo.fRate, deffender[i].paramF, out fDamageRate, isWeapon, isSkill, seWork, ref resultFlag, baseDamage);
			}

			// 武器なら武器ダメージ補正録算出ましょう
			if (isWeapon && attacker != null && attacker is BattlePlayerData) {
				BattlePlayerData playerData = attacker as BattlePlayerData;
				// A player's weapon damage is scaled by the rarity's weaponDamageRate percentage;
				// for example, 1000 at 120 becomes 1200.
				nDamage = Mathf.RoundToInt((float)nDamage * (float)playerData.playerData.rare.weaponDamageRate * 0.01f);
			}

			// 回復
			ConstSpecialEffect[] healEffect = seWork.Get(SpecialEffectType.Heal, deffender[i].actor);
			if (healEffect != null) {
				foreach (ConstSpecialEffect effect in healEffect) {
					float fRandamChoise = GameMath.btlRandF();
					if (fRandamChoise < (effect.param1*0.01f)) {
						// A successful Heal effect roll turns the damage into a heal of param2
						// percent, computed in long: 400 at 50 becomes -200.
						nDamage = -(int)((long)nDamage*(long)effect.param2/100);
					}
				}
			}

			// nDamageBase keeps the value from before crits, counters, fatal and NotDead change
			// it, so the recorded damage rate can be scaled by how much those steps changed the
			// damage.
			int nDamageBase = nDamage;

			// フラグの整合を取る
			if (nDamage <= 0) {
				// A hit that deals no damage cannot be critical, so the critical multiplier below
				// never enlarges a heal.
				resultFlag &= ~CalcResultFlag.Critical;
			}

			// For example, 300 with the default multiplier 2.0 becomes 600.
			if ((resultFlag & BattleTurnResult.CalcResultFlag.Critical) != 0) {
				nDamage = Mathf.RoundToInt(nDamage * fCriticalPower);
			}

			if (attacker != null) {
				int nDamageTurn = attacker.GetTurnDamage();
				// Counter passives add a share of the damage the attacker took this turn: an
				// effect of 30 is 0.3, so 500 taken adds 150.
				if ((fCounterRate != 0.0f) && (nDamageTurn > 0)) {
					nDamage += (int)(nDamageTurn*fCounterRate + 0.5f);
					// ダメージ最低値保障
					if (Mathf.Abs(nDamage) < 5) {
						// Only on this counter path, a result under 5 in magnitude is re-rolled
						// with btlRand(5) + 1, keeping its sign.
						nDamage = (GameMath.btlRand(5) + 1) * ((nDamage < 0)? -1 : 1);
					}
				}
			}

			// 確定ダメージ
			if ((resultFlag & BattleTurnResult.CalcResultFlag.Fatal) != 0) {
				// A fatal hit deals at least the defender's max HP.
				if (nDamage < deffender[i].actor.GetMaxHP()) {
					nDamage = deffender[i].actor.GetMaxHP();
				}
			}

			// 死なずのスキルの処理をする。
			if (nDamage >= deffender[i].actor.GetHP() && ((resultFlag & BattleTurnResult.CalcResultFlag.Fatal) == 0 || !deffender[i].actor.actorID.isPlayer)) {
				int nRate = ConstPassiveSkill.GetTotalEffect(deffender[i].actor.GetPassiveEffectList(PassiveSkillEffectID.NotDead, attacker));
				if (nRate > 0) {
					int nRand = GameMath.btlRand(100);
					if (nRand < nRate) {
						nDamage = deffender[i].actor.GetHP() - 1;
					}
				}
			}

			if (nDamageBase > 0 && nDamage > 0) {
				// When CalcDamage reported no multiplier but damage exists, the rate is rebuilt
				// from the damage against fRate times the attack, or times baseDamage for the war
				// god. A base of 1 or less falls back to 1.0.
				if (fDamageRate < 0.00001f) {
					float fAttackBase = (attacker != null) ? (addInfo.fRate * attacker.GetAttack(false)) : (addInfo.fRate * baseDamage);
					if (fAttackBase > 1.0f) {
						fDamageRate = ((float)nDamage / fAttackBase);
					} else {
						fDamageRate = 1.0f;
					}
				} else {
					fDamageRate *= (float)nDamage / (float)nDamageBase;
				}
			} else {
				fDamageRate = 0.0f;
			}

			// 戦闘評価
			if (attacker != null) {
				if (deffender[i].actor.actorID.isPlayer) {
					if (deffender[i].actor.isNormalActor) {
						GameWorkData.Instance.battleEvaluation.nDamage += (nDamage <= 0) ? 0 : nDamage;
						if (!GameWorkData.Instance.battleEvaluation.isIchibanyariPlayer) {
							GameWorkData.Instance.battleEvaluation.isIchibanyariEnemy = true;
						}
						BattlePlayerData deffenderPlayer = (BattlePlayerData)deffender[i].actor;
						for (int j = 0; j < 10; j++) {
							if (GameWorkData.Instance.battleEvaluation.auPlayerUniqueID[j] == deffenderPlayer.playerData.uniqueID) {
								GameWorkData.Instance.battleEvaluation.anPlayerDamageCount[j]++;
								if (isSkill) {
									GameWorkData.Instance.battleEvaluation.anPlayerSkillDamageCount[j]++;
								}
							}
						}
					}
				} else {
					GameWorkData.Instance.battleEvaluation.nDamageEnemy += (nDamage <= 0) ? 0 : nDamage;
					if (attacker is BattlePlayerData) {
						BattlePlayerData attackerPlayer = attacker as BattlePlayerData;
						if (GameWorkData.Instance.battleEvaluation.uAttackPlayerUniqueID != attackerPlayer.playerData.uniqueID) {
							GameWorkData.Instance.battleEvaluation.uAttackPlayerUniqueID = attackerPlayer.playerData.uniqueID;
							GameWorkData.Instance.battleEvaluation.nDestroyCount = 0;
						}
						if (isWeapon) {
							GameWorkData.Instance.battleEvaluation.isWeaponAttack = true;
							GameWorkData.Instance.battleEvaluation.nAttackType = 3;
						} else {
							if (isSkill) {
								GameWorkData.Instance.battleEvaluation.isSkillAttack = true;
								GameWorkData.Instance.battleEvaluation.nAttackType = 2;
							} else {
								GameWorkData.Instance.battleEvaluation.isNormalAttack = true;
								GameWorkData.Instance.battleEvaluation.nAttackType = 1;
							}
							for (int j = 0; j < 10; j++) {
								if (GameWorkData.Instance.battleEvaluation.auPlayerUniqueID[j] == attackerPlayer.playerData.uniqueID) {
									GameWorkData.Instance.battleEvaluation.aisPlayerAttack[j] = true;
								}
							}
						}
						if (!GameWorkData.Instance.battleEvaluation.isIchibanyariEnemy) {
							GameWorkData.Instance.battleEvaluation.isIchibanyariPlayer = true;
						}
						if (deffender[i].actor.GetMaxHP() * 2 < nDamage) {
							GameWorkData.Instance.battleEvaluation.isOverKillDamageDouble = true;
						}
						if (nDamage > 0 && deffender[i].actor.GetHP() == nDamage) {
							GameWorkData.Instance.battleEvaluation.isJustKillDamage = true;
						}
						if (2010 <= nDamage && nDamage <= 2019) {
							GameWorkData.Instance.battleEvaluation.is201XDamage = true;
						}
						if (deffender[i].actor.GetHP() <= nDamage) {
							int nAttackType = GameWorkData.Instance.battleEvaluation.nAttackType;
							if (attackerPlayer.playerData.uniqueID == GameWorkData.Instance.battleEvaluation.uAttackPlayerUniqueID
								&& ((isWeapon && nAttackType == 3) || (isSkill && nAttackType == 2) || nAttackType == 1)) {
								GameWorkData.Instance.battleEvaluation.nDestroyCount++;
							} else {
								GameWorkData.Instance.battleEvaluation.nDestroyCount = 1;
							}
						}
					}
				}
			}

			if (attacker != null && turnInfo != null && !isWeapon && nDamage > 0) {
				// 反射
				int nReverseRate = ConstPassiveSkill.GetTotalEffect(deffender[i].actor.GetPassiveEffectList(PassiveSkillEffectID.ReverseAttack, attacker));
				if (nReverseRate > 0) {
					turnInfo.nReverseDamage += (int)((ulong)((long)nDamage * nReverseRate + 50) / 100);
				}
				
				// 攻撃時回復
				int nAttackHealRate = ConstPassiveSkill.GetTotalEffect(attacker.GetPassiveEffectList(PassiveSkillEffectID.HealOnAttack, deffender[i].actor));
				nAttackHealRate += attacker.GetSpecialEffectParam1(BattleActorData.SpecialEffect.HealOnAttack);
				foreach (int nParam in seWork.GetParam2(SpecialEffectType.HealOnAttack, attacker)) {
					nAttackHealRate += nParam;
				}
				if (nAttackHealRate > 0) {
					turnInfo.nReverseHeal += (int)((ulong)((long)nDamage * nAttackHealRate + 50) / 100);
				}

				// 反射スペシャルエフェクト
				List<ConstSpecialEffect> revSpecialEffectList = new List<ConstSpecialEffect>();
				foreach (ConstPassiveSkill.Effect effect in deffender[i].actor.GetPassiveEffectList(PassiveSkillEffectID.ReverseSpecialEffect, attacker)) {
					if (effect.nParam > 0 && effect.nParam < ConstData.Instance.specialEffect.Length) {
						ConstSpecialEffect specialEffect = ConstData.Instance.specialEffect[effect.nParam];
						if (specialEffect != null) {
							revSpecialEffectList.Add(specialEffect);
						}
					}
				}
				if (revSpecialEffectList.Count > 0) {
					BattleTurnResult_CalcSpecialEffect reverseEffectCalc = new BattleTurnResult_CalcSpecialEffect();
					reverseEffectCalc.Set(	revSpecialEffectList.ToArray(),
						BattleActorData.GetPlayerList(), BattleActorData.GetEnemyList(),
						deffender[i].actor, deffender[i].actor.GetParentOrSelf());
					turnInfo.reverseEffectCalc.Add(reverseEffectCalc);
				}
			}

			action.damage[nNum].actor = deffender[i].actor.actorID;
			action.damage[nNum].actionIndex = nActionIndex;
			action.damage[nNum].nDamage = nDamage;
			action.damage[nNum].nRate = Mathf.RoundToInt(fDamageRate * 100.0f) - 100;
			action.damage[nNum].uFlag = resultFlag;

			float fPointFx = 0.0f;
			if (deffender[i].actor.GetHP()-nDamage > 0) {
				// 攻撃時追加効果
				specialEffectCalc.Process(attacker, deffender[i].actor, false, this, isWeapon, baseDamage);
			} else {
				// とどめを刺した
				if (attacker != null) {
					attacker.killedEnemyThisTurn = true;
				}
				if (attackerParent != null) {
					attackerParent.killedEnemyThisTurn = true;
				}
			}
			if (nDamage > 0) {
				fPointFx = deffender[i].actor.Damage(nDamage, true);
			} else {
				deffender[i].actor.Heal(-nDamage, true);
			}

			// 武器ゲージ増減
			int nPointWeaponAdd = 200;
			if (isSkill) { nPointWeaponAdd += 100; }
			action.damage[nNum].weaponWaitAdd = CorrectWeaponAdd((int)(nPointWeaponAdd * fPointFx + 0.5f), deffender[i].actor);
			fPointFxTotal += fPointFx;

			// 強制移動
			if (turnInfo != null && forceMoveEffect != null && deffender[i].actor is BattlePlayerData) {
				int nForceMoveResist = ConstPassiveSkill.GetTotalEffect(deffender[i].actor.GetPassiveEffectList(PassiveSkillEffectID.ForceMoveResist, attacker));
				if (nForceMoveResist <= 0 || GameMath.btlRand(100) > nForceMoveResist) {
					foreach (ConstSpecialEffect effect in forceMoveEffect) {
						if (effect.param1 > 0) {
							turnInfo.forceMove = new BattleTurnResultAction.ActionForceMove();
							turnInfo.forceMove.posBase = (deffender[i].actor as BattlePlayerData).posID;
							turnInfo.forceMove.nMoveDir = effect.param1 - 1;
							turnInfo.forceMove.nMoveNum = effect.param2;
						}
					}
				}
			}

			nNum++;
		}

		if (fPointFxTotal > 5.0f) { fPointFxTotal = 5.0f; }
		weaponWaitAdd = (int)(60.0f * fPointFxTotal + 0.5f);

		if (attacker != null && attacker.actorID.isPlayer && !isWeapon) {
			int nCharge;
			if (!addInfo.isChargeContinue) {
				nCharge = (attacker as BattlePlayerData).GetCharge();
				if (nCharge > 0) {
					(attacker as BattlePlayerData).SetCharge(0);
				}
			}
			int nSupport = (attacker as BattlePlayerData).GetAttackSupport();
			if (nSupport > 0) {
				(attacker as BattlePlayerData).SetAttackSupport(0);
			}
		}

		// 攻撃時追加効果（全部終わってから）
		specialEffectCalc.Output(actionAdditional, true);

		return action;
	}

	// 敵の攻撃先の候補を求める
	private SearchPosInfo[] GetSearchPosInfo(BattleEnemyData enemy, BattlePlayerData[] playerData)
	{
		SearchPosInfo[] info = null;

		if (enemy != null) {
			// 各列の最前列のプレイヤーを探す
			PlayerPosID[] frontPos = new PlayerPosID[3];
			int nFront = 0;
			for (int x = 0; x < 3; x++) {
				for (int y = 2; y >= 0; y--) {
					bool isFind = false;
					for (int i = 0; i < playerData.Length; i++) {
						if (playerData[i] != null) {
							PlayerPosID pos = new PlayerPosID(x, y);
							if (playerData[i].posID == pos && playerData[i].isLiving) {
								frontPos[nFront] = pos;
								nFront++;
								isFind = true;
								break;
							}
						}
					}
					if (isFind) { break; }
				}
			}

			PlayerPosID[] candidate = new PlayerPosID[nFront];
			for (int i = 0; i < candidate.Length; i++) {
				candidate[i] = new PlayerPosID(-1, -1);
			}
			int nCandidate = 0;

			// 正面の列
			for (int y = 2; y >= 0; y--) {
				bool isFind = false;
				for (int i = 0; i < nFront; i++) {
					if (frontPos[i] == new PlayerPosID(enemy.action.pos.x, y)) {
						candidate[nCandidate] = frontPos[i];
						nCandidate++;
						isFind = true;
						break;
					}
				}
				if (isFind) { break; }
			}

			// 隣の列
			if (enemy.action.pos.x == 0) {
				for (int y = 2; y >= 0; y--) {
					bool isFind = false;
					bool isBlock = false;
					for (int x = 1; x < 3; x++) {
						for (int i = 0; i < nFront; i++) {
							if (frontPos[i] == new PlayerPosID(x, y)) {
								candidate[nCandidate] = frontPos[i];
								nCandidate++;
								isFind = true;
								if (x == 1 && (y == 2 || y == 1)) {
									isBlock = true;
								}
								break;
							}
						}
						if (isFind) { break; }
					}
					if (isBlock) { break; }
				}
			} else if (enemy.action.pos.x == 1) {
				for (int x = 0; x < 3; x += 2) {
					for (int y = 2; y >= 0; y--) {
						bool isFind = false;
						for (int i = 0; i < nFront; i++) {
							if (frontPos[i] == new PlayerPosID(x, y)) {
								candidate[nCandidate] = frontPos[i];
								nCandidate++;
								isFind = true;
								break;
							}
						}
						if (isFind) { break; }
					}
				}
			} else {
				for (int y = 2; y >= 0; y--) {
					bool isFind = false;
					bool isBlock = false;
					for (int x = 1; x >= 0; x--) {
						for (int i = 0; i < nFront; i++) {
							if (frontPos[i] == new PlayerPosID(x, y)) {
								candidate[nCandidate] = frontPos[i];
								nCandidate++;
								isFind = true;
								if (x == 1 && (y == 2 || y == 1)) {
									isBlock = true;
								}
								break;
							}
						}
						if (isFind) { break; }
					}
					if (isBlock) { break; }
				}
			}

			// 距離から重みを求める
			info = new SearchPosInfo[nCandidate];
			for (int i = 0; i < nCandidate; i++) {
				info[i].pos = candidate[i];
				int nX = Math.Abs(candidate[i].x - enemy.action.pos.x);
				int nY = 2 - candidate[i].y;
				info[i].weight = nX + nY;
			}
			int nTotal = 0;
			for (int i = 0; i < info.Length; i++) {
				nTotal += info[i].weight;
			}
			for (int i = 0; i < info.Length; i++) {
				info[i].weight = nTotal - info[i].weight;
			}
			nTotal = 0;
			for (int i = 0; i < info.Length; i++) {
				nTotal += info[i].weight;
			}
			for (int i = 0; i < info.Length; i++) {
				if (i != info.Length - 1) {
					info[i].percentage = info[i].weight * 100 / nTotal;
				} else {
					info[i].percentage = 100;
				}
			}
		}

		return info;
	}

	// ボスが倒れたら残りの敵を倒す
	private bool SetForceDestroy(BattleEnemyData[] enemyData)
	{
		int nBossNum = GameWorkData.Instance.stage.bossNum;
		if (nBossNum > 0) {
			bool isBossDead = true;
			for (int i = 0; i < enemyData.Length; i++) {
				if (enemyData[i] != null && enemyData[i].isBoss && enemyData[i].isLiving) {
					isBossDead = false;
					break;
				}
			}

			if (isBossDead) {
				int nNum = 0;
				for (int i = 0; i < enemyData.Length; i++) {
					if (enemyData[i] != null && enemyData[i].isLiving) {
						nNum++;
					}
				}

				BattleTurnResultAction.ActionForceDestroy forceDestroy = new BattleTurnResultAction.ActionForceDestroy();
				forceDestroy.forceDestroy = new BattleTurnResultAction.ActionForceDestroy.ForceDestroy[nNum];
				int nList = 0;
				for (int i = 0; i < enemyData.Length; i++) {
					if (enemyData[i] != null && enemyData[i].isLiving) {
						forceDestroy.forceDestroy[nList].actor = enemyData[i].actorID;
						forceDestroy.forceDestroy[nList].nDamage = enemyData[i].nHP;
						enemyData[i].Damage(enemyData[i].nHP, false);
						nList++;
					}
				}

				BattleTurnResultAction.ActionRoot action = new BattleTurnResultAction.ActionRoot(BattleTurnResultAction.ActionRoot.Type.Normal);
				action.actions = new BattleTurnResultAction.Action[1];
				action.actions[0] = forceDestroy;
				action.effect = new EffectDispData(1, ConstData.Instance.effectConversionTable[2].nEffectDataID);
				AddActionRoot(action);

				return true;
			}
		}

		return false;
	}

	// 戦闘終了時の消耗品による回復
	private void SetForceHeal(BattlePlayerData[] playerData, BattleEnemyData[] enemyData)
	{
		int nHealValue = 0;
		int nConsumable = GameData.Instance.battleResultData.nConsumable;
		if (nConsumable > 0 && ConstData.Instance.consumablesData[nConsumable].nEffectKind == 7) {
			nHealValue += ConstData.Instance.consumablesData[nConsumable].nEffectValue;
		}
		if (nHealValue == 0) { return; }

		bool isEnemyAllDead = true;
		for (int i = 0; i < enemyData.Length; i++) {
			if (enemyData[i] != null && enemyData[i].isLiving) {
				isEnemyAllDead = false;
			}
		}

		if (isEnemyAllDead) {
			int nNum = 0;
			for (int i = 0; i < playerData.Length; i++) {
				if (playerData[i] != null && playerData[i].isLiving && playerData[i].isNormalActor) {
					nNum++;
				}
			}

			if (nNum > 0) {
				BattleTurnResultAction.ActionForceHeal forceHeal = new BattleTurnResultAction.ActionForceHeal();
				forceHeal.forceHeal = new BattleTurnResultAction.ActionForceHeal.ForceHeal[nNum];
				int nList = 0;
				for (int i = 0; i < playerData.Length; i++) {
					if (playerData[i] != null && playerData[i].isLiving && playerData[i].isNormalActor) {
						int nHeal = nHealValue;
						if (playerData[i].isExistSpecialEffect(BattleActorData.SpecialEffect.CantHeal)) {
							nHeal = 0;
						}
						forceHeal.forceHeal[nList].actor = playerData[i].actorID;
						forceHeal.forceHeal[nList].nHeal = nHeal;
						if (playerData[i].isExistSpecialEffect(BattleActorData.SpecialEffect.Zombie)) {
							forceHeal.forceHeal[nList].bIsDamage = true;
							nHeal = -nHeal;
						}
						playerData[i].Heal(nHeal, false);
						nList++;
					}
				}

				BattleTurnResultAction.ActionRoot action = new BattleTurnResultAction.ActionRoot(BattleTurnResultAction.ActionRoot.Type.Normal);
				action.actions = new BattleTurnResultAction.Action[1];
				action.actions[0] = forceHeal;
				action.effect = new EffectDispData(1, ConstData.Instance.effectConversionTable[3].nEffectDataID);
				AddActionRoot(action);
			}
		}
	}

	// 毎ターンの消耗品による回復
	private void SetForceHealEveryTurn(BattlePlayerData[] playerData, BattleEnemyData[] enemyData)
	{
		int nHealValue = 0;
		int nConsumable = GameData.Instance.battleResultData.nConsumable;
		if (nConsumable > 0 && ConstData.Instance.consumablesData[nConsumable].nEffectKind == 26) {
			nHealValue += ConstData.Instance.consumablesData[nConsumable].nEffectValue;
		}
		if (nHealValue == 0) { return; }

		int nNum = 0;
		for (int i = 0; i < playerData.Length; i++) {
			if (playerData[i] != null && playerData[i].isLiving && playerData[i].isNormalActor) {
				nNum++;
			}
		}

		if (nNum > 0) {
			BattleTurnResultAction.ActionForceHeal forceHeal = new BattleTurnResultAction.ActionForceHeal();
			forceHeal.forceHeal = new BattleTurnResultAction.ActionForceHeal.ForceHeal[nNum];
			int nList = 0;
			for (int i = 0; i < playerData.Length; i++) {
				if (playerData[i] != null && playerData[i].isLiving && playerData[i].isNormalActor) {
					int nHeal = nHealValue;
					if (playerData[i].isExistSpecialEffect(BattleActorData.SpecialEffect.CantHeal)) {
						nHeal = 0;
					}
					forceHeal.forceHeal[nList].actor = playerData[i].actorID;
					forceHeal.forceHeal[nList].nHeal = nHeal;
					if (playerData[i].isExistSpecialEffect(BattleActorData.SpecialEffect.Zombie)) {
						forceHeal.forceHeal[nList].bIsDamage = true;
						nHeal = -nHeal;
					}
					playerData[i].Heal(nHeal, false);
					nList++;
				}
			}

			BattleTurnResultAction.ActionRoot action = new BattleTurnResultAction.ActionRoot(BattleTurnResultAction.ActionRoot.Type.Normal);
			action.actions = new BattleTurnResultAction.Action[1];
			action.actions[0] = forceHeal;
			action.effect = new EffectDispData(1, ConstData.Instance.effectConversionTable[3].nEffectDataID);
			AddActionRoot(action);
		}
	}

	private BattleEnemyData[] GetSameEnemy(BattleEnemyData[] enemyData, BattleTurnResultAction.Action action)
	{
		BattleEnemyData[] enemy = null;
		if (action is BattleTurnResultAction.ActionAttack) {
			enemy = new BattleEnemyData[(action as BattleTurnResultAction.ActionAttack).damage.Length];
			for (int j = 0; j < (action as BattleTurnResultAction.ActionAttack).damage.Length; j++) {
				for (int i = 0; i < enemyData.Length; i++) {
					if (enemyData[i] != null && enemyData[i].actorID == (action as BattleTurnResultAction.ActionAttack).damage[j].actor) {
						enemy[j] = enemyData[i];
					}
				}
			}
		}
		return enemy;
	}

	// スキルの効果増加を取得する
	private int CalcSkillComboEffect(BattleActorData actor, bool isSkill)
	{
		int nEffect = 0;

		// オーバードライブ効果
		if (isSkill) {
			nEffect += ConstPassiveSkill.GetTotalEffect(actor.GetPassiveEffectList(PassiveSkillEffectID.SkillPowerUp));
		}

		return nEffect;
	}

	// フォーメーションコンボの効果を取得する
	private int CalcFormationComboEffect(FormationCombo eFormationCombo)
	{
		int nEffect = 0;

		switch (eFormationCombo) {
		case FormationCombo.Column:
		case FormationCombo.Row:
		case FormationCombo.Slanting:
		case FormationCombo.Square:
			nEffect = 50;
			break;
		case FormationCombo.Circle:
			nEffect = 100;
			break;
		}

		return nEffect;
	}

	public BattleActorData[] GetFriendActors(BattleActorData actor)
	{
		if (actor is BattlePlayerData) {
			return calcPlayerData;
		}
		return calcEnemyData;
	}

	public BattleActorData[] GetEnemyActors(BattleActorData actor)
	{
		if (actor is BattlePlayerData) {
			return calcEnemyData;
		}
		return calcPlayerData;
	}

	private IEnumerable GetActorList()
	{
		for (int i = 0; i < calcPlayerData.Length; i++) {
			if (calcPlayerData[i] != null && calcPlayerData[i].isValid() && calcPlayerData[i].isLiving) {
				yield return calcPlayerData[i];
			}
		}
		for (int i = 0; i < calcEnemyData.Length; i++) {
			if (calcEnemyData[i] != null && calcEnemyData[i].isValid() && calcEnemyData[i].isLiving) {
				yield return calcEnemyData[i];
			}
		}
	}

	private IEnumerable GetPlayerActorList()
	{
		for (int i = 0; i < calcPlayerData.Length; i++) {
			if (calcPlayerData[i] != null && calcPlayerData[i].isValid() && calcPlayerData[i].isLiving) {
				yield return calcPlayerData[i];
			}
		}
	}

	private IEnumerable GetEnemyActorList()
	{
		for (int i = 0; i < calcEnemyData.Length; i++) {
			if (calcEnemyData[i] != null && calcEnemyData[i].isValid() && calcEnemyData[i].isLiving) {
				yield return calcEnemyData[i];
			}
		}
	}

	private class ActionOrder : System.IComparable
	{
		public ActorID actorID;
		public Type type;
		public int score;
		public object param;

		public int CompareTo(System.Object obj)
		{
			if ((obj as ActionOrder).score > score) { return +1; }
			if ((obj as ActionOrder).score < score) { return -1; }
			return (int)(obj as ActionOrder).type - (int)type;
		}

		public enum Type
		{
			Normal = 0,
			Weapon,
			WeaponLink,
		}
	}

	public class TurnInfo
	{
		public int nReverseDamage;
		public int nReverseHeal;
		public BattleTurnResultAction.ActionRemainReduction remainReduction;
		public BattleTurnResultAction.ActionForceMove forceMove;
		public List<BattleTurnResult_CalcSpecialEffect> reverseEffectCalc = new List<BattleTurnResult_CalcSpecialEffect>();

		public void Clear()
		{
			nReverseDamage = 0;
			nReverseHeal = 0;
			remainReduction = null;
			forceMove = null;
			reverseEffectCalc.Clear();
		}
	}

	private int CalcMagicDamage(BattleActorData attacker, BattleActorData deffender, float fRate, float fRate2,
		out float fPowerResult, bool isWeapon, bool isSkill, ConstSpecialEffectWork seWork, ref CalcResultFlag resultFlag, int baseDamage = 0)
	{
		if (fRate < 0.0001f) {
			fPowerResult = 0.0f;
			return 0;
		}
		return CalcDamage(attacker, deffender, ((attacker != null) ? attacker.GetAttack(isWeapon) : baseDamage), fRate, fRate2, true, isWeapon, isSkill, seWork, out fPowerResult, ref resultFlag);
	}

	private int CalcPhysicalDamage(BattleActorData attacker, BattleActorData deffender, float fRate, float fRate2,
		out float fPowerResult, bool isWeapon, bool isSkill, ConstSpecialEffectWork seWork, ref CalcResultFlag resultFlag, int baseDamage = 0)
	{
		if (fRate < 0.0001f) {
			fPowerResult = 0.0f;
			return 0;
		}
		return CalcDamage(attacker, deffender, ((attacker != null) ? attacker.GetAttack(isWeapon) : baseDamage), fRate, fRate2, false, isWeapon, isSkill, seWork, out fPowerResult, ref resultFlag);
	}

	private int CalcDamage(BattleActorData attacker, BattleActorData deffender, int nBaseDamage,
		float fDamageRate, float fDamageRate2, bool isMagic, bool isWeapon, bool isSkill,
		ConstSpecialEffectWork seWork, out float fPowerResult, ref CalcResultFlag resultFlag)
	{
		CalcRate rate = new CalcRate();

		ConstSpecialEffect[] effect = null;
		int nParam = 0;

		// 無敵なら無条件で0
		if (deffender.isExistSpecialEffect(BattleActorData.SpecialEffect.AbsoluteDeffence) == true) {
			fPowerResult = 0.0f;
			return 0;
		}
		bool isFix = false;
		bool isSource = isWeapon;
		if (seWork.Get(SpecialEffectType.NoAttribute, deffender) != null) {
			isSource = true;
		}

		// 基礎攻撃力
		int nDamage = (int)(nBaseDamage * fDamageRate + 0.5f);
		// 現在HPx%ダメージ
		if ((effect = seWork.Get(SpecialEffectType.RateDamage, deffender)) != null) {
			nParam = 0;
			foreach (ConstSpecialEffect e in effect) {
				nParam += e.param1;
			}
			nDamage = deffender.GetHP() * nParam / 100;
			isFix = true;
		// 最大HPx%ダメージ
		} else if ((effect = seWork.Get(SpecialEffectType.RateDamage2, deffender)) != null) {
			nParam = 0;
			foreach (ConstSpecialEffect e in effect) {
				nParam += e.param1;
			}
			nDamage = deffender.GetMaxHP() * nParam / 100;
			isFix = true;
		} else {
			// 固定ダメージ「防御リセットの」
			if ((effect = seWork.Get(SpecialEffectType.FixDamage, deffender)) != null) {
				nDamage = 0;
				foreach (ConstSpecialEffect e in effect) {
					nDamage += e.param2;
				}

				fPowerResult = 1.0f;

				return nDamage;

			} else {
				// 武器以外でHPに応じてダメージ増加をしたら求めちゃいます
				if (!isWeapon && attacker != null) {
					foreach (ConstPassiveSkill.Effect effect2 in attacker.GetPassiveEffectList(PassiveSkillEffectID.AttackFromHPRate, deffender)) {
						float fAddRateRaw = (effect2.nParam / 100000) * 0.1f;
						float fAddRateMax = ((effect2.nParam / 100) % 1000) * 0.1f;
						float fPower = (effect2.nParam % 100) * 0.1f;

						float fLevel = Mathf.Pow((float)attacker.GetHP() / (float)attacker.GetMaxHP(), fPower);

						// HP減少は分身にも適用しない
						if (attacker.GetMaxHP() <= 0 && attacker is BattleEnemyData) {
							BattleEnemyData e = attacker as BattleEnemyData;
							while (e != null && e.GetMaxHP() <= 0 && e.parentEnemy != null) { e = e.parentEnemy; }
							if (e != null) {
								fLevel = Mathf.Pow((float)e.GetHP() / (float)e.GetMaxHP(), fPower);
							}
						}

						nDamage += (int)(attacker.GetAttack(false) * (fAddRateRaw + (fAddRateMax - fAddRateRaw) * fLevel - 1.0f) * fDamageRate + 0.5f);
					}
				}
			}
		}

		if (attacker != null) {
			// 現在HP依存ダメージ[%]
			if ((effect = seWork.Get(SpecialEffectType.AddDamageFromHP, deffender)) != null) {
				nParam = 0;
				foreach (ConstSpecialEffect e in effect) {
					nParam += e.param1;
				}
				nDamage += (int)((long)attacker.GetHP()*(long)nParam/100);
			}
		}

		// ダメージ倍率
		nDamage = Mathf.RoundToInt(nDamage * fDamageRate2);

		// マイナスはありえない
		if (nDamage < 0) { nDamage = 0; }

		// ランダム
		if (!isFix) {
			nDamage = (int)(nDamage * (GameMath.btlRandF() * 0.1f + 0.95f) + 0.5f);
		}

		// チャージ計算ましょう
		if (attacker != null && !isWeapon && !isFix) {
			int nCharge = attacker.GetCharge();
			if (nCharge > 0) {
				if ((effect = seWork.Get(SpecialEffectType.ChargeRate, deffender)) != null) {
					nParam = 0;
					foreach (ConstSpecialEffect e in effect) {
						nParam += e.param2;
					}
					nCharge = nCharge * nParam / 100;
				}
				rate.Add(nCharge);
			}
		}

		rate.BlockEnd();

		// 防御補正計算（スあり能力補正とパッシブ）
		int nRateDiff = 0;
		if (!isSource) {
			// 物理・魔法軽減（スキル軽減と差し替え）
			nRateDiff += ConstPassiveSkill.GetTotalEffect(deffender.GetPassiveEffectList(isMagic? PassiveSkillEffectID.DamageDecreaseM : PassiveSkillEffectID.DamageDecreaseP, attacker));
			nRateDiff += deffender.GetSpecialEffectParam1(isMagic? BattleActorData.SpecialEffect.MagicDiffence : BattleActorData.SpecialEffect.PhysicalDiffence);
		}
		if (attacker != null && !isWeapon && !isFix) {
			// 攻撃支援
			int nAtk1 = attacker.GetAttackSupport() + attacker.GetSpecialEffectParam1(BattleActorData.SpecialEffect.AttackBuff);
			if (nAtk1 > 0) {
				rate.Add(nAtk1);
			}
			// 攻撃弱体
			int nAtk2 = (attacker.GetAttackWeakening() + attacker.GetSpecialEffectParam1(BattleActorData.SpecialEffect.AttackDeBuff));
			if (nAtk2 > 0) {
				rate.Add(-nAtk2);
			}
			// かばう
			int nCover = deffender.GetCover();
			if (nCover > 0) {
				rate.Add(-nCover);
			}
		}

		// 物理・魔法軽減を適用しない場合のみ
		if (nRateDiff <= 0) {
			// 防御支援（補正値減少）
			int nDef1 = deffender.GetDeffenceSupport() + deffender.GetSpecialEffectParam1(BattleActorData.SpecialEffect.DiffenceBuff);
			if (nDef1 > 0) {
				rate.Add(-nDef1);
			}
			// 防御弱体（補正値増加）
			int nDef2 = deffender.GetSpecialEffectParam1(BattleActorData.SpecialEffect.DiffenceDeBuff);
			if (nDef2 > 0) {
				rate.Add(+nDef2);
			}
		}

		// プレイヤーの場合は、防御系アクションの効果を適用する。
		if (deffender.actorID.isPlayer) {
			float fPower;
			ConstPlayerAction action = (deffender as BattlePlayerData).GetAction(out fPower);
			if (action.isDeffence()) {
				rate.Add(-fPower);			// 威力計算
			}
		}
		rate.BlockEnd();

		// スキル効果
		if (!isWeapon && !isFix && attacker != null && attacker.actorID.isPlayer) {
			BattlePlayerData player = attacker as BattlePlayerData;
			if (player != null) {
				int nCombo = CalcSkillComboEffect(attacker, isSkill);
				rate.Add(nCombo);
			}
		}
		rate.BlockEnd();

		// フォーメーションコンボ効果（大きくなるのプレイヤーが使用した場合のみ）
		// オーバードライブでもかかるよ
		if (!isFix && (attacker == null || attacker.actorID.isPlayer)) {
			if (BattleData.Instance.nFormationComboKind == 1 || BattleData.Instance.nFormationComboKind == 4) {
				int nPower = BattleData.Instance.nFormationComboEffect;
				if (nPower > 0) {
					rate.Add(nPower);
				}
			}
		}
		rate.BlockEnd();

		// 防御力補正値 守備に対して効果が出ません
		if (!isFix && nRateDiff <= 0) {
			rate.Add(-ConstPassiveSkill.GetTotalEffect(deffender.GetPassiveEffectList(isSource? PassiveSkillEffectID.NoAttributeDamageEffect : (isMagic ? PassiveSkillEffectID.MagicDamageEffect : PassiveSkillEffectID.PhysicalDamageEffect), attacker)));
		}
		// スペシャルエフェクト条件で、防御補正値
		foreach (ConstPassiveSkill.Effect effect2 in deffender.GetPassiveEffectList(PassiveSkillEffectID.DeffenceUp_IfSpecialEffectSelf, deffender)) {
			int nValue = effect2.nParam;
			bool option = false;
			if (nValue < 0) {
				nValue = -nValue;
				option = true;
			}
			if (deffender.isExistSpecialEffect(SpecialEffectType_Extension.Conv((SpecialEffectType)(nValue % 100)))) {
				int nPlus = nValue / 100;
				if (nPlus == 0) { nPlus = 33; }
				rate.Add(option ? nPlus : -nPlus);
			}
		}
		int nFriendNum = GetEnemyActors(deffender).GetLivingMemberNum();
		if (nFriendNum > 1) {
			foreach (ConstPassiveSkill.Effect effect3 in deffender.GetPassiveEffectList(PassiveSkillEffectID.DecreaseDamageFromEnemyNum, attacker)) {
				int nParam1 = effect3.nParam / 100;		// 打ち消し[%]
				int nParam2 = (effect3.nParam % 100) * (nFriendNum - 1);
				if (nParam2 > nParam1) { nParam2 = nParam1; }
				rate.Add(-nParam2);						// 被ダメージ％減少
			}
		}

		if (!isFix) {
			if (attacker == null) {
				// パッシブ：戦神の力が増えるよ
				rate.Add(ConstPassiveSkill.GetTotalEffect(BattleActorDataExtension.GetPassiveEffectList(calcPlayerData, PassiveSkillEffectID.IncreaseWarGodEffect, deffender)));
			} else if (isWeapon) {
				// パッシブ：武器ダメージ増加
				rate.Add(ConstPassiveSkill.GetTotalEffect(attacker.GetPassiveEffectList(PassiveSkillEffectID.IncreaseWeaponDamage, deffender)));
				rate.Add(ConstPassiveSkill.GetTotalEffect(GetFriendActors(attacker).GetPassiveEffectList(PassiveSkillEffectID.IncreaseWeaponDamageAll, deffender)));
				if (attacker != null && attacker.actorID.isPlayer) {
					BattlePlayerData playerData = attacker as BattlePlayerData;
					if (playerData != null) {
						rate.Add(Mathf.FloorToInt(playerData.playerData.nEnlighten * 0.01f));		// 有効度補正
					}
				}
			} else {
				// パッシブ：攻撃ダメージ増加
				rate.Add(ConstPassiveSkill.GetTotalEffect(attacker.GetPassiveEffectList(PassiveSkillEffectID.IncreaseDamage, deffender)));		//  - 単体
				rate.Add(ConstPassiveSkill.GetTotalEffect(GetFriendActors(attacker).GetPassiveEffectList(PassiveSkillEffectID.IncreaseDamageAll, deffender)));		// グループ攻撃
			}
		}
		rate.BlockEnd();

		// ％での効果適用を行わない
		if (!isFix) {
			// パッシブ：種族別攻撃効果
			if (attacker != null && !isWeapon) {
				foreach (ConstPassiveSkill.Effect effect2 in attacker.GetPassiveEffectList(PassiveSkillEffectID.IncreaseRaceDamage, deffender)) {
					int nValue = effect2.nParam;
					bool option = false;
					if (nValue < 0) {
						nValue = -nValue;
						option = true;
					}
					if (nValue % 100 == deffender.GetRaceID()) {
						int nPlus = nValue / 100;
						if (nPlus == 0) { nPlus = 50; }
						if (option) { resultFlag |= CalcResultFlag.RaceAttackWeak; }
						else { resultFlag |= CalcResultFlag.RaceAttack; }
						rate.Add(option ? -nPlus : nPlus);
					}
				}
			}
			if ((effect = seWork.Get(SpecialEffectType.IncreaseRaceDamage, deffender)) != null) {
				nParam = 0;
				foreach (ConstSpecialEffect e in effect) {
					if (e.param1 == deffender.GetRaceID()) {
						nParam += e.param2;
					}
				}
				if (nParam != 0) {
					if (nParam < 0) { resultFlag |= CalcResultFlag.RaceAttackWeak; }
					else { resultFlag |= CalcResultFlag.RaceAttack; }
					rate.Add(nParam);
				}
			}

			// パッシブ：敵キャラ補正
			if (deffender.actorID.isEnemy) {
				BattleEnemyData enemy = deffender as BattleEnemyData;
				if (enemy != null) {
					int nStillID = ConstData.Instance.enemyStill[enemy.enemyData.nImageID].nStillID;
					int nColor = enemy.enemyData.nColorID;

					// CG & color
					nParam = 0;
					if (attacker != null) {
						foreach (ConstPassiveSkill.Effect effect2 in attacker.GetPassiveEffectList(PassiveSkillEffectID.IncreaseStillDamage, deffender)) {
							int nValue = effect2.nParam;
							int nValue2 = Math.Abs(nValue % 10);
							nValue /= 10;
							int nValue3 = Math.Abs(nValue % 10);
							nValue /= 10;
							int nValue4 = Math.Abs(nValue % 1000);
							int nRate = nValue / 1000;
							if (nStillID == nValue4) {
								if (nValue2 > 0 || nColor == nValue3) {
									nParam += nRate;
								}
							}
						}
					}
					if (nParam != 0) {
						rate.Add(nParam);
						if (nParam < 0) { resultFlag |= CalcResultFlag.CommonAttackWeak; }
						else { resultFlag |= CalcResultFlag.CommonAttack; }
					}
					if ((effect = seWork.Get(SpecialEffectType.IncreaseStillDamage, deffender)) != null) {
						nParam = 0;
						foreach (ConstSpecialEffect e in effect) {
							if (nStillID == e.param1) {
								if (e.param4 > 0 || nColor == e.param2) {
									nParam += e.param3;
								}
							}
						}
						if (nParam != 0) {
							rate.Add(nParam);
							if (nParam < 0) { resultFlag |= CalcResultFlag.CommonAttackWeak; }
							else { resultFlag |= CalcResultFlag.CommonAttack; }
						}
					}

					// ボス特攻
					if ((effect = seWork.Get(SpecialEffectType.IncreaseBossDamage, deffender)) != null && enemy.isBoss) {
						nParam = 0;
						foreach (ConstSpecialEffect e in effect) {
							nParam += e.param1;
						}
						if (nParam != 0) {
							rate.Add(nParam);
							if (nParam < 0) { resultFlag |= CalcResultFlag.CommonAttackWeak; }
							else { resultFlag |= CalcResultFlag.CommonAttack; }
						}
					}
				}
			}

			// スペシャルエフェクト
			if (attacker != null) {
				// 種族別攻撃効果
				if (attacker.isExistSpecialEffect(BattleActorData.SpecialEffect.IncreaseRaceDamage, deffender.GetRaceID())) {
					int nPlus = attacker.GetSpecialEffectParam1(BattleActorData.SpecialEffect.IncreaseRaceDamage, deffender.GetRaceID());
					rate.Add(nPlus);
					if (nPlus < 0) { resultFlag |= CalcResultFlag.RaceAttackWeak; }
					else { resultFlag |= CalcResultFlag.RaceAttack; }
				}
				if (attacker.isExistSpecialEffect(BattleActorData.SpecialEffect.DecreaseRaceDamage, deffender.GetRaceID())) {
					int nPlus = -attacker.GetSpecialEffectParam1(BattleActorData.SpecialEffect.DecreaseRaceDamage, deffender.GetRaceID());
					rate.Add(nPlus);
					if (nPlus < 0) { resultFlag |= CalcResultFlag.RaceAttackWeak; }
					else { resultFlag |= CalcResultFlag.RaceAttack; }
				}

				// 種族別防御効果
				if (deffender.isExistSpecialEffect(BattleActorData.SpecialEffect.IncreaseRaceDiffence, attacker.GetRaceID())) {
					int nPlus = -deffender.GetSpecialEffectParam1(BattleActorData.SpecialEffect.IncreaseRaceDiffence, attacker.GetRaceID());
					rate.Add(nPlus);
					if (nPlus > 0) { resultFlag |= CalcResultFlag.RaceDeffenceWeak; }
					else { resultFlag |= CalcResultFlag.RaceDeffence; }
				}
				if (deffender.isExistSpecialEffect(BattleActorData.SpecialEffect.DecreaseRaceDiffence, attacker.GetRaceID())) {
					int nPlus = deffender.GetSpecialEffectParam1(BattleActorData.SpecialEffect.DecreaseRaceDiffence, attacker.GetRaceID());
					rate.Add(nPlus);
					if (nPlus > 0) { resultFlag |= CalcResultFlag.RaceDeffenceWeak; }
					else { resultFlag |= CalcResultFlag.RaceDeffence; }
				}
				// パッシブ：ダメージ減少 - 種別
				// 種族別攻撃補正
				foreach (ConstPassiveSkill.Effect effect2 in deffender.GetPassiveEffectList(PassiveSkillEffectID.RaceDamageEffect, deffender)) {
					int nValue = effect2.nParam;
					bool option = false;
					if (nValue < 0) {
						nValue = -nValue;
						option = true;
					}
					if (nValue % 100 == attacker.GetRaceID()) {
						int nPlus = nValue / 100;
						if (nPlus == 0) { nPlus = 33; }
						if (option) { resultFlag |= CalcResultFlag.RaceDeffenceWeak; }
						else { resultFlag |= CalcResultFlag.RaceDeffence; }
						rate.Add(option ? nPlus : -nPlus);
					}
				}
			}
		}
		rate.BlockEnd();

		// ％での効果適用を行わない
		if (!isFix) {
			// パッシブ：相手補正効果
			if (attacker != null && !isWeapon) {
				// SpecialEffectが相手の場合
				foreach (ConstPassiveSkill.Effect effect2 in attacker.GetPassiveEffectList(PassiveSkillEffectID.DamageUp_IfSpecialEffectEnemy, deffender)) {
					int nValue = effect2.nParam;
					bool option = false;
					if (nValue < 0) {
						nValue = -nValue;
						option = true;
					}
					if (deffender.isExistSpecialEffect(SpecialEffectType_Extension.Conv((SpecialEffectType)(nValue % 100)))) {
						int nPlus = nValue / 100;
						if (nPlus == 0) { nPlus = 50; }
						rate.Add(option ? -nPlus : nPlus);
					}
				}
				// SpecialEffectが自分の場合
				foreach (ConstPassiveSkill.Effect effect2 in attacker.GetPassiveEffectList(PassiveSkillEffectID.DamageUp_IfSpecialEffectSelf, deffender)) {
					int nValue = effect2.nParam;
					bool option = false;
					if (nValue < 0) {
						nValue = -nValue;
						option = true;
					}
					if (attacker.isExistSpecialEffect(SpecialEffectType_Extension.Conv((SpecialEffectType)(nValue % 100)))) {
						int nPlus = nValue / 100;
						if (nPlus == 0) { nPlus = 50; }
						rate.Add(option ? -nPlus : nPlus);
					}
				}

				// パッシブ：相手の人数で火力増加
				nFriendNum = GetEnemyActors(attacker).GetLivingMemberNum();
				if (nFriendNum > 1) {
					rate.Add(ConstPassiveSkill.GetTotalEffect(attacker.GetPassiveEffectList(PassiveSkillEffectID.IncreaseDamageFromEnemyNum, deffender)) * (nFriendNum - 1));
					if ((effect = seWork.Get(SpecialEffectType.IncreaseDamageFromEnemyNum, deffender)) != null) {
						nParam = 0;
						foreach (ConstSpecialEffect e in effect) {
							int nParam2 = e.param1;
							if (e.param2 > 0) {
								nParam2 *= -1;
							}
							nParam += nParam2 * (nFriendNum - 1);
						}
						rate.Add(nParam);
					}
				}

				int nDeadFriendNum = GameWorkData.Instance.battleEvaluation.nDestroyNum_NoContinue;
				if (nDeadFriendNum > 0) {
					rate.Add(ConstPassiveSkill.GetTotalEffect(attacker.GetPassiveEffectList(PassiveSkillEffectID.IncreaseDamageFromDeadFriend, deffender)) * nDeadFriendNum);	 // 強化数 x N%
				}

				// パッシブ：指定ポジションで強化する
				if (attacker.actorID.isPlayer) {
					bool isEffect = false;
					int[] nAdd = new int[3];
					foreach (ConstPassiveSkill.Effect effect2 in attacker.GetPassiveEffectList(PassiveSkillEffectID.DamageUpForNearbyMember, deffender)) {
						int nValue = effect2.nParam;
						bool option = false;
						if (nValue < 0) {
							nValue = -nValue;
							option = true;
						}
						int nTag = nValue % 10;
						int nValue2 = nValue / 10;
						if (nValue2 != 0) {
							nAdd[nTag] += (option ? -nValue2 : nValue2);
							isEffect = true;
						}
					}
					// スぺエフ付加タイプ
					if ((effect = seWork.Get(SpecialEffectType.DamageUpForNearbyMember, deffender)) != null) {
						foreach (ConstSpecialEffect e in effect) {
							nAdd[e.param1] += (e.param4 <= 0 ? e.param2 : -e.param2);
							isEffect = true;
						}
					}
					PlayerPosID posAtk = (attacker as BattlePlayerData).posID;

					// 自分への補正
					nParam = 0;
					if (isEffect) {
						foreach (BattlePlayerData data in calcPlayerData) {
							if (data != null && data.isValid() && data.isLiving && posAtk.IsBeside(data.posID)) {
								nParam += nAdd[0];
								if (data.playerData.isMale) { nParam += nAdd[1]; }
								if (data.playerData.isFemale) { nParam += nAdd[2]; }
							}
						}
						if (nParam != 0) {
							rate.Add(nParam);
						}
					}

					// 近接フレンズへの補正
					nParam = 0;
					int nSex = (!(attacker as BattlePlayerData).playerData.isMale)? 2 : 1;
					foreach (BattlePlayerData data in calcPlayerData) {
						if (data != null && data.isValid() && data.isLiving && posAtk.IsBeside(data.posID)) {
							foreach (ConstPassiveSkill.Effect effect2 in data.GetPassiveEffectList(PassiveSkillEffectID.IncreaseNearbyMemberDamage, deffender)) {
								int nValue = effect2.nParam;
								bool option = false;
								if (nValue < 0) {
									nValue = -nValue;
									option = true;
								}
								int nTag = nValue % 10;
								int nValue2 = nValue / 10;
								if (nValue2 != 0) {
									if (nTag == 0 || nTag == nSex) {
										nParam += (option ? -nValue2 : nValue2);
									}
								}
							}
						}
					}
					if (nParam != 0) {
						rate.Add(nParam);
					}
				}

				{
					// パッシブ：指定スキルで強化する
					foreach (ConstPassiveSkill.Effect effect2 in attacker.GetPassiveEffectList(PassiveSkillEffectID.IncreasePassiveDamage, deffender)) {
						int nValue = effect2.nParam;
						bool option = false;
						if (nValue < 0) {
							nValue = -nValue;
							option = true;
						}
						int nSkillId = nValue % 10000;
						foreach (ConstPassiveSkill skill in deffender.GetPassiveSkillList()) {
							if (skill != null && skill.id == nSkillId) {
								int nRate = nValue / 10000;
								if (nRate == 0) { nRate = 50; }
								rate.Add(option ? -nRate : nRate);
								break;
							}
						}
					}
				}
			}
			if ((effect = seWork.Get(SpecialEffectType.DamageUp, deffender)) != null) {
				nParam = 0;
				foreach (ConstSpecialEffect e in effect) {
					if (GameMath.btlRand(100) < e.param1) {
						nParam += e.param2;
					}
				}
				rate.Add(nParam);
			}
			if ((effect = seWork.Get(SpecialEffectType.DamageUp_IfSpecialEffectEnemy, deffender)) != null) {
				nParam = 0;
				foreach (ConstSpecialEffect e in effect) {
					if (deffender.isExistSpecialEffect(SpecialEffectType_Extension.Conv((SpecialEffectType)e.param1))) {
						nParam += e.param2;
					}
				}
				rate.Add(nParam);
			}
			if (attacker != null) {
				if ((effect = seWork.Get(SpecialEffectType.DamageUp_IfSpecialEffectSelf, deffender)) != null) {
					nParam = 0;
					foreach (ConstSpecialEffect e in effect) {
						if (attacker.isExistSpecialEffect(SpecialEffectType_Extension.Conv((SpecialEffectType)e.param1))) {
							nParam += e.param2;
						}
					}
					rate.Add(nParam);
				}
				if ((effect = seWork.Get(SpecialEffectType.DamageUp_IfSelfHPOver, deffender)) != null) {
					nParam = 0;
					foreach (ConstSpecialEffect e in effect) {
						if (attacker.GetHP() * 100 >= attacker.GetMaxHP() * e.param1) {
							nParam += e.param2;
						}
					}
					rate.Add(nParam);
				}
				if ((effect = seWork.Get(SpecialEffectType.DamageUp_IfSelfHPLess, deffender)) != null) {
					nParam = 0;
					foreach (ConstSpecialEffect e in effect) {
						if (attacker.GetHP() * 100 < attacker.GetMaxHP() * e.param1) {
							nParam += e.param2;
						}
					}
					rate.Add(nParam);
				}
			}
			if ((effect = seWork.Get(SpecialEffectType.DamageUp_IfTargetHPOver, deffender)) != null) {
				nParam = 0;
				foreach (ConstSpecialEffect e in effect) {
					if (deffender.GetHP() * 100 >= deffender.GetMaxHP() * e.param1) {
						nParam += e.param2;
					}
				}
				rate.Add(nParam);
			}
			if ((effect = seWork.Get(SpecialEffectType.DamageUp_IfTargetHPLess, deffender)) != null) {
				nParam = 0;
				foreach (ConstSpecialEffect e in effect) {
					if (deffender.GetHP() * 100 < deffender.GetMaxHP() * e.param1) {
						nParam += e.param2;
					}
				}
				rate.Add(nParam);
			}
			if ((effect = seWork.Get(SpecialEffectType.WeaponComboDamageUp, deffender)) != null) {
				nParam = 0;
				foreach (ConstSpecialEffect e in effect) {
					if (e.param2 > 0) {
						// 防御側がもったコンボ数分効果
						nParam += e.param1 * e.param2;
					}
				}
				rate.Add(nParam);
			}
			// パッシブを持っていると効果が出ます
			if ((effect = seWork.Get(SpecialEffectType.IncreasePassiveDamage, deffender)) != null) {
				List<int> list = new List<int>();
				foreach (ConstPassiveSkill skill in deffender.GetPassiveSkillList()) {
					if (skill != null) {
						list.Add(skill.id);
					}
				}
				nParam = 0;
				foreach (ConstSpecialEffect e in effect) {
					if (list.Contains((int)e.param1)) {
						nParam += e.param2;
					}
				}
				rate.Add(nParam);
			}
			if (attacker != null && attacker.isExistSpecialEffect(BattleActorData.SpecialEffect.IncreasePassiveDamage)) {
				foreach (ConstPassiveSkill skill in deffender.GetPassiveSkillList()) {
					if (skill != null && attacker.isExistSpecialEffect(BattleActorData.SpecialEffect.IncreasePassiveDamage, skill.id)) {
						rate.Add(attacker.GetSpecialEffectParam1(BattleActorData.SpecialEffect.IncreasePassiveDamage, skill.id));
						break;
					}
				}
			}
		}
		rate.BlockEnd();

		// パッシブ：フォーメーションコンボの効果で、防御力down
		if (deffender.actorID.isPlayer) {
			if (BattleData.Instance.nFormationComboKind == 2 || BattleData.Instance.nFormationComboKind == 4) {
				int nPower = BattleData.Instance.nFormationComboEffect;
				if (nPower > 0) {
					rate.Add(-nPower);
				}
			}
		}
		rate.BlockEnd();

		// 防御力弱体
		if (!isWeapon && !isFix && nRateDiff <= 0) {
			// 防御弱体減少
			int nDec = deffender.GetDeffenceWeakening();
			if (nDec > 0) {
				rate.Add(nDec);
			}
		}
		rate.BlockEnd();

		fPowerResult = rate.rate;
		nDamage = (int)(nDamage * rate.rate + 0.5f);

		// パッシブ：被ダメ減少
		nDamage -= ConstPassiveSkill.GetTotalEffect(deffender.GetPassiveEffectList(PassiveSkillEffectID.ReduceDamageTaken, attacker));
		// パッシブ：ダメ無効
		{
			int nWater = ConstPassiveSkill.GetTotalEffect(deffender.GetPassiveEffectList(PassiveSkillEffectID.NullifyDamageTaken, attacker));
			if (nWater > 0 && nDamage <= nWater) { nDamage = 0; }
		}

		// スぺエフの防御補正。まず最初に最後に乗算する形で補正値を求める。
		if (nRateDiff > 0) {
			nDamage = (int)((ulong)((long)nDamage * (long)nRateDiff) / 100);
		}

		if (nDamage < 5) {
			// 0の場合も考慮して最大値を取る
			nDamage = GameMath.btlRand((uint)Mathf.Max(nDamage, 1), 5);
		}

		// 負の値にする必要がある場合
		if (nRateDiff > 0) {
			nDamage = -nDamage;
		}

		return nDamage;
	}

	private int CalcHealPoint(BattleActorData healer, BattleActorData target, float fRate, float fRate2, bool isWeapon, bool isSkill, ConstSpecialEffectWork seWork, int baseHeal = 0)
	{
		if (fRate < 0.0001f) { return 0; }

		// 基礎計算
		int nHeal;

		bool isFix = false;
		int nParam = 0;
		// HP１００％回復
		ConstSpecialEffect[] effect = seWork.Get(SpecialEffectType.RateDamage, target);
		if (effect != null) {
			nParam = 0;
			foreach (ConstSpecialEffect e in effect) {
				nParam += e.param1;
			}
			nHeal = ((target.GetMaxHP() - target.GetHP()) * nParam + 99) / 100;
			isFix = true;
		} else {
			ConstSpecialEffect[] effect2 = seWork.Get(SpecialEffectType.RateDamage2, target);
			if (effect2 != null) {
				nParam = 0;
				foreach (ConstSpecialEffect e in effect2) {
					nParam += e.param1;
				}
				nHeal = (target.GetMaxHP() * nParam + 99) / 100;
				isFix = true;
			} else {
				// 攻撃力依存
				if (healer != null) {
					nHeal = (int)(healer.GetAttack(isWeapon) * fRate * (GameMath.btlRandF() * 0.1f - 0.05f + 1.0f) + 0.5f);
				} else {
					nHeal = (int)(baseHeal * fRate * (GameMath.btlRandF() * 0.1f - 0.05f + 1.0f) + 0.5f);
				}
			}
		}
		nHeal = Mathf.RoundToInt(nHeal * fRate2);

		CalcRate rate = new CalcRate();
		if (!isFix) {
			// プレイヤー完結
			if (healer != null) {
				if (!isWeapon) {
					rate.Add(ConstPassiveSkill.GetTotalEffect(target.GetPassiveEffectList(PassiveSkillEffectID.HealPointEffect, target)));
					rate.Add(ConstPassiveSkill.GetTotalEffect(healer.GetPassiveEffectList(PassiveSkillEffectID.IncreaseHeal, target)));
					rate.Add(ConstPassiveSkill.GetTotalEffect(GetFriendActors(healer).GetPassiveEffectList(PassiveSkillEffectID.IncreaseHealAll, target)));
				}
				rate.BlockEnd();

				// フォーメーションコンボ場外補正効果
				if (healer.actorID.isPlayer) {
					BattlePlayerData player = healer as BattlePlayerData;
					if (player != null && !isWeapon) {
						int nCombo = CalcSkillComboEffect(healer, isSkill);
						rate.Add(nCombo);
					}
				}
				rate.BlockEnd();
			} else {
				// 戦神からだと増減しか関与しない
				rate.Add(ConstPassiveSkill.GetTotalEffect(BattleActorDataExtension.GetPassiveEffectList(calcPlayerData, PassiveSkillEffectID.IncreaseWarGodEffect, target)));
				rate.BlockEnd();
			}
		}

		nHeal = rate.Calc(nHeal);

		// 0の場合も考慮して最大値を取る
		if (nHeal < 5) {
			nHeal = GameMath.btlRand((uint)Mathf.Max(nHeal, 1), 5);
		}

		return nHeal;
	}

	private BattleTurnResultAction.Action Heal(BattleActorData healer, BattleActorData healerParent, BattleActorData.ExtensionParam[] target, ConstPlayerSkill.ActionAddInfo addInfo, bool isWeapon, bool isSkill, ref int weaponWaitAdd, bool isHeal, int nActionIndex, int baseHeal = 0)
	{
		ConstSpecialEffectWork seWork = this.__specialEffectWork;
		seWork.Set(addInfo.specialEffect,
					BattleActorData.GetPlayerList(), BattleActorData.GetEnemyList(),
					healer, healerParent);

		// 条件処理
		bool[] isConditionTarget = null;
		int nHealNum = target.Length;
		if (addInfo.condition != null && addInfo.condition.target == ConstBattleCondition.Target.Target) {
			isConditionTarget = new bool[target.Length];
			nHealNum = 0;
			for (int i = 0; i < target.Length; i++) {
				isConditionTarget[i] = addInfo.condition.isConditionTrue(null, null, healer, healer, target[i].actor, addInfo.nConditionRand);
				if (isConditionTarget[i]) {
					nHealNum++;
				}
			}
		}

		BattleTurnResultAction.ActionHeal action = new BattleTurnResultAction.ActionHeal();
		action.heal = new BattleTurnResultAction.ActionHeal.Heal[nHealNum];

		float fPointFxTotal = 0.0f;
		BattleTurnResult_CalcSpecialEffect specialEffectCalc = new BattleTurnResult_CalcSpecialEffect();
		specialEffectCalc.Set(addInfo.specialEffect, BattleActorData.GetPlayerList(), BattleActorData.GetEnemyList(),
			healer, healerParent);

		int nNum = 0;
		for (int i = 0; i < target.Length; i++) {
			// 条件付きの場合の対象外を除く。
			if (isConditionTarget != null && !isConditionTarget[i]) { continue; }

			// 回復
			int nHeal = 0;
			bool isCantHeal = target[i].actor.isExistSpecialEffect(BattleActorData.SpecialEffect.CantHeal);
			if (!isCantHeal) {
				nHeal = CalcHealPoint(healer, target[i].actor, addInfo.fRate, target[i].paramF, isWeapon, isSkill, seWork, baseHeal);
			}

			//プレイヤーが回復した場合
			bool isZombi = target[i].actor.isExistSpecialEffect(BattleActorData.SpecialEffect.Zombie);
			if ((healer != null) && target[i].actor.actorID.isPlayer && !isZombi) {
				GameWorkData.Instance.battleEvaluation.nRecover += nHeal;
			}

			specialEffectCalc.Process(healer, target[i].actor, true, this, false);
			action.heal[nNum].actor = target[i].actor.actorID;
			action.heal[nNum].actionIndex = nActionIndex;
			action.heal[nNum].nHeal = nHeal;

			if (isZombi && !isCantHeal) {
				action.heal[nNum].bIsDamage = true;
				nHeal = -nHeal;
			}
			float fPointFx = target[i].actor.Heal(nHeal, true);

			if (isHeal) {
				action.heal[nNum].weaponWaitAdd = CorrectWeaponAdd((int)(50.0f * fPointFx + 0.5f), target[i].actor);
				fPointFxTotal += fPointFx;
			} else {
				action.heal[nNum].weaponWaitAdd = CorrectWeaponAdd(20, target[i].actor);
			}

			nNum++;
		}

		if (isHeal) {
			if (fPointFxTotal > 2.0f) { fPointFxTotal = 2.0f; }
			weaponWaitAdd = (int)(100.0f * fPointFxTotal + 0.5f);
		} else {
			weaponWaitAdd = 20;
		}

		// 攻撃時追加効果
		specialEffectCalc.Output(actionAdditional, false);

		return action;
	}

	private BattleTurnResultAction.Action Charge(BattleActorData actor, float fRate, ref int weaponWaitAdd)
	{
		BattleTurnResultAction.ActionCharge action = new BattleTurnResultAction.ActionCharge();
		action.nCharge = (int)(fRate * 100.0f + 0.5f);
		actor.Charge((int)(fRate * 100.0f + 0.5f));

		weaponWaitAdd = 80;

		return action;
	}

	private BattleTurnResultAction.Action AttackSupport(BattleActorData actor, BattleActorData[] target, float fRate, bool isSkill, ref int weaponWaitAdd)
	{
		BattleTurnResultAction.ActionAttackSupport action = new BattleTurnResultAction.ActionAttackSupport();
		action.attackSupport = new BattleTurnResultAction.ActionAttackSupport.AttackSupport[target.Length];

		for (int i = 0; i < target.Length; i++) {
			int nAdd = (int)(fRate * 100.0f + 0.5f);
			int nCombo = CalcSkillComboEffect(actor, isSkill);
			nAdd = nAdd * (nCombo + 100) / 100;

			action.attackSupport[i].actor = target[i].actorID;
			action.attackSupport[i].nAttackSupport = nAdd;
			action.attackSupport[i].weaponWaitAdd = CorrectWeaponAdd(20, target[i]);
			target[i].AttackSupport(nAdd);

			// 戦闘評価
			for (int j = 0; j < 10; j++) {
				if (GameWorkData.Instance.battleEvaluation.auPlayerUniqueID[j] == ((BattlePlayerData)target[i]).playerData.uniqueID) {
					GameWorkData.Instance.battleEvaluation.anPlayerSupportCount[j]++;
				}
			}
		}

		weaponWaitAdd = 20;

		return action;
	}

	private BattleTurnResultAction.Action DeffenceSupport(BattleActorData actor, BattleActorData[] target, float fRate, bool isSkill, ref int weaponWaitAdd)
	{
		BattleTurnResultAction.ActionDeffenceSupport action = new BattleTurnResultAction.ActionDeffenceSupport();
		action.deffenceSupport = new BattleTurnResultAction.ActionDeffenceSupport.DeffenceSupport[target.Length];

		for (int i = 0; i < target.Length; i++) {
			int nAdd = (int)(fRate * 100.0f + 0.5f);
			int nCombo = CalcSkillComboEffect(actor, isSkill);
			nAdd = nAdd * (nCombo + 100) / 100;

			action.deffenceSupport[i].actor = target[i].actorID;
			action.deffenceSupport[i].nDeffenceSupport = nAdd;
			action.deffenceSupport[i].weaponWaitAdd = CorrectWeaponAdd(20, target[i]);
			target[i].DeffenceSupport(nAdd);

			// 戦闘評価
			for (int j = 0; j < 10; j++) {
				if (GameWorkData.Instance.battleEvaluation.auPlayerUniqueID[j] == ((BattlePlayerData)target[i]).playerData.uniqueID) {
					GameWorkData.Instance.battleEvaluation.anPlayerSupportCount[j]++;
				}
			}
		}

		weaponWaitAdd = 20;

		return action;
	}

	private BattleTurnResultAction.Action BothSupport(BattleActorData actor, BattleActorData[] target, float fRate, bool isSkill, ref int weaponWaitAdd)
	{
		BattleTurnResultAction.ActionBothSupport action = new BattleTurnResultAction.ActionBothSupport();
		action.bothSupport = new BattleTurnResultAction.ActionBothSupport.BothSupport[target.Length];

		for (int i = 0; i < target.Length; i++) {
			int nAdd = (int)(fRate * 100.0f + 0.5f);
			int nCombo = CalcSkillComboEffect(actor, isSkill);
			nAdd = nAdd * (nCombo + 100) / 100;

			action.bothSupport[i].actor = target[i].actorID;
			action.bothSupport[i].nAttackSupport = nAdd;
			action.bothSupport[i].nDeffenceSupport = nAdd;
			action.bothSupport[i].weaponWaitAdd = CorrectWeaponAdd(20, target[i]);
			target[i].AttackSupport(nAdd);
			target[i].DeffenceSupport(nAdd);

			// 戦闘評価
			for (int j = 0; j < 10; j++) {
				if (GameWorkData.Instance.battleEvaluation.auPlayerUniqueID[j] == ((BattlePlayerData)target[i]).playerData.uniqueID) {
					GameWorkData.Instance.battleEvaluation.anPlayerSupportCount[j]++;
				}
			}
		}

		weaponWaitAdd = 20;

		return action;
	}

	private BattleTurnResultAction.Action Cover(BattleActorData actor, BattleActorData[] target, float fRate, ref int weaponWaitAdd)
	{
		BattleTurnResultAction.ActionCover action = new BattleTurnResultAction.ActionCover();
		action.cover = new BattleTurnResultAction.ActionCover.Cover[target.Length];

		for (int i = 0; i < target.Length; i++) {
			int nAdd = (int)(fRate * 100.0f + 0.5f);

			action.cover[i].actor = target[i].actorID;
			action.cover[i].nCover = nAdd;
			action.cover[i].weaponWaitAdd = CorrectWeaponAdd(20, target[i]);
			target[i].Cover(nAdd);
		}

		weaponWaitAdd = 25;

		return action;
	}

	private BattleTurnResultAction.Action AttackWeakening(BattleActorData attacker, BattleActorData[] enemyList, float fRate, ref int weaponWaitAdd)
	{
		BattleTurnResultAction.ActionAttackWeakening action = new BattleTurnResultAction.ActionAttackWeakening();
		action.attackWeakening = new BattleTurnResultAction.ActionAttackWeakening.AttackWeakening[enemyList.Length];

		for (int i = 0; i < enemyList.Length; i++) {
			int nAdd = (int)(fRate * 100.0f + 0.5f);

			action.attackWeakening[i].actor = enemyList[i].actorID;
			action.attackWeakening[i].nAttackWeakening = nAdd;
			enemyList[i].AttackWeakening(nAdd);
		}

		return action;
	}

	private BattleTurnResultAction.Action DeffenceWeakening(BattleActorData attacker, BattleActorData[] enemyList, float fRate, ref int weaponWaitAdd)
	{
		BattleTurnResultAction.ActionDeffenceWeakening action = new BattleTurnResultAction.ActionDeffenceWeakening();
		action.deffenceWeakening = new BattleTurnResultAction.ActionDeffenceWeakening.DeffenceWeakening[enemyList.Length];

		for (int i = 0; i < enemyList.Length; i++) {
			int nAdd = (int)(fRate * 100.0f + 0.5f);

			action.deffenceWeakening[i].actor = enemyList[i].actorID;
			action.deffenceWeakening[i].nDeffenceWeakening = nAdd;
			enemyList[i].DeffenceWeakening(nAdd);
		}

		return action;
	}

	private BattleTurnResultAction.Action BothWeakening(BattleActorData attacker, BattleActorData[] enemyList, float fRate, ref int weaponWaitAdd)
	{
		BattleTurnResultAction.ActionBothWeakening action = new BattleTurnResultAction.ActionBothWeakening();
		action.bothWeakening = new BattleTurnResultAction.ActionBothWeakening.BothWeakening[enemyList.Length];

		for (int i = 0; i < enemyList.Length; i++) {
			int nAdd = (int)(fRate * 100.0f + 0.5f);

			action.bothWeakening[i].actor = enemyList[i].actorID;
			action.bothWeakening[i].nAttackWeakening = nAdd;
			action.bothWeakening[i].nDeffenceWeakening = nAdd;
			enemyList[i].AttackWeakening(nAdd);
			enemyList[i].DeffenceWeakening(nAdd);
		}

		return action;
	}

	private BattleTurnResultAction.Action Resurrect(
		BattleEnemyData enemy, BattleEnemyData enemyParent,
		BattlePlayerData[] playerData, BattleEnemyData[] enemyData,
		ConstEnemySkill skill, BattleActorData[] targetActor,
		int specialSkillIndex, int nHPCost = 0)
	{
		BattleActorData[] target = skill.specialSkill[specialSkillIndex].GetTarget(playerData, enemyData, enemy, enemyParent,
			targetActor, ConstEnemySpecialSkill.TargetSelect.DeadOnly);

		if (target != null) {
			BattleTurnResultAction.ActionResurrect action = new BattleTurnResultAction.ActionResurrect();
			action.resurrect = new BattleTurnResultAction.ActionResurrect.Resurrect[target.Length];

			for (int i = 0; i < target.Length; i++) {
				action.resurrect[i].actor = target[i].actorID;
				action.resurrect[i].nHP = (int)(target[i].GetMaxHP() * skill.powerSpecial[specialSkillIndex] + 0.5f);
				if (action.resurrect[i].nHP < 1) {
					action.resurrect[i].nHP = 1;
				}
				target[i].Resurrect(action.resurrect[i].nHP);
				if (nHPCost > 0) {
					action.userActor = enemy.actorID;
					action.nHPCost += Mathf.FloorToInt(nHPCost / 100.0f * action.resurrect[i].nHP + 0.5f);
				}
			}
			if (action.nHPCost > 0) {
				if (enemyParent != null) { enemyParent.Damage(action.nHPCost, false); }
				else { enemy.Damage(action.nHPCost, false); }
			}
			BattleEnemyDataExtension.UpdateLine(enemyData);

			return action;
		}

		return null;
	}

	private BattleTurnResultAction.Action Summon(BattleEnemyData attacker,
		BattleEnemyData[] enemyList, ConstEnemySkill skill, int specialSkillIndex)
	{
		int nParam = 0;
		ConstEnemySpecialSkill.Target target = skill.specialSkill[specialSkillIndex].target;
		switch (target) {
		case ConstEnemySpecialSkill.Target.LineFront2: nParam = -2; break;
		case ConstEnemySpecialSkill.Target.LineFront1: nParam = -1; break;
		case ConstEnemySpecialSkill.Target.LineSame: nParam = 0; break;
		case ConstEnemySpecialSkill.Target.LineBack1: nParam = 1; break;
		case ConstEnemySpecialSkill.Target.LineBack2: nParam = 2; break;
		}
		int nSummon = skill.specialSkill[specialSkillIndex].targetNum;

		if (nSummon > 0) {
			BattleTurnResultAction.ActionSummon action = new BattleTurnResultAction.ActionSummon();
			action.summon = new BattleTurnResultAction.ActionSummon.Summon[nSummon];

			int i, nSum = 0;
			for (i = 0; i < nSummon; i++) {
				// 縦横とも
				int nLine = (int)attacker.nLineOrg + nParam;
				if (nLine < 0) { nLine = 0; }
				else if (nLine >= 3) { nLine = 2; }
				// 前方からに聞く場合は、空いているラインを開ける。
				if (nParam < 0) {
					int[] nLineNum = enemyList.GetLineEnemyNum();
					if (nLineNum != null) {
						while (nLineNum[nLine] <= 0 && nLine < 2) { nLine++; }
					}
				}

				int nID = skill.specialSkill[specialSkillIndex].effectParam;

				// ここで召喚対象の取得
				int nLevel = (int)(attacker.nLevel * skill.powerSpecial[specialSkillIndex] + 0.5f);
				if (nLevel < 1) { nLevel = 1; }
				int nLine2 = nLine;
				BattleEnemyData enemy = enemyList.Summon(nID, nLevel, (EnemyLine)nLine, out nLine2);

				if (enemy != null) {
					action.summon[nSum].line = (EnemyLine)nLine;
					action.summon[nSum].nID = nID;
					action.summon[nSum].nLevel = nLevel;
					nSum++;
				}
			}
			enemyList.UpdateLine();

			if (nSum == 0) {
				return null;		// 一匹も召喚できない
			}

			if (nSum < nSummon) {
				BattleTurnResultAction.ActionSummon.Summon[] temp = action.summon;
				action.summon = new BattleTurnResultAction.ActionSummon.Summon[nSum];
				for (i = 0; i < nSum; i++) {
					action.summon[i] = temp[i];
				}
			}

			return action;
		}

		return null;
	}

	private BattleTurnResultAction.Action Change(BattleEnemyData attacker,
		BattleEnemyData[] enemyList, ConstEnemySkill skill, int specialSkillIndex)
	{
		BattleTurnResultAction.ActionChange action = new BattleTurnResultAction.ActionChange();

		action.nID = skill.rate[0];
		ConstEnemyData data = ConstData.Instance.enemyStaticData[action.nID];
		if (data == null) { return null; }
		int nMaxHP = data.GetMaxHP(attacker.GetLevel());

		int nHP = nMaxHP;
		int nParam = skill.specialSkill[specialSkillIndex].effectParam;

		switch (nParam) {
		case 0:
			// そのままの割合
			nHP = Mathf.RoundToInt((float)nHP * (float)skill.rate[1] * 0.01f);
			break;
		case 1:
			// キャラの割合で変化させる
			float fPar = (float)attacker.GetHP() / (float)attacker.GetMaxHP();
			nHP = Mathf.RoundToInt(nHP * fPar * skill.rate[1] * 0.01f);
			break;
		default:
			break;
		}

		action.nHP = GameMath.MinMax<int>(nHP, 1, nMaxHP);

		action.nBGM = skill.rate[2];

		action.nEffectType = skill.horizonRandom;

		attacker.Reset(action.nID);

		int nCurrMaxHP = attacker.GetMaxHP();
		// After Reset, HP is capped at the new current max, so the scaled value is kept when it
		// fits within that max.
		if (action.nHP > nCurrMaxHP) {
			action.nHP = nCurrMaxHP;
		}
		attacker.nHP = action.nHP;

		return action;
	}

	private BattleTurnResultAction.Action SummonPlayer(BattleActorData attacker, BattlePlayerData[] playerList,
		BattleActorData.ActorType actorType, float fLevelRate, int nPlayerID, int nSummon, PlayerPosID[] posList)
	{
		if (nSummon > 0) {
			if (posList == null) {
				PosIDFlag posIDFlag = new PosIDFlag();
				posIDFlag.Reset(true);
				for (int i = 0; i < playerList.Length; i++) {
					if (playerList[i] != null && !playerList[i].isDeadTurnStart) {
						posIDFlag.Clear(playerList[i].posID);
					}
				}
				posList = posIDFlag.GetSetList();
			}

			if (posList == null) {
				return null;
			}

			int nPosNum = posList.Length;

			BattleTurnResultAction.ActionSummonPlayer action = new BattleTurnResultAction.ActionSummonPlayer();
			action.summon = new BattleTurnResultAction.ActionSummonPlayer.SummonPlayer[nSummon];

			int nCount = 0;

			int nLevel = (int)(attacker.GetLevel() * fLevelRate + 0.5f);
			if (nLevel < 1) { nLevel = 1; }

			for (int i = 0; i < nSummon; i++) {
				if (nPosNum > 0) {
					int nAdd = GameMath.btlRand(nPosNum);
					int nPosID;
					BattlePlayerData player = playerList.Add(nPlayerID, nLevel, posList[nAdd], actorType, out nPosID);

					action.summon[nCount].nID = nPlayerID;
					action.summon[nCount].nLevel = nLevel;
					action.summon[nCount].posID = posList[nAdd];
					action.summon[nCount].actorType = actorType;
					nCount++;

					posList[nAdd] = posList[--nPosNum];
				}
			}

			if (nCount == 0) {
				return null;		// 一匹も召喚できない
			}

			if (nCount < nSummon) {
				BattleTurnResultAction.ActionSummonPlayer.SummonPlayer[] temp = action.summon;
				action.summon = new BattleTurnResultAction.ActionSummonPlayer.SummonPlayer[nCount];
				for (int i = 0; i < nCount; i++) {
					action.summon[i] = temp[i];
				}
			}

			return action;
		}

		return null;
	}

	private BattleTurnResultAction.Action ResurrectPlayer(BattlePlayerData[] playerList,
		BattlePlayerData[] deadPlayerList, float fHPRate, PlayerPosID[] posList)
	{
		BattlePlayerData[] dead = System.Array.FindAll(deadPlayerList, x => x != null);
		if (dead.Length <= 0) {
			dead = playerList.GetDeadMembers();
		}
		if (dead.Length <= 0) {
			return null;
		}

		BattlePlayerData[] currDead = playerList.GetDeadMembers();
		for (int i = 0; i < currDead.Length; i++) {
			BattlePlayerData bpd = currDead[i];
			if (!bpd.isFriend) {
				ulong id = bpd.playerData.uniqueID;
				if (!GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Contains(id)) {
					GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Add(id);
				}
			}

			if (Array.FindIndex(deadPlayerList, x => x != null && x.playerData.uniqueID == bpd.playerData.uniqueID) < 0) {
				int emptyIdx = Array.FindIndex(deadPlayerList, x => x == null);
				if (emptyIdx >= 0 && emptyIdx < deadPlayerList.Length) {
					deadPlayerList[emptyIdx] = bpd;
				}
			}
		}

		// btlRand(dead.Length) is used as the index, so any dead player can be chosen.
		BattlePlayerData resurrectPlayer = dead[GameMath.btlRand(dead.Length)];

		BattleTurnResultAction.ActionResurrectPlayer action = new BattleTurnResultAction.ActionResurrectPlayer();
		if (System.Array.FindAll(playerList, x => x != null && !x.isDead && x.isNormalActor).Length < BattleData.Instance.nStartingPlayerNum) {
			if (posList == null) {
				PosIDFlag posIDFlag = new PosIDFlag();
				posIDFlag.Reset(true);
				for (int i = 0; i < playerList.Length; i++) {
					if (playerList[i] != null) {
						posIDFlag.Clear(playerList[i].posID);
					}
				}
				posList = posIDFlag.GetSetList();
			}

			if (posList == null) {
				return null;
			}

			int nPosNum = posList.Length;

			if (nPosNum > 0) {
				int i = GameMath.btlRand(nPosNum);
				int nPosID;
				BattlePlayerData resurrect = playerList.Add(resurrectPlayer, posList[i], out nPosID);
				if (resurrect != null) {
					action.targetPlayer = resurrect;
					action.targetPlayer.SetHP(Mathf.FloorToInt(resurrect.GetMaxHP() * fHPRate + 0.5f));
					action.targetPlayer.ClearSpecialEffect();
					action.posID = posList[i];
					int deadIdx = Array.FindIndex(deadPlayerList, x => x != null && x.playerData.uniqueID == resurrect.playerData.uniqueID);
					if (deadIdx >= 0) {
						deadPlayerList[deadIdx] = null;
					}
					if (GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Contains(resurrect.playerData.uniqueID)) {
						GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Remove(resurrect.playerData.uniqueID);
					}
					return action;
				}
			}
		}

		if (BattleData.Instance.subPlayerData != null) {
			int emptyIdx = Array.FindIndex(BattleData.Instance.subPlayerData, x => x == null);
			if (emptyIdx >= 0) {
				action.targetPlayer = resurrectPlayer;
				action.targetPlayer.SetHP(Mathf.FloorToInt(resurrectPlayer.GetMaxHP() * fHPRate + 0.5f));
				action.targetPlayer.ClearSpecialEffect();
				action.posID = PlayerPosID.InvalidPos;
				int deadIdx = Array.FindIndex(deadPlayerList, x => x != null && x.playerData.uniqueID == resurrectPlayer.playerData.uniqueID);
				if (deadIdx >= 0) {
					deadPlayerList[deadIdx] = null;
				}
				if (GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Contains(resurrectPlayer.playerData.uniqueID)) {
					GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Remove(resurrectPlayer.playerData.uniqueID);
				}
				return action;
			}
		}

		return null;
	}

	// 1ターン分の計算
	public void Calc(BattlePlayerData[] playerData, BattleEnemyData[] enemyData, BattlePlayerData[] deadPlayerData)
	{
		for (int i = 0; i < playerData.Length; i++) {
			if (playerData[i] != null) { playerData[i].ClearPassiveRands(); }
		}
		for (int i = 0; i < enemyData.Length; i++) {
			if (enemyData[i] != null) { enemyData[i].ClearPassiveRands(); }
		}

		calcPlayerData = playerData;
		calcEnemyData = enemyData;
		BattleActorData.calcPlayerData = playerData;
		BattleActorData.calcEnemyData = enemyData;

		ArrayList weaponOrder = new ArrayList();
		ArrayList actionOrder = new ArrayList();

		// 戦神の取得
		WarGodData warGod = null;
		if (GameWorkData.Instance.stage.assaultEvent) {
			if (!GameWorkData.Instance.stage.assaultDungeonDetail.IsHellConditionValid() || !GameWorkData.Instance.stage.assaultDungeonDetail.HasHellConditionType(HellConditionType.NoWarGod)) {
				if (GameWorkData.Instance.nSelectedWarGod > 0) {
					warGod = WarGodDataExtension.Get(GameData.Instance.warGodData, GameWorkData.Instance.nSelectedWarGod);
				}
			}
		} else if (!GameWorkData.Instance.stage.dungeonDetail.IsTutorialDungeon()) {
			if (GameWorkData.Instance.stage.dungeonDetail.subDungeon == null
				|| !GameWorkData.Instance.stage.dungeonDetail.subDungeon.IsHellConditionValid(WorldType.Auto)
				|| !GameWorkData.Instance.stage.dungeonDetail.subDungeon.HasHellConditionType(HellConditionType.NoWarGod)) {
				if (GameWorkData.Instance.nSelectedWarGod > 0 && GameWorkData.Instance.stage.dungeonDetail.nExpeditionSpecialID == 0) {
					warGod = WarGodDataExtension.Get(GameData.Instance.warGodData, GameWorkData.Instance.nSelectedWarGod);
				}
			}
		}

		// プレイヤーの行動順とスキル位置
		int nSkillPlayer = 0;
		PlayerPosID[] skillPos = new PlayerPosID[4];
		int[] skillPlayerID = new int[4];
		actionCreate.Clear();
		int nWeaponCombo = 0;
		for (int i = 0; i < playerData.Length; i++) {
			if (playerData[i] != null && playerData[i].isLiving) {
				ActionOrder order = new ActionOrder();
				order.actorID.isPlayer = true;
				order.actorID.nActorID = i;
				order.score = GetSpeedScore(playerData[i]);
				actionOrder.Add(order);

				if (playerData[i].isSkillPos((BattleSkillPos)null, false) && !playerData[i].isSpy && playerData[i].playerData.skill != null) {
					skillPos[nSkillPlayer] = playerData[i].posID;
					skillPlayerID[nSkillPlayer] = playerData[i].playerData.id;
					nSkillPlayer++;
				}
			}
		}

		// フォーメーションコンボ
		if (nSkillPlayer >= 3) {
			int nDir;
			FormationCombo formationCombo = GetFormationCombo(skillPos, nSkillPlayer, BattleData.Instance.sFormationComboPosID, out nDir);
			switch (formationCombo) {
			case FormationCombo.Column:
			case FormationCombo.Row:
			case FormationCombo.Slanting:
				GameWorkData.Instance.battleEvaluation.nFormation3Combo++;
				break;
			case FormationCombo.Square:
			case FormationCombo.Circle:
				GameWorkData.Instance.battleEvaluation.nFormation4Combo++;
				break;
			}
			if (formationCombo != FormationCombo.None) {
				GameWorkData.Instance.battleEvaluation.formationComboFlag |= (byte)(1 << (int)formationCombo);
			}
			BattleData.Instance.nFormationComboKind = (byte)formationCombo;

			if (formationCombo != FormationCombo.None) {
				BattleData.Instance.nFormationComboEffect = CalcFormationComboEffect(formationCombo);
				int nBoost = 0;
				for (int i = 0; i < playerData.Length; i++) {
					if (playerData[i] != null && playerData[i].isValid() && playerData[i].isLiving) {
						nBoost += ConstPassiveSkill.GetTotalEffect(playerData[i].GetPassiveEffectList(PassiveSkillEffectID.IncreaseFormationComboEffect));
					}
				}
				if (nBoost > 0) {
					BattleData.Instance.nFormationComboEffect = (BattleData.Instance.nFormationComboEffect * (100 + nBoost) + 50) / 100;
				}
				BattleLog.WriteFormationCombo(formationCombo, BattleData.Instance.nFormationComboEffect);
			} else {
				BattleData.Instance.nFormationComboEffect = 0;
			}

			// 麻痺効果
			if (formationCombo == FormationCombo.Slanting || formationCombo == FormationCombo.Circle) {
				List<BattleTurnResultAction.ActionAddEffect.SpecialEffect> paralyseList = new List<BattleTurnResultAction.ActionAddEffect.SpecialEffect>();
				for (int i = 0; i < enemyData.Length; i++) {
					if (enemyData[i] != null && enemyData[i].isLiving) {
						int nRegist = ConstPassiveSkill.GetTotalEffect(enemyData[i].GetPassiveEffectList(PassiveSkillEffectID.Regist_FormationComboParalysis));
						if (GameMath.btlRand(100) < BattleData.Instance.nFormationComboEffect - nRegist) {
							enemyData[i].SetParalysis();
							BattleLog.WriteParalysis(enemyData[i]);
							BattleTurnResultAction.ActionAddEffect.SpecialEffect paralyse = new BattleTurnResultAction.ActionAddEffect.SpecialEffect();
							paralyse.actor = enemyData[i].actorID;
							paralyse.effect = new ConstSpecialEffectSub();
							paralyse.effect.effect = SpecialEffectType.Paralyse;
							paralyse.effect.param3 = 1;
							paralyseList.Add(paralyse);
						}
					}
				}
				if (paralyseList.Count > 0) {
					BattleTurnResultAction.ActionAddEffect addEffect = new BattleTurnResultAction.ActionAddEffect();
					addEffect.specialEffect = paralyseList.ToArray();
					BattleTurnResultAction.ActionRoot paralyseRoot = new BattleTurnResultAction.ActionRoot(BattleTurnResultAction.ActionRoot.Type.Normal);
					paralyseRoot.actions = new BattleTurnResultAction.Action[1];
					paralyseRoot.actions[0] = addEffect;
					paralyseRoot.effect = new EffectDispData(1, ConstData.Instance.effectConversionTable[1].nEffectDataID);
					AddActionRoot(paralyseRoot);
				}
			}
		}

		actionAdditional = new ArrayList();

		// 戦神（ターン開始時）
		if (warGod != null) {
			if (warGod.nTriggerCount == 0 || GameWorkData.Instance.nWarGodUseCount < warGod.nTriggerCount) {
				if (warGod.warGod.triggerTiming == ConstWarGodData.TriggerTiming.TurnStart) {
					WarGodTrigger(warGod, playerData, enemyData, deadPlayerData);
				}
			}
		}

		bool isEnemyAllDead = false;
		enemyData.UpdateLine();
		SetForceDestroy(enemyData);
		if (enemyData.GetLivingMemberNum() <= 0) {
			isEnemyAllDead = true;
		}

		// 武器コンボ
		bool isWeaponUse = false;
		for (int i = 0; i < playerData.Length; i++) {
			if (playerData[i] != null && playerData[i].isValid() && playerData[i].isLiving) {
				playerData[i].nComboWeaponUse = -1;
				if (playerData[i].isAdditionUseWeapon && playerData[i].isWeaponEnabledSetup) {
					isWeaponUse = true;
					playerData[i].nComboWeaponUse = 0;
				}
			}
		}

		ArrayList comboUseList = new ArrayList();
		ArrayList comboPlayerList = new ArrayList();
		if (isWeaponUse) {
			bool isContinue = true;
			for (int nCombo = 0; nCombo < 7 && isContinue; nCombo++) {
				isContinue = false;
				for (int i = 0; i < playerData.Length; i++) {
					if (playerData[i] != null && playerData[i].isValid() && playerData[i].isLiving && playerData[i].isAdditionUseWeapon && playerData[i].nComboWeaponUse == nCombo) {
						BattleTurnResultWeaponCombo.ActionComboUse comboUse = new BattleTurnResultWeaponCombo.ActionComboUse(playerData[i].actorID, nCombo);
						comboUseList.Add(comboUse);
						// 上下左右に連結
						for (int nDir = 0; nDir < 4; nDir++) {
							int nX = 0;
							int nY = 0;
							switch (nDir) {
							case 0: nX = -1; break;
							case 1: nX = 1; break;
							case 2: nY = -1; break;
							case 3: nY = 1; break;
							}
							BattlePlayerData link = playerData.GetPlayerFromPos(playerData[i].posID.x + nX, playerData[i].posID.y + nY, true);
							if (link != null && link.weapon != null && !link.isExistSpecialEffect(BattleActorData.SpecialEffect.WeaponCantUse) && !link.isAdditionUseWeapon && link.nComboWeaponUse < 0) {
								comboUse.connect.Add(new BattleTurnResultWeaponCombo.ActionConnect(playerData[i].actorID, link.actorID, (nDir < 2), nX + nY, nCombo));
								link.AddWeaponWait_Combo();
								comboPlayerList.Add(link);
								if (link.isWeaponEnabledSetup) {
									link.isAdditionUseWeapon = true;
									link.nComboWeaponUse = nCombo + 1;
									isContinue = true;
								}
							}
						}
					}
				}
			}
		}
		for (int i = 0; i < comboPlayerList.Count; i++) {
			BattlePlayerData comboPlayer = comboPlayerList[i] as BattlePlayerData;
			comboPlayer.ResetWeaponWait_BeforeCombo();
		}
		comboPlayerList.Clear();

		if (comboUseList.Count > 0) {
			for (int i = 0; i < comboUseList.Count; i++) {
				BattleTurnResultWeaponCombo.ActionComboUse comboUse = comboUseList[i] as BattleTurnResultWeaponCombo.ActionComboUse;
				if (comboUse != null) {
					ActionOrder order = new ActionOrder();
					order.score = 105000000 - i;
					order.type = ActionOrder.Type.Weapon;
					order.actorID = comboUse.actor;
					order.param = comboUse;
					weaponOrder.Add(order);
				}
			}
		}

		// 敵の行動順
		for (int i = 0; i < enemyData.Length; i++) {
			if (enemyData[i] != null && enemyData[i].isLiving) {
				ActionOrder order = new ActionOrder();
				order.actorID.isPlayer = false;
				order.actorID.nActorID = i;
				order.score = GetSpeedScore(enemyData[i]);
				actionOrder.Add(order);
				if (enemyData[i].child != null) {
					for (int j = 0; j < enemyData[i].child.Length; j++) {
						ActionOrder childOrder = new ActionOrder();
						childOrder.actorID.isPlayer = false;
						childOrder.actorID.nActorID = i;
						childOrder.actorID.nSubID = j + 1;
						childOrder.score = GetSpeedScore(enemyData[i].child[j]);
						actionOrder.Add(childOrder);
					}
				}
			}
		}

		weaponOrder.Sort();

		skillPosResult = BattleData.Instance.battleSkillPos.Duplicate();

		if (!isEnemyAllDead) {
			TurnInfo turnInfo = new TurnInfo();
			foreach (ActionOrder order in GetActionOrder(weaponOrder, actionOrder, playerData, enemyData)) {
				actionAdditional.Clear();

				BattleActorData actor = null;
				BattleActorData actorParent = null;
				int nPlayerLiving = playerData.GetLivingMemberNum();
				int nKill = 0;
				int nMulti = 1;
				turnInfo.Clear();

				if (order.actorID.isPlayer) {
					// プレイヤーの行動
					int nEnemyLiving = enemyData.GetLivingMemberNum();
					BattlePlayerData player = playerData[order.actorID.nActorID];
					GameWorkData.Instance.battleEvaluation.uLastActionPlayer = player.playerData.uniqueID;
					actor = player;
					actorParent = player;

					if (player.isLiving) {
						if (player.IsParalysis()) {
							continue;
						}

						BattleTurnResultAction.ActionRoot.Type type = BattleTurnResultAction.ActionRoot.Type.None;
						if (order.type == ActionOrder.Type.WeaponLink) {
							type = BattleTurnResultAction.ActionRoot.Type.WeaponLink;
						} else if (order.type == ActionOrder.Type.Weapon) {
							type = BattleTurnResultAction.ActionRoot.Type.Weapon;
							GameWorkData.Instance.battleEvaluation.nWeaponUseNum++;
						} else if (player.isSkillPos(skillPosResult, false) && player.playerData.skill != null) {
							type = BattleTurnResultAction.ActionRoot.Type.Skill;
						} else {
							nMulti = ConstPassiveSkill.GetTotalEffect(actor.GetPassiveEffectList(PassiveSkillEffectID.MultiAttack));
							if (nMulti < 1) { nMulti = 1; }
							type = BattleTurnResultAction.ActionRoot.Type.Normal;
						}

						// 武器の連結演出
						if (type == BattleTurnResultAction.ActionRoot.Type.Weapon) {
							BattleTurnResultWeaponCombo.ActionComboUse comboUse = order.param as BattleTurnResultWeaponCombo.ActionComboUse;
							if (comboUse != null) {
								for (int j = 0; j < comboUse.connect.Count; j++) {
									BattleTurnResultWeaponCombo.ActionConnect connect = comboUse.connect[j] as BattleTurnResultWeaponCombo.ActionConnect;
									BattleTurnResultAction.ActionWeaponLink weaponLink = new BattleTurnResultAction.ActionWeaponLink();
									weaponLink.actorTo = connect.actorTo;
									weaponLink.isHorizon = connect.isHorizon;
									weaponLink.nDir = connect.nDir;
									weaponLink.nCombo = connect.nCombo;
									BattleTurnResultAction.Action[] linkActions = new BattleTurnResultAction.Action[1];
									linkActions[0] = weaponLink;
									BattleTurnResultAction.ActionRoot linkRoot = new BattleTurnResultAction.ActionRoot(BattleTurnResultAction.ActionRoot.Type.WeaponLink);
									linkRoot.actor = order.actorID;
									linkRoot.actions = linkActions;
									AddActionRoot(linkRoot);
								}
							}
						}

						if (type != BattleTurnResultAction.ActionRoot.Type.None) {
							bool isFirst = true;
							for (int nCount = 0; nCount < nMulti; nCount++) {
								ConstPlayerSkill.ActionAddInfo[] addInfo = null;
								ConstPlayerAction[] playerAction = null;
								EffectDispData effect;
								int nWeaponAdd = 0;
								EquipItemData.Weapon weaponData = null;
								switch (type) {
								case BattleTurnResultAction.ActionRoot.Type.Weapon:
									playerAction = player.GetWeaponAction(out addInfo, nWeaponCombo);
									effect = player.GetWeaponEffect();
									weaponData = player.weapon;
									nWeaponCombo++;
									break;
								case BattleTurnResultAction.ActionRoot.Type.Skill:
									playerAction = player.GetSkillAction(out addInfo);
									effect = player.GetSkillEffect();
									nWeaponAdd += 140;
									break;
								case BattleTurnResultAction.ActionRoot.Type.Normal:
								default:
									playerAction = player.GetNormalAction(out addInfo);
									effect = player.GetNormalEffect();
									nWeaponAdd += 100;
									break;
								}

								if (playerAction != null) {
									// 攻撃を含まない場合は連続行動しない
									bool isAttack = false;
									for (int j = 0; j < playerAction.Length; j++) {
										if (playerAction[j] != null && playerAction[j].isAttack()) {
											isAttack = true;
											break;
										}
									}
									if (!isAttack) {
										nCount = nMulti - 1;
									}

									BattleActorDataExtension.StartCalcActorAction(playerData);
									BattleActorDataExtension.StartCalcActorAction(enemyData);
									BattleTurnResultAction.ActionRoot playerRoot = MakePlayerActionRoot(player, playerData, enemyData, deadPlayerData, playerAction, addInfo, type, effect, order, turnInfo, weaponData, type == BattleTurnResultAction.ActionRoot.Type.Skill, false);
									if (playerRoot != null) {
										if (playerRoot.type == BattleTurnResultAction.ActionRoot.Type.Skill) {
											skillPosResult.Clear(player.posID);
											GameWorkData.Instance.battleEvaluation.nSkillCount++;
										}
										if (isFirst) {
											playerRoot.weaponWaitAdd += CorrectWeaponAdd(nWeaponAdd, player);
										}
										if (playerRoot.type == BattleTurnResultAction.ActionRoot.Type.Weapon) {
											player.ResetWeaponWait();
											player.AddWeaponWait_Surrounding(ref playerData);
										}
										isFirst = false;
										AddActionRoot(playerRoot);
										ProcessTurnInfoPerAction(player.actorID, turnInfo, playerData, enemyData);

										// 行動追加内容があれば処理する
										if (actionAdditional.Count > 0) {
											for (int j = 0; j < actionAdditional.Count; j++) {
												AddActionRoot(actionAdditional[j] as BattleTurnResultAction.ActionRoot);
											}
											actionAdditional.Clear();
										}
									}
									UpdateLastDestroyEnemy(enemyData);
									BattleActorDataExtension.FinishCalcActorAction(playerData);
									BattleActorDataExtension.FinishCalcActorAction(enemyData);
								}
							}
						}
					}

					nKill = nEnemyLiving - enemyData.GetLivingMemberNum();
					if (GameWorkData.Instance.battleEvaluation.nSameTimeDestroyNum < nKill) {
						GameWorkData.Instance.battleEvaluation.nSameTimeDestroyNum = nKill;
					}
				} else {
					// 敵の行動
					int nPlayerLivingBefore = playerData.GetLivingMemberNum();
					BattleEnemyData enemyParent = enemyData[order.actorID.nActorID];
					actorParent = enemyParent;
					BattleEnemyData enemy = null;
					if (order.actorID.nSubID == 0) {
						enemy = enemyParent;
					} else if (enemyParent.child != null && order.actorID.nSubID <= enemyParent.child.Length) {
						enemy = enemyParent.child[order.actorID.nSubID - 1];
					}
					actor = enemy;

					if (enemyParent.IsParalysis()) {
						continue;
					}

					if (enemyParent.isLiving) {
						BattleActorData[] targetActor = null;
						if (enemy != null && !enemy.action.isValid()) {
							EnemyAlgoOne algo = enemy.enemyData.algo.Get(playerData, enemyData, enemy, enemyParent, false, out targetActor);
							if (algo.isValid()) {
								enemy.action.SetAction(enemyParent, algo);
							}
						}

						if (enemy != null && enemy.action.isValid()) {
							if (!enemy.action.skill.isDispPos() && !enemy.action.skill.hasSpecialSkill) {
								nMulti = ConstPassiveSkill.GetTotalEffect(enemy.GetPassiveEffectList(PassiveSkillEffectID.MultiAttack));
								if (nMulti < 1) { nMulti = 1; }
							}

							// 攻撃力低下計算
							if (enemy.action.getAttackUserCount() > 0) {
								PlayerPosID[] posList = enemy.action.GetPosList();
								PlayerPosID[] noPlayerPos = BattlePlayerData.GetNoPlayerPosID(playerData, posList, true);
								int[] userPos = enemy.action.GetUserPosList();
								int nReduction = 0;
								if (noPlayerPos != null) {
									for (int u = 0; u < enemy.action.getAttackUserCount(); u++) {
										for (int p = 0; p < noPlayerPos.Length; p++) {
											if (u < userPos.Length && posList[userPos[u]].x == noPlayerPos[p].x && posList[userPos[u]].y == noPlayerPos[p].y) {
												nReduction += enemy.action.getAttackUserDecreaseCount();
											}
										}
									}
									turnInfo.remainReduction = new BattleTurnResultAction.ActionRemainReduction();
									turnInfo.remainReduction.nReduction = nReduction;
								}
							}

							for (int nCount = 0; nCount < nMulti; nCount++) {
								BattleTurnResultAction.Action attackAction = null;
								BattleTurnResultAction.Action[] specialAction = new BattleTurnResultAction.Action[ConstEnemySkill.NUM_SPECIAL_SKILL];
								BattleTurnResultAction.ActionMiss missAction = null;
								int weaponWaitAdd = 0;
								BattleActorDataExtension.StartCalcActorAction(playerData);
								BattleActorDataExtension.StartCalcActorAction(enemyData);

								// 通常攻撃
								PlayerPosID[] targetPos = null;
								if (enemy.action.skill.target != null) {
									bool isMagic = enemy.action.isMagic();
									bool isMissCheck = true;
									targetPos = enemy.action.GetPosList();
									BattleActorData.ExtensionParam[] target = BattlePlayerData.GetPlayerFromPos(playerData, targetPos, enemy.action.GetRateList(), true);
									if (target != null) {
										int nWait = 0;
										attackAction = NormalAttack(enemy, enemyParent, target, isMagic, new ConstPlayerSkill.ActionAddInfo(enemy.action.skill.power, enemy.action.skill.specialEffects), null, enemy.action.skill.isDispPos(), ref nWait, 0, turnInfo, 0);
									} else if (DebugData.Instance.isMustDamage && !enemy.action.skill.isDispPos() && targetPos != null && targetPos.Length == 1) {
										SearchPosInfo[] searchInfo = GetSearchPosInfo(enemy, playerData);
										PlayerPosID[] searchPos = new PlayerPosID[1];
										int nRand = GameMath.btlRand(100);
										for (int k = 0; k < searchInfo.Length; k++) {
											if (nRand < searchInfo[k].percentage) {
												searchPos[0] = searchInfo[k].pos;
												break;
											}
										}
										target = BattlePlayerData.GetPlayerFromPos(playerData, searchPos, enemy.action.GetRateList(), true);
										if (target != null) {
											int nWait = 0;
											attackAction = NormalAttack(enemy, enemyParent, target, isMagic, new ConstPlayerSkill.ActionAddInfo(enemy.action.skill.power, enemy.action.skill.specialEffects), null, false, ref nWait, 0, turnInfo, 0);
											isMissCheck = false;
											targetPos = searchPos;
										}
									}

									// 外れた位置
									if (isMissCheck) {
										PlayerPosID[] missPos = BattlePlayerData.GetNoPlayerPosID(playerData, targetPos, true);
										if (missPos != null) {
											missAction = new BattleTurnResultAction.ActionMiss();
											missAction.pos = missPos;
											ConstSpecialEffect forceMove = ConstSpecialEffect_Extension.Get(enemy.action.skill.specialEffects, SpecialEffectType.ForceMove);
											if (forceMove != null && forceMove.param1 > 0) {
												turnInfo.forceMove = new BattleTurnResultAction.ActionForceMove();
												turnInfo.forceMove.posBase = missPos[0];
												turnInfo.forceMove.nMoveDir = forceMove.param1 - 1;
												turnInfo.forceMove.nMoveNum = forceMove.param2;
											}
										}
									}
								}

								// 特殊スキル
								if (enemy.action.skill.hasSpecialSkill) {
									for (int s = 0; s < ConstEnemySkill.NUM_SPECIAL_SKILL; s++) {
										if (enemy.action.skill.specialSkill[s] == null) {
											continue;
										}
										switch (enemy.action.skill.specialSkill[s].effect) {
										case ConstEnemySpecialSkill.Effect.NotMove:
											specialAction[s] = null;
											break;
										case ConstEnemySpecialSkill.Effect.Heal:
											{
												BattleActorData[] healTarget = enemy.action.skill.specialSkill[s].GetTarget(playerData, enemyData, enemy, enemyParent, targetActor, ConstEnemySpecialSkill.TargetSelect.LivingOnly);
												if (healTarget != null) {
													specialAction[s] = Heal(enemy, enemyParent, healTarget.ToExtensionParam(), new ConstPlayerSkill.ActionAddInfo(enemy.action.skill.powerSpecial[s], enemy.action.skill.specialEffectsSpecial[s]), false, false, ref weaponWaitAdd, true, 0, 0);
												}
											}
											break;
										case ConstEnemySpecialSkill.Effect.Resurrect:
											specialAction[s] = Resurrect(enemy, enemyParent, playerData, enemyData, enemy.action.skill, targetActor, s, enemy.action.skill.specialSkill[s].effectParam);
											break;
										case ConstEnemySpecialSkill.Effect.Summon:
											specialAction[s] = Summon(enemy, enemyData, enemy.action.skill, s);
											break;
										case ConstEnemySpecialSkill.Effect.Charge:
											specialAction[s] = Charge(enemyParent, enemy.action.skill.powerSpecial[s], ref weaponWaitAdd);
											break;
										case ConstEnemySpecialSkill.Effect.Change:
											specialAction[s] = Change(enemy, enemyData, enemy.action.skill, s);
											break;
										case ConstEnemySpecialSkill.Effect.AttackEnemy:
											{
												BattleActorData[] attackTarget = enemy.action.skill.specialSkill[s].GetTarget(playerData, enemyData, enemy, enemyParent, targetActor, ConstEnemySpecialSkill.TargetSelect.LivingOnly);
												int nWait = 0;
												specialAction[s] = NormalAttack(enemy, enemyParent, attackTarget.ToExtensionParam(), enemy.action.isMagic(), new ConstPlayerSkill.ActionAddInfo(enemy.action.skill.powerSpecial[s], enemy.action.skill.specialEffectsSpecial[s]), null, enemy.action.skill.isDispPos(), ref nWait, 0, turnInfo, 0);
											}
											break;
										case ConstEnemySpecialSkill.Effect.SummonPlayer:
											specialAction[s] = SummonPlayer(enemy, playerData, BattleActorData.ActorType.Spy, enemy.action.skill.powerSpecial[s], enemy.action.skill.specialSkill[s].effectParam, enemy.action.skill.specialSkill[s].targetNum, !enemy.action.pos.isValid() ? null : new PlayerPosID[] { enemy.action.pos });
											break;
										case ConstEnemySpecialSkill.Effect.Schizogenesis:
											{
												int nHPRate = enemy.action.skill.specialSkill[s].effectParam;
												if (nHPRate > 0) {
													int nIndex;
													BattleEnemyData child = enemy.Schizogenesis(enemyData, nHPRate, out nIndex);
													if (child != null) {
														child.ClearTurnFlag();
														BattleTurnResultAction.ActionSchizogenesis schizogenesis = new BattleTurnResultAction.ActionSchizogenesis();
														schizogenesis.actor = enemy.actorID;
														schizogenesis.nHPRate = nHPRate;
														specialAction[s] = schizogenesis;
													}
												}
											}
											break;
										}
									}
								}

								// スクリプト実行
								if (enemy.action.skill != null) {
									ConstSpecialEffect script = ConstSpecialEffect_Extension.Get(enemy.action.skill.specialEffectsAll, SpecialEffectType.ExecScript);
									if (script != null) {
										bool isExec = true;
										if (script.param2 == 0 && GameData.Instance.scriptFlags.isSet(script.param1)) {
											isExec = false;
										}
										if (isExec) {
											BattleTurnResultAction.ActionRoot scriptRoot = new BattleTurnResultAction.ActionRoot(BattleTurnResultAction.ActionRoot.Type.Normal);
											scriptRoot.actor = actorParent.actorID;
											scriptRoot.effect = EffectDispData.Invalid;
											scriptRoot.actions = new BattleTurnResultAction.Action[1];
											BattleTurnResultAction.ActionScript actionScript = new BattleTurnResultAction.ActionScript();
											actionScript.nID = script.param1;
											actionScript.isOnce = (script.param2 == 0);
											scriptRoot.actions[0] = actionScript;
											AddActionRoot(scriptRoot);
										}
									}
								}

								bool isSpecial = false;
								for (int s = 0; s < ConstEnemySkill.NUM_SPECIAL_SKILL; s++) {
									if (specialAction[s] != null) {
										isSpecial = true;
										break;
									}
								}

								if (attackAction != null || isSpecial || missAction != null) {
									bool isDispPos = false;
									if (enemy.action.skill != null && enemy.action.skill.isDispPos()) {
										isDispPos = true;
									}

									List<BattleTurnResultAction.Action> actionList = new List<BattleTurnResultAction.Action>();
									if (attackAction != null) {
										actionList.Add(attackAction);
									}
									for (int s = 0; s < ConstEnemySkill.NUM_SPECIAL_SKILL; s++) {
										if (specialAction[s] != null) {
											actionList.Add(specialAction[s]);
										}
									}
									if (missAction != null) {
										actionList.Add(missAction);
									}

									// スキル位置の破壊
									if (targetPos != null) {
										int nDestroyRate = 0;
										ConstSpecialEffect destroyEffect = ConstSpecialEffect_Extension.Get(enemy.action.skill.specialEffects, SpecialEffectType.DestroySkillPos);
										if (destroyEffect != null) {
											nDestroyRate = destroyEffect.param1;
										}
										if (nDestroyRate > GameMath.btlRand(100)) {
											int nDestroy = 0;
											for (int p = 0; p < targetPos.Length; p++) {
												if (skillPosResult.isSkillPos(targetPos[p])) {
													nDestroy++;
												}
											}
											if (nDestroy > 0) {
												BattleTurnResultAction.ActionDestroySkill destroySkill = new BattleTurnResultAction.ActionDestroySkill();
												destroySkill.pos = new PlayerPosID[nDestroy];
												nDestroy = 0;
												for (int p = 0; p < targetPos.Length; p++) {
													if (skillPosResult.isSkillPos(targetPos[p])) {
														destroySkill.pos[nDestroy] = targetPos[p];
														skillPosResult.Clear(targetPos[p]);
														nDestroy++;
													}
												}
												actionList.Add(destroySkill);
											}
										}
									}

									BattleTurnResultAction.ActionRoot enemyRoot = new BattleTurnResultAction.ActionRoot(isDispPos ? BattleTurnResultAction.ActionRoot.Type.Skill : BattleTurnResultAction.ActionRoot.Type.Normal);
									enemyRoot.actor = order.actorID;
									enemyRoot.effect = enemy.action.skill.effect;
									enemyRoot.actions = actionList.ToArray();
									AddActionRoot(enemyRoot);
								}

								ProcessTurnInfoPerAction(actorParent.actorID, turnInfo, playerData, enemyData);

								// 行動追加内容があれば処理する
								if (actionAdditional.Count > 0) {
									for (int j = 0; j < actionAdditional.Count; j++) {
										AddActionRoot(actionAdditional[j] as BattleTurnResultAction.ActionRoot);
									}
									actionAdditional.Clear();
								}
								UpdateLastDestroyEnemy(enemyData);
								BattleActorDataExtension.FinishCalcActorAction(playerData);
								BattleActorDataExtension.FinishCalcActorAction(enemyData);
							}
						}
					}

					nKill = nPlayerLivingBefore - playerData.GetLivingMemberNum();
				}

				// 反射ダメージ
				if (turnInfo.nReverseDamage > 0 && actorParent.isLiving && !actorParent.isExistSpecialEffect(BattleActorData.SpecialEffect.AbsoluteDeffence)) {
					int nReverseDamage = turnInfo.nReverseDamage;
					if (nReverseDamage >= actorParent.GetHP() && GameMath.btlRand(100) < ConstPassiveSkill.GetTotalEffect(actorParent.GetPassiveEffectList(PassiveSkillEffectID.NotDead))) {
						nReverseDamage = actorParent.GetHP() - 1;
					}
					BattleTurnResultAction.ActionRoot reverseRoot = new BattleTurnResultAction.ActionRoot(BattleTurnResultAction.ActionRoot.Type.Normal);
					reverseRoot.actor = actorParent.actorID;
					reverseRoot.effect = EffectDispData.Invalid;
					reverseRoot.actions = new BattleTurnResultAction.Action[1];
					BattleTurnResultAction.ActionAttack reverseAttack = new BattleTurnResultAction.ActionAttack();
					reverseAttack.damage = new BattleTurnResultAction.ActionAttack.Damage[1];
					reverseAttack.damage[0].actor = actorParent.actorID;
					reverseAttack.damage[0].actionIndex = 0;
					reverseAttack.damage[0].nDamage = nReverseDamage;
					reverseAttack.damage[0].nRate = 0;
					reverseAttack.damage[0].uFlag = CalcResultFlag.None;
					reverseAttack.isChargeContinue = true;
					float fPointFx = actorParent.Damage(nReverseDamage, true);
					int nPointWeaponAdd = 200;
					reverseAttack.damage[0].weaponWaitAdd = CorrectWeaponAdd((int)(nPointWeaponAdd * fPointFx + 0.5f), actorParent);
					reverseRoot.actions[0] = reverseAttack;
					AddActionRoot(reverseRoot);
				}

				// 攻撃時回復
				if (turnInfo.nReverseHeal > 0 && actorParent.isLiving) {
					int nReverseHeal = turnInfo.nReverseHeal;
					if (actorParent.isExistSpecialEffect(BattleActorData.SpecialEffect.CantHeal)) {
						nReverseHeal = 0;
					}
					BattleTurnResultAction.ActionRoot reverseHealRoot = new BattleTurnResultAction.ActionRoot(BattleTurnResultAction.ActionRoot.Type.Normal);
					reverseHealRoot.actor = actorParent.actorID;
					reverseHealRoot.effect = EffectDispData.Invalid;
					reverseHealRoot.actions = new BattleTurnResultAction.Action[1];
					BattleTurnResultAction.ActionHeal reverseHeal = new BattleTurnResultAction.ActionHeal();
					reverseHeal.heal = new BattleTurnResultAction.ActionHeal.Heal[1];
					reverseHeal.heal[0].actor = actorParent.actorID;
					reverseHeal.heal[0].actionIndex = 0;
					reverseHeal.heal[0].nHeal = nReverseHeal;
					if (actorParent.isExistSpecialEffect(BattleActorData.SpecialEffect.Zombie)) {
						reverseHeal.heal[0].bIsDamage = true;
						nReverseHeal = -nReverseHeal;
					}
					float fPointFx = actorParent.Heal(nReverseHeal, true);
					int nPointWeaponAdd = 50;
					reverseHeal.heal[0].weaponWaitAdd = CorrectWeaponAdd((int)(nPointWeaponAdd * fPointFx + 0.5f), actorParent);
					reverseHealRoot.actions[0] = reverseHeal;
					AddActionRoot(reverseHealRoot);
				}

				// 反射スペシャルエフェクト
				if (turnInfo.reverseEffectCalc.Count > 0 && actorParent.isLiving) {
					Dictionary<ConstEffectData, BattleTurnResultAction.ActionRoot> effectRoot = new Dictionary<ConstEffectData, BattleTurnResultAction.ActionRoot>();
					foreach (BattleTurnResult_CalcSpecialEffect reverseCalc in turnInfo.reverseEffectCalc) {
						ArrayList output = new ArrayList();
						reverseCalc.Process(reverseCalc.self, actorParent, false, this, false, 0);
						reverseCalc.Output(output, true);
						foreach (BattleTurnResultAction.ActionRoot outputRoot in output) {
							if (outputRoot.effect.targetEffect == EffectDispData.Invalid.targetEffect) {
								AddActionRoot(outputRoot);
							} else {
								// 同じ演出は最後のものだけにする
								effectRoot[outputRoot.effect.targetEffect] = outputRoot;
							}
						}
					}
					foreach (KeyValuePair<ConstEffectData, BattleTurnResultAction.ActionRoot> pair in effectRoot) {
						AddActionRoot(pair.Value);
					}
				}

				// 撃破時回復
				if (nKill > 0 && actor.isLiving) {
					int nRate = ConstPassiveSkill.GetTotalEffect(actor.GetPassiveEffectList(PassiveSkillEffectID.HealIfEnemyKill));
					if (nRate > 0) {
						BattleTurnResultAction.ActionRoot killHealRoot = new BattleTurnResultAction.ActionRoot(BattleTurnResultAction.ActionRoot.Type.Normal);
						killHealRoot.actor = actorParent.actorID;
						killHealRoot.effect = EffectDispData.Invalid;
						killHealRoot.actions = new BattleTurnResultAction.Action[1];
						BattleTurnResultAction.ActionHeal killHeal = new BattleTurnResultAction.ActionHeal();
						killHealRoot.actions[0] = killHeal;
						killHeal.heal = new BattleTurnResultAction.ActionHeal.Heal[1];
						killHeal.heal[0].actor = actorParent.actorID;
						int nHeal = 0;
						if (!actorParent.isExistSpecialEffect(BattleActorData.SpecialEffect.CantHeal)) {
							nHeal = (int)(actor.GetMaxHP() * ((float)nRate * (float)nKill * 0.01f) * (0.95f + GameMath.btlRandF() * 0.1f) + 0.5f);
						}
						killHeal.heal[0].nHeal = nHeal;
						killHeal.heal[0].weaponWaitAdd = 0;
						if (actorParent.isExistSpecialEffect(BattleActorData.SpecialEffect.Zombie)) {
							killHeal.heal[0].bIsDamage = true;
							nHeal = -nHeal;
						}
						actorParent.Heal(nHeal, false);
						AddActionRoot(killHealRoot);
					}
				}

				// 倒れたプレイヤーを記録する
				int nDead = nPlayerLiving - playerData.GetLivingMemberNum();
				if (nDead > 0) {
					GameWorkData.Instance.battleEvaluation.nDestroyNum += nDead;
					GameWorkData.Instance.battleEvaluation.nDestroyNum_NoContinue += nDead;
					BattlePlayerData[] deadMembers = playerData.GetDeadMembers();
					for (int j = 0; j < deadMembers.Length; j++) {
						BattlePlayerData bpd = deadMembers[j];
						if (!bpd.isFriend) {
							ulong id = bpd.playerData.uniqueID;
							if (!GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Contains(id)) {
								GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Add(id);
							}
						}
						if (deadPlayerData != null && Array.FindIndex(deadPlayerData, x => x != null && x.playerData.uniqueID == bpd.playerData.uniqueID) < 0) {
							int emptyIdx = Array.FindIndex(deadPlayerData, x => x == null);
							if (emptyIdx >= 0 && emptyIdx < deadPlayerData.Length) {
								deadPlayerData[emptyIdx] = bpd;
							}
						}
					}
				}

				enemyData.UpdateLine();
				if (SetForceDestroy(enemyData)) {
					break;
				}
				if (enemyData.GetLivingMemberNum() <= 0) {
					break;
				}
			}
		}

		// ダメージを受けたら分裂する
		for (int i = 0; i < enemyData.Length; i++) {
			if (enemyData[i] != null && enemyData[i].isValid() && enemyData[i].isLiving && enemyData[i].isTurnFlag(BattleActorData.TurnFlag.Damaged)) {
				int nHPRate = ConstPassiveSkill.GetMaxEffect(enemyData[i].GetPassiveEffectList(PassiveSkillEffectID.Schizogenesis), 0);
				if (nHPRate > 0) {
					int nIndex;
					BattleEnemyData child = enemyData[i].Schizogenesis(enemyData, nHPRate, out nIndex);
					if (child != null) {
						child.ClearTurnFlag();
						BattleTurnResultAction.ActionRoot schizogenesisRoot = new BattleTurnResultAction.ActionRoot(BattleTurnResultAction.ActionRoot.Type.Others);
						schizogenesisRoot.actor = enemyData[i].actorID;
						schizogenesisRoot.effect = EffectDispData.Invalid;
						schizogenesisRoot.actions = new BattleTurnResultAction.Action[1];
						BattleTurnResultAction.ActionSchizogenesis schizogenesis = new BattleTurnResultAction.ActionSchizogenesis();
						schizogenesis.actor = enemyData[i].actorID;
						schizogenesis.nHPRate = nHPRate;
						schizogenesisRoot.actions[0] = schizogenesis;
						AddActionRoot(schizogenesisRoot);
					}
				}
			}
		}

		if (GameWorkData.Instance.battleEvaluation.nWeaponComboNum < nWeaponCombo) {
			GameWorkData.Instance.battleEvaluation.nWeaponComboNum = nWeaponCombo;
		}

		// ターン終了時の敵へのダメージ
		TurnAfterDamage enemyPoison = new TurnAfterDamage();
		TurnAfterDamage enemyPassiveDamage = new TurnAfterDamage();
		foreach (BattleActorData act in GetEnemyActorList()) {
			if (!act.isExistSpecialEffect(BattleActorData.SpecialEffect.AbsoluteDeffence)) {
				enemyPoison.Add(act, act.GetSpecialEffectParam1(BattleActorData.SpecialEffect.Poison));
				enemyPassiveDamage.Add(act, (int)((long)act.GetMaxHP() * (long)ConstPassiveSkill.GetTotalEffect(act.GetPassiveEffectList(PassiveSkillEffectID.DamagePerTurn)) / 100));
			}
		}
		BattleTurnResultAction.ActionRoot enemyPoisonRoot = enemyPoison.CreateAction(new EffectDispData(1, ConstData.Instance.effectConversionTable[13].nEffectDataID));
		if (enemyPoisonRoot != null) {
			AddActionRoot(enemyPoisonRoot);
		}
		SetForceDestroy(enemyData);
		if (enemyData.GetLivingMemberNum() <= 0) {
			foreach (BattleActorData act in GetEnemyActorList()) {
				if (!act.isExistSpecialEffect(BattleActorData.SpecialEffect.AbsoluteDeffence)) {
					enemyPassiveDamage.Add(act, (int)((long)act.GetMaxHP() * (long)ConstPassiveSkill.GetTotalEffect(act.GetPassiveEffectList(PassiveSkillEffectID.DamagePerBattle)) / 100));
				}
			}
		}
		BattleTurnResultAction.ActionRoot enemyPassiveRoot = enemyPassiveDamage.CreateAction(EffectDispData.Invalid);
		if (enemyPassiveRoot != null) {
			AddActionRoot(enemyPassiveRoot);
		}

		// 戦神（ターン終了時）
		if (warGod != null) {
			if (warGod.nTriggerCount == 0 || GameWorkData.Instance.nWarGodUseCount < warGod.nTriggerCount) {
				if (warGod.warGod.triggerTiming == ConstWarGodData.TriggerTiming.TurnEnd) {
					WarGodTrigger(warGod, playerData, enemyData, deadPlayerData);
				}
			}
		}

		// 戦神（戦闘終了時）
		bool isBattleEnd = enemyData.GetLivingMemberNum() <= 0;
		if (isBattleEnd && GameWorkData.Instance.stage.IsDungeonFinish() && warGod != null) {
			if (warGod.nTriggerCount == 0 || GameWorkData.Instance.nWarGodUseCount < warGod.nTriggerCount) {
				if (warGod.warGod.triggerTiming == ConstWarGodData.TriggerTiming.BattleEnd) {
					WarGodTrigger(warGod, playerData, enemyData, deadPlayerData);
				}
			}
		}
		SetForceDestroy(enemyData);

		// 自動回復
		BattleTurnResultAction.ActionRoot autoHealRoot = null;
		BattleTurnResultAction.ActionHeal autoHeal = null;
		int nAutoHeal = 0;
		foreach (BattleActorData act in GetActorList()) {
			int nRate = ConstPassiveSkill.GetTotalEffect(act.GetPassiveEffectList(PassiveSkillEffectID.AutoHeal));
			if (isBattleEnd) {
				nRate += ConstPassiveSkill.GetTotalEffect(act.GetPassiveEffectList(PassiveSkillEffectID.HealIfStageClear));
			}
			if (nRate > 0) {
				if (autoHealRoot == null) {
					autoHealRoot = new BattleTurnResultAction.ActionRoot(BattleTurnResultAction.ActionRoot.Type.Normal);
					autoHealRoot.actor = act.actorID;
					autoHealRoot.effect = EffectDispData.Invalid;
					autoHealRoot.actions = new BattleTurnResultAction.Action[1];
					autoHeal = new BattleTurnResultAction.ActionHeal();
					autoHealRoot.actions[0] = autoHeal;
					autoHeal.heal = new BattleTurnResultAction.ActionHeal.Heal[calcPlayerData.Length + calcEnemyData.Length];
				}
				autoHeal.heal[nAutoHeal].actor = act.actorID;
				int nHeal = 0;
				if (!act.isExistSpecialEffect(BattleActorData.SpecialEffect.CantHeal)) {
					nHeal = (int)(act.GetMaxHP() * (nRate * 0.01f) * (0.95f + GameMath.btlRandF() * 0.1f) + 0.5f);
				}
				autoHeal.heal[nAutoHeal].nHeal = nHeal;
				autoHeal.heal[nAutoHeal].weaponWaitAdd = 0;
				if (act.isExistSpecialEffect(BattleActorData.SpecialEffect.Zombie)) {
					autoHeal.heal[nAutoHeal].bIsDamage = true;
					nHeal = -nHeal;
				}
				act.Heal(nHeal, false);
				nAutoHeal++;
			}
		}
		if (autoHealRoot != null) {
			BattleTurnResultAction.ActionHeal autoHealResult = new BattleTurnResultAction.ActionHeal();
			if (nAutoHeal > 0) {
				autoHealResult.heal = new BattleTurnResultAction.ActionHeal.Heal[nAutoHeal];
				for (int i = 0; i < nAutoHeal; i++) {
					autoHealResult.heal[i] = autoHeal.heal[i];
				}
			}
			autoHealRoot.actions[0] = autoHealResult;
			AddActionRoot(autoHealRoot);
		}

		SetForceHeal(playerData, enemyData);
		SetForceHealEveryTurn(playerData, enemyData);

		// ターン終了時のプレイヤーへのダメージ
		int nPlayerLivingTurnEnd = playerData.GetLivingMemberNum();
		TurnAfterDamage playerPoison = new TurnAfterDamage();
		TurnAfterDamage playerPassiveDamage = new TurnAfterDamage();
		foreach (BattleActorData act in GetPlayerActorList()) {
			if (!act.isExistSpecialEffect(BattleActorData.SpecialEffect.AbsoluteDeffence)) {
				playerPoison.Add(act, act.GetSpecialEffectParam1(BattleActorData.SpecialEffect.Poison));
				playerPassiveDamage.Add(act, (int)((long)act.GetMaxHP() * (long)ConstPassiveSkill.GetTotalEffect(act.GetPassiveEffectList(PassiveSkillEffectID.DamagePerTurn)) / 100));
			}
		}
		BattleTurnResultAction.ActionRoot playerPoisonRoot = playerPoison.CreateAction(new EffectDispData(1, ConstData.Instance.effectConversionTable[13].nEffectDataID));
		if (playerPoisonRoot != null) {
			AddActionRoot(playerPoisonRoot);
		}
		SetForceDestroy(enemyData);
		if (enemyData.GetLivingMemberNum() <= 0) {
			foreach (BattleActorData act in GetPlayerActorList()) {
				if (!act.isExistSpecialEffect(BattleActorData.SpecialEffect.AbsoluteDeffence)) {
					playerPassiveDamage.Add(act, (int)((long)act.GetMaxHP() * (long)ConstPassiveSkill.GetTotalEffect(act.GetPassiveEffectList(PassiveSkillEffectID.DamagePerBattle)) / 100));
				}
			}
		}
		BattleTurnResultAction.ActionRoot playerPassiveRoot = playerPassiveDamage.CreateAction(EffectDispData.Invalid);
		if (playerPassiveRoot != null) {
			AddActionRoot(playerPassiveRoot);
		}

		int nDeadTurnEnd = nPlayerLivingTurnEnd - playerData.GetLivingMemberNum();
		if (nDeadTurnEnd > 0) {
			GameWorkData.Instance.battleEvaluation.nDestroyNum += nDeadTurnEnd;
			GameWorkData.Instance.battleEvaluation.nDestroyNum_NoContinue += nDeadTurnEnd;
		}
		BattlePlayerData[] deadMembersTurnEnd = playerData.GetDeadMembers();
		for (int i = 0; i < deadMembersTurnEnd.Length; i++) {
			BattlePlayerData bpd = deadMembersTurnEnd[i];
			if (!bpd.isFriend) {
				ulong id = bpd.playerData.uniqueID;
				if (!GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Contains(id)) {
					GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Add(id);
				}
			}
			if (deadPlayerData != null && Array.FindIndex(deadPlayerData, x => x != null && x.playerData.uniqueID == bpd.playerData.uniqueID) < 0) {
				int emptyIdx = Array.FindIndex(deadPlayerData, x => x == null);
				if (emptyIdx >= 0 && emptyIdx < deadPlayerData.Length) {
					deadPlayerData[emptyIdx] = bpd;
				}
			}
		}

		// ターン終了時の変身
		foreach (BattleActorData act in GetEnemyActorList()) {
			int nSkillID = ConstPassiveSkill.GetTotalEffect(act.GetPassiveEffectList(PassiveSkillEffectID.TurnEndChange));
			if (nSkillID > 0) {
				BattleEnemyData enemy = act as BattleEnemyData;
				if (!enemy.IsParalysis()) {
					ConstEnemySkill skill = ConstData.Instance.enemySkillData[nSkillID];
					BattleTurnResultAction.Action change = Change(enemy, null, skill, 0);
					List<BattleTurnResultAction.Action> changeList = new List<BattleTurnResultAction.Action>();
					if (change != null) {
						changeList.Add(change);
					}
					BattleTurnResultAction.ActionRoot changeRoot = new BattleTurnResultAction.ActionRoot(BattleTurnResultAction.ActionRoot.Type.Skill);
					changeRoot.actor = act.actorID;
					if (enemy.action.skill != null) {
						changeRoot.effect = enemy.action.skill.effect;
					} else {
						changeRoot.effect = EffectDispData.Invalid;
					}
					changeRoot.actions = changeList.ToArray();
					AddActionRoot(changeRoot);
				}
			}
		}

		// 結果をまとめる
		nAction = actionCreate.Count;
		if (nAction > 0) {
			actions = new BattleTurnResultAction.Action[nAction];
		}
		for (int i = 0; i < nAction; i++) {
			actions[i] = actionCreate[i] as BattleTurnResultAction.Action;
		}

		BattleActorData.calcPlayerData = null;
		BattleActorData.calcEnemyData = null;
	}

	private void WarGodTrigger(WarGodData warGod, BattlePlayerData[] playerData, BattleEnemyData[] enemyData, BattlePlayerData[] deadPlayerData)
	{
		// 起動判定を行わせる。
		if (warGod.warGod.triggerCondition != null && !warGod.warGod.triggerCondition.isConditionTrue(playerData, enemyData, null, null, null, -1)) {
			return;
		}

		// 誰も生きてないなら発動しない
		if (playerData.GetLivingMemberNum() == 0) { return; }

		// 確率判定。
		int nRand = GameMath.btlRand(10000);
		if (nRand <= warGod.nTriggerChance + ConstPassiveSkill.GetTotalEffect(playerData.GetPassiveEffectList(PassiveSkillEffectID.IncreaseWarGodChance))) {
			// アクションの起動
			if (warGod.warGod.triggerSkill != null) {
				ConstPlayerSkill.ActionAddInfo[] addInfo;
				ConstPlayerAction[] triggerAction = warGod.warGod.triggerSkill.GetAction(out addInfo, playerData, enemyData);
				EffectDispData effect = warGod.warGod.triggerSkill.effect;
				if (triggerAction != null) {
					BattleActorDataExtension.StartCalcActorAction(playerData);
					BattleActorDataExtension.StartCalcActorAction(enemyData);
					ActionOrder order = new ActionOrder();
					order.actorID.isWarGod = true;
					order.actorID.nActorID = warGod.nID;
					order.score = int.MaxValue;
					BattleTurnResultAction.Action tempAction = MakePlayerActionRoot(null, playerData, enemyData, deadPlayerData, triggerAction, addInfo, BattleTurnResultAction.ActionRoot.Type.Skill, effect, order, null, null, true, true);
					BattleTurnResultAction.ActionRoot action = tempAction as BattleTurnResultAction.ActionRoot;
					if (action != null) {
						AddActionRoot(action);

						// 行動追加内容があれば処理する
						if (actionAdditional.Count > 0) {
							for (int i = 0; i < actionAdditional.Count; i++) {
								AddActionRoot(actionAdditional[i] as BattleTurnResultAction.ActionRoot);
							}
							actionAdditional.Clear();
						}
					}
					UpdateLastDestroyEnemy(enemyData);
					BattleActorDataExtension.FinishCalcActorAction(playerData);
					BattleActorDataExtension.FinishCalcActorAction(enemyData);
				}
			}
			// パッシブの起動
			if (warGod.warGod.triggerPassive != null) {
				GameWorkData.Instance.warGodPassive = warGod.warGod.triggerPassive;
				if (warGod.warGod.triggerSkill == null) {
					BattleTurnResultAction.ActionRoot action = new BattleTurnResultAction.ActionRoot(BattleTurnResultAction.ActionRoot.Type.Skill);
					action.actions = new BattleTurnResultAction.Action[0];
					action.actor.isWarGod = true;
					action.actor.nActorID = warGod.nID;
					AddActionRoot(action);
				}
			}
		}
	}

	// プレイヤー、エネミー毎に起こる処理
	private void ProcessTurnInfoPerAction(ActorID actorID, TurnInfo turnInfo, BattlePlayerData[] playerData, BattleEnemyData[] enemyData)
	{
		// 強制移動
		if (turnInfo.forceMove != null) {
			PlayerMoveDataOne move = PlayerMoveDataOne.Create(turnInfo.forceMove.posBase.x, turnInfo.forceMove.posBase.y, turnInfo.forceMove.nMoveDir);
			if (move != null) {
				for (int i = 0; i < playerData.Length; i++) {
					if (playerData[i] != null && playerData[i].isLiving) {
						if (move.IsMovePos(playerData[i].posID.x, playerData[i].posID.y)) {
							for (int j = 0; j < turnInfo.forceMove.nMoveNum; j++) {
								playerData[i].posID = move.GetPos(playerData[i].posID);
							}
						}
					}
				}

				BattleTurnResultAction.ActionRoot action = new BattleTurnResultAction.ActionRoot(BattleTurnResultAction.ActionRoot.Type.Normal);
				action.actor = actorID;
				action.effect = EffectDispData.Invalid;
				action.actions = new BattleTurnResultAction.Action[1];
				action.actions[0] = turnInfo.forceMove;
				AddActionRoot(action);
			}
			turnInfo.forceMove = null;
		}

		// 攻撃力低下計算結果
		if (turnInfo.remainReduction != null) {
			BattleTurnResultAction.ActionRoot action = new BattleTurnResultAction.ActionRoot(BattleTurnResultAction.ActionRoot.Type.Normal);
			action.actor = actorID;
			action.effect = EffectDispData.Invalid;
			action.actions = new BattleTurnResultAction.Action[1];
			action.actions[0] = turnInfo.remainReduction;
			AddActionRoot(action);

			turnInfo.remainReduction = null;
		}
	}

	// 倒した敵を記録する
	private void UpdateLastDestroyEnemy(BattleEnemyData[] enemyData)
	{
		int nLastDestroyID = 0;
		bool isBossDestroy = false;
		for (int i = 0; i < enemyData.Length; i++) {
			if (enemyData[i] != null && enemyData[i].isDeadJustNow) {
				for (int j = 0; j < GameWorkData.Instance.battleEvaluation.ENEMY_DESTROY_ARRAY_MAX; j++) {
					if (enemyData[i].enemyData.id == GameWorkData.Instance.battleEvaluation.anEnemyDestroyIDList[j]) {
						GameWorkData.Instance.battleEvaluation.anEnemyDestroyNumList[j]++;
						break;
					}
					if (GameWorkData.Instance.battleEvaluation.anEnemyDestroyIDList[j] == GameWorkData.Instance.battleEvaluation.ENEMY_DESTROY_ARRAY_NULL) {
						GameWorkData.Instance.battleEvaluation.anEnemyDestroyIDList[j] = enemyData[i].enemyData.id;
						GameWorkData.Instance.battleEvaluation.anEnemyDestroyNumList[j] = 1;
						break;
					}
				}

				GameWorkData.Instance.battleEvaluation.nEnemyDestroyNum++;
				switch (enemyData[i].GetRaceID()) {
				case 1:
					GameWorkData.Instance.battleEvaluation.nEnemyGodDestroyNum++;
					break;
				case 2:
					GameWorkData.Instance.battleEvaluation.nEnemyDemonDestroyNum++;
					break;
				case 3:
					GameWorkData.Instance.battleEvaluation.nEnemyCorpseDestroyNum++;
					break;
				case 4:
					GameWorkData.Instance.battleEvaluation.nEnemyBeastDestroyNum++;
					break;
				}

				if (enemyData[i].isBoss) {
					GameWorkData.Instance.battleEvaluation.nDestroyBossID = enemyData[i].enemyData.id;
					nLastDestroyID = enemyData[i].enemyData.id;
					isBossDestroy = true;
				} else if (!isBossDestroy) {
					nLastDestroyID = enemyData[i].enemyData.id;
				}
			}
		}

		if (nLastDestroyID != 0) {
			GameWorkData.Instance.battleEvaluation.nLastDestroyEnemyID = nLastDestroyID;
		}
	}

	// 行動時点の速度スコアを得る
	private int GetOrderSpeedScore(ActionOrder order, BattlePlayerData[] playerData, BattleEnemyData[] enemyData)
	{
		if (order.actorID.isWarGod) {
			return order.score;
		}
		if (order.actorID.isPlayer) {
			if (order.type == ActionOrder.Type.Weapon) {
				return order.score;
			}
			return GetSpeedScore(playerData[order.actorID.nActorID]);
		}
		if (order.actorID.nSubID > 0) {
			return GetSpeedScore(enemyData[order.actorID.nActorID].child[order.actorID.nSubID - 1]);
		}
		return GetSpeedScore(enemyData[order.actorID.nActorID]);
	}

	// 行動順に取り出す
	private IEnumerable<ActionOrder> GetActionOrder(ArrayList weaponOrder, ArrayList actionOrder, BattlePlayerData[] playerData, BattleEnemyData[] enemyData)
	{
		for (int i = 0; i < weaponOrder.Count; i++) {
			yield return weaponOrder[i] as ActionOrder;
		}

		while (actionOrder.Count > 0) {
			// 毎回、一番速いものを選ぶ
			int topSpeed = GetOrderSpeedScore(actionOrder[0] as ActionOrder, playerData, enemyData);
			int topIndex = 0;
			for (int i = 1; i < actionOrder.Count; i++) {
				int speed = GetOrderSpeedScore(actionOrder[i] as ActionOrder, playerData, enemyData);
				if (speed > topSpeed) {
					topSpeed = speed;
					topIndex = i;
				}
			}

			ActorID chosenActorID = (actionOrder[topIndex] as ActionOrder).actorID;
			yield return actionOrder[topIndex] as ActionOrder;
			actionOrder.RemoveAt(topIndex);

			// 速度0の分身は本体に続けて行動する
			if (chosenActorID.isEnemy) {
				for (int i = 0; i < actionOrder.Count; i++) {
					ActionOrder order = actionOrder[i] as ActionOrder;
					if (order.actorID.nSubID > 0) {
						BattleEnemyData enemy = enemyData[order.actorID.nActorID].child[order.actorID.nSubID - 1];
						if (enemy != null && enemy.enemyData.nBaseSpeed == 0 && enemy.parentEnemy != null && enemy.parentEnemy.actorID.nActorID == chosenActorID.nActorID) {
							yield return order;
							actionOrder.RemoveAt(i);
							i--;
						}
					}
				}
			}
		}
	}

	private class TurnAfterDamage
	{
		private List<BattleTurnResultAction.ActionAttack.Damage> list = new List<BattleTurnResultAction.ActionAttack.Damage>();

		public void Add(BattleActorData act, int nDamage)
		{
			if (nDamage <= 0) { return; }

			nDamage = Mathf.FloorToInt(nDamage * (0.95f + GameMath.btlRandF() * 0.1f));
			if (nDamage < 1) {
				nDamage = 1;
			}

			if (act is BattleEnemyData) {
				if (nDamage >= act.GetHP() && GameMath.btlRand(100) < ConstPassiveSkill.GetTotalEffect(act.GetPassiveEffectList(PassiveSkillEffectID.NotDead))) {
					nDamage = act.GetHP() - 1;
				}
			}

			if (nDamage > 0) {
				int i;
				bool isFind = false;
				for (i = 0; i < list.Count; i++) {
					if (list[i].actor == act.actorID) {
						BattleTurnResultAction.ActionAttack.Damage damage = list[i];
						damage.nDamage += nDamage;
						list[i] = damage;
						isFind = true;
					}
				}

				if (!isFind) {
					BattleTurnResultAction.ActionAttack.Damage damage;
					damage = new BattleTurnResultAction.ActionAttack.Damage();
					damage.Clear();
					damage.actor = act.actorID;
					damage.nDamage = nDamage;
					list.Add(damage);
				}

				act.Damage(nDamage, false);
			}
		}

		public BattleTurnResultAction.ActionRoot CreateAction(EffectDispData effectData)
		{
			if (list.Count > 0) {
				BattleTurnResultAction.ActionRoot root = new BattleTurnResultAction.ActionRoot(BattleTurnResultAction.ActionRoot.Type.Normal);
				root.actor = ActorID.InvalidActor;
				root.effect = effectData;
				root.actions = new BattleTurnResultAction.Action[1];
				BattleTurnResultAction.ActionAttack action = new BattleTurnResultAction.ActionAttack();
				action.damage = list.ToArray();
				root.actions[0] = action;
				return root;
			}
			return null;
		}
	}

	public enum CalcResultFlag : uint
	{
		None				= 0,
		Critical			= 1,
		Fatal				= 2,
		Paralyze			= 4,
		RaceAttack			= 8,
		RaceAttackWeak		= 16,
		RaceDeffence		= 32,
		RaceDeffenceWeak	= 64,
		CommonAttack		= 128,
		CommonAttackWeak	= 256,
	}

	private struct SearchPosInfo
	{
		public PlayerPosID pos;
		public int percentage;
		public int weight;
	}
}
