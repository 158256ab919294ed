/*
 * Represents one owned character: a catalog id that resolves to shared constant data through
 * cached lookups, plus per-instance progress such as level, experience, job, passive slots,
 * equipment ids and trial-event state. HP, attack, speed, cost and maximum level are computed on
 * each read from catalog values and these fields. Changing id runs Reset, which reseeds passives
 * and progress from the catalog, so every loader assigns id before the other fields. RWInside and
 * RWSWeapon handle binary storage. RecieveData and CreateSendData handle the full network form,
 * and the Mini pair carries compact copies whose weapons live only in memory, marked by the unique
 * id ulong.MaxValue.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlayerData : SavedBaseData {

	/// <summary>
	/// Sizes the passive and fixed-flag arrays here and in NetworkData; Reset scans only the first
	/// MAX_PASSIVE - 1 catalog passive entries.
	/// </summary>
	public const int MAX_PASSIVE = 5;
	public const int MAX_SWP = 2;

	#region メンバ変数
	// consts
	private int __id_bak;
	/// <summary>
	/// Cache pair for playerData: the catalog lookup runs again only when id differs from __id_bak.
	/// The defaults (0, null) already match what id 0 would resolve to.
	/// </summary>
	private ConstPlayerData __playerData_bak;

	private int __id;
	private int __nRare_bak;
	private ConstPlayerRarity __rare_bak;

	/// <summary>
	/// Starts at -1 so the first read of power does a lookup even when nPower is 0.
	/// </summary>
	private int __nPower_bak = -1;
	private ConstPowerListData __power_bak;
	/// <summary>
	/// int.MaxValue means "no override"; only RecieveData_Mini replaces it, after which nPowerBuff
	/// returns this value instead of the GameData table.
	/// </summary>
	private int nPowerBuffOverride = int.MaxValue;
	/// <summary>
	/// byte.MaxValue means "no override"; any other value comes from RecieveData_Mini.
	/// </summary>
	private byte byLeaderOverride = byte.MaxValue;

	/// <summary>
	/// Starts at -1 so the first read of job does a lookup even for job 0.
	/// </summary>
	private int __nJob_bak = -1;
	private ConstJobData __job_bak;

	/// <summary>
	/// Holds the catalog skill id last resolved into __skill_bak, or int.MinValue while
	/// nSkillAppend supplies the skill.
	/// </summary>
	private int __nSkillID_bak;
	private ConstPlayerSkill __skill_bak;
	
	// status
	public ulong uWeaponID;
	/// <summary>
	/// Used only while uWeaponID is ulong.MaxValue, which marks a weapon that exists only in this
	/// object rather than in an inventory.
	/// </summary>
	private EquipItemData.Weapon __equipedWeaponTemp;
	public ulong[] uSWeaponID = new ulong[2];
	/// <summary>
	/// Per-slot counterpart of __equipedWeaponTemp, used only for slots whose uSWeaponID entry is
	/// ulong.MaxValue.
	/// </summary>
	private EquipItemData.SengokuEquip[] __equipedSWeaponTemp = new EquipItemData.SengokuEquip[2];

	#endregion

	#region コンストラクタ
	/// <summary>
	/// The passive arrays are allocated before playerData is assigned because Reset writes into
	/// them. Here the assignment sets id to 0, which equals the default __id, so Reset does not
	/// run.
	/// </summary>
	public PlayerData() {
		uniqueID = 0;
		nLevel = 1;
		nAddMaxLevel = 0;
		nExp = 0;
		isFixPassive = new bool[PlayerData.MAX_PASSIVE];
		passive = new ConstPassiveSkill[PlayerData.MAX_PASSIVE];
		for(int i = 0; i < PlayerData.MAX_PASSIVE; i++) {
			isFixPassive[i] = false;
			passive[i] = null;
		}
		playerData = null;
		uWeaponID = 0;
		for(int i = 0; i < PlayerData.MAX_SWP; i++) {
			uSWeaponID[i] = 0;
		}
		nJob = 0;
		nJobRank = 0;
		nJobFlag = 0;
		isProtect = false;
		date = DateTime.Now;
		nEnlighten = 0;
		nReisoHP = 0;
		nReisoStr = 0;
		nReisoSpd = 0;
		eForceState = ForceEventState.Invalid;
		nForceRoute = 0;
		nForceDungeonSub = 0;
		nAssaultState = 0;
		nSkillAppend = 0;
	}
	#endregion

	
	/// <summary>
	/// Resolves id to catalog data, giving null for id &lt;= 0 or when ConstData or its player
	/// table is missing. A null result is cached too and is looked up again only after id changes.
	/// </summary>
	public ConstPlayerData playerData {
		get {
			if(id != __id_bak) {
				__id_bak = id;
				__playerData_bak = (id <= 0 || ConstData.Instance == null || ConstData.Instance.playerData == null) ? null : ConstData.Instance.playerData[id];
			}
			return __playerData_bak;
		}
		// Stores only the id; the getter resolves it. Through the id setter this can run Reset.
		set {
			if(value != null) {
				id = value.id;
			} else {
				id = 0;
			}
		}
	}

	// ID
	public ulong uniqueID { get; set; }								// Unique ID
	/// <summary>
	/// Reset runs only when the value actually changes, so reassigning the same id keeps level,
	/// passives and job.
	/// </summary>
	public int id {
		get { return __id; }
		set {
			if(__id != value) {
				__id = value;
				Reset();
			}
		}
	}													// プレイヤーID
	public int same_id { get { return (playerData == null)? 0 : playerData.nSameID; } }				// 同一プレイヤーの判断用ID
	public string name { get { return (playerData == null)? string.Empty : playerData.name; } }				// プレイヤー名
	public string rubi { get { return (playerData == null)? string.Empty : playerData.rubi; } }				// プレイヤー名ルビ
	public string strExplanation { get { return (playerData == null)? string.Empty : playerData.strExplanation; } }	// 説明文
	public int nRare {
		get { return (playerData == null)? 0 : playerData.nRare; }
	}												// レアリティ
	/// <summary>
	/// Cached by rarity number; rarity 0 or below gives null. Because __nRare_bak starts at 0, that
	/// case needs no lookup.
	/// </summary>
	public ConstPlayerRarity rare {
		get {
			if(this.nRare != __nRare_bak) {
				__nRare_bak = nRare;
				__rare_bak = (nRare <= 0)? null : ConstData.Instance.playerRarity[nRare];
			}
			return __rare_bak;
		}
	}
	public string szRare {
		get { return (rare == null)? string.Empty : rare.name; }
	}														// レアリティ表示文
	public int nPower {
		get { return (playerData == null)? 0 : playerData.nPowerID; }
	}												// 武将
	/// <summary>
	/// Unlike playerData, this indexes ConstData.Instance.powerList without a null check, so it
	/// needs the constant data to be loaded.
	/// </summary>
	public ConstPowerListData power {
		get {
			if(this.nPower != __nPower_bak) {
				__nPower_bak = nPower;
				__power_bak = ConstData.Instance.powerList[nPower];
			}
			return __power_bak;
		}
	}
	public string szPower {
		get { return (power == null)? string.Empty : power.name; }
	}														// 武将表示文
	/// <summary>
	/// Returns the override set from compact network data, or else the GameData bonus table entry
	/// for this character's nPower.
	/// </summary>
	public int nPowerBuff {	// 武将ボーナス
		get {
			if(nPowerBuffOverride != int.MaxValue) {
				return nPowerBuffOverride;
			} else {
				return GameData.Instance.powerBuffData[nPower];
			}
		}
	}
	/// <summary>
	/// True once RecieveData_Mini has stored any ld value other than 255. leaderOverride is true
	/// only when that stored byte is exactly 1.
	/// </summary>
	public bool isLeaderOverride { get { return byLeaderOverride != byte.MaxValue; } }
	public bool leaderOverride { get { return byLeaderOverride == 1; } }

	public bool isChangeEquip { get; set; }
	public int nCostBase {
		get { return (playerData == null)? 0 : playerData.nCost; }
	}												// COST初期値
	public int nFaceID {
		get { return (playerData == null)? 0 : playerData.nImageID; }
	}  												// 顔画像ID
	public bool isLargeFace {
		get { return playerData != null && playerData.isLargeFace; }
	}

	// レベル、経験値系
	public int nLevel { get; set; }													// 現在レベル
	public int nStartingLevel {
		get { return (playerData == null)? 0 : playerData.nStartingLevel; }
	}											// 初期レベル
	public int nStartingMaxLevel {
		get { return (playerData == null)? 0 : playerData.nPotentialMaxLevel; }	// 初期MaxLv
	}
	public int nAddMaxLevel { get; set; }												// MaxLv増分値
	/// <summary>
	/// Uses rarity * 10 + 10 + nAddMaxLevel, capped by the catalog potential maximum unless that is
	/// 0. Example: rarity 3 with nAddMaxLevel 5 gives 45; with a potential of 40 the result is 40,
	/// and with a potential of 0 it stays 45.
	/// </summary>
	public int nMaxLevel {
		get {
			if(nPotentialMaxLevel != 0)
				return nRare * 10 + 10 + nAddMaxLevel <= nPotentialMaxLevel ? nRare * 10 + 10 + nAddMaxLevel : nPotentialMaxLevel;
			else
				return nRare * 10 + 10 + nAddMaxLevel;
		}
	}	// 最大レベル
	public int nPotentialMaxLevel {
		get { return (playerData == null)? 0 : playerData.nPotentialMaxLevel; }	// 潜在能力上限MaxLv
	}
	public int nExp { get; set; }													// 現在経験値
	
	
	// 職関連パラメータ
	public int nStartingJob	{ get { return (playerData == null)? 0 : playerData.nJobID; } }
	public int nJob { get; set; }		// 職ID
	public int nJobRank { get; set; }	// 段位
	public int nJobFlag { get; set; }	// 職特殊フラグ

	public int nEnlighten { get; set; }	// 悟り化段階

	// 練武力関連
	public int nReisoHP { get; set; }	// 練武力のHP
	public int nReisoStr { get; set; }	// 練武力のストレングス
	public int nReisoSpd { get; set; }	// 練武力のスピード

	public ConstJobData job {
		get {
			if(nJob != __nJob_bak) {
				__nJob_bak = nJob;
				__job_bak = ConstData.Instance.jobData[nJob];
			}
			return __job_bak;
		}
	}


	// 基本ステータスから算出
	public int nMaxHP {
		// Each nReisoHP point adds 20 to the base before level scaling. Speed below adds nReisoSpd
		// without the factor 20.
		get { return (playerData == null)? 0 : GetParamFromLevel(playerData.nBaseHP + nReisoHP * 20, nLevel, false); }
	}			// HP
	public int nAttack {
		get { return (playerData == null)? 0 : GetParamFromLevel(playerData.nBaseAttack + nReisoStr * 20, nLevel, false); }
	}			// 攻撃力
	public int nSpeed {
		get { return (playerData == null)? 0 : GetParamFromLevel(playerData.nBaseSpeed + nReisoSpd, nLevel, true); }
	}				// 速度


	// スキル
	public int nSkillAppend { get; set; }
	/// <summary>
	/// A positive nSkillAppend takes priority over the catalog skill. It sets __nSkillID_bak to
	/// int.MinValue so that once nSkillAppend returns to 0, the catalog id always differs and gets
	/// reloaded. While playerData is null, the last cached skill is returned unchanged.
	/// </summary>
	public ConstPlayerSkill skill {
		get {
			// 反映する順序に注意！
			if(playerData != null) {
				// 素材の時
				if(nSkillAppend > 0) {
					__skill_bak = ConstData.Instance.playerSkill[nSkillAppend];
					__nSkillID_bak = int.MinValue;
				}
				// 基本スキルのスキル
				else if(playerData.nSkillID != __nSkillID_bak) {
					__nSkillID_bak = playerData.nSkillID;
					__skill_bak = (playerData.nSkillID <= 0)? null : ConstData.Instance.playerSkill[playerData.nSkillID];
				}
			}
			return __skill_bak;
		}
	}													// スキル
	/// <summary>
	/// Compares whichever skill is in effect (nSkillAppend if positive, otherwise the catalog
	/// skill) with the catalog basic skill id; a character without catalog data counts as basic.
	/// </summary>
	public bool isBasicSkill {		// デフォルトスキルか
		get {
			if(playerData == null)
				return true;
			if(nSkillAppend > 0)
				return nSkillAppend == playerData.nBasicSkillID;
			else
				return playerData.nSkillID == playerData.nBasicSkillID;
		}
	}

	// 能力解放
	public int nMaxPassive {
		get { return (playerData == null)? 0 : playerData.nMaxPassive; }
	}									// 最大能力解放数
	public bool isMale { // 男キャラか
		get { return playerData != null && playerData.isMale; }
	}
	public bool isFemale { // 女キャラか
		get { return playerData != null && playerData.isFemale; }
	}
	public bool[] isFixPassive { get; set; }						// レアリティ上昇で開放されたか
	public ConstPassiveSkill[] passive { get; set; }							// 能力
	public int[] basePassive {
		// Without catalog data this returns a new array of MAX_PASSIVE zeros, not null.
		get { return (playerData == null)? new int[PlayerData.MAX_PASSIVE] : playerData.nPassive; }
	}
	
	public bool isProtect { get; set; }									// 所持上限保護中か
	public DateTime date { get; set; }											// 作成日時


	// プレイヤーパッシブの算出結果
	public int nIncMaxLvSpPSkillPower {
		get { return (playerData == null)? 0 : playerData.nIncMaxLvSpPSkillPower; }
	}										// 必殺技の威力上昇
	public int nEnlightenPassive {
		get { return (playerData == null)? 0 : playerData.nEnlightenPassive; }
	}												// 悟り攻撃に影響するパッシブ値

	// 装備
	public EquipItemData.Weapon equipedWeapon {										// 装備している武器
		get {
			if(uWeaponID == 0) {
				return null;
			}
			if(uWeaponID == ulong.MaxValue) {
				return __equipedWeaponTemp;
			}
			EquipItemData item = GameData.Instance.equipItemData.GetItemFromUniqueID(uWeaponID);
			if(item == null) {
				item = GameWorkData.Instance.friendEquipItemData.GetItemFromUniqueID(uWeaponID);
			}
			return item as EquipItemData.Weapon;
		}
		set {
			if(value != null) {
				uWeaponID = value.uniqueID;
				if(value.uniqueID == ulong.MaxValue) {
					__equipedWeaponTemp = value;
				}
			}
			else {
				uWeaponID = 0;
			}
			isChangeEquip = true;
		}
	}
	/// <summary>
	/// Example: catalog cost 8 and DecreaseCost effects totalling 3 give 5. An enlightenment stage
	/// above 0 then adds its extra cost, and the result never drops below 1.
	/// </summary>
	public int nCost {
		get {
			if(playerData == null)   return 0;

			// CostDown
			int nCost = playerData.nCost - ConstPassiveSkill.GetTotalEffect(
				GetPassiveEffectList(PassiveSkillEffectID.DecreaseCost)
				);

			// 悟り補正
			if(this.nEnlighten > 0)    nCost += PlayerDataExtension.GetAdditionalCostByEnlighten(this.nEnlighten);

			// 最低値保障
			if(nCost < 1)   nCost = 1;
			return nCost;
		}
	}													// 装備コスト
	public bool nIsMentor {
		// True only when slot 0 is active under isEnablePassive and its skill's flag is positive.
		get { return isEnablePassive(0, 0) && passive[0].flag > 0; }
	}										// 導士フラグ

	public EquipItemData.SengokuEquip equipedSWeapon1 {										// 戦国武器1
		get {
			return this.GetEquipedSWeapon(0);
		}
		set {
			this.SetEquipedSWeapon(0, value);
		}
	}
	public EquipItemData.SengokuEquip equipedSWeapon2 {										// 戦国武器2
		get {
			return this.GetEquipedSWeapon(1);
		}
		set {
			this.SetEquipedSWeapon(1, value);
		}
	}



	#region メソッド
	/// <summary>
	/// Reports false if the catalog entry or, through the array extension, the passive slots fail
	/// their client check. Without catalog data the answer is true.
	/// </summary>
	public bool isClientOK() {
		if(playerData != null) {
			if(!playerData.isClientOK()) {
				return false;
			}
			if(passive != null && !passive.isClientOK()) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Id 0 means empty and ulong.MaxValue means the in-memory copy. Any other id is looked up in
	/// the player's inventory first and then in the friend's. The as-cast gives null if the id
	/// belongs to a different item type.
	/// </summary>
	private EquipItemData.SengokuEquip GetEquipedSWeapon(int nIndex) {
		if(uSWeaponID[nIndex] == 0) {
			return null;
		}
		if(uSWeaponID[nIndex] == ulong.MaxValue) {
			return __equipedSWeaponTemp[nIndex];
		}
		EquipItemData item = GameData.Instance.equipItemData.GetItemFromUniqueID(uSWeaponID[nIndex]);
		if(item == null) {
			item = GameWorkData.Instance.friendEquipItemData.GetItemFromUniqueID(uSWeaponID[nIndex]);
		}
		return item as EquipItemData.SengokuEquip;
	}
	/// <summary>
	/// Keeps the object itself only for the in-memory id ulong.MaxValue; other items are later
	/// found again by id. Every call, including clearing, marks isChangeEquip.
	/// </summary>
	private void SetEquipedSWeapon(int nIndex, EquipItemData.SengokuEquip value) {
		if(value != null) {
			uSWeaponID[nIndex] = value.uniqueID;
			if(value.uniqueID == ulong.MaxValue) {
				__equipedSWeaponTemp[nIndex] = value;
			}
		}
		else {
			uSWeaponID[nIndex] = 0;
		}
		isChangeEquip = true;
	}

	// 力の試練関連
	public ForceEventState eForceState { get; set; }	// 参加状態
	/// <summary>
	/// Bit i set means route i + 1 has been entered, as read through bEnteredRoutes.
	/// </summary>
	private int nForceRoute { get; set; }				// ルートごとのBitArray
	public BitArray bEnteredRoutes {
		// Builds a new 32-bit BitArray from the int on each read, so bit 0 is the lowest bit of
		// nForceRoute.
		get { return new BitArray(new int[]{nForceRoute}); }
	}
	public int nForceDungeonSub { get; set; }			// 参加済みのサブダンジョン
	public int nAssaultState { get; set; }		// 天魔襲来中の残り回数

	/// <summary>
	/// Result of GetForceEventDungeonState; only CanEnter allows entry.
	/// </summary>
	public enum ForceDungeonEntry {
		CanEnter = 0,
		NotEntered,
		Ahead,
		OtherRoute,
	}
	public enum ForceEventState {
		Invalid = 0,
		Entered,
		Dead,
		PrevEntered,
	}
	#endregion

	
	#region ネットワーク系
	/// <summary>
	/// Field-for-field wire form used by RecieveData and CreateSendData. pv holds passive ids, wp
	/// and swp hold equipment unique ids, and tm holds the creation date as text.
	/// </summary>
	public class NetworkData : NetworkData_Base {
		public ulong uid;				// UniqueID
		public int id;					// ID
		public int lv;					// Lv
		public int add_maxlv;			// 上限値加算
		public int ex;					// Ex
		public int[] pv;				// Passive
		public bool[] fpv;				// Passive
		public ulong wp;				// Weapon
		public ulong[] swp;				// Sengoku Weapon
		public int job_id;				// Job
		public int job_rank;			// Rank
		public int job_flag;			// Job Flag
		public bool pt;					// Protect
		public string tm;				// Date
		public int enlighten;			// Enlighten
		public int rshp;				// ReisoHP
		public int rsst;				// ReisoStr
		public int rssp;				// ReisoSpd
		public int fes;					// Force Event State
		public int fer;					// Force Event Route
		public int feds;				// Force Event Dungeons
		public int aes;					// Assault Event State
		public int sk;					// SkillAppend
		
		public NetworkData() {
			this.uid = 0;
			this.id = 0;
			this.lv = 1;
			this.add_maxlv = 0;
			this.ex = 0;
			this.pv = new int[PlayerData.MAX_PASSIVE];
			this.fpv = new bool[PlayerData.MAX_PASSIVE];
			this.wp = 0;
			this.swp = new ulong[PlayerData.MAX_SWP];
			this.job_id = 0;
			this.job_rank = 0;
			this.job_flag = 0;
			this.pt = false;
			this.tm = string.Empty;
			this.enlighten = 0;
			this.fes = 0;
			this.fer = 0;
			this.feds = 0;
			this.aes = 0;
			this.rshp = 0;
			this.rsst = 0;
			this.rssp = 0;
			this.sk = 0;
		}
	}

	/// <summary>
	/// Compact wire form for another player's character. Passives travel as a packed id list,
	/// weapons as their contents rather than ids, and pb and ld carry the power-bonus and leader
	/// overrides.
	/// </summary>
	public class NetworkData_Mini : NetworkData_Base {
		public int id; 					// ID
		public int lv;					// Lv
		public int[] pv;				// Passive
		public EquipItemData.NetworkData_Weapon_Mini wp;	// Weapon
		public EquipItemData.NetworkData_Sengoku_Mini[] swp;// Sengoku Weapon
		public int jb;					// Job
		public int jr;					// Rank
		public int en;					// Enlighten
		public int fd;					// Force Event Dungeon
		public int pb;					// Power Buff
		public int ld;					// Leader
		public int rshp;				// ReisoHP
		public int rsst;				// ReisoStr
		public int rssp;				// ReisoSpd
		public int sk;					// SkillAppend
	}
	#endregion ネットワーク系


	#region オーバーライド
	/// <summary>
	/// One routine both reads and writes: each RW call writes the current value, or returns the
	/// stored one when data.isRead. id comes first because assigning it runs Reset, which would
	/// otherwise clear the fields read after it. The field order must match between read and write.
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param) {
		id = (int)data.RW_MS((uint)id);
		nLevel = (int)data.RW_MS((uint)nLevel);
		nAddMaxLevel = (int)data.RW_MS((uint)nAddMaxLevel);
		nExp = (int)data.RW_MS((uint)nExp);
		data.RWArray_Index<ConstPassiveSkill>(ConstData.Instance.passiveSkill, passive);
		data.RWArray(isFixPassive);

		if(data.isRead) {
			// A true flag means full weapon data follows and becomes an in-memory weapon. A false
			// flag reads nothing further and leaves uWeaponID as it was.
			bool isTemporary = data.RW(false);
			if(isTemporary) {
				uWeaponID = ulong.MaxValue;
				__equipedWeaponTemp = new EquipItemData.Weapon();
				__equipedWeaponTemp = __equipedWeaponTemp.RW(data, param) as EquipItemData.Weapon;
			}
		}
		else {
			// Writes the presence flag and then the weapon contents, so a reader rebuilds it as an
			// in-memory copy rather than an inventory reference.
			data.RW(equipedWeapon != null);
			if(equipedWeapon != null) {
				equipedWeapon.RW(data, param);
			}
		}
		// Raw ids are stored, including the ulong.MaxValue marker; the contents of those slots are
		// handled by RWSWeapon.
		data.RWArray(uSWeaponID);

		nJob = (int)data.RW_MS((uint)nJob);
		nJobRank = (int)data.RW_MS((uint)nJobRank);
		nJobFlag = (int)data.RW_MS((uint)nJobFlag);
		isProtect = data.RW(isProtect);
		uniqueID = data.RW(uniqueID);
		nEnlighten = (int)data.RW_MS((uint)nEnlighten);
		// The enum passes through uint storage and is cast back; nForceRoute and the next two
		// fields use RW_MSU instead.
		eForceState = (ForceEventState)(int)data.RW_MS((uint)(int)eForceState);
		nForceRoute = data.RW_MSU(nForceRoute);
		nForceDungeonSub = data.RW_MSU(nForceDungeonSub);
		nAssaultState = data.RW_MSU(nAssaultState);
		nReisoHP = (int)data.RW_MS((uint)nReisoHP);
		nReisoStr = (int)data.RW_MS((uint)nReisoStr);
		nReisoSpd = (int)data.RW_MS((uint)nReisoSpd);
		nSkillAppend = (int)data.RW_MS((uint)nSkillAppend);
		
		return this;
	}

	/// <summary>
	/// Uses the same flag-then-contents layout as the main weapon, slot 1 before slot 2; reading
	/// must follow the same order. It always returns true.
	/// </summary>
	public bool RWSWeapon(DataRW data, object param) {
		if(data.isRead) {
			bool isTemporary1 = data.RW(false);
			if(isTemporary1) {
				uSWeaponID[0] = ulong.MaxValue;
				__equipedSWeaponTemp[0] = new EquipItemData.SengokuEquip();
				__equipedSWeaponTemp[0] = __equipedSWeaponTemp[0].RW(data, param) as EquipItemData.SengokuEquip;
			}
			bool isTemporary2 = data.RW(false);
			if(isTemporary2) {
				uSWeaponID[1] = ulong.MaxValue;
				__equipedSWeaponTemp[1] = new EquipItemData.SengokuEquip();
				__equipedSWeaponTemp[1] = __equipedSWeaponTemp[1].RW(data, param) as EquipItemData.SengokuEquip;
			}
		}
		else {
			data.RW(equipedSWeapon1 != null);
			if(equipedSWeapon1 != null) {
				equipedSWeapon1.RW(data, param);
			}
			data.RW(equipedSWeapon2 != null);
			if(equipedSWeapon2 != null) {
				equipedSWeapon2.RW(data, param);
			}
		}
		
		return true;
	}

	//--------------------------------------------------------------
	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data) {
		// id is assigned before everything else because a changed id runs Reset, which would
		// overwrite the fields copied after it.
		NetworkData data = _data as NetworkData;
	
		uniqueID = data.uid;
		id = data.id;
		nLevel = data.lv;
		nAddMaxLevel = data.add_maxlv;
		nExp = data.ex;
		// When the passive table is not loaded, the copy is skipped and the slots keep whatever
		// Reset placed in them.
		if(ConstData.Instance != null && ConstData.Instance.passiveSkill != null) {
			passive.CopyArray_Index<ConstPassiveSkill>(ConstData.Instance.passiveSkill, data.pv);
		}
		isFixPassive.CopyArray(data.fpv, false);
		uWeaponID = data.wp;
		uSWeaponID.CopyArray(data.swp, 0ul);
		nJob = data.job_id;
		nJobRank = data.job_rank;
		nJobFlag = data.job_flag;
		isProtect = data.pt;
		nEnlighten = data.enlighten;
		eForceState = (ForceEventState)data.fes;
		nForceRoute = data.fer;
		nForceDungeonSub = data.feds;
		nAssaultState = data.aes;
		nReisoHP = data.rshp;
		nReisoStr = data.rsst;
		nReisoSpd = data.rssp;
		// Parses the text date, falling back to the current time when parsing fails.
		date = GameFuncs.DateTimeParse(data.tm, DateTime.Now);
		nSkillAppend = data.sk;

		return this;
	}
	//--------------------------------------------------------------
	public override NetworkData_Base CreateSendData() {
		NetworkData data = new NetworkData();
		
		data.uid = uniqueID;
		data.id = id;
		data.lv = nLevel;
		data.add_maxlv = nAddMaxLevel;
		data.ex = nExp;
		// Turns each passive slot back into its catalog id through the index-copy extension.
		data.pv.CopyArray_RIndex<ConstPassiveSkill>(passive);
		data.fpv = new bool[isFixPassive.Length];
		data.fpv.CopyArray(isFixPassive, false);
		data.wp = uWeaponID;
		data.swp.CopyArray(uSWeaponID, 0ul);
		data.job_id = nJob;
		data.job_rank = nJobRank;
		data.job_flag = nJobFlag;
		data.pt = isProtect;
		data.enlighten = nEnlighten;
		data.fes = (int)eForceState;
		data.fer = nForceRoute;
		data.feds = nForceDungeonSub;
		data.aes = nAssaultState;
		data.rshp = nReisoHP;
		data.rsst = nReisoStr;
		data.rssp = nReisoSpd;
		data.sk = nSkillAppend;
		
		return data;
	}
	#endregion

	
	//--------------------------------------------------------------
	public void RecieveData_Mini(NetworkData_Mini data) {
		uniqueID = 0;
		id = data.id;
		nLevel = data.lv;
		nAddMaxLevel = 100;
		nExp = 0;
		// Incoming ids fill slots from index 0 and are marked fixed. Zero ids and slots past the
		// incoming list are cleared, and ids beyond passive.Length are dropped.
		for(int i = 0; i < passive.Length; i++) {
			if(i < data.pv.Length && data.pv[i] > 0) {
				passive[i] = ConstData.Instance.passiveSkill[data.pv[i]];
				isFixPassive[i] = true;
			} else {
				passive[i] = null;
				isFixPassive[i] = false;
			}
		}
		// The received weapon becomes a new object. The equipedWeapon setter keeps it directly
		// only if its uniqueID is ulong.MaxValue.
		if(data.wp != null) {
			EquipItemData.Weapon weapon = new EquipItemData.Weapon();
			weapon.RecieveData_Mini(data.wp);
			equipedWeapon = weapon;
		} else {
			equipedWeapon = null;
		}
		// A missing or null entry leaves that Sengoku slot unchanged instead of clearing it.
		if(data.swp.Length >= 1 && data.swp[0] != null) {
			EquipItemData.SengokuEquip equipItemData = new EquipItemData.SengokuEquip();
			equipItemData.RecieveData_Mini(data.swp[0]);
			equipedSWeapon1 = equipItemData;
		}
		if(data.swp.Length >= 2 && data.swp[1] != null) {
			EquipItemData.SengokuEquip equipItemData = new EquipItemData.SengokuEquip();
			equipItemData.RecieveData_Mini(data.swp[1]);
			equipedSWeapon2 = equipItemData;
		}
		nJob = data.jb;
		nJobRank = data.jr;
		nJobFlag = 0;
		isProtect = false;
		nEnlighten = data.en;
		// Both overrides take effect only from here: nPowerBuff then returns pb, and ld is cast to
		// a byte.
		nPowerBuffOverride = data.pb;
		byLeaderOverride = (byte)data.ld;
		nReisoHP = data.rshp;
		nReisoStr = data.rsst;
		nReisoSpd = data.rssp;
		nSkillAppend = data.sk;
		date = DateTime.Now;
	}

	/// <summary>
	/// Sends only passives that isEnablePassive accepts, so the ids arrive packed from slot 0.
	/// Empty Sengoku slots are skipped, so a lone item in slot 2 is received into slot 1. pb, ld
	/// and fd are left at their default of 0.
	/// </summary>
	public NetworkData_Mini CreateSendData_Mini() {
		NetworkData_Mini data = new NetworkData_Mini();
		
		data.id = id;
		data.lv = nLevel;
		System.Collections.Generic.List<int> lPassive = new System.Collections.Generic.List<int>();
		for(int i = 0; i < passive.Length; i++) {
			if(isEnablePassive(i)) {
				lPassive.Add(passive[i].id);
			}
		}
		data.pv = lPassive.ToArray();
		if(equipedWeapon != null) {
			data.wp = equipedWeapon.CreateSendData_Mini();
		} else {
			data.wp = null;
		}
		System.Collections.Generic.List<EquipItemData.NetworkData_Sengoku_Mini> lEquipedSWeapon = new System.Collections.Generic.List<EquipItemData.NetworkData_Sengoku_Mini>();
		if(equipedSWeapon1 != null) {
			lEquipedSWeapon.Add(equipedSWeapon1.CreateSendData_Mini());
		}
		if(equipedSWeapon2 != null) {
			lEquipedSWeapon.Add(equipedSWeapon2.CreateSendData_Mini());
		}
		data.swp = lEquipedSWeapon.ToArray();
		data.jb = nJob;
		data.jr = nJobRank;
		data.en = nEnlighten;
		data.rshp = nReisoHP;
		data.rsst = nReisoStr;
		data.rssp = nReisoSpd;
		data.sk = nSkillAppend;

		return data;
	}
	//--------------------------------------------------------------
	public void Reset() {
		for(int i = 0; i < PlayerData.MAX_PASSIVE; i++) {
			isFixPassive[i] = false;
			passive[i] = null;
		}
		
		int t = 0;
		if(playerData != null)
		for(int i = 0; i < (PlayerData.MAX_PASSIVE - 1); i++) {
			if(playerData.nPassive[i] > 0) {
				// The open level is indexed by the catalog position i, while the slot written is
				// the packed position t.
				isFixPassive[t] = ConstData.Instance.playerRarity[nRare].passiveOpenLevel[i] > nLevel ? false : true;
				passive[t] = ConstData.Instance.passiveSkill[playerData.nPassive[i]];
				++t;
			}
		}

		nLevel = 1;
		nAddMaxLevel = 0;
		nExp = 0;
		nJob = playerData == null ? 0 : playerData.nJobID;
		nJobRank = 1;
		nJobFlag = 0;
		nEnlighten = 0;
		eForceState = ForceEventState.Invalid;
		nForceRoute = 0;
		nForceDungeonSub = 0;
		nAssaultState = 0;
		nReisoHP = 0;
		nReisoStr = 0;
		nReisoSpd = 0;
		
		isChangeEquip = false;
		nSkillAppend = 0;
	}
	
	//--------------------------------------------------------------
	public override bool isValid() {
		// Valid only when catalog data resolves and its id is positive.
		return (this != null && playerData != null && playerData.id > 0);
	}

	//--------------------------------------------------------------

	public bool isEnablePassive(int nIndex, int nLevelOverride = 0) {
		int rankLvl = nLevelOverride <= 0 ? nLevel : nLevelOverride;

		if(nIndex >= 0 && nIndex < passive.Length) {
			if(passive[nIndex] != null) {
				if(isFixPassive[nIndex]) {
					return true;
				}
				else if(uniqueID == 0 && ConstData.Instance.playerRarity[nRare].passiveOpenLevel[nIndex] <= rankLvl) {
					return true;
				}
			}
			else if(nLevelOverride > 0 && uniqueID == 0) {
				return ConstData.Instance.playerRarity[nRare].passiveOpenLevel[nIndex] <= nLevel;
			}
		}
		return false;
	}

	//--------------------------------------------------------------
	public bool isHasPassive() {
		if(nMaxPassive == 0) {
			return false;
		}
		for(int i = 0; i < nMaxPassive; i++) {
			if(passive[i] != null && passive[i].id > 0 && passive[i].flag == 0) {
				if(isFixPassive[i]) {
					return true;
				}
				else if(uniqueID == 0 && ConstData.Instance.playerRarity[nRare].passiveOpenLevel[i] <= nLevel) {
					return true;
				}
			}
		}
		return false;
	}
	
	//--------------------------------------------------------------
	public int GetEmptyPassiveSlot() {
		if(nMaxPassive == 0) {
			return -1;
		}
		for(int i = 0; i < nMaxPassive; i++) {
			if(passive[i] == null || passive[i].id == 0) {
				if(isFixPassive[i]) {
					return i;
				}
				else if(uniqueID == 0 && ConstData.Instance.playerRarity[nRare].passiveOpenLevel[i] <= nLevel) {
					return i;
				}
			}
		}
		return -1;
	}

	//--------------------------------------------------------------
	// ステータス増加テーブル関連
	private int GetDefaultMaxLevel() {
		switch(nRare) {
		case  0:return 20;
		case  1:return 20;
		case  2:return 30;
		case  3:return 40;
		case  4:return 50;
		default:return 60;
		};
	}
	
	//--------------------------------------------------------------
	private int GetParamFromLevel(int nBase, int nLevel, bool isSpeed) {
		int nAdd;
		if(isSpeed) {
			switch(nRare) {
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
				nAdd = 5;
				break;
			case 5:
			default:
				nAdd = 6;
				break;
			}
		}
		else {
			switch(nRare) {
			case 0:
			case 1:
				nAdd = 85;
				break;
			case 2:
				nAdd = 95;
				break;
			case 3:
				nAdd = 105;
				break;
			case 4:
				nAdd = 110;
				break;
			case 5:
			default:
				nAdd = 120;
				break;
			}
		}
		return (nBase * (10 + Mathf.Min(nLevel - 1, GetDefaultMaxLevel() - 1))) / 10
			+ Mathf.Max(nLevel - GetDefaultMaxLevel(), 0) * nAdd;
	}
	
	/// <summary>
	/// Uses only the catalog base, without the nReisoHP bonus that nMaxHP adds, and requires
	/// playerData to be non-null. The two getters below behave the same way.
	/// </summary>
	public int GetHPOnLevel(int level) {
		return GetParamFromLevel(playerData.nBaseHP, level, false);
	}
	public int GetAttackOnLevel(int level) {
		return GetParamFromLevel(playerData.nBaseAttack, level, false);
	}
	public int GetSpeedOnLevel(int level) {
		return GetParamFromLevel(playerData.nBaseSpeed, level, true);
	}

	// 装備の削除用
	public void EraseEquip(EquipItemData item) {
		if(equipedWeapon == item) {
			equipedWeapon = null;
		}
	}
	public void EraseEquipSWeapon1(EquipItemData item) {
		if(equipedSWeapon1 == item) {
			equipedSWeapon1 = null;
		}
	}
	public void EraseEquipSWeapon2(EquipItemData item) {
		if(equipedSWeapon2 == item) {
			equipedSWeapon2 = null;
		}
	}

	// スキル効果関係
	public IEnumerable GetPassiveEffectList(PassiveSkillEffectID effectID = PassiveSkillEffectID.None) {
		// 能力解放
		for(int nPassive = 0; nPassive < PlayerData.MAX_PASSIVE; ++nPassive) {
			if(isEnablePassive(nPassive)) {
				foreach(ConstPassiveSkill.Effect effect in passive[nPassive].GetEffectList(effectID)) {
					yield return effect;
				}
			}
		}
		// 職パッシブ
		for(int nPassive = 0; nPassive < 2; ++nPassive) {
			// Both job passive entries are read for the current rank; an id the table maps to null
			// is skipped.
			ConstPassiveSkill passiveSkill = ConstData.Instance.passiveSkill[job.GetPassive(nJobRank)[nPassive]];
			if(passiveSkill != null) {
				foreach(ConstPassiveSkill.Effect effect in passiveSkill.GetEffectList(effectID)) {
					yield return effect;
				}
			}
		}
		// 戦国武器
		if(equipedSWeapon1 != null) {
			ConstPassiveSkill passiveSkillSWeapon1 = equipedSWeapon1.GetPassiveSkill();
			if(passiveSkillSWeapon1 != null) {
				foreach(ConstPassiveSkill.Effect effect in passiveSkillSWeapon1.GetEffectList(effectID)) {
					yield return effect;
				}
			}
		}
		if(equipedSWeapon2 != null) {
			ConstPassiveSkill passiveSkillSWeapon2 = equipedSWeapon2.GetPassiveSkill();
			if(passiveSkillSWeapon2 != null) {
				foreach(ConstPassiveSkill.Effect effect in passiveSkillSWeapon2.GetEffectList(effectID)) {
					yield return effect;
				}
			}
		}
	}
	// 力の試練

	// サブダンジョンの力の試練参照
	public ForceDungeonEntry GetForceEventDungeonState(ConstDungeonDetail dungeonDetail) {
		// 参加済みでないなら他サブダンジョン参照を無視
		if(eForceState != ForceEventState.Entered) {
			return ForceDungeonEntry.NotEntered;
		}

		int nForceRouteThis = (dungeonDetail.subDungeon != null)? dungeonDetail.subDungeon.nForceRoute : 0;
		// A dungeon without sub-dungeon data counts as route 0 with an all-zero block list, so the
		// block check below is skipped for it.
		int[] anForceRouteBlock = (dungeonDetail.subDungeon != null)? dungeonDetail.subDungeon.anForceRouteBlock : new int[ConstForce.nROUTE_NUM - 1];

		// 今のサブダンジョンのルートに参加しているか
		if(nForceRouteThis == 0 || bEnteredRoutes[nForceRouteThis - 1] == false) {
			// 今のサブダンジョンのルートに参加していない場合は他に参加していたサブダンジョンがあるかチェック
			// 未クリアの他ルートに参加している場合はエラー
			for(int i=0;i<ConstForce.nROUTE_NUM;i++) {
				if(bEnteredRoutes[i] && GameData.Instance.forceEventData.bClearedRoutes[i] == false) {
					return ForceDungeonEntry.OtherRoute;
				}
			}

			// ブロックの他ルートに参加していないかチェック
			if(nForceRouteThis > 0) {
				foreach(int nBlockedRoute in anForceRouteBlock) {
					if(nBlockedRoute > 0 && bEnteredRoutes[nBlockedRoute - 1] == true) {
						return ForceDungeonEntry.OtherRoute;
					}
				}
			}
		}

		// 現在到達しているサブダンジョンよりも先に進んでいないか
		if(dungeonDetail.subDungeonID > 0 && nForceDungeonSub > dungeonDetail.subDungeonID) {
			return ForceDungeonEntry.Ahead;
		}

		return ForceDungeonEntry.CanEnter;
	}

	// 挑戦できるか
	public bool CanEnterForceEventDungeon(ConstDungeonDetail dungeonDetail) {
		return GetForceEventDungeonState(dungeonDetail) == ForceDungeonEntry.CanEnter;
	}
	/// <summary>
	/// Each criterion of 0 means no constraint, and the GE/LE pairs are inclusive bounds. Example:
	/// nRareGE 3 and nRareLE 4 reject rarity 5. Sex values other than male or female match anyone,
	/// and the cost check uses the derived nCost, including passives and enlightenment.
	/// </summary>
	public bool isMatchExpeditionInstruction(int nInstructionID) {
		if(nInstructionID <= 0) {
			return false;
		}
		ConstExpeditionInstruction instruction = ConstData.Instance.expeditionInstruction[nInstructionID];
		if(instruction == null) {
			return false;
		}

		// 武将
		if(instruction.nPower > 0 && instruction.nPower != nPower) {
			return false;
		}
		// レアリティ
		if(instruction.nRareGE > 0 && instruction.nRareGE > nRare) {
			return false;
		}
		if(instruction.nRareLE > 0 && instruction.nRareLE < nRare) {
			return false;
		}
		// 性別
		if(instruction.nSex > 0) {
			bool isMatch = true;
			switch(instruction.nSex) {
			case ConstExpeditionInstruction.nSEX_MALE:
				if(!isMale) {
					isMatch = false;
				}
				break;
			case ConstExpeditionInstruction.nSEX_FEMALE:
				if(!isFemale) {
					isMatch = false;
				}
				break;
			}
			if(!isMatch) {
				return false;
			}
		}
		// 職
		if(instruction.nJobType > 0 && instruction.nJobType != ConstData.Instance.jobData[nJob].nType) {
			return false;
		}
		// Cost
		if(instruction.nCostGE > 0 && instruction.nCostGE > nCost) {
			return false;
		}
		if(instruction.nCostLE > 0 && instruction.nCostLE < nCost) {
			return false;
		}
		// Lv
		if(instruction.nLevelGE > 0 && instruction.nLevelGE > nLevel) {
			return false;
		}
		if(instruction.nLevelLE > 0 && instruction.nLevelLE < nLevel) {
			return false;
		}
		
		return true;
	}

}
