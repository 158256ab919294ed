/*
 * Keeps the game's constant tables in one shared ConstData object, with one ConstBaseDataArray
 * field per table and a public read-only property for each. Read fills the fields one at a time
 * through ConstBaseData.ReadNormal, passing a table name, a size constant, an optional path and a
 * CSV flag. The static fields assetBundle and zipData hold the current data source and are shared
 * by all instances: Reload, ReloadAsync and Compile each call Release first, which drops the table
 * references (or only their caches) and, in full mode, unloads the old bundle and zip, and only
 * then store the new source and call Read. Instance builds an empty object on first use, so its
 * tables stay null until one of those load methods runs. TempSetInstance and RestoreInstance swap
 * the singleton for a caller-supplied object and back, using a single backup slot. GetFolder
 * builds editor folder paths for either the bundled binary data or a named server work folder.
 */
using System;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

/// <summary>
/// 定数データの読み込みと取得を行うクラス
/// </summary>
public class ConstData
{
	/// <summary>
	/// Singleton slot returned by Instance. It is null until CreateInstance or TempSetInstance
	/// assigns it, and RestoreInstance can set it back to null when no backup was stored.
	/// </summary>
	private static ConstData	__Instance;
    /// <summary>
    /// Zip source for non-CSV loads. It is static, so it is shared by every ConstData object.
    /// Reload(ZipData) and ReloadAsync set it only after Release, and Release(false) calls its
    /// Release and sets it back to null.
    /// </summary>
    public static ZipData       zipData;
    /// <summary>
    /// Bundle source for Reload(AssetBundle). Like zipData it is static and is stored only after
    /// Release has run. Release(false) unloads it with Unload(true) and sets it to null.
    /// </summary>
    public static AssetBundle   assetBundle;
    public static string        overridePath;

	/// <summary>
	/// The nMax constants are passed to ReadNormal in Read as the size argument for their tables;
	/// this one goes with the "SpecialSkill" table. Changing a value affects only the Read calls
	/// that pass that constant.
	/// </summary>
	private const int nMaxSpecialEffect = 1024;
	private ConstBaseDataArray<ConstSpecialEffect> __specialEffect;
	private ConstBaseDataArray<ConstEnemyData> __enemyStaticData;
	private ConstBaseDataArray<ConstEnemySkill> __enemySkillData;
	private const int nMaxEnemySkillData = 2048;
	private const int nMaxDungeonEnemyList = 8192;
	private ConstBaseDataArray<ConstDungeonEnemyList> __dungeonEnemyList;

	/// <summary>
	/// Public, unlike most of the sizes here, so other classes can read it. Read passes it for the
	/// "DungeonList" table that fills __dungeonCategory.
	/// </summary>
	public const int nMaxDungeonCategory = 256;
	private ConstBaseDataArray<ConstDungeonCategory> __dungeonCategory;

	private const int nMaxDungeonSub = 2048;
	private ConstBaseDataArray<ConstDungeonSub> __dungeonSub;

	/// <summary>
	/// Size passed for the "DungeonDetail" table. It is the largest of these constants after
	/// nMaxDungeonEnemyList (8192).
	/// </summary>
	private const int nMaxDungeonDetail = 10916;
	private ConstBaseDataArray<ConstDungeonDetail> __dungeonDetail;

	private const int nMaxJob = 256;
	private ConstBaseDataArray<ConstJobData> __jobData;

	private const int nMaxPlayerAction = 1024;
	private ConstBaseDataArray<ConstPlayerAction> __playerAction;

	private const int nMaxPlayerData = 4096;
	private ConstBaseDataArray<ConstPlayerData> __playerData;

	private const int nMaxPassiveSkill = 2048;
	private ConstBaseDataArray<ConstPassiveSkill> __passiveSkill;

	private const int nMaxPlayerSkill = 2048;
	private ConstBaseDataArray<ConstPlayerSkill> __playerSkill;

	private const int nMaxSelfLevelData = 1000;
	private ConstBaseDataArray<ConstSelfLevelData> __selfLevelData;

	private const int nMaxWeaponSkillData = 512;
	/// <summary>
	/// Uses the same record type as __playerSkill, ConstPlayerSkill, but is filled from the
	/// separate "WeaponSkill" table with a size of 512.
	/// </summary>
	private ConstBaseDataArray<ConstPlayerSkill> __weaponSkillData;

	private const int nMaxWeaponData = 1024;
	private ConstBaseDataArray<ConstWeaponData> __weaponData;

	private const int nMaxWeaponCustomizeData = 1024;
	private ConstBaseDataArray<ConstWeaponCustomizeData> __weaponCustomizeData;

	private const int nMaxWeaponSpecialEffect = 512;
	private ConstBaseDataArray<ConstWeaponSpecialEffect> __weaponSpecialEffect;

	private const int nMaxActionType = 64;
	private ConstBaseDataArray<ConstActionType> __actionType;

	private const int nMaxPlayerRarity = 16;
	private ConstBaseDataArray<ConstPlayerRarity> __playerRarity;

	private const int nMaxEffectResource = 512;
	private ConstBaseDataArray<ConstEffectResource> __effectResource;

	private const int nMaxEffectData = 1024;
	private ConstBaseDataArray<ConstEffectData> __effectData;

	private const int nMaxEffectCustom = 256;
	private ConstBaseDataArray<ConstEffectCustom> __effectCustom;

	private const int nMaxEffectSequence = 1024;
	private ConstBaseDataArray<ConstEffectSequence> __effectSequence;

	private const int nMaxSengokuEquipData = 1024;
	private ConstBaseDataArray<ConstSengokuEquipData> __sengokuEquipData;

	private const int nMaxConsumablesData = 1024;
	private ConstBaseDataArray<ConstConsumablesData> __consumablesData;

	private const int nMaxConsumablesUseData = 512;
	private ConstBaseDataArray<ConstConsumablesUseData> __consumablesUseData;

	/// <summary>
	/// No size constant is declared for this table; Read passes the literal 256 for "Sponsor".
	/// </summary>
	private ConstBaseDataArray<ConstSponsorData> __sponsorData;

	private const int nMaxEnemySkillTarget = 128;
	private ConstBaseDataArray<ConstEnemySkillTarget> __enemySkillTarget;

	private const int nMaxSEResource = 512;
	private ConstBaseDataArray<ConstSEResource> __seResource;

	private const int nMaxEnemyStill = 512;
	private ConstBaseDataArray<ConstEnemyStill> __enemyStill;

	private const int nMaxEnemySpecialSkill = 512;
	private ConstBaseDataArray<ConstEnemySpecialSkill> __enemySpecialSkill;

	private const int nMaxBattleCondition = 1024;
	private ConstBaseDataArray<ConstBattleCondition> __battleCondition;

	private const int nMaxShopItems = 100;
	private ConstBaseDataArray<ConstShopItemData> __shopItem;

	private const int nMaxBillingItems = 100;
	private ConstBaseDataArray<ConstBillingItemData> __billingItemData;

	private const int nMaxEnemyRace = 32;
	private ConstBaseDataArray<ConstEnemyRace> __enemyRace;

	private const int nMaxRewardOneShotDungeon = 2048;
	private ConstBaseDataArray<ConstRewardOneShotDungeon> __rewardOneShotDungeon;

	private const int nMaxRewardOneShotTorophy = 256;
	private ConstBaseDataArray<ConstRewardOneShotTorophy> __rewardOneShotTorophy;
	
	private const int nMaxDungeonConnection = 128;
	private ConstBaseDataArray<ConstDungeonConnection> __dungeonConnection;

	private const int nMaxEffectConversionTable = 64;
	private ConstBaseDataArray<ConstEffectConversionTable> __effectConversionTable;

	private const int nMaxPlayerLevel = 1000;
	private ConstBaseDataArray<ConstPlayerLevel> __playerLevel;

	private const int nMaxPowerList = 128;
	private ConstBaseDataArray<ConstPowerListData> __powerList;

