/*
 * Holds one player character's battle state: stats derived from PlayerData at construction, HP,
 * grid position, per-turn support and weakening modifiers, and a two-value weapon gauge, plus
 * static helpers that pick enemy and ally targets for an action. The constructors copy their
 * inputs and then run Init, which derives max HP, attack and speed from base values, leader and
 * enlighten bonuses, equipment, job rank, the battle consumable and passive skills. The gauge
 * keeps a committed value, changed by the Add methods, and a displayed value that Process moves
 * toward it each frame. A static holder, useWeaponPlayer, marks the one player who is about to use
 * a weapon, across all instances. RWInside saves and loads this state in a fixed, version-gated
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 戦闘時プレイヤーデータ
/// プレイヤー本体(レベル,名前等)とステータスをもつ
/// </summary>
public class BattlePlayerData : BattleActorData
{
	/// <summary>
	/// Shared by every instance. The isUseWeapon setter replaces it, so at most one player is the
	/// holder at a time, and the finalizer clears it if the collected object still holds it.
	/// </summary>
	public static BattlePlayerData useWeaponPlayer = null;		// 現在武器を使おうとしている奴

	private int nAttack;											// 攻撃力
	private int nSpeed;												// 速さ
	private int nCharge;											// チャージ度
	/// <summary>
	/// Stored weapon ID. The nWeaponID getter ignores it during the tutorial.
	/// </summary>
	private int __nWeaponID;
	/// <summary>
	/// Committed weapon gauge, clamped by AddWeaponWait to 0..weapon.GetWait(). Setup-time checks
	/// and saving use this value.
	/// </summary>
	private int __nWeaponWait;
	/// <summary>
	/// Displayed weapon gauge. Process moves it toward __nWeaponWait frame by frame, and combo and
	/// load code snap it to the committed value.
	/// </summary>
	private int __nWeaponWaitNow;
	/// <summary>
	/// Backs both isAdditionUseWeapon and isUseWeapon.
	/// </summary>
	private bool __isUseWeapon;
	private ActorType __actorType;
	/// <summary>
	/// Gauge snapshot taken at the first combo gain and used by ResetWeaponWait_BeforeCombo. A
	/// value of -1 means no snapshot is held.
	/// </summary>
	private int __nWeaponWaitBeforeCombo = -1;
	/// <summary>
	/// Cached random roll per passive skill id, so a skill with a random effect keeps one roll
	/// until ClearPassiveRands empties the cache.
	/// </summary>
	private Dictionary<int, int> passiveEffectRands = new Dictionary<int, int>();

	/// <summary>
	/// Builds from an empty PlayerData. isFriend and isInitBattle keep their default false when
	/// Init derives the stats.
	/// </summary>
	public BattlePlayerData()
	{
		playerData = new PlayerData();
		Init();
	}
	/// <summary>
	/// isFriend must be set before Init, because the stat derivation skips the power buff for
	/// friends.
	/// </summary>
	public BattlePlayerData(ConstPlayerData constPlayer, bool _isFriend = false, int nLevel = 1)
	{
		playerData = new PlayerData();
		playerData.playerData = constPlayer;
		playerData.nLevel = nLevel;
		isFriend = _isFriend;
		Init();
	}
	/// <summary>
	/// 通常プレイヤー生成
	/// </summary>
	/// <param name="player">プレイヤーデータ</param>
	/// <param name="pos">ポジション</param>
	/// <param name="_isFriend">フレンド(Eventや伝聞敵のプレイヤー等)か</param>
	/// <param name="_isInitBattle">開戦時のゲージを進ませるかどうか</param>
	/// <param name="_actorType">アクタータイプ</param>
	public BattlePlayerData(PlayerData player, PlayerPosID pos, bool _isFriend = false, bool _isInitBattle = false, ActorType _actorType = ActorType.Normal)
	{
		// Flags and actor type are assigned before Init(pos), because the stat and gauge
		// initialisers read isFriend and isInitBattle.
		playerData = player;
		isInitBattle = _isInitBattle;
		isFriend = _isFriend;
		__actorType = _actorType;
		Init(pos);

		// weapon is null when the special rule disables weapons, so nWeaponID then keeps its
		// default of 0.
		if (weapon != null)
		{
			nWeaponID = weapon.nWeaponID;
		}
	}

	public PlayerData		playerData { get; private set; }			// プレイヤーデータ
	public int				nHP { get; set; }							// HP
	public PlayerPosID		posID { get; set; }							// 味方の場合の戦闘開始前の自分の配置
	public PlayerPosID		posIDPrev { get; set; }						// 味方の場合の移動前の配置(1つ前の配置)
	public int				nMaxHP { get; set; }						// 最大HP
	public int				nAttackSupport { get; set; }				// 敵に与えるダメージUP(味方サポート)
	public int				nDeffenceSupport { get; set; }				// 受けるダメージ軽減(味方サポート)
	public int				nCover { get; set; }						// 敵の攻撃を自分にかばかう確率($)
	public int				nAttackWeakening { get; set; }				// 敵に与えるダメージDOWN(敵アクションより)
	public int				nDeffenceWeakening { get; set; }			// 受けるダメージUP(敵アクションより)
	/// <summary>
	/// Outside the tutorial this returns the stored ID. In the tutorial it follows the currently
	/// equipped weapon instead, or returns 0 when there is none.
	/// </summary>
	public int				nWeaponID
	{
		get
		{
			if(!GameWorkData.Instance.specialRule.isTutorial)	// チュートリアル中は装備武器を強制的に変更する
			{
				return __nWeaponID;
			}
			else
			{
				return weapon != null ? weapon.nWeaponID : 0;
			}
		}
		set
		{
			__nWeaponID = value;
		}
	}	// 武器ID
	public int				nWeaponWaitSetup			// 武器ゲージ(セットアップ中の確定した値。表示には使わない)
	{
		get
		{
			return __nWeaponWait;
		}
	}
	/// <summary>
	/// Reads the displayed value but writes the committed one. A write therefore shows up here only
	/// after Process or a snap brings the displayed value up to date.
	/// </summary>
	public int				nWeaponWait					// 武器ゲージ
	{
		get
		{
			return __nWeaponWaitNow;
		}
		set
		{
			__nWeaponWait = value;
		}
	}
	/// <summary>
	/// The getter truncates: with GetWait() 300 and a displayed gauge of 101, 101*100/300 gives 33.
	/// It returns -1 with no weapon. The setter clears the committed gauge, then adds the
	/// percentage rounded up, so 15% of a wait of 7 becomes (105+99)/100 = 2.
	/// </summary>
	public int				nWeaponWaitPercent			// 武器ゲージ(％)
	{
		get
		{
			return weapon != null ? nWeaponWait * 100 / weapon.GetWait() : -1;
		}
		set
		{
			__nWeaponWait = 0;
			AddWeaponWait_Percentage(value);
		}
	}
	public int				nWeaponWaitSetupPercent			// 武器ゲージ(％)(セットアップ中の確定した値。表示には使わない)
	{
		get
		{
			return weapon != null ? __nWeaponWait * 100 / weapon.GetWait() : -1;
		}
	}
	/// <summary>
	/// Checks the displayed gauge, while isWeaponEnabledSetup checks the committed one. Both also
	/// need the weapon rule on, a weapon, and neither WeaponCantUse nor Paralyse.
	/// </summary>
	public bool				isWeaponEnabled				// 武器使用可能か？
	{
		get
		{
			return GameWorkData.Instance.specialRule.isWeapon && weapon != null && nWeaponWait >= weapon.GetWait() && !isExistSpecialEffectList(new SpecialEffect[] { SpecialEffect.WeaponCantUse, SpecialEffect.Paralyse });
		}
	}
	public bool				isWeaponEnabledSetup		// 武器使用可能か？(確定した値。セットアップ中に使う)
	{
		get
		{
			return GameWorkData.Instance.specialRule.isWeapon && weapon != null && __nWeaponWait >= weapon.GetWait() && !isExistSpecialEffectList(new SpecialEffect[] { SpecialEffect.WeaponCantUse, SpecialEffect.Paralyse });

		}
	}
	/// <summary>
	/// The empty setter lets copy code assign this property with no effect. The value is always
	/// recomputed from isWeaponEnabled.
	/// </summary>
	public bool				isWeaponEnabledCopy			// 武器使用可能要求
	{
		get { return isWeaponEnabled; }
		set { }		// コピー用。外部から設定することは出来ない
	}
	public bool				isAdditionUseWeapon			// 追加で武器を使用したい状態か？
	{
		get { return __isUseWeapon; }
		set { __isUseWeapon = value; }
	}
	public int				nComboWeaponUse { get; set; }		// コンボ武器使用中(中断)のポジション(負数なら使用していない)
	public override ActorType actorType					// アクタータイプ
	{
		get { return __actorType; }
	}

	/// <summary>
	/// True only if the committed gauge allows use and this player is either the static holder or
	/// has its own flag set. Setting it clears the flag of the current holder, whichever player
	/// that is, drops the holder, and makes this player the holder only when setting true. So
	/// setting false on any player also releases another player's hold.
	/// </summary>
	public bool				isUseWeapon					// 武器を使おうとしているか
	{
		get
		{
			return isWeaponEnabledSetup && (this == useWeaponPlayer || __isUseWeapon);
		}
		set
		{
			if (useWeaponPlayer != null && useWeaponPlayer.isValid())
			{
				useWeaponPlayer.__isUseWeapon = false;
			}
			useWeaponPlayer = null;
			__isUseWeapon = value;
			if (value)
			{
				useWeaponPlayer = this;
			}
		}
	}

	public bool				isFriend { get; set; }						//リモートフレンドか
	public bool				isInitBattle { get; set; }					//開戦時のゲージを進ませるかどうか
	/// <summary>
	/// Null whenever the weapon special rule is off, which makes every gauge and weapon check in
	/// this class treat the player as unarmed.
	/// </summary>
	public EquipItemData.Weapon	weapon						// 装備武器
	{
		get
		{
			return GameWorkData.Instance.specialRule.isWeapon ? playerData.equipedWeapon : null;
		}
	}
	public EquipItemData.SengokuEquip	sengokuWeapon		// 戦国装備[兜]
	{
		get
		{
			return playerData.equipedSWeapon1;
		}
		private set { }
	}
	public EquipItemData.SengokuEquip	sengokuArmour		// 戦国装備[鎧]
	{
		get
		{
			return playerData.equipedSWeapon2;
		}
		private set { }
	}

	/// <summary>
	/// The finalizer runs at garbage-collection time, so the static holder may still point at this
	/// object until then.
	/// </summary>
	~BattlePlayerData()
	{
		if (useWeaponPlayer == this)
		{
			useWeaponPlayer = null;
		}
	}

	/// <summary>
	/// Values pass through DataRW in one fixed order, used for both reading and writing, so any
	/// added field must go at a matching place behind a version check. Stats and modifiers are
	/// handled only for the battle initial, progress and before-stage statuses, while the gauge and
	/// position are handled for every status.
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		SaveDataRWStatus status = param as SaveDataRWStatus;
		if (status.isBattleInitialData() || status.isBattleProgressData() || status.isBattleProgressBeforeStage())
		{
			base.RWInside(data, param);
			playerData.RW(data, param);
			nHP = data.RW_MS(nHP);
			nMaxHP = data.RW_MS(nMaxHP);
			nAttack = data.RW_MS(nAttack);
			nSpeed = data.RW_MS(nSpeed);
			nWeaponID = data.RW_MS(nWeaponID);
			isFriend = data.RW_MS(isFriend);
			// isInitBattle is present only from save version 2.
			if (status.m_nVersion >= 2)
			{
				isInitBattle = data.RW_MS(isInitBattle);
			}
			nCharge = data.RW_MS(nCharge);
			// Support and weakening modifiers are stored only in progress data. For other statuses
			// they keep the values Init set.
			if (status.isBattleProgressData())
			{
				nAttackSupport = data.RW_MS(nAttackSupport);
				nDeffenceSupport = data.RW_MS(nDeffenceSupport);
				nCover = data.RW_MS(nCover);
				nAttackWeakening = data.RW_MS(nAttackWeakening);
				nDeffenceWeakening = data.RW_MS(nDeffenceWeakening);
			}
			// From version 8 the full actor type is stored as a uint. Version 7 stored only a Spy
			// flag, which is mapped back to Spy or Normal. Older saves keep the type set by the
			// constructor.
			if (status.m_nVersion >= 8)
			{
				__actorType = (ActorType)data.RW_MS((uint)__actorType);
			}
			else if (status.m_nVersion >= 7)
			{
				__actorType = data.RW(__actorType == ActorType.Spy) ? ActorType.Spy : ActorType.Normal;
			}
			if (status.m_nVersion >= 18)
			{
				playerData.RWSWeapon(data, param);
			}
		}
		// After a load or save the displayed gauge is snapped to the committed one, so no catch-up
		// movement follows.
		__nWeaponWait = data.RW_MS(__nWeaponWait);
		__nWeaponWaitNow = __nWeaponWait;
		posID = (PlayerPosID)data.RW((byte)posID);
		// A loaded player has no earlier position, so the previous position is set equal to the
		// current one.
		if (data.isRead)
		{
			posIDPrev = posID;
		}
		return this;
	}

	/// <summary>
	/// Positions are set after Init, because Init invalidates them.
	/// </summary>
	private void Init(PlayerPosID pos)
	{
		Init();
		posID = pos;
		posIDPrev = pos;
	}

	/// <summary>
	/// Max HP is derived before nHP is filled from GetMaxHP, so the player starts at full HP.
	/// Modifiers, charge and positions are then cleared, the gauge is reset to its battle-start
	/// value, and any weapon hold is released.
	/// </summary>
	private void Init()
	{
		InitMaxHP();
		InitAttack();
		InitSpeed();
		nHP = GetMaxHP();
		posID.Invalid();
		posIDPrev.Invalid();
		nCharge = 0;
		nAttackSupport = 0;
		nDeffenceSupport = 0;
		nCover = 0;
		nAttackWeakening = 0;
		nDeffenceWeakening = 0;
		InitWeaponWait();
		// Goes through the isUseWeapon setter, so building a player also releases whichever player
		// held the static weapon slot.
		isUseWeapon = false;
		useActionFlag = new bool[4];
		ClearTurnFlag();
	}

	/// <summary>
	/// ターン開始前の初期化
	/// </summary>
	public void InitBeforeTurn()
	{
		// Goes through the setter, so this also clears the static holder.
		isUseWeapon = false;
	}

	/// <summary>
	/// ターン終了時の初期化
	/// </summary>
	public void InitFinishTurn()
	{
		// Only positive modifiers are cleared at turn end. Zero or negative values carry into
		// later turns.
		if (nAttackSupport > 0)
		{
			nAttackSupport = 0;
		}
		if (nDeffenceSupport > 0)
		{
			nDeffenceSupport = 0;
		}
		if (nCover > 0)
		{
			nCover = 0;
		}
		if (nAttackWeakening > 0)
		{
			nAttackWeakening = 0;
		}
		if (nDeffenceWeakening > 0)
		{
			nDeffenceWeakening = 0;
		}
		isUseWeapon = false;

		// Per-turn gauge gains apply only to normal actors flagged to advance the gauge at battle
		// start. The battle's consumable is applied if it is the every-turn type, then the sum of
		// TurnWeaponGaugeUp passives, each as a percentage of GetWait() rounded up.
		if (isNormalActor && isInitBattle)
		{
			// 消費アイテム(毎ターン武器ゲージ増加)
			E_CONSUMABLES_TYPE type = (E_CONSUMABLES_TYPE)ConstData.Instance.consumablesData[GameData.Instance.battleResultData.nConsumable].nEffectKind;
			if (type == E_CONSUMABLES_TYPE.WEAPON_GAGE_PLUS_EVERYTURN)
			{
				AddWeaponWait_Percentage(ConstData.Instance.consumablesData[GameData.Instance.battleResultData.nConsumable].nEffectValue);
			}
			int nPassivePercentage = ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.TurnWeaponGaugeUp));
			if (nPassivePercentage != 0)
			{
				AddWeaponWait_Percentage(nPassivePercentage);
			}
		}
	}

	public void InitStageClear()
	{
	}

	/// <summary>
	/// Same test as isWeaponEnabled on the displayed gauge. The weapon rule is covered because
	/// weapon is null when the rule is off.
	/// </summary>
	public bool IsWeaponEnable()
	{
		if (weapon != null && nWeaponWait >= weapon.GetWait())
		{
			if (isExistSpecialEffect(SpecialEffect.WeaponCantUse) || isExistSpecialEffect(SpecialEffect.Paralyse))
			{
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// A player counts as valid only with a level above 0 and a valid PlayerData.
	/// </summary>
	public override bool isValid()
	{
		return playerData.nLevel > 0 && playerData.isValid();
	}

	/// <summary>
	/// With the undead rule on, the minimum HP returned is 1. Otherwise the base minimum applies.
	/// </summary>
	public override int GetMinHP()					// 死なない状態のときのHP(アンデッド等)
	{
		if(GameWorkData.Instance.specialRule.isUndead)
		{
			return 1;
		}
		
		return	base.GetMinHP();
	}
	public override string GetName() { return playerData.name; }
	public override int GetLevel() { return playerData.nLevel; }
	public override int GetMaxHP() { return nMaxHP; }
	public int GetPowerBuff() { return playerData.nPowerBuff; }		// イベントの敵なら戦力強化度を返す
	/// <summary>
	/// The bonus percent fAdd sums the leader bonus (+10), enlighten (in hundredths of a percent)
	/// and, for non-friends, the power buff. The gain is taken from the base value and rounded half
	/// up: base 200 as leader gives 200*10*0.01+0.5 = 20.5, floored to 20, for 220. Equipment, the
	/// job rank change, a floor of 10, the HP consumable and the IncreaseHP passive follow in that
	/// order.
	/// </summary>
	private void InitMaxHP()
	{
		nMaxHP = playerData.nMaxHP;
		float fAdd = 0;
		// リーダーチェック
		if (GameData.Instance.selfData.IsLeader(playerData))
		{
			fAdd += 10;
		}
		// 入魂ボーナス
		if (playerData.nEnlighten > 0)
		{
			fAdd += playerData.nEnlighten * 0.01f;
		}
		// フレンド加算(フレンド設定は一個で足りないので変更)
		if (!isFriend && GetPowerBuff() > 0) {
			fAdd += (float)GetPowerBuff();
		}
		if (fAdd > 0)
		{
			nMaxHP += Mathf.FloorToInt(playerData.nMaxHP * fAdd * 0.01f + 0.5f);
		}
		// 戦国装備チェック
		int k = 100 + ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.IncreaseEquipPower));
		int k_w = k + ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.IncreaseEquipPower_Weapon));
		int k_a = k + ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.IncreaseEquipPower_Armor));
		if (playerData.equipedSWeapon1 != null) {
			int round_w = playerData.equipedSWeapon1.GetHP() < 0 ? -50 : 50;
			nMaxHP += (playerData.equipedSWeapon1.GetHP() * k_w + round_w) / 100;
		}
		if (playerData.equipedSWeapon2 != null)
		{
			int round_a = playerData.equipedSWeapon2.GetHP() < 0 ? -50 : 50;
			nMaxHP += (playerData.equipedSWeapon2.GetHP() * k_a + round_a) / 100;
		}
		

		// 転職補正チェック
		ConstJobData job = ConstData.Instance.jobData[playerData.nJob];
		// Index 0 of the job change parameters is the HP bonus. InitAttack and InitSpeed use
		// indexes 1 and 2.
		int[] ret = job.GetChangeParam(playerData.nJobRank);
		nMaxHP += ret[0];
		// 最低HPチェック
		nMaxHP = nMaxHP <= 0 ? 10 : nMaxHP;

		// 消費アイテム
		if (isNormalActor)
		{
			// The flat consumable bonus applies only to normal actors with isInitBattle set, and
			// only for consumable types that include HP.
			E_CONSUMABLES_TYPE type = (E_CONSUMABLES_TYPE)ConstData.Instance.consumablesData[GameData.Instance.battleResultData.nConsumable].nEffectKind;
			if (type == E_CONSUMABLES_TYPE.PARAM_UP_HP ||
				type == E_CONSUMABLES_TYPE.PARAM_UP_HP_ATTACK ||
				type == E_CONSUMABLES_TYPE.PARAM_UP_HP_SPEED ||
				type == E_CONSUMABLES_TYPE.PARAM_UP_HP_ATTACK_SPEED)
			{
				if (isInitBattle)
				{
					nMaxHP += ConstData.Instance.consumablesData[GameData.Instance.battleResultData.nConsumable].nEffectValue;
				}
			}
		}

		// The passive percentage is applied last, to the already boosted value: 220 at 5% adds
		// (1100+50)/100 = 11, giving 231.
		int nPassive = ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.IncreaseHP));
		nMaxHP += (nMaxHP * nPassive + 50) / 100;
	}
	/// <summary>
	/// With isWeapon set it returns the equipped weapon's attack, so callers need a weapon to be
	/// present.
	/// </summary>
	public override int GetAttack(bool isWeapon = false)
	{
		if (isWeapon)
		{
			return weapon.GetAttack();
		}
		else
		{
			return nAttack;
		}
	}	// 武器以外の攻撃力
	/// <summary>
	/// Same derivation as InitMaxHP, using the attack values, job parameter index 1 and a floor of
	/// 10.
	/// </summary>
	private void InitAttack()
	{
		nAttack = playerData.nAttack;
		float fAdd = 0;
		if (GameData.Instance.selfData.IsLeader(playerData))
		{
			fAdd += 10;
		}
		if (playerData.nEnlighten > 0)
		{
			fAdd += playerData.nEnlighten * 0.01f;
		}
		if (!isFriend && GetPowerBuff() > 0) {
			fAdd += (float)GetPowerBuff();
		}
		if (fAdd > 0)
		{
			nAttack += Mathf.FloorToInt(playerData.nAttack * fAdd * 0.01f + 0.5f);
		}

		// 戦国装備補正
		int k = 100 + ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.IncreaseEquipPower));
		int k_w = k + ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.IncreaseEquipPower_Weapon));
		int k_a = k + ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.IncreaseEquipPower_Armor));
		if (playerData.equipedSWeapon1 != null)
		{
			int round_w = playerData.equipedSWeapon1.GetAttack() < 0 ? -50 : 50;
			nAttack += (playerData.equipedSWeapon1.GetAttack() * k_w + round_w) / 100;
		}
		if (playerData.equipedSWeapon2 != null)
		{
			int round_a = playerData.equipedSWeapon2.GetAttack() < 0 ? -50 : 50;
			nAttack += (playerData.equipedSWeapon2.GetAttack() * k_a + round_a) / 100;
		}

		// 転職補正
		ConstJobData job = ConstData.Instance.jobData[playerData.nJob];
		int[] ret = job.GetChangeParam(playerData.nJobRank);
		nAttack += ret[1];
		// 最低Attackチェック
		nAttack = nAttack <= 0 ? 10 : nAttack;

		// 消費アイテム
		if (isNormalActor)
		{
			E_CONSUMABLES_TYPE type = (E_CONSUMABLES_TYPE)ConstData.Instance.consumablesData[GameData.Instance.battleResultData.nConsumable].nEffectKind;
			if (type == E_CONSUMABLES_TYPE.PARAM_UP_ATTACK ||
				type == E_CONSUMABLES_TYPE.PARAM_UP_ATTACK_SPEED ||
				type == E_CONSUMABLES_TYPE.PARAM_UP_HP_ATTACK ||
				type == E_CONSUMABLES_TYPE.PARAM_UP_HP_ATTACK_SPEED)
			{
				if (isInitBattle)
				{
					nAttack += ConstData.Instance.consumablesData[GameData.Instance.battleResultData.nConsumable].nEffectValue;
				}
			}
		}

		int nPassive = ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.IncreaseAttack));
		nAttack += (nAttack * nPassive + 50) / 100;
	}
	/// <summary>
	/// Raw attack from PlayerData, before any bonus.
	/// </summary>
	public int GetAttackOrg()
	{
		return playerData.nAttack;
	}
	public override int GetSpeed() { return nSpeed; }	// 素の速さ
	/// <summary>
	/// 戦闘中の敏捷の段数計算
	/// </summary>
	/// <returns></returns>
	public int GetBattleSpeed(BattlePlayerData[] party = null)
	{
		// The player's own IncreaseSpeed passives and, when a party is given, the party-wide
		// IncreaseSpeedAll passives are added into one CalcRate. Its rate then scales the base
		// speed, rounded half up.
		CalcRate speedRate = new CalcRate();
		int speed = nSpeed;

		// 個別パッシブで+
		speedRate.Add(ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.IncreaseSpeed)));
		// パーティ全メンバーパッシブで+
		if (party != null)
		{
			speedRate.Add(ConstPassiveSkill.GetTotalEffect(BattleActorDataExtension.GetPassiveEffectList(party, PassiveSkillEffectID.IncreaseSpeedAll)));
		}

		// 倍率を段数(speed)に適用する
		speedRate.BlockEnd();
		speed = Mathf.FloorToInt((float)speed * speedRate.rate + 0.5f);
		return speed;
	}

	/// <summary>
	/// Variant for movement-cancel combos. nAdd is added before the multiplier so it is scaled too,
	/// and party-wide passives are not included.
	/// </summary>
	public int GetBattleSpeed(int nAdd)
	{
		CalcRate speedRate = new CalcRate();
		int speed = nSpeed + nAdd;

		// パッシブ等(移動キャンセルコンボで増えた分にも影響する)
		speedRate.Add(ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.IncreaseSpeed)));

		// 倍率を段数(speed)に適用する
		speedRate.BlockEnd();
		speed = Mathf.FloorToInt((float)speed * speedRate.rate + 0.5f);
		return speed;
	}

	/// <summary>
	/// Like InitAttack, but it also adds the equipped weapon's speed and floors the result at 1
	/// instead of 10. It adds only a twentieth of the consumable value, by integer division, so
	/// values under 20 add nothing.
	/// </summary>
	private void InitSpeed()
	{
		nSpeed = playerData.nSpeed;
		float fAdd = 0;
		if (GameData.Instance.selfData.IsLeader(playerData))
		{
			fAdd += 10;
		}
		if (playerData.nEnlighten > 0)
		{
			fAdd += playerData.nEnlighten * 0.01f;
		}
		if (!isFriend && GetPowerBuff() > 0) {
			fAdd += (float)GetPowerBuff();
		}
		if (fAdd > 0)
		{
			nSpeed += Mathf.FloorToInt(playerData.nSpeed * fAdd * 0.01f + 0.5f);
		}
		// 戦国装備補正
		int k = 100 + ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.IncreaseEquipPower));
		int k_w = k + ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.IncreaseEquipPower_Weapon));
		int k_a = k + ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.IncreaseEquipPower_Armor));
		if (playerData.equipedSWeapon1 != null) {
			int round_w = playerData.equipedSWeapon1.GetSpeed() < 0 ? -50 : 50;
			nSpeed += (playerData.equipedSWeapon1.GetSpeed() * k_w + round_w) / 100;
		}
		if (playerData.equipedSWeapon2 != null)
		{
			int round_a = playerData.equipedSWeapon2.GetSpeed() < 0 ? -50 : 50;
			nSpeed += (playerData.equipedSWeapon2.GetSpeed() * k_a + round_a) / 100;
		}
		// 魔導訓練補正
		if (playerData.equipedWeapon != null)
		{
			nSpeed += playerData.equipedWeapon.GetSpeed();
		}
		// 転職補正チェック
		ConstJobData job = ConstData.Instance.jobData[playerData.nJob];
		int[] ret = job.GetChangeParam(playerData.nJobRank);
		nSpeed += ret[2];
		// 最低Speedチェック
		nSpeed = nSpeed <= 0 ? 1 : nSpeed;

		// 消費アイテム
		if (isNormalActor)
		{
			E_CONSUMABLES_TYPE type = (E_CONSUMABLES_TYPE)ConstData.Instance.consumablesData[GameData.Instance.battleResultData.nConsumable].nEffectKind;
			if (type == E_CONSUMABLES_TYPE.PARAM_UP_SPEED ||
				type == E_CONSUMABLES_TYPE.PARAM_UP_ATTACK_SPEED ||
				type == E_CONSUMABLES_TYPE.PARAM_UP_HP_SPEED ||
				type == E_CONSUMABLES_TYPE.PARAM_UP_HP_ATTACK_SPEED)
			{
				if (isInitBattle)
				{
					nSpeed += ConstData.Instance.consumablesData[GameData.Instance.battleResultData.nConsumable].nEffectValue / 20;
				}
			}
		}

	}
	/// <summary>
	/// 武器ゲージを開戦時のに戻す(各アイテム効果を含む)
	/// </summary>
	public void InitWeaponWait()
	{
		// Both gauge values are cleared before the start bonus is applied. The third assignment
		// writes the committed value again through the property.
		__nWeaponWait = 0;
		__nWeaponWaitNow = 0;
		nWeaponWait = 0;

		// The start bonus is the StartWeaponGaugePercent passives plus the WEAPON_GAGE_PLUS
		// consumable value. It is applied as one percentage, and only when the sum is positive.
		if (isNormalActor && isInitBattle)
		{
			int nPassivePercentage = ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.StartWeaponGaugePercent));

			// 消費アイテムの効果
			E_CONSUMABLES_TYPE type = (E_CONSUMABLES_TYPE)ConstData.Instance.consumablesData[GameData.Instance.battleResultData.nConsumable].nEffectKind;
			if (type == E_CONSUMABLES_TYPE.WEAPON_GAGE_PLUS)
			{
				nPassivePercentage += ConstData.Instance.consumablesData[GameData.Instance.battleResultData.nConsumable].nEffectValue;
			}

			if (nPassivePercentage > 0)
			{
				AddWeaponWait_Percentage(nPassivePercentage);
			}
		}
	}
	
	/// <summary>
	/// 装備変更等プログラム操作によるパラメータ初期化
	/// </summary>
	public void RefreshEquipEffectParam()
	{
		// Fully heals to the new max HP, then rederives attack and speed. Modifiers and the gauge
		// are left untouched.
		InitMaxHP();
		nHP = nMaxHP;
		
		InitAttack();
		InitSpeed();
	}

	public override int GetHP() { return nHP; }	// ダメージ等が入ったHP
	public override void SetHPDirect(int n) { nHP = n; }
	/// <summary>
	/// Changes only the committed gauge and clamps it into 0..GetWait(). It does nothing without a
	/// weapon or under WeaponCantUse; Paralyse does not block gains.
	/// </summary>
	public override void AddWeaponWait(int nAdd)
	{
		if (weapon != null && !isExistSpecialEffect(SpecialEffect.WeaponCantUse))
		{
			__nWeaponWait += nAdd;
			if (__nWeaponWait > weapon.GetWait())
			{
				__nWeaponWait = weapon.GetWait();
			}
			else if (__nWeaponWait < 0)
			{
				__nWeaponWait = 0;
			}
		}
	}
	/// <summary>
	/// Clears only the committed gauge. The displayed value follows later through Process.
	/// </summary>
	public override void ResetWeaponWait()
	{
		__nWeaponWait = 0;
	}
	/// <summary>
	/// Converts a percentage of GetWait() to points, rounding up: 15% of 300 is (4500+99)/100 = 45.
	/// </summary>
	public override void AddWeaponWait_Percentage(int nPercentage)
	{
		if (weapon != null && !isExistSpecialEffect(SpecialEffect.WeaponCantUse))
		{
			AddWeaponWait((weapon.GetWait() * nPercentage + 99) / 100);
		}
	}
	/// <summary>
	/// Adds a combo step of 15% of GetWait(), rounded up, and returns the points actually gained
	/// after clamping. The displayed value is first snapped to the committed one and, on the first
	/// step, saved as the pre-combo snapshot. The step is reduced by how far the gauge sits above
	/// its truncated whole percentage: with wait 300 and gauge 101, the percentage 33 maps back to
	/// 99, so the step is 45-2 = 43 and the gauge becomes 144.
	/// </summary>
	public int AddWeaponWait_Combo()
	{
		int ret = 0;
		if (weapon != null && !isExistSpecialEffect(SpecialEffect.WeaponCantUse))
		{
			__nWeaponWaitNow = __nWeaponWait;

			if (__nWeaponWaitBeforeCombo < 0)
			{
				__nWeaponWaitBeforeCombo = __nWeaponWaitNow;
			}

			int nAdd = (weapon.GetWait() * 15 + 99) / 100;
			// コンボすると減る場合もあるのでその対応
			int w15 = (weapon.GetWait() * nWeaponWaitPercent + 99) / 100;
			if (w15 < __nWeaponWait)
			{
				nAdd -= (__nWeaponWait - w15);
			}
			AddWeaponWait(nAdd);

			ret = __nWeaponWait - __nWeaponWaitNow;
			
			__nWeaponWaitNow = __nWeaponWait;
		}
		return ret;
	}

	/// <summary>
	/// Restores both gauge values to the snapshot taken at the first combo step and clears the
	/// snapshot. With no snapshot (-1) nothing changes.
	/// </summary>
	public void ResetWeaponWait_BeforeCombo()
	{
		if (__nWeaponWaitBeforeCombo >= 0)
		{
			__nWeaponWaitNow = __nWeaponWait = __nWeaponWaitBeforeCombo;
			__nWeaponWaitBeforeCombo = -1;
		}
		
	}
	/// <summary>
	/// 周りにいる武器を使える味方のゲージを早める処理
	/// </summary>
	/// <param name="playerList"></param>
	public void AddWeaponWait_Surrounding(ref BattlePlayerData[] playerList)
	{
		// Cases 0 to 3 check the neighbours at x-1, x+1, y-1 and y+1 on the position grid.
		for (int i = 0; i < 4; i++)
		{
			int offx = 0;
			int offy = 0;
			switch (i)
			{
				case 0:
					offx--;
					break;
				case 1:
					offx++;
					break;
				case 2:
					offy--;
					break;
				case 3:
					offy++;
					break;
			}

			BattlePlayerData target = BattlePlayerDataExtension.GetPlayerFromPos(playerList, posID.x + offx, posID.y + offy);
			if (target != null)
			{
				// A neighbour is skipped when it is unarmed, under WeaponCantUse, already wanting
				// an extra weapon use, or in the middle of a combo weapon (nComboWeaponUse 0 or
				// more).
				if (target.weapon != null && !target.isExistSpecialEffect(SpecialEffect.WeaponCantUse) && !target.isAdditionUseWeapon && target.nComboWeaponUse < 0)
				{
					target.AddWeaponWait_Combo();
				}
			}
		}
	}

	/// <summary>
	/// Shallow copy: playerData and the passive roll cache are shared with the clone, while
	/// value-type fields are copied.
	/// </summary>
	protected override object CloneInside()
	{
		return	this.MemberwiseClone();
	}

	/// <summary>
	/// 移動データに応じて座標を更新
	/// </summary>
	/// <param name="moveData"></param>
	public void UpdatePos(PlayerMoveData moveData)
	{
		// The previous position is saved before the move, so the earlier placement stays
		// available.
		posIDPrev = posID;
		posID = moveData.GetPos(posID);
	}

	public override int GetCharge() { return nCharge; }		// チャージ度

	public override void SetCharge(int n)
	{
		nCharge = n;
	}

	public override int GetAttackSupport() { return nAttackSupport; }

	/// <summary>
	/// Supports stack multiplicatively: 20 then 10 gives 120*110/100-100 = 32.
	/// </summary>
	public override void SetAttackSupport(int n)
	{
		if(nAttackSupport != 0)
		{
			nAttackSupport = (nAttackSupport + 100) * (n + 100) / 100 - 100;
		}
		else
		{
			nAttackSupport = n;
		}
	}

	public override int GetDeffenceSupport() { return nDeffenceSupport; }

	/// <summary>
	/// Each reduction applies to what remains: 20 then 10 gives 100-80*90/100 = 28.
	/// </summary>
	public override void SetDeffenceSupport(int n)
	{
		if(nDeffenceSupport != 0)
		{
			nDeffenceSupport = 100 - (100 - nDeffenceSupport) * (100 - n) / 100;
		}
		else
		{
			nDeffenceSupport = n;
		}
	}

	public override int GetCover() { return nCover; }

	public override void SetCover(int n) { nCover = n; }

	public override int GetAttackWeakening() { return nAttackWeakening; }

	/// <summary>
	/// Stacks like defence support: 20 then 10 gives 28.
	/// </summary>
	public override void SetAttackWeakening(int n)
	{
		if(nAttackWeakening != 0)
		{
			nAttackWeakening = 100 - (100 - nAttackWeakening) * (100 - n) / 100;
		}
		else
		{
			nAttackWeakening = n;
		}
	}

	public override int GetDeffenceWeakening() { return nDeffenceWeakening; }

	/// <summary>
	/// Stacks like attack support: 20 then 10 gives 32.
	/// </summary>
	public override void SetDeffenceWeakening(int n)
	{
		if(nDeffenceWeakening != 0)
		{
			nDeffenceWeakening = (nDeffenceWeakening + 100) * (n + 100) / 100 - 100;
		}
		else
		{
			nDeffenceWeakening = n;
		}
	}

    /// <summary>
    /// Empties the roll cache, so the next GetPassiveEffectList enumeration draws new rolls.
    /// </summary>
    public void ClearPassiveRands()
	{
		passiveEffectRands.Clear();
	}

	/// <summary>
	/// Lazy iterator, so skills are filtered by effect and condition only when the result is
	/// enumerated. Effects of the constant-display kind use roll 0 and are not cached. Other
	/// effects reuse the cached roll for the skill id, or draw one from GameMath.btlRandNoLog(100)
	/// and cache it. Each skill's matching effects are yielded in order.
	/// </summary>
	public override IEnumerable GetPassiveEffectList(PassiveSkillEffectID effectID, BattleActorData targetActor = null, bool bSpecialEffect = true)
	{
		foreach (ConstPassiveSkill skill in GetPassiveSkillList(bSpecialEffect))
		{
			if (skill != null)
			{
				if (skill.IsContainEffect(effectID))
				{
					if (skill.IsHitCondition(GetPlayerList(), GetEnemyList(), this, this, targetActor, -1))
					{
						int randVal = -1;
						if (ConstPassiveSkill.IsConstDisplayEffect(effectID))
						{
							randVal = 0;
						}
						else if (passiveEffectRands.ContainsKey(skill.id))
						{
							randVal = passiveEffectRands[skill.id];
						}
						else
						{
							randVal = GameMath.btlRandNoLog(100);
							passiveEffectRands.Add(skill.id, randVal);
						}
						foreach (ConstPassiveSkill.Effect eff in skill.GetEffectList(GetPlayerList(), GetEnemyList(), this, this, targetActor, effectID, randVal))
						{
							yield return eff;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Yields, in this order: up to 5 own passive slots that are enabled, up to 2 job passives with
	/// an id above 0, the helmet and armour equipment passives, a consumable passive, and, with
	/// bSpecialEffect, any AddPassive ids above 0. Equipment entries are yielded without a null
	/// check; GetPassiveEffectList skips null entries.
	/// </summary>
	public override IEnumerable GetPassiveSkillList(bool bSpecialEffect = true)
	{
		for (int nPassive = 0; nPassive < 5; nPassive++)
		{
			if (playerData.isEnablePassive(nPassive, 0))
			{
				yield return	playerData.passive[nPassive];
			}
		}

		for (int nPassive = 0; nPassive < 2; nPassive++)
		{
			int nPID = playerData.job.GetPassive(playerData.nJobRank)[nPassive];
			if (nPID > 0)
			{
				yield return	ConstData.Instance.passiveSkill[nPID];
			}
		}

		if( playerData.equipedSWeapon1 != null )
		{
			yield return	playerData.equipedSWeapon1.GetPassiveSkill();
		}
		if (playerData.equipedSWeapon2 != null)
		{
			yield return playerData.equipedSWeapon2.GetPassiveSkill();
		}
		if (ConstData.Instance.consumablesData[GameData.Instance.battleResultData.nConsumable].nEffectKind == (int)E_CONSUMABLES_TYPE.PASSIVE_SKILL)
		{
			int nItemPassive = ConstData.Instance.consumablesData[GameData.Instance.battleResultData.nConsumable].nEffectValue;
			yield return ConstData.Instance.passiveSkill[nItemPassive];
		}

		if (bSpecialEffect)
		{
			if (isExistSpecialEffect(SpecialEffect.AddPassive))
			{
				foreach (int nPassive in GetSpecialEffectParam2All(SpecialEffect.AddPassive))
				{
					if (nPassive > 0)
					{
						yield return ConstData.Instance.passiveSkill[nPassive];
					}
				}
			}
		}
		
	}

	/// <summary>
	/// Players always report race 0.
	/// </summary>
	public override int GetRaceID()
	{
		return 0;
	}

	/// <summary>
	/// Per-frame step of about GetWait() points per second, scaled by Time.deltaTime, rounded half
	/// up and at least 1. It is passed with the displayed and committed gauge values to
	/// GameMath.MoveValue.
	/// </summary>
	public void Process()
	{
		if (weapon != null)
		{
			int addValue = 1;
			addValue = Mathf.FloorToInt(weapon.GetWait() * Time.deltaTime + 0.5f);
			if (addValue < 1)
			{
				addValue = 1;
			}
			__nWeaponWaitNow = GameMath.MoveValue(__nWeaponWaitNow, __nWeaponWait, addValue);
		}
	}

	/// <summary>
	/// Returns null actions and a null addInfo when the weapon or its skill is missing.
	/// </summary>
	public ConstPlayerAction[] GetWeaponAction(out ConstPlayerSkill.ActionAddInfo[] addInfo, int nWeaponCombo = 0)
	{
		if (weapon != null && weapon.weapon != null && weapon.weapon.skill != null)
		{
			return weapon.weapon.skill.GetAction(out addInfo, GetPlayerList(), GetEnemyList(), this, weapon, nWeaponCombo);
		}
		addInfo = null;
		return null;
	}

	public EffectDispData GetWeaponEffect()
	{
		if (weapon != null && weapon.weapon != null && weapon.weapon.skill != null)
		{
			return weapon.weapon.skill.effect;
		}
		return EffectDispData.Invalid;
	}

	public override bool IsUseWeapon()
	{
		return isUseWeapon;
	}

	public override void SetUseWeapon(bool b)
	{
		isUseWeapon = b;
	}

	/// <summary>
	/// Returns null actions and a null addInfo when the player has no skill.
	/// </summary>
	public ConstPlayerAction[] GetSkillAction(out ConstPlayerSkill.ActionAddInfo[] addInfo)
	{
		if (playerData.skill == null)
		{
			addInfo = null;
			return null;
		}
		return playerData.skill.GetAction(out addInfo, GetPlayerList(), GetEnemyList(), this, null, 0);
	}

	public EffectDispData GetSkillEffect()
	{
		if (playerData.skill == null)
		{
			return EffectDispData.Invalid;
		}
		return playerData.skill.effect;
	}

	public ConstPlayerAction GetAction()
	{
		float fDust;
		return	GetAction(out fDust);
	}
	/// <summary>
	/// Takes the first normal action and the rate from the first add info. When there is no action,
	/// fRate is 0 and the result is null.
	/// </summary>
	public ConstPlayerAction GetAction(out float fRate)
	{
		ConstPlayerSkill.ActionAddInfo[] additionalInfo = null;
		ConstPlayerAction[] ppAction = GetNormalAction(out additionalInfo);
		if (ppAction != null)
		{
			fRate = additionalInfo[0].fRate;
			return	ppAction[0];
		}
		fRate = 0.0f;
		return	null;
	}
	public ConstPlayerAction[] GetNormalAction(out ConstPlayerSkill.ActionAddInfo[] addInfo)
	{
		// Normal actions come from the job data and are chosen by posID.y.
		return	ConstData.Instance.jobData[playerData.nJob].GetAction(posID.y, out addInfo, GetPlayerList(), GetEnemyList(), this);
	}

	public EffectDispData GetNormalEffect()
	{
		// The effect is looked up by posID.line, whereas GetNormalAction selects by posID.y.
		return	ConstData.Instance.jobData[playerData.nJob].skill(posID.line).effect;
	}

	/// <summary>
	/// 行動の攻撃が当たる敵を取得
	/// </summary>
	/// <param name="player">自分</param>
	/// <param name="isMagic">魔法遠距離攻撃か？</param>
	/// <param name="enemyData">全敵</param>
	/// <param name="action">行動</param>
	public static BattleActorData[] GetAttackedEnemy(BattlePlayerData player, out bool isMagic, BattleActorData[] enemyData, ConstPlayerAction action)
	{
		// isMagic is false on the null path and is set from the action otherwise.
		isMagic = false;
		if (enemyData == null)
		{
			return null;
		}
		
		BattleActorData[] targetList = null;
		isMagic = action.isMagicAttack();
		// Target counts not listed here leave targetList null. A null player is treated as
		// standing at x 1.
		switch (action.targetEnemy.targetNum)
		{
			case PlayerActionTargetNum.Single:
				targetList = GetSingleEnemy(enemyData, player == null ? 1 : player.posID.x, action.targetEnemy.enemyLine);
				break;
			case PlayerActionTargetNum.Line:
				targetList = GetLineEnemy(enemyData, action.targetEnemy.enemyLine);
				break;
			// Limited line targets take between targetParam1 and targetParam2 of the nearest
			// enemies from the chosen line.
			case PlayerActionTargetNum.Line_Limit:
			case PlayerActionTargetNum.Line_Condition:
				targetList = GetSingleEnemy(enemyData, player == null ? 1 : player.posID.x, action.targetEnemy.enemyLine, action.targetParam1, action.targetParam2);
				break;
			case PlayerActionTargetNum.All:
				targetList = GetAllEnemy(enemyData);
				break;
			case PlayerActionTargetNum.All_Limit:
			case PlayerActionTargetNum.All_Condition:
				targetList = GetRandomEnemy(enemyData, action.targetParam1, action.targetParam2);
				break;
		}
		return targetList;
	}

	/// <summary>
	/// 横位置に一番近い敵を３人以内に絞って返す
	/// </summary>
	/// <param name="enemyData">敵全体</param>
	/// <param name="x">位置</param>
	/// <param name="line">敵ライン</param>
	/// <param name="nNumMin">対象の最小</param>
	/// <param name="nNumMax">対象の最大</param>
	/// <returns>その敵リスト</returns>
	private static BattleActorData[] GetSingleEnemy(BattleActorData[] enemyData, int x, EnemyLine line, int nNumMin=1, int nNumMax=1)
	{
		// Uses the requested line, or the nearest non-empty line in the order given by
		// GetSearchLineList.
		BattleActorData[] checkEnemyData = GetLineEnemy(enemyData, line);
		if (checkEnemyData == null)
		{
			return	null;
		}

		// Column x maps to a horizon target: 0 to 0.0, 1 to 0.4999, 2 to 1.0, and any other value
		// to 0.5. At 0.4999, enemies at 0.0 and 1.0 are 0.4999 and 0.5001 away, so the left one
		// wins.
		float fCheckHolizon = 0.5f;
		switch (x)
		{
			case 0:
				fCheckHolizon = 0.0f;
				break;
			case 1:
				fCheckHolizon = 0.4999f;
				break;
			case 2:
				fCheckHolizon = 1.0f;
				break;
		}
		// The count is nNumMin, plus GameMath.btlRand over the range size when nNumMax is larger.
		int nNum = nNumMin;
		if (nNumMax > nNumMin)
		{
			nNum += GameMath.btlRand((uint)(nNumMax - nNumMin + 1));
		}
		BattleActorData[] target = new BattleActorData[nNum];
		int n, idx;
		// Each pass takes the closest enemy not yet picked, and the strict comparison keeps the
		// earlier index on ties. The loop stops early when candidates run out. The result is
		// trimmed to the picked count, or is null if none were picked.
		for (n = 0; n < nNum; n++)
		{
			BattleActorData t = null;
			float fDist = 9999.9f;
			for (idx = 0; idx < checkEnemyData.Length; idx++)
			{
				if (target.Find(checkEnemyData[idx]) < 0)
				{
					if (checkEnemyData[idx] is BattleEnemyData)
					{
						float fCheck = Mathf.Abs(((BattleEnemyData)checkEnemyData[idx]).fHorizon - fCheckHolizon);
						if (fDist > fCheck)
						{
							fDist = fCheck;
							t = checkEnemyData[idx];
						}
					}
				}
			}
			if (t != null)
			{
				target[n] = t;
			}
			else
			{
				break;
			}
		}
		
		if (n > 0)
		{
			BattleActorData[] ret = new BattleActorData[n];
			for (idx = 0; idx < n; idx++)
			{
				ret[idx] = target[idx];
			}
			return	ret;
		}
		return	null;
	}
	/// <summary>
	/// The search starts at the requested line and falls back to the adjacent line before the far
	/// one.
	/// </summary>
	private static IEnumerable GetSearchLineList(EnemyLine line)
	{
		switch (line)
		{
			case EnemyLine.Front:
				yield return EnemyLine.Front;
				yield return EnemyLine.Middle;
				yield return EnemyLine.Back;
				break;
			case EnemyLine.Middle:
				yield return EnemyLine.Middle;
				yield return EnemyLine.Front;
				yield return EnemyLine.Back;
				break;
			case EnemyLine.Back:
				yield return EnemyLine.Back;
				yield return EnemyLine.Middle;
				yield return EnemyLine.Front;
				break;
		}
	}

	/// <summary>
	/// ラインの敵を取得
	/// 指定ラインに敵がいない場合は近いラインから順に検索する
	/// </summary>
	/// <param name="enemyData">敵全員</param>
	/// <param name="line">ライン</param>
	/// <returns>敵</returns>
	private static BattleActorData[] GetLineEnemy(BattleActorData[] enemyData, EnemyLine line)
	{
		// The first line with any living enemy wins. The result is null if all three lines are
		// empty.
		foreach (EnemyLine checkLine in GetSearchLineList(line))
		{
			BattleActorData[] ret = GetLineEnemyInside(enemyData, checkLine);
			if (ret != null)
			{
				return ret;
			}
		}
		return	null;
	}

	/// <summary>
	/// ラインで絞って敵を取得
	/// </summary>
	/// <param name="enemyData">敵全員</param>
	/// <param name="line">ライン</param>
	/// <returns>敵</returns>
	private static BattleActorData[] GetLineEnemyInside(BattleActorData[] enemyData, EnemyLine line)
	{
		List<BattleActorData> battleEnemypList = new List<BattleActorData>();
		for (int n = 0; n < enemyData.Length; n++)
		{
			// Only living BattleEnemyData entries in the exact line count. Other actor types are
			// ignored.
			if (enemyData[n] != null && enemyData[n] is BattleEnemyData)
			{
				BattleEnemyData ed = enemyData[n] as BattleEnemyData;
				if (ed.isLiving && ed.nLine == line)
				{
					battleEnemypList.Add(ed);
				}
			}
		}
		if (battleEnemypList.Count > 0)
		{
			return battleEnemypList.ToArray();
		}
		return null;
	}

	/// <summary>
	/// 敵全員を返す
	/// </summary>
	/// <param name="enemyData">敵全員</param>
	/// <returns>敵</returns>
	private static BattleActorData[] GetAllEnemy(BattleActorData[] enemyData)
	{
		// Unlike the line lookups, any living actor counts here, whatever its type.
		List<BattleActorData> battleEnemypList = new List<BattleActorData>();
		for (int idx = 0; idx < enemyData.Length; idx++)
		{
			if (enemyData[idx] != null && enemyData[idx].isLiving)
			{
				battleEnemypList.Add(enemyData[idx]);
			}
		}
		if(battleEnemypList.Count > 0)
		{
			return battleEnemypList.ToArray();
		}
		return null;
	}

	/// <summary>
	/// 敵全体から指定した人数分をランダムに選んで返す
	/// </summary>
	/// <param name="enemyData">敵全員</param>
	/// <param name="nNumMin">対象の最小</param>
	/// <param name="nNumMax">対象の最大</param>
	/// <returns>敵</returns>
	private static BattleActorData[] GetRandomEnemy(BattleActorData[] enemyData, int nNumMin, int nNumMax)
	{
		// The count uses the same filter as GetAllEnemy, so enemyList below has exactly nCanHitNum
		// entries.
		int nCanHitNum = 0;
		for (int idx = 0; idx < enemyData.Length; idx++)
		{
			if (enemyData[idx] != null && enemyData[idx].isLiving)
			{
				nCanHitNum++;
			}
		}
		// ヒット可能な敵が居ないなら。。。
		if (nCanHitNum <= 0) return null;

		// ヒットする人数
		int nNum = nNumMin;
		if (nNumMax > nNumMin)
		{
			nNum += GameMath.btlRand((uint)(nNumMax - nNumMin + 1));
		}

		// 全体人数よりヒット人数が多い場合は。。。
		BattleActorData[] enemyList = GetAllEnemy(enemyData);
		// Asking for more targets than are alive returns all of them, in array order.
		if (nNum > nCanHitNum)
		{
			return enemyList;
		}
		
		BattleActorData[] hit = new BattleActorData[nNum];
		// Partial shuffle: pick a random index among the first Length-n entries, then copy the
		// last of those into the picked slot so it cannot be picked twice. With 4 enemies, the
		// first pick is among 4 and the second among the first 3.
		for (int n=0; n<nNum; n++)
		{
			int nr = GameMath.btlRand((uint)(enemyList.Length - n));
			hit[n] = enemyList[nr];
			enemyList[nr] = enemyList[enemyList.Length - n - 1];
		}
		
		return hit;
	}

	/// <summary>
	/// 行動の対象となる味方を取得
	/// </summary>
	/// <param name="player">自分の情報</param>
	/// <param name="playerData">味方全員</param>
	/// <param name="target">条件を含む味方ポジションデータ</param>
	/// <returns>対象のポジションデータ</returns>
	public static BattleActorData.ExtensionParam[] GetTargetParty(BattlePlayerData player, BattlePlayerData[] playerData, ConstPlayerActionFriendTarget target, ConstPlayerSkill.ActionAddInfo addInfo)
	{
		if (target == null)
		{
			return	null;
		}

		// Condition returns the add info's target list as it is, with no position check.
		switch (target.specialTarget)
		{
			case ConstPlayerActionFriendTarget.SpecialTarget.Condition:
				return BattleActorDataExtension.ToExtensionParam(addInfo.targetList);
		}

		float[] hitRateList;
		// Positions and hit rates are computed relative to the player, or to MiddleMiddle when no
		// player is given.
		PlayerPosID[] checkList = target.target.GetPosList((player == null) ? PlayerPosID.MiddleMiddle : player.posID, out hitRateList);
		if (checkList == null)
		{
			return null;
		}

		switch (target.specialTarget)
		{
			// ConditionWithLinkNum picks as many random entries from the add info's list as there
			// are positions.
			case ConstPlayerActionFriendTarget.SpecialTarget.ConditionWithLinkNum:
				return BattleActorDataExtension.ToExtensionParamRandomN(addInfo.targetList, checkList.Length);
		}

		List<BattleActorData.ExtensionParam> extensionList = new List<BattleActorData.ExtensionParam>();

		// ポジションに合致する配列要素数
		BattlePlayerData[] checkPlayerList = (target.specialTarget == ConstPlayerActionFriendTarget.SpecialTarget.ConditionWithLinkPos)
			? (addInfo.targetList as BattlePlayerData[]) : playerData;

		// With ConditionWithLinkPos the candidates come from the add info's list instead of the
		// party. Each candidate standing on a listed position is returned with that position's hit
		// rate.
		for (int i = 0; i < checkPlayerList.Length; i++)
		{
			int index = GetHitPlayerIndex(checkPlayerList[i], checkList);
			if (index >= 0)
			{
				extensionList.Add(ExtensionParam.Create(checkPlayerList[i], hitRateList[index]));
			}
		}

		if (extensionList.Count > 0)
		{
			return extensionList.ToArray();
		}
		return null;
	}

	/// <summary>
	/// Returns the index of the first position that matches the player. Returns -1 for a null,
	/// invalid or dead player, or when nothing matches.
	/// </summary>
	private static int GetHitPlayerIndex(BattlePlayerData checkPlayer, PlayerPosID[] posList)
	{
		if (checkPlayer == null)
		{
			return -1;
		}
		if (!checkPlayer.isValid())
		{
			return -1;
		}
		if (!checkPlayer.isLiving)
		{
			return -1;
		}

		for (int idx = 0; idx<posList.Length; idx++)
		{
			if (checkPlayer.posID == posList[idx])
			{
				return idx;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the positions from pos that no valid player occupies, keeping their order; when
	/// isLivingOnly is set, dead players count as absent. Returns null when pos is null or every
	/// position is taken.
	/// </summary>
	public static PlayerPosID[] GetNoPlayerPosID(BattlePlayerData[] playerList, PlayerPosID[] pos, bool isLivingOnly = true)
	{
		if (pos == null)
		{
			return	null;
		}
		PlayerPosID[] work = new PlayerPosID[pos.Length];
		int cnt = 0;
		for (int idx = 0; idx < pos.Length; idx++)
		{
			bool isHit = false;
			for (int m = 0; m < playerList.Length; m++)
			{
				if (playerList[m] != null && playerList[m].isValid())
				{
					if (isLivingOnly && !playerList[m].isLiving)
					{
					}
					else
					{
						if (playerList[m].posID == pos[idx])
						{
							isHit = true;
							break;
						}
					}
				}
			}
			if (!isHit)
			{
				work[cnt] = pos[idx];
				cnt++;
			}
		}
		if (cnt > 0)
		{
			PlayerPosID[] ret = new PlayerPosID[cnt];
			for (int n = 0; n < cnt; n++)
			{
				ret[n] = work[n];
			}
			return	ret;
		}
		return	null;
	}

	// 指定した位置のプレイヤーを返す
	public static BattleActorData.ExtensionParam[] GetPlayerFromPos(BattlePlayerData[] playerList, PlayerPosID[] pos, float[] rateList, bool isLivingOnly = true)
	{
		if (pos == null)
		{
			return null;
		}
		List<BattleActorData.ExtensionParam> battlePlayerList = new List<BattleActorData.ExtensionParam>();

		for (int m = 0; m < playerList.Length; m++)
		{
			if (playerList[m] != null && playerList[m].isValid())
			{
				if (isLivingOnly && !playerList[m].isLiving)
				{
				}
				else
				{
					bool is_exist = false;
					float fRate = 1;
					for (int n = 0; n < pos.Length; n++)
					{
						if (playerList[m].posID == pos[n])
						{
							if (rateList != null)
							{
								if (n < rateList.Length)
								{
									fRate = rateList[n];
								}
							}
							is_exist = true;
							break;
						}
					}

					if (is_exist)
					{
						battlePlayerList.Add(BattleActorData.ExtensionParam.Create(playerList[m], fRate));
					}
				}
			} // player != null
		}//forループ
		if (battlePlayerList.Count > 0)
		{
			return	battlePlayerList.ToArray();
		}
		return	null;
	}

	/// <summary>
	/// 今の位置でスキル発動できるか？
	/// </summary>
	public bool isSkillPos(BattleSkillPos skillPos = null, bool bIgnoreParalysis = false)
	{
		return	isSkillPos(posID, skillPos, bIgnoreParalysis);
	}
	/// <summary>
	/// 自分をposIDにスキル発動できるか？
	/// </summary>
	public bool isSkillPos(PlayerPosID pos, BattleSkillPos skillPos = null, bool bIgnoreParalysis = false)
	{
		// スキル使用禁止系
		if (ConstPassiveSkill.GetTotalEffect(GetPassiveEffectList(PassiveSkillEffectID.SkillDisable)) > 0)
		{
			return	false;
		}
		if (isExistSpecialEffect(SpecialEffect.SkillCantUse))
		{
			return false;
		}

		// 麻痺状態
		if (!bIgnoreParalysis)
		{
			if (IsParalysis())
			{
				return	false;
			}
		}

		// Checks run in this order: SkillDisable passives, SkillCantUse, then paralysis unless
		// ignored. Only then is the position checked against the given skill layout, or the
		// battle's current layout when none is given.
		if (skillPos == null)
		{
			skillPos = BattleData.Instance.battleSkillPos;
		}

		if (skillPos.isSkillPos(pos))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 攻撃タイプを取る
	/// </summary>
	/// <returns></returns>
	public ConstActionType GetActionType()
	{
		return GetActionType(posID);
	}

	public ConstActionType GetActionType(PlayerPosID pos)
	{
		// The skill's action type needs both a usable skill position, with paralysis counted, and
		// a skill. Otherwise the job's type for the line is returned.
		if (isSkillPos(pos)
			 && playerData.skill != null)
		{
			return playerData.skill.actionType;
		}

		return playerData.job.actionType(pos.line);
	}

	/// <summary>
	/// 指定位置で使うスキルを取得
	/// </summary>
	/// <param name="pos"></param>
	public ConstPlayerSkill GetSkill(PlayerPosID pos)
	{
		// Unlike GetActionType this ignores paralysis, so a paralysed player on a skill position
		// still gets the skill.
		if (isSkillPos(pos, null, true) && playerData.skill != null)
		{
			return playerData.skill;
		}
		return playerData.job.skill(pos.line);
	}
}
