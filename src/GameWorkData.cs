/*
 * Holds working state that the client keeps across scenes, as a singleton created on first access:
 * battle setup (stage, party and enemy lists carried into battle, tutorial rules, battle report,
 * interrupted-battle info), home and formation selections, and data fetched from the server.
 * Battle state is reset by InitBattleData, either directly through the Init variants or later
 * through the deferred request that ClearBattleData sets and __ClearBattleDataInside consumes.
 * ReadyBattleResource starts a coroutine that queues effect, sound, background, enemy, face and
 * weapon loads into a ReadyBattleResourceRequest, which the caller polls for progress and
 * completion. The network coroutines each send one request, wait for it, merge returned game data
 * into GameData and keep their own part here, or report an error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GameWorkData
{
    /// <summary>
    /// Per-battle rule set read by battle code; most getters depend on isTutorial, so outside a
    /// tutorial they report the normal game behaviour whatever was stored. Init clears isTutorial
    /// and every stored flag and list; Clear resets the stored values but leaves isTutorial as it
    /// is.
    /// </summary>
    public class SpecialRule
    {
        /// <summary>
        /// One scripted enemy entry, as queued by AddEnemy and returned through enemyList only
        /// while isTutorial is true.
        /// </summary>
        public class SpecialRuleEnemy
        {
            public int nID { get; set; }

            public int nLevel { get; set; }

            public int nHP { get; set; }

            public EnemyLine eLine { get; set; }

            public SpecialRuleEnemy(int id, int level, int hp, EnemyLine line)
            {
                nID = id;
                nLevel = level;
                nHP = hp;
                eLine = line;
            }
        }

        /// <summary>
        /// One scripted party member entry, as queued by AddMember and returned through memberList
        /// only while isTutorial is true.
        /// </summary>
        public class SpecialRuleMember
        {
            public int nID { get; set; }

            public int nLevel { get; set; }

            public int nHP { get; set; }

            public PlayerPosID sPos { get; set; }

            public int nWeapon { get; set; }

            public SpecialRuleMember(int id, int level, int hp, PlayerPosID pos, int weapon)
            {
                nID = id;
                nLevel = level;
                nHP = hp;
                sPos = pos;
                nWeapon = weapon;
            }
        }

        public bool isTutorial { get; set; }

        private bool __isSkill { get; set; }

        /// <summary>
        /// Returns true outside a tutorial no matter what was assigned; only inside a tutorial does
        /// the stored value decide. Clear stores true, so a tutorial must set false explicitly to
        /// turn skills off.
        /// </summary>
        public bool isSkill
        {
            get
            {
                return !isTutorial || __isSkill;
            }
            set
            {
                __isSkill = value;
            }
        }

        private bool __isEnemyAttack { get; set; }

        /// <summary>
        /// Same gating as isSkill: forced true outside a tutorial, stored value (true after Clear)
        /// inside one.
        /// </summary>
        public bool isEnemyAttack
        {
            get
            {
                return !isTutorial || __isEnemyAttack;
            }
            set
            {
                __isEnemyAttack = value;
            }
        }

        private bool __isTimeLimit { get; set; }

        /// <summary>
        /// Same gating as isSkill: forced true outside a tutorial, stored value (true after Clear)
        /// inside one.
        /// </summary>
        public bool isTimeLimit
        {
            get
            {
                return !isTutorial || __isTimeLimit;
            }
            set
            {
                __isTimeLimit = value;
            }
        }

        /// <summary>
        /// Fixed array of 27 entries, all false after Clear; the getter hands out the array itself,
        /// so callers set entries by index rather than through a setter.
        /// </summary>
        bool[] __isWaitChangePhase = new bool[27];
        public bool[] isWaitChangePhase
        {
            get
            {
                return __isWaitChangePhase;
            }
        }
        /// <summary>
        /// Reads entry 9 and is true only during a tutorial; outside one it is false even if the
        /// entry was set.
        /// </summary>
        public bool isWaitChangePhase_FinishFormationChange
        {
            get
            {
                return isTutorial && isWaitChangePhase[9];
            }
        }
        /// <summary>
        /// Reads entry 18, again only counted while isTutorial is true.
        /// </summary>
        public bool isWaitChangePhase_FinishStageClear
        {
            get
            {
                return isTutorial && isWaitChangePhase[18];
            }
        }
        /// <summary>
        /// Reads entry 1, again only counted while isTutorial is true.
        /// </summary>
        public bool isWaitChangePhase_StartBattle
        {
            get
            {
                return isTutorial && isWaitChangePhase[1];
            }
        }

        private bool __isWeapon { get; set; }

        /// <summary>
        /// Unlike the other flags this one is not tied to isTutorial; it returns the stored value
        /// directly, which Clear sets to true.
        /// </summary>
        public bool isWeapon
        {
            get
            {
                return __isWeapon;
            }
            set
            {
                __isWeapon = value;
            }
        }

        private bool __isUndead { get; set; }

        /// <summary>
        /// Opposite gating to isSkill: false outside a tutorial, and inside one only true when a
        /// tutorial has set it (Clear stores false).
        /// </summary>
        public bool isUndead
        {
            get
            {
                return isTutorial && __isUndead;
            }
            set
            {
                __isUndead = value;
            }
        }

        //! 特殊ダンジョンのID
        int[] __nSpecialDungeon { get; set; }

        /// <summary>
        /// Not gated by isTutorial. Null until AddSpecialDungeon first runs, after which it is a
        /// 32-slot array where 0 marks an unused slot.
        /// </summary>
        public int[] nSpecialDungeon
        {
            get
            {
                return __nSpecialDungeon;
            }
            set
            {
                __nSpecialDungeon = value;
            }
        }

        /// <summary>
        /// Set by AddSpecialDungeon on every call and cleared by Clear; nothing in this class reads
        /// it.
        /// </summary>
        public bool isUpdateSpecialDungeon;

        PlayerColumn __playerColumnFix { get; set; }

        /// <summary>
        /// Setting a column fix clears any line fix and resets the column direction to 0, so a
        /// column fix and a line fix are never both active after a setter call.
        /// </summary>
        public PlayerColumn playerColumnFix
        {
            get
            {
                return __playerColumnFix;
            }
            set
            {
                __playerColumnFix = value;
                __playerColumnFixDir = 0;
                __playerLineFix = PlayerLine.Invalid;
            }
        }

        int __playerColumnFixDir { get; set; }

        public int playerColumnFixDir
        {
            get
            {
                return __playerColumnFixDir;
            }
            set
            {
                __playerColumnFixDir = value;
            }
        }

        PlayerLine __playerLineFix { get; set; }

        /// <summary>
        /// Mirror of playerColumnFix: setting a line fix clears the column fix and resets the line
        /// direction to 0.
        /// </summary>
        public PlayerLine playerLineFix
        {
            get
            {
                return __playerLineFix;
            }
            set
            {
                __playerLineFix = value;
                __playerLineFixDir = 0;
                __playerColumnFix = PlayerColumn.Invalid;
            }
        }

        int __playerLineFixDir { get; set; }

        public int playerLineFixDir
        {
            get
            {
                return __playerLineFixDir;
            }
            set
            {
                __playerLineFixDir = value;
            }
        }

        /// <summary>
        /// True while either kind of fix holds a value other than Invalid; Clear resets both to
        /// Invalid.
        /// </summary>
        public bool isLineFix
        {
            get
            {
                return playerColumnFix != PlayerColumn.Invalid ||
                    playerLineFix != PlayerLine.Invalid;
            }
        }

        SpecialRuleEnemy[] __enemyList { get; set; }

        public SpecialRuleEnemy[] enemyList
        {
            // Null outside a tutorial even when AddEnemy has filled the list, so callers must
            // handle null whenever isTutorial is false.
            get
            {
                return !isTutorial ? null : __enemyList;
            }
            set
            {
                __enemyList = value;
            }
        }

        SpecialRuleMember[] __memberList { get; set; }

        public SpecialRuleMember[] memberList
        {
            // Null outside a tutorial, like enemyList.
            get
            {
                return !isTutorial ? null : __memberList;
            }
            set
            {
                __memberList = value;
            }
        }

        PlayerPosID[] __skillPos { get; set; }

        public PlayerPosID[] skillPos
        {
            // Null outside a tutorial; inside one it is null until AddSkillPos first runs, then a
            // 4-slot array padded with InvalidPos.
            get
            {
                return !isTutorial ? null : __skillPos;
            }
            set
            {
                __skillPos = value;
            }
        }

        /* 追加フラグ */
        public bool isDisable_Slide;  //! 入力無効フラグ：スライド
        /// <summary>
        /// Input-blocking flags that Clear resets to false; they are not gated by isTutorial.
        /// </summary>
        public bool isDisable_Tap;    //! 入力無効フラグ：タップ

        public bool isShowNewAgentPack;

        public bool isShowNewUserKakinItem;

        public bool isShowStartGacha;

        /// <summary>
        /// Runs Init, so a new instance starts outside tutorial mode with every flag at its
        /// default.
        /// </summary>
        public SpecialRule()
        {
            Init();
        }

        public void Init()
        {
            // Turns tutorial mode off before Clear so every gated getter falls back to normal
            // behaviour.
            isTutorial = false;
            Clear();
        }

        public void Clear()
        {
            // The three stored "allow" values are set to true so a tutorial only has to switch off
            // what it wants to block.
            __isSkill = true;
            __isEnemyAttack = true;
            __isTimeLimit = true;
            __isWaitChangePhase.Fill(false);
            __isWeapon = true;
            __isUndead = false;
            __playerColumnFix = PlayerColumn.Invalid;
            __playerLineFix = PlayerLine.Invalid;
            __enemyList = null;
            __memberList = null;
            __skillPos = null;
            __nSpecialDungeon = null;
            isUpdateSpecialDungeon = false;
            isDisable_Slide = false;
            isDisable_Tap = false;
            isShowNewAgentPack = false;
            isShowNewUserKakinItem = false;
            isShowStartGacha = false;
        }

        public void AddEnemy(int nID, int nLevel, int nHP, EnemyLine eLine)
        {
            // Allocates 30 slots on first use and fills the first null slot; once all 30 hold
            // entries, further calls leave the list unchanged with no error.
            if (__enemyList == null)
            {
                __enemyList = new SpecialRuleEnemy[30];
                __enemyList.Clear();
            }
            for (int i = 0; i < __enemyList.Length; i++)
            {
                if (__enemyList[i] == null)
                {
                    __enemyList[i] = new SpecialRuleEnemy(nID, nLevel, nHP, eLine);
                    break;
                }
            }
        }

        public void AddMember(int nID, int nLevel, int nHP, PlayerPosID pos, int weapon)
        {
            // Allocates 10 slots on first use and fills the first null slot; an eleventh call
            // leaves the list unchanged.
            if (__memberList == null)
            {
                __memberList = new SpecialRuleMember[10];
                __memberList.Clear();
            }
            for (int i = 0; i < __memberList.Length; i++)
            {
                if (__memberList[i] == null)
                {
                    __memberList[i] = new SpecialRuleMember(nID, nLevel, nHP, pos, weapon);
                    break;
                }
            }
        }

        public void AddSkillPos(PlayerPosID pos)
        {
            // Pads four slots with InvalidPos, since InvalidPos is what the following loop treats
            // as free; a fifth position is dropped. Passing InvalidPos leaves the slot still free.
            if (__skillPos == null)
            {
                __skillPos = new PlayerPosID[4];
                for (int j = 0; j < 4; j++) __skillPos[j] = PlayerPosID.InvalidPos;
            }
            for (int i = 0; i < __skillPos.Length; i++)
            {
                if (__skillPos[i] == PlayerPosID.InvalidPos)
                {
                    __skillPos[i] = pos;
                    break;
                }
            }
        }


        // スペシャルダンジョン関連
        public void AddSpecialDungeon(int nID)
        {
            // Allocates 32 slots on first use, each 0; 0 is the free marker.
            if (__nSpecialDungeon == null)
            {
                __nSpecialDungeon = new int[32];
                __nSpecialDungeon.Fill(0);
            }

            // Stores the ID in the first slot still holding 0. An ID of 0 therefore leaves its
            // slot looking free, and a 33rd ID is dropped.
            for (int i = 0; i < 32; i++)
            {
                if (__nSpecialDungeon[i] == 0)
                {
                    __nSpecialDungeon[i] = nID;
                    break;
                }
            }

            // Set even when the array was full and nothing was stored.
            isUpdateSpecialDungeon = true;
        }
    }
    /// <summary>
    /// Snapshot of one training-style operation on a player: the type chosen, the result, and
    /// before/after values for level, experience, job, stats, currency, tickets, passives and
    /// enlighten cost, for screens that compare the two states. Filled elsewhere; this class only
    /// holds the fields.
    /// </summary>
    public class TrainingWorkData
    {
        /// <summary>
        /// playerTraining is the subject, lastPlayerTrained a retained copy whose use is switched
        /// by TogglePlayerLevelUpData and cleared by ClearPlayerLevelUpData, and foodPlayer the
        /// players consumed by the operation.
        /// </summary>
        public PlayerData playerTraining;
        public PlayerData lastPlayerTrained;
        public bool useLastPlayerTrained;
        public PlayerData[] foodPlayer;
        //! 育成結果
        public Result result;

        //! 育成タイプ
        public Type type;

        // 初期ステータス
        public int nLevel;
        public int nMaxLevel;
        public int nExp;

        // 最新ステータス
        public int nAfterLevel;
        public int nAfterMaxLevel;
        public int nAfterExp;

        //! 後天スキルID
        public int nPassiveIndex;

        //! 新規獲得スキルID
        public int nNewPassive;

        //! 転職前のjob
        public int nBeforeJob;

        //! 転職前のランク
        public int nBeforeJobRank;

        //! 転職前のHP・攻撃・移動速度
        public int nBeforeMaxHP;
        public int nBeforeAttack;
        public int nBeforeSpeed;

        //! 転職後のjob
        public int nAfterJob;

        //! 転職後のランク
        public int nAfterJobRank;

        //! 転職後のHP・攻撃・移動速度
        public int nAfterMaxHP;
        public int nAfterAttack;
        public int nAfterSpeed;

        //! 育成前クレジット
        public int nBeforeCredit;

        //! 育成前オートチケット
        public int nBeforeEmployTicket;

        //! 育成後クレジット
        public int nAfterCredit;

        //! 育成後オートチケット
        public int nAfterEmployTicket;

        //! 悟り前パッシブ
        public int nPassiveBefore;
        //! 悟り前パッシブ2
        public int nPassiveBefore2;

        //! 悟り後パッシブ
        public int nPassiveAfter;
        //! 悟り後パッシブ2
        public int nPassiveAfter2;

        //! 悟り前
        public int nEnlightenBefore;

        //! 悟り後
        public int nEnlightenAfter;

        //! 必要悟り素材数
        public int nBeforeCost;

        //! 確保悟り素材数
        public int nAfterCost;

        /// <summary>
        /// Promotion inputs and output, used when type is Promote.
        /// </summary>
        public int nPlayerPromoteID;
        public PlayerData promoteResultPlayer;

        /// <summary>
        /// Which operation was performed; Result below lists outcomes that include entries matching
        /// several of these types.
        /// </summary>
        public enum Type
        {
            Training,
            Succession,
            ClassChange,
            Enlighten,
            Promote,
            Reiso
        }

        /// <summary>
        /// Outcome of the operation; None is the neutral value before a result is known.
        /// </summary>
        public enum Result
        {
            None,
            Failer,
            Success,
            GreatSuccess,
            ClassChange,
            Enlighten,
            Promote,
            PromoteBig,
            Reiso,
            HighEnlighten,
        }
    }

    /// <summary>
    /// End-of-battle gains kept so they can go through save data: the account's own experience and
    /// level, five main and three sub party slots, credit, clear flag and an event reward ID.
    /// </summary>
    public class BattleReportWorkData : SavedBaseData
    {
        public int nSelfNextExp;
        public int nSelfExp;
        public int nSelfLevel;

        public int[] anPlayerExp;
        public int[] anPlayerLevel;

        public int[] anSubPlayerExp;
        public int[] anSubPlayerLevel;

        public int nCredit;
        public bool isClear;
        public int nDungeonEventRewardID;

        /// <summary>
        /// Calls Init so the arrays exist before RWInside indexes them.
        /// </summary>
        public BattleReportWorkData()
        {
            Init();
        }

        public void Init()
        {
            nSelfNextExp = 0;
            nSelfExp = 0;
            nSelfLevel = 0;
            // Array sizes 5 and 3 must match the loop bounds in RWInside, which index them without
            // checking Length.
            anPlayerExp = new int[5];
            anPlayerLevel = new int[5];
            for (int i = 0; i < 5; ++i)
            {
                anPlayerExp[i] = 0;
                anPlayerLevel[i] = 0;
            }
            anSubPlayerExp = new int[3];
            anSubPlayerLevel = new int[3];
            for (int i = 0; i < 3; ++i)
            {
                anSubPlayerExp[i] = 0;
                anSubPlayerLevel[i] = 0;
            }
            nCredit = 0;
            isClear = false;
            nDungeonEventRewardID = 0;
        }

        /// <summary>
        /// Each value is passed to data and the returned value assigned back, so one routine serves
        /// both directions and the call order is the stored layout; reordering or inserting calls
        /// changes that layout. Only the battle-initial and battle-progress-all modes touch the
        /// fields; in any other mode the object is returned unchanged.
        /// </summary>
        protected override SavedBaseData RWInside(DataRW data, object param)
        {
            SaveDataRWStatus paramData = param as SaveDataRWStatus;

            if (paramData.isBattleInitialData() ||
                paramData.isBattleProgressDataAll())
            {
                nSelfNextExp = data.RW_MSU(nSelfNextExp);
                nSelfExp = data.RW_MSU(nSelfExp);
                nSelfLevel = data.RW_MSU(nSelfLevel);

                for (int i = 0; i < 5; ++i)
                {
                    anPlayerExp[i] = data.RW_MSU(anPlayerExp[i]);
                    anPlayerLevel[i] = data.RW_MSU(anPlayerLevel[i]);
                }
                for (int i = 0; i < 3; ++i)
                {
                    anSubPlayerExp[i] = data.RW_MSU(anSubPlayerExp[i]);
                    anSubPlayerLevel[i] = data.RW_MSU(anSubPlayerLevel[i]);
                }

                nCredit = data.RW_MSU(nCredit);
                isClear = data.RW_MS(isClear);

                nDungeonEventRewardID = data.RW_MSU(nDungeonEventRewardID);
            }

            return this;
        }
    }

    /// <summary>
    /// Describes a battle that was interrupted: a save-mode status and an ID, written with a
    /// leading version number. isBreakedContinue is held here but not serialized.
    /// </summary>
    public class BattleBreakedInfo : SavedBaseData
    {
        public enum Version
        {
            /// <summary>
            /// The only version value; it is written first so the layout can be identified when
            /// read back.
            /// </summary>
            Newer = 100,
        }

        public Version version = Version.Newer;
        public SaveDataRWStatus.Mode status;
        public uint uID;
        public uint uBattleID = 0;
        public bool isBreakedContinue;

        public BattleBreakedInfo()
        {
        }

        /// <summary>
        /// Resets status, uID and isBreakedContinue; version and uBattleID keep their values.
        /// </summary>
        public void Init()
        {
            status = SaveDataRWStatus.Mode.None;
            uID = 0;
            isBreakedContinue = false;
        }

        /// <summary>
        /// Field order here is the stored order: version, status, uID, uBattleID. The enums are
        /// cast to uint for the call and cast back from the returned value.
        /// </summary>
        protected override SavedBaseData RWInside(DataRW data, object param)
        {
            // バージョンを読み書きする
            version = (Version)data.RW_MS((uint)version);
            status = (SaveDataRWStatus.Mode)data.RW_MS((uint)status);
            uID = data.RW(uID);
            uBattleID = data.RW(uBattleID);

            return this;
        }
    }

    /// <summary>
    /// Combines a ResourceReadAsyncMulti with extra progress driven by the coroutine that owns it,
    /// so one object reports both queued loads and follow-up work such as face packing.
    /// </summary>
    public class ReadyBattleResourceRequest : ProgressInterface
    {
        ResourceReadAsyncMulti reader = new ResourceReadAsyncMulti();
        public float customProgressRate = 0.0f;
        public float customProgress = 0.0f;
        /// <summary>
        /// True by default so a request that no coroutine ever drives counts only on the reader;
        /// ReadyBattleResource sets it false before starting the coroutine.
        /// </summary>
        public bool customDone = true;

        /// <summary>
        /// Needs both the owner's work and all queued loads finished.
        /// </summary>
        public bool isDone
        {
            get
            {
                return customDone && reader.isFinish;
            }
        }

        /// <summary>
        /// Weighted mix of reader progress and custom progress. With customProgressRate 0.1, a
        /// reader at 0.5 and customProgress 0 give 0.5 × 0.9 + 0 × 0.1 = 0.45; when both reach 1
        /// the result is 1.0.
        /// </summary>
        public float progress
        {
            get
            {
                return reader.progress * (1.0f - customProgressRate)
                     + customProgress * customProgressRate;
            }
        }

        /// <summary>
        /// Null objects are skipped, so callers can pass reader lookups straight in. fRate and
        /// isIgnoreError are passed on to the multi reader unchanged.
        /// </summary>
        public void Add(ResourceReadAsync_Base obj, float fRate = 1.0f, bool isIgnoreError = false)
        {
            if (obj != null)
            {
                reader.Add(obj, fRate, isIgnoreError);
            }
        }

        /// <summary>
        /// Waits for the queued loads only, not for customDone, so the owner can do more work after
        /// it before declaring completion.
        /// </summary>
        public IEnumerator WaitEnd()
        {
            while (!reader.isFinish)
            {
                yield return null;
            }
        }

        public bool IsError()
        {
            return reader.isError;
        }

        /// <summary>
        /// プログレス取得
        /// </summary>
        /// <returns>
        /// 数値幅は0～1
        /// </returns>
        public float GetProgress()
        {
            return progress;
        }

        /// <summary>
        /// Also counts as finished on a load error, so a polling caller stops waiting and must
        /// check IsError to tell the two apart.
        /// </summary>
        public bool IsFinish()
        {
            return isDone || reader.isError;
        }
    }

    /// <summary>
    /// Selected search ID and received search data; -1 marks no selection, set by Clear and
    /// replaced by MoveSearchScene.
    /// </summary>
    public class SearchResultData
    {
        public int nSerachID;
        public CReceiveData_SearchPlayer[] ReceivePlayer { get; set; }
        public CReceiveData_SearchEffect[] ReceiveEffect { get; set; }

        public SearchResultData()
        {
            Clear();
        }

        public void Clear()
        {
            nSerachID = -1;
            ReceivePlayer = null;
            ReceiveEffect = null;
        }
    }
    public class SearchGetResult
    {
        public bool isOK;
        public int nErrorCode;
    }

    public class EventBannerData
    {
        EventBannerEventData[] __eventBannerEventData;

        public EventBannerEventData[] eventBannerEventData
        {
            get { return __eventBannerEventData; }
            set { __eventBannerEventData = value; }
        }

        public EventBannerData()
        {
            Clear();
        }

        public void Clear()
        {
            __eventBannerEventData = null;
        }
    }
    public class EventBannerDataResult
    {
        public bool isSuccess;
        public int nErrorCode;
    }

    /// <summary>
    /// Bit flags choosing what ReadyBattleResourceInside loads; values combine with bitwise or.
    /// ReadyBattleResourceInside tests only some bits directly, and the full value is also handed
    /// to stage.GetBattleEnemy and GetPlayerList.
    /// </summary>
    public enum ReadyBattleResourceFlag : uint
    {
        None = 0,
        EnemyReserved = 1 << 0,
        EnemyResource = 1 << 1,
        BattleBG = 1 << 2,
        Player = 1 << 3,
        BattlePlayer = 1 << 4,
        Player_NoRead = 1 << 5,
        PlayerFacePack = 1 << 6,
        NotRelease = 1 << 7,
        NoTreasureEnemy = 1 << 8,
        NoInitRand = 1 << 9,
        /// <summary>
        /// BattleAll reserves enemies and loads enemy resources, background and formation players;
        /// NoReservedAll uses the battle's current enemy and party lists instead of reserving.
        /// </summary>
        BattleAll = EnemyReserved | EnemyResource | BattleBG | Player,
        NoReservedAll = EnemyResource | BattleBG | BattlePlayer,
    }

    /// <summary>
    /// Shared by every instance and coroutine: true while one ReadyBattleResourceInside pass is
    /// running, so later passes wait for it.
    /// </summary>
    static volatile bool isReadyBattleResourceInsideProgress = false;
    /// <summary>
    /// Deferred clear request set by ClearBattleData, acted on by __ClearBattleDataInside and reset
    /// by InitBattleData.
    /// </summary>
    bool isBattleDataClearRequest;
    /// <summary>
    /// Backing object for battleBreakedStatus and battleBreakedID, so those values go through
    /// BattleBreakedInfo serialization.
    /// </summary>
    public BattleBreakedInfo battleBreakedInfo = new BattleBreakedInfo();
    public string selectedEventDungeonName = string.Empty;

    public bool isLoginBonus;
    public bool isGift;
    public GameData.NetworkData loginBonusAfterGameData;
    public RankingData rankMatchRankingData;
    public bool isBattleDebugUse;
    public string szUsingDataPath;
    public int nClientCountStarted;
    public int nSelectedCategory;
    public int nSelectedStage;
    public ulong nFriendUserID;
    public int nFriendUserStatus;
    public FriendData battleFriendData;
    public PlayerData friendPlayerData;
    public PlayerPosID friendPlayerPos;
    public int nConsumable;
    public int nDungeonPassiveConsumable;
    public int nDungeonPassiveConsumableNum;
    public int nCeremonyExclusiveMsgID;
    public BattleReportWorkData battleReportWork;
    public bool isDebugSkip;
    public bool isDebugWarGod;
    public int nEmergencyReportID;
    public bool isHome_SelectEmergencyReport;
    public int nHome_SelectEmergencyReportID;
    public int nHome_SelectExpeditionDungeonID;
    public int nHome_SelectExpeditionDifficultyID;
    public int nHome_SelectExpeditionSpecialDungeonID;
    public int nEmergencyReportClientCountStarted;
    public int nHome_SelectedCategory;
    public int nHome_SelectedSub;
    public int nHome_SelectedDetail;
    public int nHome_SelectedEventID;
    public EventDungeonDataOne cHome_SelectedEventData;
    public bool isHome_SelectCleared;
    public bool isHome_SelectedEnabled;
    public TrainingWorkData trainingWorkData;
    public Dictionary<int, ConstEnemyData> debugEnemyStaticData;
    public bool bAllButtonDisable;
    public MissionData missionData;
    public MissionData weeklyMissionData;
    public MissionData limitedMissionData;
    public RankingInfo[] rankingInfoList;
    public RankingBonusPlayerData[] rankingBonusPlayerList;
    public bool isViewNotice;
    public PremiumServiceData premiumServiceData;

    // フォーメーションへのテンポラリ設定
    public WorldType eTempSelectedTempWorldType;
    public int nTempSelectedCategory;
    public int nTempSelectedStage;
    public int nTempSelectedSub;
    public int nTempSelectedDetail;
    public EventDungeonDataOne TempSelectedEventData;
    public int nTempSelectedEventID;
    public bool isTempEventDungeonSelect;
    public bool isTempEmergencyReport;
    public int nTempUseItemID;
    public ExpeditionDataOne cTempExpedition;
    public ConstExpeditionDifficulty cTempExpeditionDifficulty;
    public bool bExpeditionViewFormation;
    public int nTempSelectedFormation;
    public bool bRaidMapFormation;
    public bool bForceMapFormation;
    public bool isTempSelectCleared;
    public int nTempSelectEmergencyReportID;
    public int nTempSelectExpeditionDungeonID;
    public int nTempSelectExpeditionDifficultyID;
    public int nTempSelectExpeditionSpecialDungeonID;

    public bool isBattleGroupSelect;
    public ExcursionCampaignData[] excursionCampaignData;
    public ExcursionSubjectData[] excursionSubjectData;
    public int nExcursionCampaignSelectID;
    public int nExcursionCampaignLoadedID;
    public BattleControlRecord battleControlRecord;
    public bool bEventFormation;
    public bool bForceEventFormation;
    public bool bExpeditionFormation;
    public bool bAssaultFormation;
    public int nCollaboMissionTopSelectID;
    public List<int> aMaterials;
    public bool bEnteredHighEnlightenEntrance;
    public bool bOwnHighEnlightenPlayer;
    public int nPlayerPromoteSelectID;
    public Dictionary<int, int> aPlayerPromoteList;
    public bool isBattleReport;
    public string lastReplayID;
    public int tempSelectedEventFormation;
    public SearchInfoOutlineData[] freeSearchInfo;
    public bool isSkipTutorial;
    public DateTime dLastFriendUpdateTime = DateTime.MinValue;
    public DateTime dLastBlackListCheckTime = DateTime.MinValue;

    /// <summary>
    /// Private, so instances come only from CreateInstance. Order matters: ClearHomeData and
    /// ClearTempSelectFormation run before several collections exist, and isAssaultFormation is set
    /// false before dataAssaultEvent is created, which its setter's null check allows.
    /// </summary>
    GameWorkData()
    {
        // ログインボーナスなし/ギフトなし
        isLoginBonus = false;
        isGift      = false;

        battleReplayLogBring = null;

        playerDataBring = null;
        subPlayerDataBring = null;
        deadPlayerDataBring = null;
        enemyDataReserved = null;
        skillPosBring = null;

        eventDungeon = null;
        expedition = null;
        tempExpeditionBonusPlayersDungeonID = 0;
        tempExpeditionBonusPlayers = null;
        collaboMission = null;

        dungeonEventReward = null;

        loginBonus         = null;
        loginBonusAfterGameData = null;

        newUserLoginBonusDay = 0;
        newUserLoginBonus  = null;

        torophyData        = null;
        nTorophyProcessIndex = 0;

        gameCompareFlag = new GameCompareFlag();

        stage = new BattleStageData();

        specialRule = new SpecialRule();
        battleBreakedID_Server = 0;
        isBattleBreakedContinue = false;

        nClientCountStarted = 0;
        // -1 marks no category or stage selected.
        nSelectedCategory = -1;
        nSelectedStage = -1;

        nFriendUserID = 0;
        nFriendUserStatus = 0;
        battleFriendData = null;
        friendPlayerData = null;

        nConsumable = 0;
        nCeremonyExclusiveMsgID = 0;

        friendDataCandidate = null;
        otherDataCandidate  = null;
        npcDataCandidate    = null;
        friendEquipItemData = null;

        battleReportWork = new BattleReportWorkData();

        nEmergencyReportID = 0;
        nEmergencyReportClientCountStarted = 0;

        battleEvaluation = new BattleEvaluationData();

        ClearHomeData();
        trainingWorkData = null;
        selectedEventDungeonName = string.Empty;

        bAllButtonDisable = false;

        ClearTempSelectFormation();

        isViewNotice = false;

        missionData = new MissionData(MissionData.Type.Normal);
        weeklyMissionData = new MissionData(MissionData.Type.Weekly);
        limitedMissionData = new MissionData(MissionData.Type.Limited);

        // Empty arrays rather than null, so callers can read Length without a null check.
        rankingInfoList = new RankingInfo[0];
        rankingBonusPlayerList = new RankingBonusPlayerData[0];

        premiumServiceData = new PremiumServiceData();

        isBattleGroupSelect = false;

        rankingData = new Dictionary<int, RankingData>();

        groupRankingManager = new Dictionary<int, GroupRankingManager>();

        dailyGroupRankingManager = new Dictionary<int, GroupRankingManager>();

        // Fixed capacities of 16 campaigns and 100 subjects; slots start null.
        excursionCampaignData = new ExcursionCampaignData[16];
        excursionSubjectData = new ExcursionSubjectData[100];
        nExcursionCampaignSelectID = 0;
        nExcursionCampaignLoadedID = 0;

        isEventFormation = false;
        isForceEventFormation = false;
        isExpeditionFormation = false;
        isAssaultFormation = false;

        issueSerialData = null;
        issueSerialCategoryData = null;

        rankMatchEvent = new RankMatchData();

        rankMatchRankingData = new RankingData();

        dataCoopEvent = new CoopEventData();
        dataCoopEventBattle = new CoopEventBattleData();

        dataLotteryGacha = new LotteryGachaParentData();
        battleControlRecord = new BattleControlRecord();

        dataAssaultEvent = new AssaultEventData();

        isBattleDebugUse = false;
        szUsingDataPath = string.Empty;

        sendBattleLog = false;

        forceEventTempFormation = null;

        nWarGodPassiveID = 0;
        nWarGodUseCount = 0;
        nSelectedWarGod = 0;

        isShowGuide = false;

        nCollaboMissionTopSelectID = 0;
        aMaterials = new List<int>();


        aPlayerPromoteList = new Dictionary<int, int>();
        bOwnHighEnlightenPlayer = false;

        costLimitData = null;
        isSkipTutorial = false;
    }

    // **************************************************
    // シングルトン

    private static GameWorkData __Instance;

    /// <summary>
    /// Each access goes through CreateInstance, so the first read builds and initializes the
    /// object.
    /// </summary>
    public static GameWorkData Instance
    {
        get
        {
            CreateInstance();
            return __Instance;
        }
    }

    // **************************************************

    public SpecialRule specialRule { get; private set; }

    public BattleStageData stage { get; set; }

    public BattlePlayerData[] playerDataBring { get; set; }

    public BattlePlayerData[] subPlayerDataBring { get; set; }

    public BattlePlayerData[] deadPlayerDataBring { get; set; }

    public BattleReplayLog battleReplayLogBring { get; set; }

    public BattleEnemyData[] enemyDataReserved { get; set; }

    public BattleSkillPos skillPosBring { get; set; }

    public EventDungeonData eventDungeon { get; set; }

    public ExpeditionData expedition { get; set; }

    public int tempExpeditionBonusPlayersDungeonID { get; set; }

    public List<PlayerData> tempExpeditionBonusPlayers { get; set; }

    public CollaboMissionData collaboMission { get; set; }

    public DungeonEventRewardData dungeonEventReward { get; set; }

    public LoginBonus loginBonus { get; set; }

    public int newUserLoginBonusDay { get; set; }

    public NewUserLoginBonusData[] newUserLoginBonus { get; set; }

    public TorophyData[] torophyData { get; set; }

    public Dictionary<int, RankingData> rankingData { get; set; }

    public Dictionary<int, GroupRankingManager> groupRankingManager { get; set; }

    public Dictionary<int, GroupRankingManager> dailyGroupRankingManager { get; set; }

    public int nTorophyProcessIndex { get; set; }

    public GameCompareFlag gameCompareFlag { get; set; }

    public IssueSerialData[] issueSerialData { get; set; }

    public IssueSerialCategoryData[] issueSerialCategoryData { get; set; }

    public bool sendBattleLog { get; set; }

    /// <summary>
    /// Forwards to battleBreakedInfo so the value is saved with that object.
    /// </summary>
    public SaveDataRWStatus.Mode battleBreakedStatus
    {
        get
        {
            return battleBreakedInfo.status;
        }
        set
        {
            battleBreakedInfo.status = value;
        }
    }

    public uint battleBreakedID
    {
        get
        {
            return battleBreakedInfo.uID;
        }
        set
        {
            battleBreakedInfo.uID = value;
        }
    }

    /// <summary>
    /// Separate from battleBreakedInfo.isBreakedContinue; the two are not synchronized here.
    /// </summary>
    public bool isBattleBreakedContinue { get; set; }

    public uint battleBreakedID_Server { get; set; }

    /// <summary>
    /// Not stored here: reads and writes the selected formation index on GameData's self data.
    /// </summary>
    public int nGroupIndex
    {
        get
        {
            return GameData.Instance.selfData.nSelectedFormation;
        }
        set
        {
            GameData.Instance.selfData.nSelectedFormation = value;
        }
    }

    public FriendData[] friendDataCandidate { get; set; }

    public FriendData[] otherDataCandidate { get; set; }

    public FriendData[] npcDataCandidate { get; set; }

    public EquipItemData[] friendEquipItemData { get; set; }

    public BattleEvaluationData battleEvaluation { get; set; }

    public bool isEventFormation
    {
        get
        {
            return bEventFormation;
        }
        set
        {
            bEventFormation = value;
        }
    }

    public bool isForceEventFormation
    {
        get
        {
            return bForceEventFormation;
        }
        set
        {
            bForceEventFormation = value;
        }
    }

    public bool isExpeditionFormation
    {
        get
        {
            return bExpeditionFormation;
        }
        set
        {
            bExpeditionFormation = value;
        }
    }

    /// <summary>
    /// Turning the flag off also resets the assault event's selection (data, floor, difficulty and
    /// a fresh two-element order array), so a later assault formation starts without a previous
    /// pick. Setting it true leaves the selection untouched.
    /// </summary>
    public bool isAssaultFormation
    {
        get
        {
            return bAssaultFormation;
        }
        set
        {
            bAssaultFormation = value;
            if (!bAssaultFormation && dataAssaultEvent != null)
            {
                dataAssaultEvent.selectedData = null;
                dataAssaultEvent.selectedFloor = 0;
                dataAssaultEvent.selectedDiff = 0;
                dataAssaultEvent.selectedOrder = new int[2];
            }
        }
    }

    /// <summary>
    /// Clears all four formation-mode flags; because isAssaultFormation is among them, the assault
    /// selection is reset too.
    /// </summary>
    public void resetFormationFlag()
    {
        isEventFormation = false;
        isForceEventFormation = false;
        isExpeditionFormation = false;
        isAssaultFormation = false;
    }

    /// <summary>
    /// Offset into the formation list for the active mode, checked in this order, so the first true
    /// flag wins: event 20, force event 10, expedition 30, assault 40, otherwise 0.
    /// </summary>
    public int nFormationStartIndex
    {
        get
        {
            if (isEventFormation) return 20;
            if (isForceEventFormation) return 10;
            if (isExpeditionFormation) return 30;
            if (isAssaultFormation) return 40;
            return 0;
        }
    }

    public int GetFormationIndex(int nIndex)
    {
        // Adds the mode offset and falls back to slot 0 when the sum reaches 50. With the assault
        // offset 40, index 9 gives 49 but index 10 gives 50 and so returns 0.
        return nIndex + nFormationStartIndex < 50 ? nIndex + nFormationStartIndex : 0;
    }

    public RankMatchData rankMatchEvent { get; set; }

    public CoopEventData dataCoopEvent { get; set; }

    public CoopEventBattleData dataCoopEventBattle { get; set; }

    public LotteryGachaParentData dataLotteryGacha { get; set; }

    public AssaultEventData dataAssaultEvent { get; set; }

    public FormationData.NetworkData[] forceEventTempFormation { get; set; }

    public ForceEventExchangeData[] forceTicketExchangeList { get; set; }

    public int nSelectedWarGod { get; set; }

    public int nWarGodPassiveID { get; set; }

    public ConstPassiveSkill warGodPassive
    {
        get
        {
            // IDs of 0 or below mean no passive and give null instead of indexing the passive
            // table.
            return nWarGodPassiveID <= 0 ? null : ConstData.Instance.passiveSkill[nWarGodPassiveID];
        }
        set
        {
            // Stores only the ID; null is stored as 0, which the getter maps back to null.
            nWarGodPassiveID = value != null ? value.id : 0;
        }
    }

    public int nWarGodUseCount { get; set; }

    public bool isShowGuide { get; set; }

    public PlayerData pdReisoPlayer { get; set; }

    public ConstDungeonDetail skillDungeonCleared { get; set; }

    public CostLimitData costLimitData { get; set; }

    // **************************************************

    public static void CreateInstance()
    {
        // __Instance is assigned before InitInstance runs, so any access to Instance during
        // initialization returns this object instead of constructing another.
        if (__Instance == null)
        {
            __Instance = new GameWorkData();

            __Instance.InitInstance();
        }
    }

    public void InitInstance()
    {
        // Resets battle state, then points the stage at a fixed starting detail and stage number
        // so it is never left uninitialized.
        InitBattleData();

        stage.Init(29, WorldType.Normal);
        stage.stage = 2;
    }

    public void Init(int nDungeonDetailID, WorldType eWorldType, int nEventDungeonID = 0)
    {
        // Clears every battle-scoped value before loading the requested stage, so nothing from a
        // previous battle is carried in.
        InitBattleData();

        stage.Init(nDungeonDetailID, eWorldType, nEventDungeonID);
    }

    public void InitAssaultDungeon()
    {
        // Same reset as Init, but the stage is initialized with its parameterless overload.
        InitBattleData();
        stage.Init();
    }

    public void Continue()
    {
        // Drops the carried party, enemy and skill-position data and restarts the turn count,
        // while keeping the stage, special rules and battle report.
        playerDataBring = null;
        subPlayerDataBring = null;
        deadPlayerDataBring = null;
        enemyDataReserved = null;
        skillPosBring = null;
        stage.nowTurn = 0;

        if (battleEvaluation != null) battleEvaluation.nDestroyNum_NoContinue = 0;

        nWarGodUseCount = 0;
    }

    public void ClearBattleData(bool isNow = false)
    {
        // Sets the request only; without isNow the reset waits until __ClearBattleDataInside is
        // called.
        isBattleDataClearRequest = true;

        if (isNow)
        {
            __ClearBattleDataInside();
        }
    }

    // ************************************** 

    public void InitBattleData()
    {
        // Clears the battle-side singleton first, then this object's copies of battle data.
        BattleData.Instance.ClearBattleData();

        // 戦闘ログ送信データ
        battleReplayLogBring = null;

        playerDataBring = null;
        subPlayerDataBring = null;
        deadPlayerDataBring = null;
        enemyDataReserved = null;
        skillPosBring = null;

        specialRule.Init();

        battleReportWork.Init();

        battleEvaluation.Init();

        // Consumes any pending clear request, so a later __ClearBattleDataInside does nothing
        // until ClearBattleData is called again.
        isBattleDataClearRequest = false;
        isBattleDebugUse = false;
        // Keeps the previous path when NetConf reports none.
        if (NetConf.UsingDataPath != null) szUsingDataPath = NetConf.UsingDataPath;

        nWarGodPassiveID = 0;
        nWarGodUseCount = 0;
    }

    public void __ClearBattleDataInside()
    {
        // Only acts on a pending request. Besides the full battle reset, it also clears the
        // battle-log send flag and the selected event dungeon name, which InitBattleData leaves
        // alone.
        if (isBattleDataClearRequest)
        {
            InitBattleData();

            // 戦闘ログ送信フラグ
            sendBattleLog = false;
            selectedEventDungeonName = string.Empty;
        }
    }

    public void ClearBattleWorkData()
    {
        // Clears friend, consumable and formation-mode state chosen for the last battle, along
        // with the consumable counts on GameData's battle result and the co-op battle data.
        nFriendUserID = 0;
        nFriendUserStatus = 0;
        battleFriendData = null;
        friendPlayerData = null;

        nConsumable = 0;
        nCeremonyExclusiveMsgID = 0;

        friendDataCandidate = null;
        otherDataCandidate = null;
        npcDataCandidate = null;
        friendEquipItemData = null;

        GameData.Instance.battleResultData.nConsumable = 0;
        GameData.Instance.battleResultData.nDungeonPassiveConsumable = 0;

        // Setting isAssaultFormation false here also resets the assault event's selection through
        // its setter.
        isEventFormation = false;
        isForceEventFormation = false;
        isExpeditionFormation = false;
        isAssaultFormation = false;
        isBattleDebugUse = false;
        if (NetConf.UsingDataPath != null) szUsingDataPath = NetConf.UsingDataPath;

        dataCoopEventBattle.Clear();

        nWarGodPassiveID = 0;
        nWarGodUseCount = 0;
    }

    public void ClearHomeData(bool bClearFormationFlag = true)
    {
        // Resets home selections to 0, unlike the temporary formation selections, which use -1.
        nHome_SelectedCategory = 0;
        nHome_SelectedSub = 0;
        nHome_SelectedDetail = 0;
        nHome_SelectedEventID = 0;
        cHome_SelectedEventData = null;
        isHome_SelectCleared = false;
        isHome_SelectedEnabled = false;
        isHome_SelectEmergencyReport = false;
        nHome_SelectEmergencyReportID = 0;
        nHome_SelectExpeditionDungeonID = 0;
        nHome_SelectExpeditionDifficultyID = 0;
        nHome_SelectExpeditionSpecialDungeonID = 0;

        // Clears event, force-event and expedition modes when asked; assault mode is not touched
        // by this method.
        if (bClearFormationFlag)
        {
            isEventFormation = false;
            isForceEventFormation = false;
            isExpeditionFormation = false;
        }

        isShowGuide = false;
    }


    // **************************************************
    // フォーメーションへのテンポラリ設定と取得

    public void ClearTempSelectFormation()
    {
        // -1 and null mark each temporary formation target as unset; the world type goes back to
        // Auto.
        eTempSelectedTempWorldType   = WorldType.Auto;
        nTempSelectedCategory        = -1;
        nTempSelectedSub             = -1;
        nTempSelectedDetail          = -1;
        TempSelectedEventData        = null;
        nTempSelectedEventID         = -1;
        nTempSelectedFormation       = -1;
        bRaidMapFormation = false;
        bForceMapFormation = false;
        isTempEventDungeonSelect     = false;
        isTempEmergencyReport        = false;
        isTempSelectCleared          = false;
        nTempSelectEmergencyReportID = -1;
        nTempSelectExpeditionDungeonID = -1;
        nTempSelectExpeditionDifficultyID = -1;
        nTempSelectExpeditionSpecialDungeonID = -1;
        nTempUseItemID = -1;
        cTempExpedition = null;
        cTempExpeditionDifficulty = null;
        bExpeditionViewFormation = false;
    }

    /// <summary>
    /// レベルアップ情報の切り替え
    /// </summary>
    /// <param name="bToggle"></param>
    public void TogglePlayerLevelUpData( bool bToggle )
    {
        // Goes through Instance rather than this; for the singleton both refer to the same object.
        // Does nothing while no training data exists.
        if( Instance.trainingWorkData != null )
        {
            Instance.trainingWorkData.useLastPlayerTrained = bToggle;
        }
    }

    /// <summary>
    /// レベルアップ情報の削除
    /// </summary>
    public void ClearPlayerLevelUpData()
    {
        // Drops the retained copy and turns off its use together, so the toggle never points at a
        // cleared player.
        if( Instance.trainingWorkData != null )
        {
            Instance.trainingWorkData.lastPlayerTrained = null;
            Instance.trainingWorkData.useLastPlayerTrained = false;
        }
    }

    public ReadyBattleResourceRequest ReadyBattleResource( ReadyBattleResourceFlag uFlag )
    {
		// Without a GameController no coroutine starts and the request is returned with customDone
		// still true and nothing queued.
		ReadyBattleResourceRequest request = new ReadyBattleResourceRequest();

		if( GameController.Instance != null ) {
			request.customDone = false;
			GameController.Instance.StartCoroutine (ReadyBattleResourceInside (request, uFlag));
		}

		return request;
    }

    // **************************************************

    IEnumerator ReadyBattleResourceInside(ReadyBattleResourceRequest request, ReadyBattleResourceFlag uFlag)
    {
        // Set again here so the request stays not done during any wait for an earlier pass.
        request.customDone = false;

        // Waits until an earlier preload that is still running has finished.
        while (isReadyBattleResourceInsideProgress)
        {
            // The flag is set only after this loop exits and cleared at the end of the pass, so
            // overlapping calls run one after another rather than at the same time.
            yield return null;
        }

        isReadyBattleResourceInsideProgress = true;

        // Called before any load is queued and paired with ResourceManagerList.ReleaseRequest
        // after all loading and packing finish.
        ResourceManagerList.ClearUseFlag();

        // Custom work (face packing) accounts for 10 percent of reported progress and the queued
        // loads for 90 percent until the end of the pass sets customProgress to 1.
        request.customProgressRate = 0.1f;
        request.customProgress = 0.0f;

        // 共通エフェクト
        request.Add( SpriteEffectReader.Instance.Get("eff_ui_high_levelmode") );
        request.Add( SpriteEffectReader.Instance.Get("eff_ui_demonicon") );
        request.Add( SpriteEffectReader.Instance.Get("eff_p_0069") );
        request.Add( SpriteEffectReader.Instance.Get("eff_p_0106") );
        request.Add( SpriteEffectReader.Instance.Get("eff_ui_formationline") );
        request.Add( SpriteEffectReader.Instance.Get("eff_ui_formationback") );

        // Walks conversion table entries 1 through 18, queuing each entry's effect when its
        // resource ID is positive and its sound when one is set.
        for (int i = 1; i < 19; ++i)
        {
            ConstEffectConversionTable table = ConstData.Instance.effectConversionTable[i];

            int nResourceID = table.nEffectResourceID;
            if (nResourceID > 0)
            {
                request.Add( SpriteEffectReader.Instance.Get(nResourceID) );
            }

            ConstSEResource se = table.nEffectSE;
            if (se != null)
            {
                request.Add( SEReader.Instance.Get(se.filename) );
            }
        }

        // 背景
        if ((uFlag & ReadyBattleResourceFlag.BattleBG) != 0)
        {
            // Background is queued with a weight of 5.0 in place of the default 1.0.
            request.Add( BattleBGReader.Instance.Get(stage.GetStageBGID()), 5.0f );
        }

        // 敵
        BattleEnemyData[] enemyList = null;
        // With EnemyReserved the stage builds the enemy list and it is kept in enemyDataReserved;
        // otherwise the enemies already in BattleData are used.
        if ((uFlag & ReadyBattleResourceFlag.EnemyReserved) != 0)
        {
            enemyDataReserved = stage.GetBattleEnemy(uFlag);
            enemyList = enemyDataReserved;
        }
        else
        {
            enemyList = BattleData.Instance.enemyData;
        }

        if ((uFlag & ReadyBattleResourceFlag.EnemyResource) != 0)
        {
            if (EnemyReader.Instance != null)
            {
                foreach (BattleEnemyData enemy in enemyList.ValidList())
                {
                    // Each valid enemy's still image is queued with weight 3.0, followed by its
                    // station effect, the effects of every valid skill in its algorithm, and for
                    // bosses with a positive appear-effect ID the effect-table entry for that ID.
                    request.Add( EnemyReader.Instance.Get(enemy.nStillID, enemy.nColorID), 3.0f );

                    if (enemy.still != null && enemy.still.stationEffect != null)
                    {
                        request.Add( SpriteEffectReader.Instance.Get(enemy.still.stationEffect.id) );
                    }

                    EnemyAlgo algo = enemy.enemyData.algo;
                    if (algo != null)
                    {
                        for (int i = 0; i < algo.algo.Length; ++i)
                        {
                            if (algo.algo[i].isValid())
                            {
                                ConstEnemySkill enemySkill = algo.algo[i].skill;
                                if (enemySkill != null)
                                {
                                    ReadyBattleResource_EffectInside(enemySkill.effect, request);
                                }
                            }
                        }
                    }

                    if (enemy.isBoss && enemy.enemyData.nAppearEffect > 0)
                    {
                        ReadyBattleResource_EffectOneInside(ConstData.Instance.effectData[enemy.enemyData.nAppearEffect], request);
                    }
                }
            }

            // For dungeon 4 outside an assault event, the resources of weapon-table entry 40 are
            // preloaded as well.
            if (!stage.assaultEvent && stage.dungeonID == 4)
            {
                ReadyBattleResource_WeaponInside(ConstData.Instance.weaponData[40], request);
            }
        }

        // プレイヤー
        if ((uFlag & (ReadyBattleResourceFlag.Player | ReadyBattleResourceFlag.BattlePlayer | ReadyBattleResourceFlag.Player_NoRead)) != 0)
        {
            // With Player_NoRead the manager is switched to touch-only mode for the whole player
            // loop and switched back afterwards, so the same calls run in that mode.
            bool isNoRead = (uFlag & ReadyBattleResourceFlag.Player_NoRead) != 0;
            if (isNoRead)
            {
                ResourceManager_Base.TouchUseFlagOnlyMode(true);
            }

            foreach (PlayerData player in GetPlayerList(uFlag))
            {
                // Each player's face is requested twice, once with false and once with true as the
                // second argument.
                request.Add( FaceReader.Instance.Get(player.nFaceID, false) );
                request.Add( FaceReader.Instance.Get(player.nFaceID, true) );

                // Loops over PlayerLine values 0, 1 and 2, queuing the effects of each line skill
                // that exists and has a valid effect.
                for (int i = 0; i < 3; ++i)
                {
                    ConstPlayerSkill lineSkill = player.job.skill((PlayerLine)i);
                    if (lineSkill != null && lineSkill.effect.isValid())
                    {
                        ReadyBattleResource_EffectInside(lineSkill.effect, request);
                    }
                }

                ConstPlayerSkill skill = player.skill;
                if (skill != null && skill.effect.isValid())
                {
                    ReadyBattleResource_EffectInside(skill.effect, request);

                    if (skill.nameStillID > 0)
                    {
                        // The skill name image is queued with isIgnoreError set, so its failure is
                        // passed to the reader as one to ignore.
                        request.Add( SkillNameReader.Instance.Get(skill.nameStillID), 1.0f, true );
                    }
                }

                if (player.equipedWeapon != null && player.equipedWeapon.weapon != null)
                {
                    ReadyBattleResource_WeaponInside(player.equipedWeapon.weapon, request);
                }
            }

            if (isNoRead)
            {
                ResourceManager_Base.TouchUseFlagOnlyMode(false);
            }
        }

        // Waits for every queued load before face packing, since packing works from faces already
        // loaded.
        yield return GameController.Instance.StartCoroutine(request.WaitEnd());

        // 顔画像のパック
        if ((uFlag & ReadyBattleResourceFlag.PlayerFacePack) != 0)
        {
            // Faces are packed for the same player set, as GetPlayerList is re-run and yields from
            // the current battle or formation state; the pass then waits for the packing to
            // finish.
            PackImageReader.PackedSpriteInfo info = FaceReader.Instance.CreatePackedSpriteInfo();

            foreach (PlayerData player in GetPlayerList(uFlag))
            {
                info.Add(player.nFaceID);
            }

            FaceReader.Instance.PackedSpriteCreate(info);

            while (!info.isFinish)
            {
                yield return null;
            }
        }

        ResourceManagerList.ReleaseRequest();

        // Marks the request done and full, then frees the shared flag so a waiting pass can start.
        request.customDone = true;
        request.customProgress = 1.0f;
        isReadyBattleResourceInsideProgress = false;
    }

    IEnumerable GetPlayerList(ReadyBattleResourceFlag uFlag)
    {
        // With BattlePlayer, yields the valid main members and then the valid sub members from
        // BattleData. Otherwise yields the valid members of the selected formation, plus the
        // battle friend when Player is set and a friend is chosen.
        if ((uFlag & ReadyBattleResourceFlag.BattlePlayer) != 0)
        {
            foreach (BattlePlayerData player in BattleData.Instance.playerData.ValidList())
            {
                yield return player.playerData;
            }

            foreach (BattlePlayerData player in BattleData.Instance.subPlayerData.ValidList())
            {
                yield return player.playerData;
            }
        }
        else
        {
            foreach (PlayerData player in GameData.Instance.formationData[GameData.Instance.selfData.nSelectedFormation].allMemberValidList())
            {
                yield return player;
            }

            if ((uFlag & ReadyBattleResourceFlag.Player) != 0 && Instance.friendPlayerData != null)
            {
                yield return Instance.friendPlayerData;
            }
        }
    }

    void ReadyBattleResource_WeaponInside(ConstWeaponData weapon, ReadyBattleResourceRequest request)
    {
        // A null weapon or weapon skill just queues nothing; a positive icon ID queues the icon
        // and the weapon name resolved through the icon-kind table.
        ConstPlayerSkill skill = null;
        if (weapon != null)
        {
            skill = weapon.skill;

            if (weapon.nIcon > 0)
            {
                ConstItemIconKind iconKind = ConstData.Instance.itemIconKind[weapon.nIcon];

                request.Add( ItemIconReader.Instance.Get(weapon.nIcon, true) );
                request.Add( WeaponNameReader.Instance.Get(iconKind.nItemIconKindID) );
            }
        }

        if (skill != null)
        {
            if (skill.effect.isValid())
            {
                ReadyBattleResource_EffectInside(skill.effect, request);
            }
        }
    }

    void ReadyBattleResource_EffectInside(EffectDispData effect, ReadyBattleResourceRequest request)
    {
        // Invalid effects queue nothing. With a sequence, each valid step loads its own effect or
        // falls back to targetEffect when the step has none; without a sequence only targetEffect
        // is loaded, and a null there is handled by ReadyBattleResource_EffectOneInside.
        if (effect.isValid())
        {
            if (effect.sequenceEffect != null)
            {
                for (int i = 0; i < effect.sequenceEffect.sequence.Length; ++i)
                {
                    if (effect.sequenceEffect.sequence[i].isValid())
                    {
                        ConstEffectData e = effect.sequenceEffect.sequence[i].effect;
                        if (e == null) e = effect.targetEffect;

                        if ( e != null ) {
                             ReadyBattleResource_EffectOneInside (e, request);
						}
                    }
                }
            }
            else
            {
				 ReadyBattleResource_EffectOneInside (effect.targetEffect, request);
            }

        }
    }

    void ReadyBattleResource_EffectOneInside(ConstEffectData effect, ReadyBattleResourceRequest request)
    {
        // Queues the sprite effect and its sound, then, for SpriteStudio resources, any positive
        // language-replacement IDs by direct ID.
        if (effect != null)
        {
            request.Add( SpriteEffectReader.Instance.Get(effect.nEffectID) );

            if (effect.se != null)
            {
                request.Add( SEReader.Instance.Get(effect.se.filename) );
            }

            //言語によって変わるエフェクト
            if(effect.resource != null && effect.resource.isSpriteStudio)
            {
                if(effect.resource.effectReplace1 > 0)
                    request.Add( SpriteEffectReader.Instance.GetFromDirectID(effect.resource.effectReplace1, false) );

                if(effect.resource.effectReplace2 > 0)
                    request.Add( SpriteEffectReader.Instance.GetFromDirectID(effect.resource.effectReplace2, false) );
            }

            string name = null;

            // エフェクトのIDによっては後からエフェクトが出るパターンがあるので、先読みする処理を加える。
            switch (effect.nEffectID) {
            // These three effect IDs are followed later by another effect, so that named effect is
            // queued now as well.
            case 74: name = "eff_s_0037"; break;
            case 75: name = "eff_s_0038"; break;
            case 76: name = "eff_s_0039"; break;
            }

            if (name != null)
            {
                request.Add( SpriteEffectReader.Instance.Get (name) );
            }
        }
    }

    void ReadyBattleResource_EffectOneReplaceEffect(int nID, ReadyBattleResourceRequest request)
    {
        // IDs of 0 or below queue nothing. The search starts at index 1 and stops at the first
        // non-SpriteStudio entry with a matching nEffectID, loading by table index; if none
        // matches, the ID is formatted as four zero-padded digits, so 7 becomes eff_p_0007.
        if (nID > 0)
        {
            int i;
            for (i = 1; i < ConstData.Instance.effectResource.Length; ++i)
            {
                ConstEffectResource v = ConstData.Instance.effectResource[i];

                if (v != null)
                {
                    if (!v.isSpriteStudio)
                    {
                        if (v.nEffectID == nID)
                        {
                            request.Add ( SpriteEffectReader.Instance.Get(i) );
                            return;
                        }
                    }
                }
            }

            // ResourceSystemのエフェクトではないエフェクト
            request.Add ( SpriteEffectReader.Instance.Get(string.Format("eff_p_{0:D4}", nID)) );
        }
    }

    public string GetDungeonStageName(bool noEventDungeonName = false)
    {
        // Assault stages return the dungeon name and difficulty display name. Otherwise category,
        // sub and detail names are joined with spaces, so A, B and C give "A B C"; with no sub
        // name an event stage starts with the selected event name unless noEventDungeonName is
        // true.
        string szTemp = string.Empty;

        if (GameWorkData.Instance.stage.assaultEvent)
        {
            return GameWorkData.Instance.stage.assaultDungeon.name + " "
                + GameWorkData.Instance.stage.assaultDungeonDifficulty.szDisplayName;
        }

        if (GameWorkData.Instance.stage.dungeonSub != null)
        {
            if (GameWorkData.Instance.stage.dungeonCategory != null)
            {
                szTemp = GameWorkData.Instance.stage.dungeonCategory.name + " ";
            }

            szTemp = szTemp + GameWorkData.Instance.stage.dungeonSub.name + " ";
        }
        else if( GameWorkData.Instance.stage.eventID > 0 && !noEventDungeonName )
        {
            szTemp = GameWorkData.Instance.selectedEventDungeonName + " ";
        }
        return szTemp + GameWorkData.Instance.stage.dungeonDetail.name;
    }

    // **************************************************
    public IEnumerator SendInfoSearchGet( SearchGetResult result )
    {
        // On success, GameData merges the returned game data before the outline is stored. On
        // failure only the error code is recorded, and SearchInfoOutline keeps its previous value.
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SearchInfo_Outline, NetworkReceiveData_SearchInfo_Outline>(
                            new NetworkSendData_SearchInfo_Outline()
            ));

        yield return asyncProcess.WaitEnd();

        // The caller reads isOK and nErrorCode from result after the coroutine ends; this
        // coroutine does not change scenes itself.
        if (asyncProcess.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_SearchInfo_Outline> resultData = asyncProcess.GetResult(0)
                as AsyncProcess_ResultData_Network<NetworkReceiveData_SearchInfo_Outline>;

            GameData.Instance.RecieveData(resultData.recieveData.gd);

            SearchInfoOutline = resultData.recieveData.result;
            result.isOK = true;
        }
        else
        {
            result.isOK = false;
            result.nErrorCode = asyncProcess.m_nErrorCode;
        }
    }

    // **************************************************
    public IEnumerator MoveSearchScene(int nSearchID)
    {
        // Refreshes the outline first so the check below runs against current server data.
        SearchGetResult result = new SearchGetResult();

        // SearchInfoOutlineの更新
        yield return GameController.Instance.StartCoroutine(Instance.SendInfoSearchGet(result));

        if (result.isOK)
        {
            // ゲームの状態起こしてシーン遷移
            int i;

            bool idFlag = false;

            // 指定した調査所がSearchInfoOutlineに含まれているか確認する
            for (i = 0; i < arSearchInfoOutline.Length; i++)
            {
                // The first outline entry with the requested ID records it in SearchResult and
                // changes to the search scene; the loop then stops.
                if (arSearchInfoOutline[i].nID == nSearchID)
                {
                    SearchResultData searchResult = this.SearchResult;
                    searchResult.nSerachID = nSearchID;
                    GameController.Instance.SceneReply_GoSearch();

                    idFlag = true;
                    break;
                }
            }
            // 対象の調査所がSearchInfoOutlineになかった場合はタイトルに戻る
            if (!idFlag)
            {
                // When the ID is not in the outline, the fixed error code 31 is passed to the
                // title error handler.
                GameController.Instance.SceneReply_Error_GotoTitle(31);
            }
        }
        else
        {
            // A failed fetch sends the server's error code to the title error handler.
            GameController.Instance.SceneReply_Error_GotoTitle(result.nErrorCode);
        }
    }

    //フリーサーチで調査可能な情報があるかどうか
    public bool isShowFreeSearch
    {
        // True only when some non-null entry can be searched and has resource kind 2; null or
        // empty lists give false.
        get
        {
            return (freeSearchInfo != null && freeSearchInfo.Length > 0)
                ? Array.Exists(freeSearchInfo, x => x != null && x.bCanSearch && x.nResourceKind == 2)
                : false;
        }
    }
    public SearchInfoOutlineData[] SearchInfoOutline
    {
        get
        {
            return arSearchInfoOutline;
        }

        set
        {
            arSearchInfoOutline = value;
        }
    }
    SearchInfoOutlineData[] arSearchInfoOutline;

    public SearchResultData SearchResult
    {
        get
        {
            // Created on first read, so callers such as MoveSearchScene always get an object.
            if (__SearchResult == null)
            {
                __SearchResult = new SearchResultData();
            }
            return __SearchResult;
        }

        set
        {
            __SearchResult = value;
        }
    }

    SearchResultData __SearchResult;

    public void ClearSearchInfo()
    {
        arSearchInfoOutline = null;
    }

    public void ClearSearchResult()
    {
        // Clears the current object before dropping it, so any caller still holding the old
        // reference sees cleared values; the next read creates a fresh one.
        SearchResult.Clear();
        __SearchResult = null;
    }

    public SearchOpenData[] SearchOpen
    {
        get
        {
            return arSearchOpen;
        }

        set
        {
            arSearchOpen = value;
        }
    }

    SearchOpenData[] arSearchOpen;

    public void ClearSearchOpen()
    {
        arSearchOpen = null;
    }

    public PowerBuffOpenData[] PowerBuffOpen
    {
        get
        {
            return arPowerBuffOpen;
        }

        set
        {
            arPowerBuffOpen = value;
        }
    }

    PowerBuffOpenData[] arPowerBuffOpen;

    public void ClearPowerBuffOpen()
    {
        arPowerBuffOpen = null;
    }

    public IEnumerator UpdateGroupRankingData(int ranking_id, bool need_self_only = false)
    {
        // On success each ranking ID gets a total and a daily GroupRankingManager created on first
        // use, and the rd and drd parts of the response go to the matching one. On failure the
        // scene goes to the title error path.
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetGroupRanking, NetworkReceiveData_GetGroupRanking>(
                                                         new NetworkSendData_GetGroupRanking(ranking_id, need_self_only)
                                                         ));

        yield return asyncProcess.WaitEnd();

        if (asyncProcess.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_GetGroupRanking> resultData = asyncProcess.GetResult(0)
            as AsyncProcess_ResultData_Network<NetworkReceiveData_GetGroupRanking>;

            int rid = resultData.recieveData.rd.rid;

            if (!groupRankingManager.ContainsKey(rid))
                groupRankingManager[rid] = new GroupRankingManager();
            groupRankingManager[rid].RecieveData(resultData.recieveData.rd);

            if (!dailyGroupRankingManager.ContainsKey(rid))
                dailyGroupRankingManager[rid] = new GroupRankingManager();
            dailyGroupRankingManager[rid].RecieveData(resultData.recieveData.drd);
        }
        else
        {
            GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
        }
    }

    public List<GroupRankingDataOne> GetGroupRankingData(int ranking_id)
    {
        // Builds a new list on each call by filtering GameData's group ranking array by
        // ranking_id, skipping null slots; no match gives an empty list.
        List<GroupRankingDataOne> ret = new List<GroupRankingDataOne>();

        for (int i = 0; i < GameData.Instance.groupRankingData.Length; i++)
        {
            if (GameData.Instance.groupRankingData[i] == null)
                continue;
            if (ranking_id != GameData.Instance.groupRankingData[i].ranking_id)
                continue;

            ret.Add(GameData.Instance.groupRankingData[i]);
        }
        return ret;
    }

    /// <summary>
    /// 所持している貴重な悟りN以上をもつプレイヤー個人を条件にする場合
    /// そのプレイヤーが存在するかを確認
    /// </summary>
    /// <returns></returns>
    public bool IsOwnHighEnlightenPlayer()
    {
        // Returns true at the first non-null player whose enlighten value is at least the
        // high-enlighten border, and false if none reaches it.
        for (int i = 0; i < GameData.Instance.playerData.Length; i++)
        {
            PlayerData pData = GameData.Instance.playerData[i];
            if (pData == null)
            {
                continue;
            }

            if(pData.nEnlighten < EnlightenFunc.HIGH_ENLIGHT_BORDER ){
                continue;
            }

            return true;
        }
        return false;
    }

    public IEnumerator UpdateEventBannerData(EventBannerDataResult result)
    {
        // On success the banner list is stored in eventBannerData and isSuccess set; on failure
        // the existing banners are kept and the error code is recorded for the caller.
        AsyncProcess asyncProcessEventBanner = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetEventBanner, NetworkReceiveData_GetEventBanner>(
                                                                                                          new NetworkSendData_GetEventBanner()
                                                                                                          ));

        yield return asyncProcessEventBanner.WaitEnd();

        if (asyncProcessEventBanner.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_GetEventBanner> resultData = asyncProcessEventBanner.GetResult(0)
                as AsyncProcess_ResultData_Network<NetworkReceiveData_GetEventBanner>;

            eventBannerData.eventBannerEventData = resultData.recieveData.eb;
            result.isSuccess = true;
        }
        else
        {
            result.isSuccess = false;
            result.nErrorCode = asyncProcessEventBanner.m_nErrorCode;
        }
    }

    EventBannerData __eventBannerData;
    public EventBannerData eventBannerData
    {
        get
        {
            // Created on first read, so UpdateEventBannerData can always assign into it.
            if (__eventBannerData == null)
            {
                __eventBannerData = new EventBannerData();
            }
            return __eventBannerData;
        }
    }

    public IEnumerator SendClearBattleResultData(ulong[] auForceEventDead = null, bool bForceEventSalvage = false, bool bAssaultRemainUpdate = false, int nAssaultRemain = 0, int nFormation = 0)
    {
        // Sends the battle-clear request with the force-event and assault arguments, merges the
        // returned game data, and when assault data comes back updates the assault event and marks
        // it as after battle. On failure the scene goes to the title error path.
        AsyncProcess asyncProcess =
        new AsyncProcess(
            new AsyncProcess_Network<
                NetworkSendData_ClearBattleResult,
                NetworkRecieveData_ClearBattleResult >(
                    new NetworkSendData_ClearBattleResult(auForceEventDead, bForceEventSalvage, bAssaultRemainUpdate, nAssaultRemain, nFormation)
                )
            );

        yield return asyncProcess.WaitEnd();

        if (asyncProcess.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkRecieveData_ClearBattleResult> resultData
                = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_ClearBattleResult>;

            GameData.Instance.RecieveData(resultData.recieveData.gd);

            if (resultData.recieveData.ase != null)
            {
                GameWorkData.Instance.dataAssaultEvent.dbAssaultData.RecieveData(resultData.recieveData.ase);
                GameWorkData.Instance.dataAssaultEvent.bAfterBattle = true;
            }
        }
        else
        {
            GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
        }
    }
}