	private const int nMaxWeaponCategory = 8;
	private ConstBaseDataArray<ConstWeaponCategory> __weaponCategory;

	private const int nMaxWeaponKind = 64;
	private ConstBaseDataArray<ConstWeaponKind> __weaponKind;

	private const int nMaxJewelPlayer = 128;
	private ConstBaseDataArray<ConstJewelPlayerData> __jewelPlayer;

	private const int nMaxEquipLevel = 50;
	private ConstBaseDataArray<ConstEquipLevelTable> __equipLevelTable;

	private const int nMaxEquipMaterials = 10;
	private ConstBaseDataArray<ConstEquipMaterialTable> __equipMaterialTable;

	private const int nMaxItemIconKind = 1024;
	private ConstBaseDataArray<ConstItemIconKind> __itemIconKind;

	private const int nMaxCommonCharacter = 32;
	private ConstBaseDataArray<ConstCommonCharacter> __commonCharacter;

	private const int nMaxCeremonyCommonCharacterMessage = 128;
	private ConstBaseDataArray<ConstCeremonyCommonCharacterMessage> __ceremonyCommonCharacterMessage;

	private const int nMaxCeremonyExclusiveMessage = 2048;
	private ConstBaseDataArray<ConstCeremonyExclusiveMessage> __ceremonyExclusiveMessage;

	private const int nMaxCeremonyGeneralMessage = 1024;
	private ConstBaseDataArray<ConstCeremonyGeneralMessage> __ceremonyGeneralMessage;

	private const int nMaxCeremonyExclusiveTable = 1024;
	private ConstBaseDataArray<ConstCeremonyExclusiveTable> __ceremonyExclusiveTable;

	private const int nMaxCeremonyExclusiveConversation = 2048;
	private ConstBaseDataArray<ConstCeremonyExclusiveConversation> __ceremonyExclusiveConversation;

	private const int nMaxCeremonyGeneralTable = 2048;
	private ConstBaseDataArray<ConstCeremonyGeneralTable> __ceremonyGeneralTable;

	private const int nMaxCeremonyGeneralConversation = 1024;
	private ConstBaseDataArray<ConstCeremonyGeneralConversation> __ceremonyGeneralConversation;

	private const int nMaxCeremonyGeneralExceptList = 1024;
	private ConstBaseDataArray<ConstCeremonyGeneralExceptList> __ceremonyGeneralExceptList;

	private const int nMaxJobGrade = 8;
	private ConstBaseDataArray<ConstJobGrade> __jobGrade;

	private const int nMaxEmergencyReportReward = 64;
	private ConstBaseDataArray<ConstEmergencyReportReward> __emergencyReportReward;

	private const int nMaxPlayerPersonality = 16;
	private ConstBaseDataArray<ConstPlayerPersonality> __playerPersonality;

	private const int nMaxDungeonEmergencyReport = 8;
	private ConstBaseDataArray<ConstDungeonEmergencyReport> __dungeonEmergencyReport;

	private const int nMaxCeremonyExclusiveMessageTable = 1024;
	private ConstBaseDataArray<ConstCeremonyExclusiveMessageTable> __ceremonyExclusiveMessageTable;

	private const int nMaxEmergencyReportDropPlayer = 13;
	private ConstBaseDataArray<ConstEmergencyReportDropPlayer> __emergencyReportDropPlayer;

	private const int nMaxEmergencyReportLevel = 32;
	private ConstBaseDataArray<ConstEmergencyReportLevel> __emergencyReportLevel;

	private const int nMaxBattleEvaluationData = 64;
	private ConstBaseDataArray<ConstBattleEvaluationData> __battleEvaluationData;

	private const int nMaxChronology = 256;
	private ConstBaseDataArray<ConstChronologyData> __chronologyData;
	/// <summary>
	/// Public size for the "StoryCapter" table, so it is visible outside the class like the other
	/// public nMax constants below.
	/// </summary>
	public const int nMaxStoryCapter = 256;
	private ConstBaseDataArray<ConstStoryCapter> __storyCapter;
	private const int nMaxStoryEvent = 2048;
	private ConstBaseDataArray<ConstStoryEvent> __storyEvent;
	/// <summary>
	/// No size constant is declared here either; Read passes the literal 512 for
	/// "RewardOneShotMission".
	/// </summary>
	private ConstBaseDataArray<ConstRewardOneShotMission> __rewardOneShotMission;
	public const int nMaxExcursionTitle = 128;
	private ConstBaseDataArray<ConstExcursionTitle> __excursionTitle;
	public const int nMaxExcursionSubject = 4096;
	private ConstBaseDataArray<ConstExcursionSubject> __excursionSubject;
	public const int nMaxDungeonEventReward = 256;
	private ConstBaseDataArray<ConstDungeonEventReward> __dungeonEventReward;
	public const int nMaxPremiumServiceLoginBonus = 128;
	private ConstBaseDataArray<ConstPremiumServiceLoginBonusData> __premiumServiceLoginBonus;
	private const int nMaxBGMResource = 128;
	private ConstBaseDataArray<ConstBGMResource> __bgmResource;
	private const int nMaxMapSetting = 64;
	private ConstBaseDataArray<ConstMapSetting> __mapSetting;
	private const int nMaxPlayerActionFriendTarget = 64;
	private ConstBaseDataArray<ConstPlayerActionFriendTarget> __playerActionFriendTarget;
	private const int nMaxRankMatchRankReward = 128;
	private ConstBaseDataArray<ConstRankMatchRankReward> __rankMatchRankReward;
	private const int nMaxRankMatchGroupReward = 128;
	private ConstBaseDataArray<ConstRankMatchGroupReward> __rankMatchGroupReward;
	private const int nMaxBattleBG = 128;
	private ConstBaseDataArray<ConstBattleBG> __battleBG;
	private const int nMaxDungeonSubConnection = 512;
	private ConstBaseDataArray<ConstDungeonSubConnection> __dungeonSubConnection;
	private const int nMaxFacialExpressionFaceID = 128;
	private ConstBaseDataArray<ConstFacialExpressionFaceID> __facialExpressionFaceID;
	private const int nMaxRewardOneShotWeekly = 128;
	private ConstBaseDataArray<ConstRewardOneShotWeekly> __rewardOneShotWeekly;
	private const int nMaxGuideData = 32;
	private ConstBaseDataArray<ConstGuideData> __guideData;
	/// <summary>
	/// Has no size of its own: Read passes nMaxGuideData (32) for "GuideDetail", the same value
	/// used for "GuideData".
	/// </summary>
	private ConstBaseDataArray<ConstGuideDetail> __guideDetail;
	public const int nMaxExpeditionDungeon = 256;
	private ConstBaseDataArray<ConstExpeditionDungeon> __expeditionDungeon;
	public const int nMaxExpeditionDifficulty = 1024;
	private ConstBaseDataArray<ConstExpeditionDifficulty> __expeditionDifficulty;
	public const int nMaxExpeditionInstruction = 256;
	private ConstBaseDataArray<ConstExpeditionInstruction> __expeditionInstruction;
	public const int nMaxExpeditionSpecialDungeon = 1024;
	private ConstBaseDataArray<ConstExpeditionSpecialDungeon> __expeditionSpecialDungeon;
	public const int nMaxExpeditionSpecialDungeonRule = 16;
	private ConstBaseDataArray<ConstExpeditionSpecialDungeonRule> __expeditionSpecialDungeonRule;
	private const int nMaxWarGodData = 100;
	private ConstBaseDataArray<ConstWarGodData> __warGodData;
	private const int nMaxDungeonEvent = 512;
	private ConstBaseDataArray<ConstDungeonEvent> __dungeonEvent;
	private const int nMaxDungeonEventRandom = 64;
	private ConstBaseDataArray<ConstDungeonEventRandom> __dungeonEventRandom;
	private const int nMaxAssaultDungeonData = 64;
	private ConstBaseDataArray<ConstAssaultDungeon> __assaultDungeon;
	private const int nMaxAssaultOrderData = 64;
	private ConstBaseDataArray<ConstAssaultOrder> __assaultOrder;
	private const int nMaxAssaultDungeonLevelData = 256;
	private ConstBaseDataArray<ConstAssaultDungeonLevel> __assaultDungeonLevel;
	private const int nMaxAssaultDifficultyData = 1024;
	private ConstBaseDataArray<ConstAssaultDifficulty> __assaultDifficulty;
	private const int nMaxPlayerPromoteData = 32;
	private ConstBaseDataArray<ConstPlayerPromote> __playerPromote;
	/// <summary>
	/// Size for the "SkillUpgradeEvent" table, which Read loads first even though this field is
	/// declared last.
	/// </summary>
	private const int nSkillUpgradeData = 256;
	private ConstBaseDataArray<ConstSkillUpgradeEvent> __skillUpgrade;

	/// <summary>
	/// コンストラクタ（デフォルト。未使用）
	/// </summary>
	public ConstData()
	{
		// Reads nothing. CreateInstance builds the singleton with this constructor, so every table
		// field stays null until Reload, ReloadAsync or Compile fills it.
		return;
	}

	/// <summary>
	/// コンストラクタ（初期化用）
	/// </summary>
	/// <param name="isReadCsv">csvから読み込む場合はtrue</param>
	private ConstData(bool isReadCsv)
	{
		// Loads at once with path left null. With isReadCsv false this is the same read that
		// Reload performs after a source is stored.
		Read(isReadCsv);
	}

	/// <summary>
	/// インスタンス取得（未生成の場合は生成する）
	/// </summary>
	public static ConstData Instance
	{
		// Never returns null. CreateInstance assigns an empty object whenever the slot is null,
		// including after a RestoreInstance that brought back a null backup, so a caller may get
		// an object whose tables are not loaded.
		get
		{
			CreateInstance();
			return __Instance;
		}
	}

	/// <summary>
	/// These properties return the fields as they are. A table is null before any load and after
	/// Release(false); after Release(true) the same array object stays in place with only its cache
	/// cleared. During ReloadAsync the worker assigns the fields one by one, so a reader on another
	/// thread can see a mix of null and filled tables.
	/// </summary>
	public ConstBaseDataArray<ConstSpecialEffect> specialEffect { get { return __specialEffect; } }
	public ConstBaseDataArray<ConstEnemyData> enemyStaticData { get { return __enemyStaticData; } }
	public ConstBaseDataArray<ConstEnemySkill> enemySkillData { get { return __enemySkillData; } }
	public ConstBaseDataArray<ConstDungeonEnemyList> dungeonEnemyList { get { return __dungeonEnemyList; } }
	public ConstBaseDataArray<ConstDungeonCategory> dungeonCategory { get { return __dungeonCategory; } }
	public ConstBaseDataArray<ConstDungeonSub> dungeonSub { get { return __dungeonSub; } }
	public ConstBaseDataArray<ConstDungeonDetail> dungeonDetail { get { return __dungeonDetail; } }
	public ConstBaseDataArray<ConstJobData> jobData { get { return __jobData; } }
	public ConstBaseDataArray<ConstPlayerAction> playerAction { get { return __playerAction; } }
	public ConstBaseDataArray<ConstPlayerData> playerData { get { return __playerData; } }
	public ConstBaseDataArray<ConstPassiveSkill> passiveSkill { get { return __passiveSkill; } }
	public ConstBaseDataArray<ConstPlayerSkill> playerSkill { get { return __playerSkill; } }
	public ConstBaseDataArray<ConstSelfLevelData> selfLevelData { get { return __selfLevelData; } }
	/// <summary>
	/// Same element type as playerSkill, but it refers to the separate "WeaponSkill" array, so a
	/// lookup in one does not reach the other.
	/// </summary>
	public ConstBaseDataArray<ConstPlayerSkill> weaponSkillData { get { return __weaponSkillData; } }
	public ConstBaseDataArray<ConstWeaponData> weaponData { get { return __weaponData; } }
	public ConstBaseDataArray<ConstWeaponCustomizeData> weaponCustomizeData { get { return __weaponCustomizeData; } }
	public ConstBaseDataArray<ConstWeaponSpecialEffect> weaponSpecialEffect { get { return __weaponSpecialEffect; } }
	public ConstBaseDataArray<ConstActionType> actionType { get { return __actionType; } }
	public ConstBaseDataArray<ConstPlayerRarity> playerRarity { get { return __playerRarity; } }
	public ConstBaseDataArray<ConstEffectResource> effectResource { get { return __effectResource; } }
	public ConstBaseDataArray<ConstEffectData> effectData { get { return __effectData; } }
	public ConstBaseDataArray<ConstEffectCustom> effectCustom { get { return __effectCustom; } }
	public ConstBaseDataArray<ConstEffectSequence> effectSequence { get { return __effectSequence; } }
	public ConstBaseDataArray<ConstSengokuEquipData> sengokuEquipData { get { return __sengokuEquipData; } }
	public ConstBaseDataArray<ConstConsumablesData> consumablesData { get { return __consumablesData; } }
	public ConstBaseDataArray<ConstConsumablesUseData> consumablesUseData { get { return __consumablesUseData; } }
	public ConstBaseDataArray<ConstSponsorData> sponsorData { get { return __sponsorData; } }
	public ConstBaseDataArray<ConstEnemySkillTarget> enemySkillTarget { get { return __enemySkillTarget; } }
	public ConstBaseDataArray<ConstSEResource> seResource { get { return __seResource; } }
	public ConstBaseDataArray<ConstEnemyStill> enemyStill { get { return __enemyStill; } }
	public ConstBaseDataArray<ConstEnemySpecialSkill> enemySpecialSkill { get { return __enemySpecialSkill; } }
	public ConstBaseDataArray<ConstBattleCondition> battleCondition { get { return __battleCondition; } }
	public ConstBaseDataArray<ConstShopItemData> shopItem { get { return __shopItem; } }
	/// <summary>
	/// The property name differs from its field __billingItemData, which is filled from the
	/// "BillingItem" table.
	/// </summary>
	public ConstBaseDataArray<ConstBillingItemData> billingData { get { return __billingItemData; } }
	public ConstBaseDataArray<ConstEnemyRace> enemyRace { get { return __enemyRace; } }
	public ConstBaseDataArray<ConstRewardOneShotDungeon> rewardOneShotDungeon { get { return __rewardOneShotDungeon; } }
	public ConstBaseDataArray<ConstRewardOneShotTorophy> rewardOneShotTorophy { get { return __rewardOneShotTorophy; } }
	public ConstBaseDataArray<ConstDungeonConnection> dungeonConnection { get { return __dungeonConnection; } }
	public ConstBaseDataArray<ConstEffectConversionTable> effectConversionTable { get { return __effectConversionTable; } }
	public ConstBaseDataArray<ConstPlayerLevel> playerLevel { get { return __playerLevel; } }
	public ConstBaseDataArray<ConstPowerListData> powerList { get { return __powerList; } }
	public ConstBaseDataArray<ConstWeaponCategory> weaponCategory { get { return __weaponCategory; } }
	public ConstBaseDataArray<ConstWeaponKind> weaponKind { get { return __weaponKind; } }
	public ConstBaseDataArray<ConstJewelPlayerData> jewelPlayer { get { return __jewelPlayer; } }
	public ConstBaseDataArray<ConstEquipLevelTable> equipLevelTable { get { return __equipLevelTable; } }
	public ConstBaseDataArray<ConstEquipMaterialTable> equipMaterialTable { get { return __equipMaterialTable; } }
	public ConstBaseDataArray<ConstItemIconKind> itemIconKind { get { return __itemIconKind; } }
	public ConstBaseDataArray<ConstCommonCharacter> commonCharacter { get { return __commonCharacter; } }
	public ConstBaseDataArray<ConstCeremonyCommonCharacterMessage> ceremonyCommonCharacterMessage { get { return __ceremonyCommonCharacterMessage; } }
	public ConstBaseDataArray<ConstCeremonyExclusiveMessage> ceremonyExclusiveMessage { get { return __ceremonyExclusiveMessage; } }
	public ConstBaseDataArray<ConstCeremonyGeneralMessage> ceremonyGeneralMessage { get { return __ceremonyGeneralMessage; } }
	public ConstBaseDataArray<ConstCeremonyExclusiveTable> ceremonyExclusiveTable { get { return __ceremonyExclusiveTable; } }
	public ConstBaseDataArray<ConstCeremonyExclusiveConversation> ceremonyExclusiveConversation { get { return __ceremonyExclusiveConversation; } }
	public ConstBaseDataArray<ConstCeremonyGeneralTable> ceremonyGeneralTable { get { return __ceremonyGeneralTable; } }
	public ConstBaseDataArray<ConstCeremonyGeneralConversation> ceremonyGeneralConversation { get { return __ceremonyGeneralConversation; } }
	public ConstBaseDataArray<ConstCeremonyGeneralExceptList> ceremonyGeneralExceptList { get { return __ceremonyGeneralExceptList; } }
	public ConstBaseDataArray<ConstJobGrade> jobGrade { get { return this.__jobGrade; } }
	public ConstBaseDataArray<ConstEmergencyReportReward> emergencyReportReward { get { return this.__emergencyReportReward; } }
	public ConstBaseDataArray<ConstPlayerPersonality> playerPersonality { get { return this.__playerPersonality; } }
	public ConstBaseDataArray<ConstDungeonEmergencyReport> dungeonEmergencyReport { get { return this.__dungeonEmergencyReport; } }
	public ConstBaseDataArray<ConstCeremonyExclusiveMessageTable> ceremonyExclusiveMessageTable { get { return this.__ceremonyExclusiveMessageTable; } }
	public ConstBaseDataArray<ConstEmergencyReportDropPlayer> emergencyReportDropPlayer { get { return this.__emergencyReportDropPlayer; } }
	public ConstBaseDataArray<ConstEmergencyReportLevel> emergencyReportLevel { get { return this.__emergencyReportLevel; } }
	public ConstBaseDataArray<ConstBattleEvaluationData> battleEvaluationData { get { return this.__battleEvaluationData; } }
	public ConstBaseDataArray<ConstChronologyData> chronologyData { get { return this.__chronologyData; } }
	public ConstBaseDataArray<ConstStoryCapter> storyCapter { get { return this.__storyCapter; } }
	public ConstBaseDataArray<ConstStoryEvent> storyEvent { get { return this.__storyEvent; } }
	public ConstBaseDataArray<ConstRewardOneShotMission> rewardOneShotMission { get { return this.__rewardOneShotMission; } }
	public ConstBaseDataArray<ConstExcursionTitle> excursionTitle { get { return this.__excursionTitle; } }
	public ConstBaseDataArray<ConstExcursionSubject> excursionSubject { get { return this.__excursionSubject; } }
	public ConstBaseDataArray<ConstDungeonEventReward> dungeonEventReward { get { return this.__dungeonEventReward; } }
	public ConstBaseDataArray<ConstPremiumServiceLoginBonusData> premiumServiceLoginBonus { get { return this.__premiumServiceLoginBonus; } }
	public ConstBaseDataArray<ConstBGMResource> bgmResource { get { return this.__bgmResource; } }
	public ConstBaseDataArray<ConstMapSetting> mapSetting { get { return this.__mapSetting; } }
	public ConstBaseDataArray<ConstPlayerActionFriendTarget> playerActionFriendTarget { get { return this.__playerActionFriendTarget; } }
	public ConstBaseDataArray<ConstRankMatchRankReward> rankMatchRankReward { get { return this.__rankMatchRankReward; } }
	public ConstBaseDataArray<ConstRankMatchGroupReward> rankMatchGroupReward { get { return this.__rankMatchGroupReward; } }
	public ConstBaseDataArray<ConstBattleBG> battleBG { get { return this.__battleBG; } }
	public ConstBaseDataArray<ConstDungeonSubConnection> dungeonSubConnection { get { return this.__dungeonSubConnection; } }
	public ConstBaseDataArray<ConstFacialExpressionFaceID> facialExpressionFaceID { get { return this.__facialExpressionFaceID; } }
	public ConstBaseDataArray<ConstRewardOneShotWeekly> rewardOneShotWeekly { get { return this.__rewardOneShotWeekly; } }
	public ConstBaseDataArray<ConstGuideData> guideData { get { return this.__guideData; } }
	public ConstBaseDataArray<ConstGuideDetail> guideDetail { get { return this.__guideDetail; } }
	public ConstBaseDataArray<ConstExpeditionDungeon> expeditionDungeon { get { return this.__expeditionDungeon; } }
	public ConstBaseDataArray<ConstExpeditionDifficulty> expeditionDifficulty { get { return this.__expeditionDifficulty; } }
	public ConstBaseDataArray<ConstExpeditionInstruction> expeditionInstruction { get { return this.__expeditionInstruction; } }
	public ConstBaseDataArray<ConstExpeditionSpecialDungeon> expeditionSpecialDungeon { get { return this.__expeditionSpecialDungeon; } }
	public ConstBaseDataArray<ConstExpeditionSpecialDungeonRule> expeditionSpecialDungeonRule { get { return this.__expeditionSpecialDungeonRule; } }
	public ConstBaseDataArray<ConstWarGodData> warGodData { get { return this.__warGodData; } }
	public ConstBaseDataArray<ConstDungeonEvent> dungeonEvent { get { return this.__dungeonEvent; } }
	public ConstBaseDataArray<ConstDungeonEventRandom> dungeonEventRandom { get { return this.__dungeonEventRandom; } }
	public ConstBaseDataArray<ConstAssaultDungeon> assaultDungeon { get { return this.__assaultDungeon; } }
	public ConstBaseDataArray<ConstAssaultOrder> assaultOrder { get { return this.__assaultOrder; } }
	public ConstBaseDataArray<ConstAssaultDungeonLevel> assaultDungeonLevel { get { return this.__assaultDungeonLevel; } }
	public ConstBaseDataArray<ConstAssaultDifficulty> assaultDifficulty { get { return this.__assaultDifficulty; } }
	public ConstBaseDataArray<ConstPlayerPromote> playerPromote { get { return this.__playerPromote; } }
	public ConstBaseDataArray<ConstSkillUpgradeEvent> skillUpgrade { get { return this.__skillUpgrade; } }


	/// <summary>
	/// Only acts when the slot is empty, and does not load anything. An object already installed,
	/// for example by TempSetInstance, is left as it is.
	/// </summary>
	public static void CreateInstance()
	{
		if (__Instance == null)
		{
			__Instance = new ConstData();
			return;
		}
	}

	/// <summary>
	/// Single backup slot used by TempSetInstance and RestoreInstance. It starts as null and is
	/// never cleared after a restore.
	/// </summary>
	private static ConstData _tempBackup = null;

	/// <summary>
	/// Saves the current singleton and installs data. Nested calls overwrite the one backup: after
	/// TempSetInstance(A) and then TempSetInstance(B), the slot holds A, so RestoreInstance returns
	/// to A rather than to the object that was there first.
	/// </summary>
	public static void TempSetInstance(ConstData data)
	{
		_tempBackup	= __Instance;
		__Instance	= data;
	}

	/// <summary>
	/// Puts the backup back without clearing it, so a second call restores the same object again.
	/// Called before any TempSetInstance, it sets the slot to null, and the next Instance access
	/// then creates a fresh empty object.
	/// </summary>
	public static void RestoreInstance()
	{
		__Instance	= _tempBackup;
	}

	/// <summary>
	/// 定数の読み直し
	/// </summary>
	public void Reload(AssetBundle a)
	{
		// Release must come before the assignment because Release(false) unloads whatever
		// assetBundle holds; assigning first would unload the new bundle. Release also releases
		// and nulls zipData, so after switching to a bundle the zip source is gone.
		Release();
		assetBundle = a;
		Read(false);
	}

	/// <summary>
	/// Mirrors the bundle overload. Release runs first so the new zip is not released by it, and
	/// any previously stored assetBundle is unloaded and left null.
	/// </summary>
	public void Reload(ZipData data)
	{
		Release();
		zipData = data;
		Read(false);
	}

	/// <summary>
	/// Worker-thread job for ReloadAsync. It carries no data of its own and reads through whatever
	/// shared state is current when the thread runs.
	/// </summary>
	private class ReloadAsyncProcess: ThreadedProcess
	{
		public ReloadAsyncProcess()
		: base()
		{
		}

		protected override void ThreadFunc()
		{
			// Goes through ConstData.Instance, not through the object that started the job, so if
			// the singleton is swapped while the thread is pending, the swapped-in object is the
			// one that gets filled.
			ConstData.Instance.Read(false);
		}
	}

	/// <summary>
	/// Release and the zipData assignment run on the calling thread before the worker starts, so
	/// the worker sees the new zip and every released table is already null. The tables then fill
	/// in one by one on the worker, in the order Read lists them.
	/// </summary>
	public Coroutine ReloadAsync(ZipData data)
	{
		Release();
		zipData = data;

		// スレッド開始
		ReloadAsyncProcess	process = new ReloadAsyncProcess();
		// Starts the worker at normal thread priority; the read itself is
		// ReloadAsyncProcess.ThreadFunc.
		process.Start(System.Threading.ThreadPriority.Normal);

		// Hands back the Coroutine from WaitEnd so a Unity caller can yield on it before using the
		// tables.
		return process.WaitEnd();
	}

	/// <summary>
	/// 定数データの再ビルド
	/// </summary>
	public void Compile(string path)
	{
		// Release(false) here also unloads any stored bundle and zip before the CSV read starts.
		// The path is passed unchanged to each ReadNormal call in Read.
		Release();
		Read(true, path);
	}

	/// <summary>
	/// Assigns each field from ConstBaseData.ReadNormal(tableName, size, path, isReadCsv) and
	/// overwrites whatever the field held before, without releasing it. That is why every caller
	/// runs Release first. A table that needs loading must appear both here and in Release.
	/// </summary>
	private void Read(bool isReadCsv, string path = null)
	{
		__skillUpgrade = ConstBaseData.ReadNormal<ConstSkillUpgradeEvent>("SkillUpgradeEvent", nSkillUpgradeData, path, isReadCsv);
		// The table name does not match the field: __specialEffect is filled from "SpecialSkill".
		__specialEffect = ConstBaseData.ReadNormal<ConstSpecialEffect>("SpecialSkill", nMaxSpecialEffect, path, isReadCsv);
		__battleCondition = ConstBaseData.ReadNormal<ConstBattleCondition>("BattleCondition", nMaxBattleCondition, path, isReadCsv);
		// Sized with nMaxEnemySkillData (2048), the same constant as the "EnemySkill" read below;
		// no separate size constant is declared for "EnemyData".
		__enemyStaticData = ConstBaseData.ReadNormal<ConstEnemyData>("EnemyData", nMaxEnemySkillData, path, isReadCsv);
		__enemySkillData = ConstBaseData.ReadNormal<ConstEnemySkill>("EnemySkill", nMaxEnemySkillData, path, isReadCsv);
		__enemyStill = ConstBaseData.ReadNormal<ConstEnemyStill>("EnemyStill", nMaxEnemyStill, path, isReadCsv);
		__enemyRace = ConstBaseData.ReadNormal<ConstEnemyRace>("EnemyRace", nMaxEnemyRace, path, isReadCsv);
		// Filled from the table named "DungeonEnemy", with the largest size here, 8192.
		__dungeonEnemyList = ConstBaseData.ReadNormal<ConstDungeonEnemyList>("DungeonEnemy", nMaxDungeonEnemyList, path, isReadCsv);
		__dungeonDetail = ConstBaseData.ReadNormal<ConstDungeonDetail>("DungeonDetail", nMaxDungeonDetail, path, isReadCsv);
		__dungeonSub = ConstBaseData.ReadNormal<ConstDungeonSub>("DungeonSub", nMaxDungeonSub, path, isReadCsv);
		__dungeonConnection = ConstBaseData.ReadNormal<ConstDungeonConnection>("DungeonConnection", nMaxDungeonConnection, path, isReadCsv);
		// __dungeonCategory is filled from the table named "DungeonList".
		__dungeonCategory = ConstBaseData.ReadNormal<ConstDungeonCategory>("DungeonList", nMaxDungeonCategory, path, isReadCsv);
		__jobData = ConstBaseData.ReadNormal<ConstJobData>("JobData", nMaxJob, path, isReadCsv);
		__playerAction = ConstBaseData.ReadNormal<ConstPlayerAction>("PlayerAction", nMaxPlayerAction, path, isReadCsv);
		__playerData = ConstBaseData.ReadNormal<ConstPlayerData>("PlayerData", nMaxPlayerData, path, isReadCsv);
		__passiveSkill = ConstBaseData.ReadNormal<ConstPassiveSkill>("PassiveSkill", nMaxPassiveSkill, path, isReadCsv);
		__playerSkill = ConstBaseData.ReadNormal<ConstPlayerSkill>("PlayerSkill", nMaxPlayerSkill, path, isReadCsv);
		// __selfLevelData is filled from the table named "SelfData", sized 1000.
		__selfLevelData = ConstBaseData.ReadNormal<ConstSelfLevelData>("SelfData", nMaxSelfLevelData, path, isReadCsv);
		// Reads "WeaponSkill" into the same record type as "PlayerSkill", so both tables share
		// ConstPlayerSkill's field layout.
		__weaponSkillData = ConstBaseData.ReadNormal<ConstPlayerSkill>("WeaponSkill", nMaxWeaponSkillData, path, isReadCsv);
		__weaponData = ConstBaseData.ReadNormal<ConstWeaponData>("Weapon", nMaxWeaponData, path, isReadCsv);
		__weaponCustomizeData = ConstBaseData.ReadNormal<ConstWeaponCustomizeData>("WeaponCustomize", nMaxWeaponCustomizeData, path, isReadCsv);
		__weaponSpecialEffect = ConstBaseData.ReadNormal<ConstWeaponSpecialEffect>("WeaponSpecialEffect", nMaxWeaponSpecialEffect, path, isReadCsv);
		__actionType = ConstBaseData.ReadNormal<ConstActionType>("ActionType", nMaxActionType, path, isReadCsv);
		__playerRarity = ConstBaseData.ReadNormal<ConstPlayerRarity>("PlayerRarity", nMaxPlayerRarity, path, isReadCsv);
		__effectResource = ConstBaseData.ReadNormal<ConstEffectResource>("EffectResource", nMaxEffectResource, path, isReadCsv);
		__effectCustom = ConstBaseData.ReadNormal<ConstEffectCustom>("EffectCustom", nMaxEffectCustom, path, isReadCsv);
		__effectData = ConstBaseData.ReadNormal<ConstEffectData>("EffectData", nMaxEffectData, path, isReadCsv);
		__effectSequence = ConstBaseData.ReadNormal<ConstEffectSequence>("EffectSequence", nMaxEffectSequence, path, isReadCsv);
		__sengokuEquipData = ConstBaseData.ReadNormal<ConstSengokuEquipData>("SengokuEquip", nMaxSengokuEquipData, path, isReadCsv);
		__consumablesUseData = ConstBaseData.ReadNormal<ConstConsumablesUseData>("ConsumablesUse", nMaxConsumablesUseData, path, isReadCsv);
		__consumablesData = ConstBaseData.ReadNormal<ConstConsumablesData>("Consumables", nMaxConsumablesData, path, isReadCsv);
		// Literal size 256, since no constant is declared for this table.
		__sponsorData = ConstBaseData.ReadNormal<ConstSponsorData>("Sponsor", 256, path, isReadCsv);
		__enemySkillTarget = ConstBaseData.ReadNormal<ConstEnemySkillTarget>("EnemySkillTarget", nMaxEnemySkillTarget, path, isReadCsv);
		__seResource = ConstBaseData.ReadNormal<ConstSEResource>("SEResource", nMaxSEResource, path, isReadCsv);
		__enemySpecialSkill = ConstBaseData.ReadNormal<ConstEnemySpecialSkill>("EnemySpecialSkill", nMaxEnemySpecialSkill, path, isReadCsv);
		__shopItem = ConstBaseData.ReadNormal<ConstShopItemData>("ShopItem", nMaxShopItems, path, isReadCsv);
		__billingItemData = ConstBaseData.ReadNormal<ConstBillingItemData>("BillingItem", nMaxBillingItems, path, isReadCsv);
		__rewardOneShotDungeon = ConstBaseData.ReadNormal<ConstRewardOneShotDungeon>("RewardOneShotDungeon", nMaxRewardOneShotDungeon, path, isReadCsv);
		__rewardOneShotTorophy = ConstBaseData.ReadNormal<ConstRewardOneShotTorophy>("RewardOneShotTorophy", nMaxRewardOneShotTorophy, path, isReadCsv);
		__effectConversionTable = ConstBaseData.ReadNormal<ConstEffectConversionTable>("EffectConversionTable", nMaxEffectConversionTable, path, isReadCsv);
		__playerLevel = ConstBaseData.ReadNormal<ConstPlayerLevel>("PlayerLevel", nMaxPlayerLevel, path, isReadCsv);
		__powerList = ConstBaseData.ReadNormal<ConstPowerListData>("PowerList", nMaxPowerList, path, isReadCsv);
		__weaponCategory = ConstBaseData.ReadNormal<ConstWeaponCategory>("WeaponCategory", nMaxWeaponCategory, path, isReadCsv);
		__weaponKind = ConstBaseData.ReadNormal<ConstWeaponKind>("WeaponKind", nMaxWeaponKind, path, isReadCsv);
		__jewelPlayer = ConstBaseData.ReadNormal<ConstJewelPlayerData>("JewelPlayer", nMaxJewelPlayer, path, isReadCsv);
		__equipLevelTable = ConstBaseData.ReadNormal<ConstEquipLevelTable>("EquipLevelTable", nMaxEquipLevel, path, isReadCsv);
		__equipMaterialTable = ConstBaseData.ReadNormal<ConstEquipMaterialTable>("EquipMaterialTable", nMaxEquipMaterials, path, isReadCsv);
		__itemIconKind = ConstBaseData.ReadNormal<ConstItemIconKind>("ItemIconKind", nMaxItemIconKind, path, isReadCsv);
		__commonCharacter = ConstBaseData.ReadNormal<ConstCommonCharacter>("CommonCharacter", nMaxCommonCharacter, path, isReadCsv);
		__ceremonyCommonCharacterMessage = ConstBaseData.ReadNormal<ConstCeremonyCommonCharacterMessage>("CeremonyCommonCharacterMessage", nMaxCeremonyCommonCharacterMessage, path, isReadCsv);
		__ceremonyExclusiveMessage = ConstBaseData.ReadNormal<ConstCeremonyExclusiveMessage>("CeremonyExclusiveMessage", nMaxCeremonyExclusiveMessage, path, isReadCsv);
		__ceremonyGeneralMessage = ConstBaseData.ReadNormal<ConstCeremonyGeneralMessage>("CeremonyGeneralMessage", nMaxCeremonyGeneralMessage, path, isReadCsv);
		__ceremonyExclusiveTable = ConstBaseData.ReadNormal<ConstCeremonyExclusiveTable>("CeremonyExclusiveTable", nMaxCeremonyExclusiveTable, path, isReadCsv);
		__ceremonyExclusiveConversation = ConstBaseData.ReadNormal<ConstCeremonyExclusiveConversation>("CeremonyExclusiveConversation", nMaxCeremonyExclusiveConversation, path, isReadCsv);
		__ceremonyGeneralTable = ConstBaseData.ReadNormal<ConstCeremonyGeneralTable>("CeremonyGeneralTable", nMaxCeremonyGeneralTable, path, isReadCsv);
		__ceremonyGeneralConversation = ConstBaseData.ReadNormal<ConstCeremonyGeneralConversation>("CeremonyGeneralConversation", nMaxCeremonyGeneralConversation, path, isReadCsv);
		__ceremonyGeneralExceptList = ConstBaseData.ReadNormal<ConstCeremonyGeneralExceptList>("CeremonyGeneralExceptList", nMaxCeremonyGeneralExceptList, path, isReadCsv);
		__jobGrade = ConstBaseData.ReadNormal<ConstJobGrade>("JobGrade", nMaxJobGrade, path, isReadCsv);
		__emergencyReportReward = ConstBaseData.ReadNormal<ConstEmergencyReportReward>("EmergencyReportReward", nMaxEmergencyReportReward, path, isReadCsv);
		__playerPersonality = ConstBaseData.ReadNormal<ConstPlayerPersonality>("PlayerPersonality", nMaxPlayerPersonality, path, isReadCsv);
		__dungeonEmergencyReport = ConstBaseData.ReadNormal<ConstDungeonEmergencyReport>("DungeonEmergencyReport", nMaxDungeonEmergencyReport, path, isReadCsv);
		__ceremonyExclusiveMessageTable = ConstBaseData.ReadNormal<ConstCeremonyExclusiveMessageTable>("CeremonyExclusiveMessageTable", nMaxCeremonyExclusiveMessageTable, path, isReadCsv);
		__emergencyReportDropPlayer = ConstBaseData.ReadNormal<ConstEmergencyReportDropPlayer>("EmergencyReportDropPlayer", nMaxEmergencyReportDropPlayer, path, isReadCsv);
		__emergencyReportLevel = ConstBaseData.ReadNormal<ConstEmergencyReportLevel>("EmergencyReportLevel", nMaxEmergencyReportLevel, path, isReadCsv);
		__battleEvaluationData = ConstBaseData.ReadNormal<ConstBattleEvaluationData>("BattleEvaluationData", nMaxBattleEvaluationData, path, isReadCsv);
		__chronologyData = ConstBaseData.ReadNormal<ConstChronologyData>("Chronology", nMaxChronology, path, isReadCsv);
		__storyCapter = ConstBaseData.ReadNormal<ConstStoryCapter>("StoryCapter", nMaxStoryCapter, path, isReadCsv);
		__storyEvent = ConstBaseData.ReadNormal<ConstStoryEvent>("StoryEvent", nMaxStoryEvent, path, isReadCsv);
		// Literal size 512, since no constant is declared for this table.
		__rewardOneShotMission = ConstBaseData.ReadNormal<ConstRewardOneShotMission>("RewardOneShotMission", 512, path, isReadCsv);
		__excursionTitle = ConstBaseData.ReadNormal<ConstExcursionTitle>("ExcursionTitle", nMaxExcursionTitle, path, isReadCsv);
		__excursionSubject = ConstBaseData.ReadNormal<ConstExcursionSubject>("ExcursionSubject", nMaxExcursionSubject, path, isReadCsv);
		__dungeonEventReward = ConstBaseData.ReadNormal<ConstDungeonEventReward>("DungeonEventReward", nMaxDungeonEventReward, path, isReadCsv);
		__premiumServiceLoginBonus = ConstBaseData.ReadNormal<ConstPremiumServiceLoginBonusData>("PremiumServiceLoginBonus", nMaxPremiumServiceLoginBonus, path, isReadCsv);
		__bgmResource = ConstBaseData.ReadNormal<ConstBGMResource>("BGMResource", nMaxBGMResource, path, isReadCsv);
		__mapSetting = ConstBaseData.ReadNormal<ConstMapSetting>("MapSetting", nMaxMapSetting, path, isReadCsv);
		__playerActionFriendTarget = ConstBaseData.ReadNormal<ConstPlayerActionFriendTarget>("PlayerActionFriendTarget", nMaxPlayerActionFriendTarget, path, isReadCsv);
		__rankMatchRankReward = ConstBaseData.ReadNormal<ConstRankMatchRankReward>("RankMatchRankReward", nMaxRankMatchRankReward, path, isReadCsv);
		__rankMatchGroupReward = ConstBaseData.ReadNormal<ConstRankMatchGroupReward>("RankMatchGroupReward", nMaxRankMatchGroupReward, path, isReadCsv);
		__battleBG = ConstBaseData.ReadNormal<ConstBattleBG>("BattleBG", nMaxBattleBG, path, isReadCsv);
		__dungeonSubConnection = ConstBaseData.ReadNormal<ConstDungeonSubConnection>("DungeonSubConnection", nMaxDungeonSubConnection, path, isReadCsv);
		__facialExpressionFaceID = ConstBaseData.ReadNormal<ConstFacialExpressionFaceID>("FacialExpressionFaceID", nMaxFacialExpressionFaceID, path, isReadCsv);
		__rewardOneShotWeekly = ConstBaseData.ReadNormal<ConstRewardOneShotWeekly>("RewardOneShotWeekly", nMaxRewardOneShotWeekly, path, isReadCsv);
		__guideData = ConstBaseData.ReadNormal<ConstGuideData>("GuideData", nMaxGuideData, path, isReadCsv);
		// Reuses nMaxGuideData, so "GuideDetail" gets the same size of 32 as "GuideData".
		__guideDetail = ConstBaseData.ReadNormal<ConstGuideDetail>("GuideDetail", nMaxGuideData, path, isReadCsv);
		__expeditionDungeon = ConstBaseData.ReadNormal<ConstExpeditionDungeon>("ExpeditionDungeon", nMaxExpeditionDungeon, path, isReadCsv);
		__expeditionDifficulty = ConstBaseData.ReadNormal<ConstExpeditionDifficulty>("ExpeditionDifficulty", nMaxExpeditionDifficulty, path, isReadCsv);
		__expeditionInstruction = ConstBaseData.ReadNormal<ConstExpeditionInstruction>("ExpeditionInstruction", nMaxExpeditionInstruction, path, isReadCsv);
		__expeditionSpecialDungeon = ConstBaseData.ReadNormal<ConstExpeditionSpecialDungeon>("ExpeditionSpecialDungeon", nMaxExpeditionSpecialDungeon, path, isReadCsv);
		__expeditionSpecialDungeonRule = ConstBaseData.ReadNormal<ConstExpeditionSpecialDungeonRule>("ExpeditionSpecialDungeonRule", nMaxExpeditionSpecialDungeonRule, path, isReadCsv);
		__warGodData = ConstBaseData.ReadNormal<ConstWarGodData>("WarGod", nMaxWarGodData, path, isReadCsv);
		__dungeonEvent = ConstBaseData.ReadNormal<ConstDungeonEvent>("DungeonEvent", nMaxDungeonEvent, path, isReadCsv);
		__dungeonEventRandom = ConstBaseData.ReadNormal<ConstDungeonEventRandom>("DungeonEventRandom", nMaxDungeonEventRandom, path, isReadCsv);
		__assaultDungeon = ConstBaseData.ReadNormal<ConstAssaultDungeon>("AssaultDungeon", nMaxAssaultDungeonData, path, isReadCsv);
		__assaultOrder = ConstBaseData.ReadNormal<ConstAssaultOrder>("AssaultOrder", nMaxAssaultOrderData, path, isReadCsv);
		__assaultDungeonLevel = ConstBaseData.ReadNormal<ConstAssaultDungeonLevel>("AssaultDungeonLevel", nMaxAssaultDungeonLevelData, path, isReadCsv);
		__assaultDifficulty = ConstBaseData.ReadNormal<ConstAssaultDifficulty>("AssaultDifficulty", nMaxAssaultDifficultyData, path, isReadCsv);
		// Last table read. No other work follows the loads, so once this line returns, Read is
		// done.
		__playerPromote = ConstBaseData.ReadNormal<ConstPlayerPromote>("PlayerPromote", nMaxPlayerPromoteData, path, isReadCsv);
	}

	/// <summary>
	/// 解放.dataArrayの参照先を消しても、キャッシュとして内容は残る
	/// </summary>
	/// <param name='dataArray'>
	/// データ配列
	/// </param>
	/// <param name='isCacheClear'>
	/// キャッシュのみ消す場合はtrue
	/// </param>
	private void ReleaseOne<Type>(ref ConstBaseDataArray<Type> dataArray, bool isCacheClear = false) where Type : ConstBaseData, new()
	{
		// A null field is skipped. This makes a repeated Release(false) harmless, and it means
		// Release(true) does nothing for a table that was already fully released.
		if (dataArray == null)
		{
			return;
		}
		// Full release: the array's own Release runs, then the field is cleared through the ref
		// parameter. Without ref, only a local copy would be nulled and the property would keep
		// returning the released array.
		if (isCacheClear == false)
		{
			dataArray.Release();
			dataArray = null;
		}
		else
		{
			// Cache-only mode calls ReleaseCache and keeps the reference, so the property still
			// returns the same array object afterwards.
			dataArray.ReleaseCache();
		}
	}

	/// <summary>
	/// 解放
	/// </summary>
	/// <param name='isCacheClear'>
	/// キャッシュを消す場合はtrue
	/// </param>
	public void Release(bool isCacheClear = false)
	{
		// Runs ReleaseOne over the table fields with the same flag. Only the fields listed here
		// are released or nulled, so a table newly added to Read must also be added to this list
		// to take part.
		this.ReleaseOne(ref this.__specialEffect, isCacheClear);
		this.ReleaseOne(ref this.__enemyStaticData, isCacheClear);
		this.ReleaseOne(ref this.__enemySkillData, isCacheClear);
		this.ReleaseOne(ref this.__dungeonEnemyList, isCacheClear);
		this.ReleaseOne(ref this.__dungeonCategory, isCacheClear);
		this.ReleaseOne(ref this.__dungeonSub, isCacheClear);
		this.ReleaseOne(ref this.__dungeonDetail, isCacheClear);
		this.ReleaseOne(ref this.__jobData, isCacheClear);
		this.ReleaseOne(ref this.__playerAction, isCacheClear);
		this.ReleaseOne(ref this.__playerData, isCacheClear);
		this.ReleaseOne(ref this.__passiveSkill, isCacheClear);
		this.ReleaseOne(ref this.__playerSkill, isCacheClear);
		this.ReleaseOne(ref this.__selfLevelData, isCacheClear);
		this.ReleaseOne(ref this.__weaponSkillData, isCacheClear);
		this.ReleaseOne(ref this.__weaponData, isCacheClear);
		this.ReleaseOne(ref this.__weaponCustomizeData, isCacheClear);
		this.ReleaseOne(ref this.__weaponSpecialEffect, isCacheClear);
		this.ReleaseOne(ref this.__actionType, isCacheClear);
		this.ReleaseOne(ref this.__playerRarity, isCacheClear);
		this.ReleaseOne(ref this.__effectResource, isCacheClear);
		this.ReleaseOne(ref this.__effectCustom, isCacheClear);
		this.ReleaseOne(ref this.__effectData, isCacheClear);
		this.ReleaseOne(ref this.__effectSequence, isCacheClear);
		this.ReleaseOne(ref this.__sengokuEquipData, isCacheClear);
		this.ReleaseOne(ref this.__consumablesUseData, isCacheClear);
		this.ReleaseOne(ref this.__consumablesData, isCacheClear);
		this.ReleaseOne(ref this.__sponsorData, isCacheClear);
		this.ReleaseOne(ref this.__enemySkillTarget, isCacheClear);
		this.ReleaseOne(ref this.__seResource, isCacheClear);
		this.ReleaseOne(ref this.__enemyStill, isCacheClear);
		this.ReleaseOne(ref this.__enemySpecialSkill, isCacheClear);
		this.ReleaseOne(ref this.__battleCondition, isCacheClear);
		this.ReleaseOne(ref this.__shopItem, isCacheClear);
		this.ReleaseOne(ref this.__billingItemData, isCacheClear);
		this.ReleaseOne(ref this.__enemyRace, isCacheClear);
		this.ReleaseOne(ref this.__rewardOneShotDungeon, isCacheClear);
		this.ReleaseOne(ref this.__dungeonConnection, isCacheClear);
		this.ReleaseOne(ref this.__effectConversionTable, isCacheClear);
		this.ReleaseOne(ref this.__playerLevel, isCacheClear);
		this.ReleaseOne(ref this.__powerList, isCacheClear);
		this.ReleaseOne(ref this.__weaponCategory, isCacheClear);
		this.ReleaseOne(ref this.__weaponKind, isCacheClear);
		this.ReleaseOne(ref this.__jewelPlayer, isCacheClear);
		this.ReleaseOne(ref this.__equipLevelTable, isCacheClear);
		this.ReleaseOne(ref this.__equipMaterialTable, isCacheClear);
		this.ReleaseOne(ref this.__itemIconKind, isCacheClear);
		this.ReleaseOne(ref this.__commonCharacter, isCacheClear);
		this.ReleaseOne(ref this.__ceremonyCommonCharacterMessage, isCacheClear);
		this.ReleaseOne(ref this.__ceremonyExclusiveMessage, isCacheClear);
		this.ReleaseOne(ref this.__ceremonyGeneralMessage, isCacheClear);
		this.ReleaseOne(ref this.__ceremonyExclusiveTable, isCacheClear);
		this.ReleaseOne(ref this.__ceremonyExclusiveConversation, isCacheClear);
		this.ReleaseOne(ref this.__ceremonyGeneralTable, isCacheClear);
		this.ReleaseOne(ref this.__ceremonyGeneralConversation, isCacheClear);
		this.ReleaseOne(ref this.__ceremonyGeneralExceptList, isCacheClear);
		this.ReleaseOne(ref this.__jobGrade, isCacheClear);
		this.ReleaseOne(ref this.__emergencyReportReward, isCacheClear);
		this.ReleaseOne(ref this.__playerPersonality, isCacheClear);
		this.ReleaseOne(ref this.__dungeonEmergencyReport, isCacheClear);
		this.ReleaseOne(ref this.__ceremonyExclusiveMessageTable, isCacheClear);
		this.ReleaseOne(ref this.__emergencyReportDropPlayer, isCacheClear);
		this.ReleaseOne(ref this.__emergencyReportLevel, isCacheClear);
		this.ReleaseOne(ref this.__battleEvaluationData, isCacheClear);
		this.ReleaseOne(ref this.__chronologyData, isCacheClear);
		this.ReleaseOne(ref this.__storyCapter, isCacheClear);
		this.ReleaseOne(ref this.__storyEvent, isCacheClear);
		this.ReleaseOne(ref this.__rewardOneShotMission, isCacheClear);
		this.ReleaseOne(ref this.__excursionTitle, isCacheClear);
		this.ReleaseOne(ref this.__excursionSubject, isCacheClear);
		this.ReleaseOne(ref this.__premiumServiceLoginBonus, isCacheClear);
		this.ReleaseOne(ref this.__bgmResource, isCacheClear);
		this.ReleaseOne(ref this.__mapSetting, isCacheClear);
		this.ReleaseOne(ref this.__playerActionFriendTarget, isCacheClear);
		this.ReleaseOne(ref this.__rankMatchRankReward, isCacheClear);
		this.ReleaseOne(ref this.__rankMatchGroupReward, isCacheClear);
		this.ReleaseOne(ref this.__battleBG, isCacheClear);
		this.ReleaseOne(ref this.__dungeonSubConnection, isCacheClear);
		this.ReleaseOne(ref this.__facialExpressionFaceID, isCacheClear);
		this.ReleaseOne(ref this.__rewardOneShotWeekly, isCacheClear);
		this.ReleaseOne(ref this.__guideData, isCacheClear);
		this.ReleaseOne(ref this.__guideDetail, isCacheClear);
		this.ReleaseOne(ref this.__expeditionDungeon, isCacheClear);
		this.ReleaseOne(ref this.__expeditionDifficulty, isCacheClear);
		this.ReleaseOne(ref this.__expeditionInstruction, isCacheClear);
		this.ReleaseOne(ref this.__expeditionSpecialDungeon, isCacheClear);
		this.ReleaseOne(ref this.__expeditionSpecialDungeonRule, isCacheClear);
		this.ReleaseOne(ref this.__warGodData, isCacheClear);
		this.ReleaseOne(ref this.__dungeonEvent, isCacheClear);
		this.ReleaseOne(ref this.__dungeonEventRandom, isCacheClear);
		this.ReleaseOne(ref this.__assaultDungeon, isCacheClear);
		this.ReleaseOne(ref this.__assaultOrder, isCacheClear);
		this.ReleaseOne(ref this.__assaultDungeonLevel, isCacheClear);
		this.ReleaseOne(ref this.__assaultDifficulty, isCacheClear);
		this.ReleaseOne(ref this.__playerPromote, isCacheClear);
		this.ReleaseOne(ref this.__skillUpgrade, isCacheClear);

		// アセットバンドルとZipDataの解放
		if (isCacheClear == false)
		{
			// Unity's Unload(true) also destroys the assets already loaded from the bundle, so
			// objects obtained from it are invalid afterwards. The field is nulled so a second
			// Release skips this step.
			if (assetBundle != null)
			{
				assetBundle.Unload(true);
				assetBundle = null;
			}
			// The zip is released and nulled the same way. In cache-only mode both sources are
			// kept, so the arrays still have their source available.
			if (zipData != null)
			{
				zipData.Release();
				zipData = null;
			}
		}
	}

	/// <summary>
	/// パス生成（エディタ用）
	/// </summary>
	/// <param name="isFullPath">
	/// フルパスのパスにする場合はtrue
	/// </param>
	public static string GetFolder(string path, string dataPath, bool isFullPath = true)
	{
		// A null path selects the binary data folder inside the project's Editor assets. Any other
		// path selects a named folder under the server work directory. For example,
		// GetFolder(null, "Data", false) gives "Assets/Editor/BinaryData/Data".
		if (path == null)
		{
			if (isFullPath)
			{
				// Application.dataPath is the project's Assets folder in the editor, so this is
				// the absolute form of the relative "Assets/Editor/BinaryData/" path below.
				return Application.dataPath+"/Editor/BinaryData/"+dataPath;
			}
			else
			{
				return "Assets/Editor/BinaryData/"+dataPath;
			}
		}
		else
		{
			if (isFullPath)
			{
				// From dataPath (project/Assets), "/../.." climbs to the folder that contains the
				// project, so this reaches the same place as "../Server" taken from the project
				// root. For example, path "work" gives
				// <dataPath>/../../Server/c_data_work/work/Data when dataPath is "Data".
				return Application.dataPath+"/../../Server/c_data_work/"+path+"/"+dataPath;
			}
			else
			{
				// This relative form only resolves correctly when the current directory is the
				// project root, which is the case for the editor paths that start with "Assets/".
				return "../Server/c_data_work/"+path+"/"+dataPath;
			}
		}
	}

	/// <summary>
	/// Shorthand that always uses "Data" as the final folder. For example, GetFolder() gives
	/// Application.dataPath + "/Editor/BinaryData/Data", and GetFolder("work", false) gives
	/// "../Server/c_data_work/work/Data".
	/// </summary>
	public static string GetFolder(string path = null, bool isFullPath = true)
	{
		return GetFolder(path, "Data", isFullPath);
	}
}
