/*
 * Runs one bonus panel of the post-battle report. OnStart picks a reward ID and a credit bonus for
 * the chosen Mode, fills up to nine reward rows with slide-in animations and hides the unused
 * slots. OnUpdate then steps a small state machine from the opening effect, through the reward
 * rows, to revealing drops one at a time. Drops come from the BattleReportData returned by brd and
 * share one index, with players first and items after, or war god positions in WarGod mode;
 * GetDropNextIndex skips entries that do not belong to the mode, and OpenDropItem builds the list
 * frame for one index. A new player or item, or a god at level 0, opens a status dialog and sets
 * m_bWait, and reveals pause until an On...StatusExit callback clears it. The shortcut button
 * finishes everything through SetDropEnd, and once the state reaches Num the Cancel button is
 * enabled and forwards OnStartButtonNext to objMessageReciever.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Linq;

public class BattleReport_ClearBonus : ExMonoBehaviour
{
    //----- describe -----

    //------ parameter ------
    const float fStartWait = 0.4f;
    /// <summary>
    /// Each reward row slides for 0.4 s, and rows are staggered by fRewardAnimeDelay: row n starts
    /// after fStartWait + 0.2 * n, so rows 1, 2 and 3 start at 0.6, 0.8 and 1.0 s. fStartWait also
    /// sets the minimum gap between drop reveals in OnUpdate.
    /// </summary>
    const float fRewardAnimeLength = 0.4f;
    const float fRewardAnimeDelay = 0.2f;

    /// <summary>
    /// Must be set before Start; it picks the reward source and title in OnStart and, through
    /// eDropType and IsShowDropType, which drops from the report are revealed.
    /// </summary>
    public enum Mode
    {
		ClearBonus,				//基本報酬
		TreasureEnemy,			//トレ敵
		FirstSClear,			//S評価初回報酬
		ForceAllSClear,			//全SS報酬
		ForceAllClear,			//強行クリア報酬
		Trophy,					//トロフィー（報道報酬）
		WarGod,					//神獲得
		Clear,					//ランク版評価報酬
	};

    /// <summary>
    /// Read in OnStart and again on every drop query, so rows built at Start follow the mode at
    /// that time while later drop lookups follow the current value.
    /// </summary>
    public Mode m_eMode;

    //----- end -----

    enum State
    {
        /// <summary>
        /// Only StartAnime, StartAnimeWait, RewardAnime, DropAnime and Num are assigned in this
        /// class; Num falls into OnUpdate's default branch, which keeps the panel in its finished
        /// state.
        /// </summary>
        Wait = -1,
        None = 0,

        StartAnime,
        StartAnimeWait,
        RewardAnime,
        DropAnime,
        Num,
    };

    /// <summary>
    /// Current step of the reveal sequence driven by OnUpdate; OnStart sets it to StartAnime and
    /// the shortcut button jumps it straight to Num.
    /// </summary>
    State m_eState;
    /// <summary>
    /// Seconds counted within the current state; each state change resets it to zero.
    /// </summary>
    float m_fTime;

    /// <summary>
    /// Shared drop index of the next candidate to reveal; GetDropNextIndex moves it past entries
    /// that are not shown, and SetDropEnd continues from it.
    /// </summary>
    int m_nAnimeCount;
    /// <summary>
    /// True while a status dialog opened by a drop is on screen; the drop sequence does not advance
    /// until one of the On...StatusExit callbacks clears it.
    /// </summary>
    bool m_bWait;

    /// <summary>
    /// Number of shown reward rows plus one, because it takes the 1-based row counter after the
    /// fill loop; RewardAnime waits fStartWait + fRewardAnimeDelay times this value. Modes that
    /// fill no rows leave it at 0.
    /// </summary>
    int m_nEnableRewardNum;
	/// <summary>
	/// The enemy piece created under "TreasureStill" in TreasureEnemy mode.
	/// </summary>
	EnemyPiece		enemyScript;

	//----- serialize -----
	public GameObject objShortcutButton;
	/// <summary>
	/// Holds the child named "Cancel": OnStart disables it and OnUpdate enables it once the state
	/// reaches Num.
	/// </summary>
	public GameObject objStartButton;
    /// <summary>
    /// Per-slot caches for the reward rows; slot i holds the children whose names end in i + 1, and
    /// the nine slots match E_REWARD_KIND.Num so every reward kind can have its own row.
    /// </summary>
    public GameObject[] aObjRewardMarker = new GameObject[9];
    public GameObject[] aObjRewardName = new GameObject[9];
    public GameObject[] aObjRewardParam = new GameObject[9];
    public GameObject[] aObjReward = new GameObject[9];
	public GameObject objRewardPremiumMarker;

	/// <summary>
	/// Caches filled by name lookup in ShowStatus and the protect callbacks; slot n holds the frame
	/// named with suffix n + 1, so drop positions must stay below these lengths (128, or 4 for war
	/// gods).
	/// </summary>
	public GameObject[] aObjPlayerList = new GameObject[128];
	public GameObject[] aObjEquipItemList = new GameObject[128];
	public GameObject[] aObjConsumableList = new GameObject[128];
	public GameObject[] aObjWarGodList = new GameObject[4];

	public GameObject		playerDropListItem;
	public KTUIListBox		playerDropListUI;
	public GameObject		equipDropListItem;
	public GameObject		consumableDropListItem;
	public KTUIListBox		itemDropListUI;
	public GameObject		warGodDropListItem;
	public KTUIListBox		warGodDropListUI;
	public GameObject		objDropPlayerNum;
	public GameObject		objDropItemNum;
	public GameObject		objDropWarGodNum;
	/// <summary>
	/// Counters shown beside each drop list; each reveal increments its list's counter before
	/// writing it, so the first drop shows 1.
	/// </summary>
	int 			nDropPlayerCount;
	int 			nDropItemCount;
	int 			nDropWarGodCount;

	/// <summary>
	/// Only the most recently created opening or frame effect is kept here; each new one overwrites
	/// the reference.
	/// </summary>
	GameObject				objectEffect;
	public GameObject		PrefabEffect;
	GameObject				objectOpenEffect;
	public GameObject		PrefabOpenEffect;

	//----- End -----

	//----- Prefab -----
	public GameObject	prefabTreasureEnemy;

	/// <summary>
	/// Receives OnStartButtonNext when the panel is dismissed with Cancel or CancelLayer; it must
	/// be set before those buttons are pressed.
	/// </summary>
	public GameObject objMessageReciever { get; set; }
	/// <summary>
	/// When positive, ClearBonus mode takes its reward row and title from this event reward and
	/// reveals OneShot_Event drops instead of OneShot; the FirstSClear, ForceAllSClear and Clear
	/// modes use it directly as the reward table index.
	/// </summary>
	public int nDungeonEventRewardID;
	public int nTreasureEnemyID;
	/// <summary>
	/// Used only for the Clear mode title: 6 down to 1 select S to E, any other value gives the
	/// generic title.
	/// </summary>
	public int nBattleRank;
	[HideInInspector] public TorophyData torophyData;
	public BattleReportData brdOverride;

	/// <summary>
	/// Report that all drop queries read: brdOverride when set, otherwise the trophy's rewards in
	/// Trophy mode or the global battle report. It is evaluated on every access, so changing the
	/// override or mode mid-sequence changes which data is read.
	/// </summary>
	BattleReportData brd
	{get{
		if(brdOverride != null) {return brdOverride; }
		return (m_eMode == Mode.Trophy) ? torophyData.rewards : GameData.Instance.battleReportData;
	} }

	//------ SE ------
	bool	m_bStartAnime;
	public AudioClip	SE_ClearBonus;
	public AudioClip	SE_ClearBonusOpenWindow;
	public AudioClip	SE_Open;
	public GameObject	PrefabGetWarGodEffect { get; set; }
	public GameObject	PrefabGacyaStar3Effect;
	public GameObject	PrefabGacyaStar4Effect;
	public AudioClip	seRare3;
	public AudioClip	seRare4;
	/// <summary>
	/// Status of the current rarity or war god effect; while it is non-null and unfinished,
	/// DropAnime holds the next reveal, and OpenDropItem only starts a new effect when it is null.
	/// </summary>
	AnimationStatus	statusAnimation;

	/// <summary>
	/// Lets the first drop open on the first DropAnime frame, without the fStartWait delay, the
	/// effect check or the dialog check.
	/// </summary>
	bool m_bFirstDrop = true;

	//報酬の種類
	enum E_REWARD_KIND
	{
		/// <summary>
		/// Positions must match the icon and name tables built in OnStart, which are indexed by
		/// these values; Num is the table size, nine, and also sizes the reward value arrays.
		/// </summary>
		PreciosStones,			//貴石
		EmployTicket,			//召喚チケット
		SearchTicket,			//訪問チケット
		Credit,					//クレジット
		FriendPoint,			//友情ポイント
		Energy,					//霊力上限
		Cost,					//コスト上限
		Friend,					//友人上限
		ForcePoint,				//強行チケット
		Num,					//最大数
	};
	
	// 初期化
	protected override void
	OnAwake()
	{
		// 親のメソッド呼び出し
		base.OnAwake();
	}

	// 初期化
	protected override void
	OnStart()
	{
		// 親のメソッド呼び出し
		base.OnStart();

		// The reward rows are filled immediately below; OnUpdate then begins the timed sequence
		// from StartAnime.
		m_eState = State.StartAnime;
		m_nAnimeCount= 0;

		// 報酬アイコンのテーブル用意
		SpriteCorrecter.SpriteID[]	a_icon_type = new SpriteCorrecter.SpriteID[]{
			SpriteCorrecter.SpriteID.Icon_Stone,
			SpriteCorrecter.SpriteID.Icon_EmployTicket,
			SpriteCorrecter.SpriteID.Icon_SearchTicket,
			SpriteCorrecter.SpriteID.Icon_Credit,
			SpriteCorrecter.SpriteID.Icon_FriendPoint,
			SpriteCorrecter.SpriteID.Icon_None,
			SpriteCorrecter.SpriteID.Icon_None,
			SpriteCorrecter.SpriteID.Icon_None,
			SpriteCorrecter.SpriteID.Icon_ForceEventTicket,
		};

		// 報酬名称のテーブル用意
		string[]	a_reward_name = new string[]{
			"貴石".Localize(),
			"勾玉".Localize(),
			"名将紹介状".Localize(),
			"クレジット".Localize(),
			"支援ポイント".Localize(),
			"霊力上限".Localize(),
			"コスト上限".Localize(),
			"友人上限".Localize(),
			"強行チケット".Localize(),
		};

		// An Icon_None entry in the icon table hides that row's marker while its name and value
		// are still shown.
		if(m_eMode == Mode.ClearBonus)
		{
			int[]	a_reward_value;
			int		nRewardID = 0;
			// An event reward ID takes precedence over the stage's one-shot reward; an event ID
			// with no entry, or neither source, leaves reward ID 0, which is then read from the
			// table.
			if(nDungeonEventRewardID > 0)
			{
				DungeonEventRewardDataOne oneReward = GameWorkData.Instance.dungeonEventReward.GetOne(nDungeonEventRewardID);
				if(oneReward != null)
				{
					nRewardID = oneReward.nRewardID;
					GameObject objTitle = this.gameObject.FindFromNameInChild ("Title");
					if(objTitle != null)
					{
						objTitle.ChangeText(oneReward.Name);
					}
				}
			}
			else if(GameWorkData.Instance.stage.oneShotReward != null)
			{
				nRewardID = GameWorkData.Instance.stage.oneShotReward.id;
			}

			// 報酬数のテーブル用意
			a_reward_value = new int[(int)E_REWARD_KIND.Num];
			// Every field comes from the same rewardOneShotDungeon entry; only credit is adjusted
			// before it is stored.
			a_reward_value[(int)E_REWARD_KIND.PreciosStones] = ConstData.Instance.rewardOneShotDungeon[nRewardID].nStone;
			a_reward_value[(int)E_REWARD_KIND.EmployTicket] = ConstData.Instance.rewardOneShotDungeon[nRewardID].nEmployTicket;
			a_reward_value[(int)E_REWARD_KIND.SearchTicket] = ConstData.Instance.rewardOneShotDungeon[nRewardID].nSearchTicket;
			int nCredit = ConstData.Instance.rewardOneShotDungeon[nRewardID].nCredit;
			int nCreditBonusPer = 0;
			int nPremiumCreditBonus = GameData.Instance.selfData.nPremiumCreditBonus;
			// The premium credit bonus and its marker are skipped for event rewards, where
			// eDropType is OneShot_Event, but the rank match bonus below is added in every case.
			if(nPremiumCreditBonus > 0 && eDropType != BattleReportData.DropType.OneShot_Event)
			{
				nCreditBonusPer += nPremiumCreditBonus;
				this.gameObject.FindFromNameInChildWithCache ("RewardPremiumMarker", ref objRewardPremiumMarker);
				objRewardPremiumMarker.SetActive(true);
			}
			nCreditBonusPer += GameData.Instance.selfData.GetRankMatchRankBonus(ConstRankMatchRankReward.RewardType.CreditBonus);
			if(nCreditBonusPer > 0)
			{
				// Percent bonus: 1000 credits with a 20 percent premium and a 5 percent rank bonus
				// give 1000 * 125 / 100 = 1250; the int cast drops fractions, so 333 at 15 percent
				// gives 382.
				nCredit = (int)(nCredit * (100+nCreditBonusPer) / 100f);
			}
			a_reward_value[(int)E_REWARD_KIND.Credit] = nCredit;
			a_reward_value[(int)E_REWARD_KIND.FriendPoint] = ConstData.Instance.rewardOneShotDungeon[nRewardID].nFriendPoint;
			a_reward_value[(int)E_REWARD_KIND.Energy] = ConstData.Instance.rewardOneShotDungeon[nRewardID].nEnergy;
			a_reward_value[(int)E_REWARD_KIND.Cost] = ConstData.Instance.rewardOneShotDungeon[nRewardID].nCost;
			a_reward_value[(int)E_REWARD_KIND.Friend] = ConstData.Instance.rewardOneShotDungeon[nRewardID].nFriend;
			a_reward_value[(int)E_REWARD_KIND.ForcePoint] = ConstData.Instance.rewardOneShotDungeon[nRewardID].nForcePoint;

			// 報酬を表示する
			int	nIndex;
			// Rows are numbered from 1 to match the child names while the caches use nRewardIndex
			// - 1. Zero or negative values are skipped, so shown rows stay contiguous: stones 0,
			// tickets 3 and credit 500 fill rows 1 and 2.
			int	nRewardIndex	= 1;

			for( nIndex = 0; nIndex < (int)E_REWARD_KIND.Num; ++nIndex )
			{
				if( a_reward_value[nIndex] > 0 )
				{
					//------------------------------------
					// 報酬表示モジュールを取得する
					this.gameObject.FindFromNameInChildWithCache("RewardMarker"+nRewardIndex, ref aObjRewardMarker[nRewardIndex - 1]);
					// 報酬アイコンテクスチャー入力
					if(a_icon_type[nIndex] != SpriteCorrecter.SpriteID.Icon_None)
					{
						aObjRewardMarker[nRewardIndex - 1].SetActive(true);
						SpriteRenderer	spr = (SpriteRenderer)( aObjRewardMarker[nRewardIndex - 1].GetComponent<Renderer>() );
						spr.sprite = SpriteCorrecter.GetSprite(a_icon_type[nIndex]);
					}
					else
					{
						aObjRewardMarker[nRewardIndex - 1].SetActive(false);
					}

					//------------------------------------
					// 名称モジュールを取得する
					this.gameObject.FindFromNameInChildWithCache("RewardName"+nRewardIndex, ref aObjRewardName[nRewardIndex - 1]);
					// 名称入力
					aObjRewardName[nRewardIndex - 1].ChangeText(a_reward_name[nIndex]);
					aObjRewardName[nRewardIndex - 1].SetActive(true);
					//------------------------------------
					// パラメータ
					this.gameObject.FindFromNameInChildWithCache("RewardParam"+nRewardIndex, ref aObjRewardParam[nRewardIndex - 1]);
					// 名称入力
					aObjRewardParam[nRewardIndex - 1].ChangeText("+"+a_reward_value[nIndex].ToString("N0"));
					aObjRewardParam[nRewardIndex - 1].SetActive(true);

					this.gameObject.FindFromNameInChildWithCache("Reward"+nRewardIndex, ref aObjReward[nRewardIndex - 1]);

					// Row n slides in after 0.4 + 0.2 * n seconds, so each row trails the one
					// before by 0.2 s.
					AddAnimation(aObjReward[nRewardIndex - 1], fStartWait + fRewardAnimeDelay * nRewardIndex);

					nRewardIndex++;
				}
			}

			// 報酬が一つもないとは考えにくいけど一応
			m_nEnableRewardNum = nRewardIndex;
			for( ; (nRewardIndex <= (int)E_REWARD_KIND.Num) && (nRewardIndex <= aObjRewardMarker.Length); ++nRewardIndex )
			{
				this.gameObject.FindFromNameInChildWithCache("RewardMarker"+nRewardIndex, ref aObjRewardMarker[nRewardIndex - 1]).SetActive(false);
				this.gameObject.FindFromNameInChildWithCache("RewardName"+nRewardIndex, ref aObjRewardName[nRewardIndex - 1]).SetActive(false);
				this.gameObject.FindFromNameInChildWithCache("RewardParam"+nRewardIndex, ref aObjRewardParam[nRewardIndex - 1]).SetActive(false);
			}
		}
		else if(m_eMode == Mode.TreasureEnemy)
		{
			// No reward rows are filled in this mode, so m_nEnableRewardNum stays 0 and
			// RewardAnime only waits fStartWait.
			GameObject	objTitle = this.gameObject.FindFromNameInChild ("Title");
			if(objTitle != null)
			{
				objTitle.ChangeText(string.Format("{0}討伐ボーナス", ConstData.Instance.enemyStaticData[nTreasureEnemyID].name));
			}

			this.gameObject.FindFromNameInChild ("ClearBonus1").SetActive(false);

			//ダミーで一体からトレ敵データを作る
			BattleEnemyData	enemydata = new BattleEnemyData();
			// Builds enemy data for one unit from nTreasureEnemyID, used only to drive the
			// displayed piece.
			enemydata.Set( nTreasureEnemyID, 1, EnemyLine.Front, 0, 1, 0, false );
			
			GameObject enemyObject = (GameObject)Instantiate( prefabTreasureEnemy );
			enemyObject.ToChildObject(this.gameObject.FindFromNameInChild("TreasureStill"));
			enemyScript = enemyObject.GetComponent<EnemyPiece>();
			enemyScript.enemyData = enemydata;
			// The piece gets no parent script and is flagged isUIParts; if a BattleEnemyAnimation
			// child exists, its attack animation is started.
			enemyScript.parentScript = null;
			enemyScript.isUIParts = true;
			
			BattleEnemyAnimation	anim = enemyScript.GetComponentInChildren<BattleEnemyAnimation>();
			if( anim != null ){ anim.StartAttack( true ); }
		}
		else if(m_eMode == Mode.WarGod)
		{
			GameObject	objTitle = this.gameObject.FindFromNameInChild ("Title");
			if(objTitle != null)
			{
				// The event reward ID here comes from the shared battle report work, not from this
				// panel's nDungeonEventRewardID; an ID with no entry leaves the title unchanged.
				if(GameWorkData.Instance.battleReportWork.nDungeonEventRewardID > 0)
				{
					DungeonEventRewardDataOne oneReward = GameWorkData.Instance.dungeonEventReward.GetOne(GameWorkData.Instance.battleReportWork.nDungeonEventRewardID);
					if(oneReward != null)
					{
						objTitle.ChangeText(oneReward.Name);
					}
				}
				else
				{
					objTitle.ChangeText("神珠獲得".Localize());
				}
			}

			// Only the third ClearBonus group stays visible in this mode, and as with the treasure
			// enemy no reward rows are filled.
			this.gameObject.FindFromNameInChild ("ClearBonus1").SetActive(false);
			this.gameObject.FindFromNameInChild ("ClearBonus2").SetActive(false);
			this.gameObject.FindFromNameInChild ("ClearBonus3").SetActive(true);
		}
		else if(m_eMode == Mode.FirstSClear
			|| m_eMode == Mode.ForceAllSClear
			|| m_eMode == Mode.Trophy
			|| m_eMode == Mode.Clear
		)
		{
			GameObject	objTitle = this.gameObject.FindFromNameInChild ("Title");
			if(objTitle != null)
			{
				switch(m_eMode)
				{
				case Mode.FirstSClear:	 objTitle.ChangeText("評価Sボーナス"); break;
				case Mode.ForceAllSClear:objTitle.ChangeText("魔境オールSボーナス"); break;
				case Mode.Trophy:		 objTitle.ChangeText("報道報酬"); break;
				case Mode.Clear:
					switch(nBattleRank)
					{
					case 6: objTitle.ChangeText("評価S報酬"); break;
					case 5: objTitle.ChangeText("評価A報酬"); break;
					case 4: objTitle.ChangeText("評価B報酬"); break;
					case 3: objTitle.ChangeText("評価C報酬"); break;
					case 2: objTitle.ChangeText("評価D報酬"); break;
					case 1: objTitle.ChangeText("評価E報酬"); break;
					default: objTitle.ChangeText("評価報酬"); break; //不正な値
					}
					break;
				}
			}

			int[]	a_reward_value;
			// Trophy mode reads the trophy's extra reward ID; the other modes in this branch use
			// nDungeonEventRewardID as is, including 0.
			int		nRewardID = ((m_eMode == Mode.Trophy) ? torophyData.torophy.nExtraRewardID : nDungeonEventRewardID);
			// 報酬数のテーブル用意
			a_reward_value = new int[(int)E_REWARD_KIND.Num];
			a_reward_value[(int)E_REWARD_KIND.PreciosStones] = ConstData.Instance.rewardOneShotDungeon[nRewardID].nStone;
			a_reward_value[(int)E_REWARD_KIND.EmployTicket] = ConstData.Instance.rewardOneShotDungeon[nRewardID].nEmployTicket;
			a_reward_value[(int)E_REWARD_KIND.SearchTicket] = ConstData.Instance.rewardOneShotDungeon[nRewardID].nSearchTicket;
			int nCredit = ConstData.Instance.rewardOneShotDungeon[nRewardID].nCredit;
			int nCreditBonusPer = 0;
			if(m_eMode != Mode.Trophy) // トロフィーはクレボ適用なしの仕様
			{		
				int nPremiumCreditBonus = GameData.Instance.selfData.nPremiumCreditBonus;
				if(nPremiumCreditBonus > 0)
				{
					nCreditBonusPer += nPremiumCreditBonus;
					this.gameObject.FindFromNameInChildWithCache ("RewardPremiumMarker", ref objRewardPremiumMarker);
					objRewardPremiumMarker.SetActive(true);
				}
				nCreditBonusPer += GameData.Instance.selfData.GetRankMatchRankBonus(ConstRankMatchRankReward.RewardType.CreditBonus);
			}
			else
			{
				// Instead of a credit bonus, trophies add their own stone amount on top of the
				// table's stones.
				a_reward_value[(int)E_REWARD_KIND.PreciosStones] += this.torophyData.torophy.nStone;
			}
			if(nCreditBonusPer > 0)
			{
				// Same percent bonus as the ClearBonus branch but in integer arithmetic, which
				// truncates the same way: 333 * 115 / 100 = 382.
				nCredit = nCredit * (100+nCreditBonusPer) / 100;
			}
			a_reward_value[(int)E_REWARD_KIND.Credit] = nCredit;
			a_reward_value[(int)E_REWARD_KIND.FriendPoint] = ConstData.Instance.rewardOneShotDungeon[nRewardID].nFriendPoint;
			a_reward_value[(int)E_REWARD_KIND.Energy] = ConstData.Instance.rewardOneShotDungeon[nRewardID].nEnergy;
			a_reward_value[(int)E_REWARD_KIND.Cost] = ConstData.Instance.rewardOneShotDungeon[nRewardID].nCost;
			a_reward_value[(int)E_REWARD_KIND.Friend] = ConstData.Instance.rewardOneShotDungeon[nRewardID].nFriend;
			a_reward_value[(int)E_REWARD_KIND.ForcePoint] = ConstData.Instance.rewardOneShotDungeon[nRewardID].nForcePoint;


			// 報酬を表示する
			int	nIndex;
			// Fills and hides rows exactly as the ClearBonus branch does.
			int	nRewardIndex	= 1;

			for( nIndex = 0; nIndex < (int)E_REWARD_KIND.Num; ++nIndex )
			{
				if( a_reward_value[nIndex] > 0 )
				{
					//------------------------------------
					// 報酬表示モジュールを取得する
					this.gameObject.FindFromNameInChildWithCache("RewardMarker"+nRewardIndex, ref aObjRewardMarker[nRewardIndex - 1]);
					// 報酬アイコンテクスチャー入力
					if(a_icon_type[nIndex] != SpriteCorrecter.SpriteID.Icon_None)
					{
						aObjRewardMarker[nRewardIndex - 1].SetActive(true);
						SpriteRenderer	spr = (SpriteRenderer)( aObjRewardMarker[nRewardIndex - 1].GetComponent<Renderer>() );
						spr.sprite = SpriteCorrecter.GetSprite(a_icon_type[nIndex]);
					}
					else
					{
						aObjRewardMarker[nRewardIndex - 1].SetActive(false);
					}

					//------------------------------------
					// 名称モジュールを取得する
					this.gameObject.FindFromNameInChildWithCache("RewardName"+nRewardIndex, ref aObjRewardName[nRewardIndex - 1]);
					// 名称入力
					aObjRewardName[nRewardIndex - 1].ChangeText(a_reward_name[nIndex]);
					aObjRewardName[nRewardIndex - 1].SetActive(true);
					//------------------------------------
					// パラメータ
					this.gameObject.FindFromNameInChildWithCache("RewardParam"+nRewardIndex, ref aObjRewardParam[nRewardIndex - 1]);
					// 名称入力
					aObjRewardParam[nRewardIndex - 1].ChangeText("+"+a_reward_value[nIndex].ToString("N0"));
					aObjRewardParam[nRewardIndex - 1].SetActive(true);

					this.gameObject.FindFromNameInChildWithCache("Reward"+nRewardIndex, ref aObjReward[nRewardIndex - 1]);

					AddAnimation(aObjReward[nRewardIndex - 1], fStartWait + fRewardAnimeDelay * nRewardIndex);

					nRewardIndex++;
				}
			}

			// 報酬が一つもないとは考えにくいけど一応
			m_nEnableRewardNum = nRewardIndex;
			for( ; (nRewardIndex <= (int)E_REWARD_KIND.Num) && (nRewardIndex <= aObjRewardMarker.Length); ++nRewardIndex )
			{
				this.gameObject.FindFromNameInChildWithCache("RewardMarker"+nRewardIndex, ref aObjRewardMarker[nRewardIndex - 1]).SetActive(false);
				this.gameObject.FindFromNameInChildWithCache("RewardName"+nRewardIndex, ref aObjRewardName[nRewardIndex - 1]).SetActive(false);
				this.gameObject.FindFromNameInChildWithCache("RewardParam"+nRewardIndex, ref aObjRewardParam[nRewardIndex - 1]).SetActive(false);
			}
		}
		else if( m_eMode == Mode.ForceAllClear )
		{
			// Force clear bonus shows a single kind of reward, force tickets.
			GameObject	objTitle = this.gameObject.FindFromNameInChild ("Title");
			objTitle.ChangeText("強行戦クリア回数ボーナス");

			// 報酬数のテーブル用意
			int[]	a_reward_value;
			a_reward_value = new int[(int)E_REWARD_KIND.Num];
			a_reward_value[(int)E_REWARD_KIND.PreciosStones] = 0;
			a_reward_value[(int)E_REWARD_KIND.EmployTicket] = 0;
			a_reward_value[(int)E_REWARD_KIND.SearchTicket] = 0;
			a_reward_value[(int)E_REWARD_KIND.Credit] = 0;
			a_reward_value[(int)E_REWARD_KIND.FriendPoint] = 0;
			a_reward_value[(int)E_REWARD_KIND.Energy] = 0;
			a_reward_value[(int)E_REWARD_KIND.Cost] = 0;
			a_reward_value[(int)E_REWARD_KIND.Friend] = 0;
			// One ticket per clear beyond the first, capped at five: clear counts 1, 4 and 10 give
			// 0, 3 and 5. At 0 or below no row is shown and m_nEnableRewardNum is 1.
			a_reward_value[(int)E_REWARD_KIND.ForcePoint] = Mathf.Min(GameData.Instance.forceEventData.nClearCount - 1, 5);

			// 報酬を表示する
			int	nIndex;
			int	nRewardIndex	= 1;

			for( nIndex = 0; nIndex < (int)E_REWARD_KIND.Num; ++nIndex )
			{
				if( a_reward_value[nIndex] > 0 )
				{
					//------------------------------------
					// 報酬表示モジュールを取得する
					this.gameObject.FindFromNameInChildWithCache("RewardMarker"+nRewardIndex, ref aObjRewardMarker[nRewardIndex - 1]);
					// 報酬アイコンテクスチャー入力
					if(a_icon_type[nIndex] != SpriteCorrecter.SpriteID.Icon_None)
					{
						aObjRewardMarker[nRewardIndex - 1].SetActive(true);
						SpriteRenderer	spr = (SpriteRenderer)( aObjRewardMarker[nRewardIndex - 1].GetComponent<Renderer>() );
						spr.sprite = SpriteCorrecter.GetSprite(a_icon_type[nIndex]);
					}
					else
					{
						aObjRewardMarker[nRewardIndex - 1].SetActive(false);
					}

					//------------------------------------
					// 名称モジュールを取得する
					this.gameObject.FindFromNameInChildWithCache("RewardName"+nRewardIndex, ref aObjRewardName[nRewardIndex - 1]);
					// 名称入力
					aObjRewardName[nRewardIndex - 1].ChangeText(a_reward_name[nIndex]);
					aObjRewardName[nRewardIndex - 1].SetActive(true);
					//------------------------------------
					// パラメータ
					this.gameObject.FindFromNameInChildWithCache("RewardParam"+nRewardIndex, ref aObjRewardParam[nRewardIndex - 1]);
					// 名称入力
					aObjRewardParam[nRewardIndex - 1].ChangeText("+"+a_reward_value[nIndex].ToString("N0"));
					aObjRewardParam[nRewardIndex - 1].SetActive(true);

					this.gameObject.FindFromNameInChildWithCache("Reward"+nRewardIndex, ref aObjReward[nRewardIndex - 1]);

					AddAnimation(aObjReward[nRewardIndex - 1], fStartWait + fRewardAnimeDelay * nRewardIndex);

					nRewardIndex++;
				}
			}

			// 報酬が一つもないとは考えにくいけど一応
			m_nEnableRewardNum = nRewardIndex;
			for( ; (nRewardIndex <= (int)E_REWARD_KIND.Num) && (nRewardIndex <= aObjRewardMarker.Length); ++nRewardIndex )
			{
				this.gameObject.FindFromNameInChildWithCache("RewardMarker"+nRewardIndex, ref aObjRewardMarker[nRewardIndex - 1]).SetActive(false);
				this.gameObject.FindFromNameInChildWithCache("RewardName"+nRewardIndex, ref aObjRewardName[nRewardIndex - 1]).SetActive(false);
				this.gameObject.FindFromNameInChildWithCache("RewardParam"+nRewardIndex, ref aObjRewardParam[nRewardIndex - 1]).SetActive(false);
			}
		}
		
		// Cancel is disabled for the whole reveal; OnUpdate enables it every frame once the state
		// reaches Num.
		this.gameObject.FindFromNameInChildWithCache("Cancel", ref objStartButton);
		KTUIButton	buttonscriptCancel = objStartButton.GetComponent<KTUIButton>();
		buttonscriptCancel.SetButtonDisableOnly();

		SoundManager.Instance.PlaySE(SE_ClearBonusOpenWindow );
	}

	// 更新
	protected override void OnUpdate()
	{
		// 親のメソッド呼び出し
		base.OnUpdate();

		switch(m_eState)
		{
		case State.StartAnime:
            // With an AnimationShow on this object, the opening effect starts once its show
            // animation finishes; m_bStartAnime records that one was seen, so if it is gone on a
            // later frame the effect starts then. If none is ever seen, the state stays at
            // StartAnime.
            AnimationShow showAnimation = this.gameObject.GetComponent<AnimationShow>();
            if(showAnimation != null)
            {
                m_bStartAnime = true;
                if(showAnimation.GetStatus().isFinish)
                {
                    ShowEffect();
                }
            }
            else
            {
                if(m_bStartAnime == true)
                {
                    ShowEffect();
                }
            }
			break;

		case State.StartAnimeWait:
			// Waits fStartWait (0.4 s) after the opening effect before the reward rows phase.
			m_fTime += GameMath.DeltaTime();
			if(m_fTime >= fStartWait)
			{
				m_eState = State.RewardAnime;
				m_fTime = 0f;
			}
			break;

		case State.RewardAnime:
			// With three shown rows m_nEnableRewardNum is 4, so this waits 0.4 + 0.8 = 1.2 s; time
			// is only added on frames that do not pass the check.
			if(m_fTime >= fStartWait + fRewardAnimeDelay*m_nEnableRewardNum)
			{
                m_eState = State.DropAnime;
                m_fTime = 0f;
			}
			else
			{
				m_fTime += GameMath.DeltaTime();
			}
			break;

		case State.DropAnime:
			// Skips entries not shown in this mode before comparing with the total, so hidden
			// entries cost no frame and no delay.
			m_nAnimeCount = GetDropNextIndex(m_nAnimeCount);
			if(m_nAnimeCount< brd.GetTotalCount(eDropType))
			{
				m_fTime += GameMath.DeltaTime();
				// After the first reveal, a drop opens only when fStartWait has passed since the
				// last one, any rarity effect has finished and no dialog is open. m_fTime keeps
				// counting while a dialog is open, so the next drop can follow as soon as it
				// closes.
				if( m_bFirstDrop ||
					(m_fTime >= fStartWait && 
						((statusAnimation != null && statusAnimation.isFinish) || (statusAnimation == null))
					&& !m_bWait))
				{
					m_bFirstDrop = false;
					// Cleared so OpenDropItem may start a new rarity effect for this drop.
					statusAnimation = null;
					m_fTime = 0.0f;
					OpenDropItem(m_nAnimeCount);
					m_nAnimeCount++;
				}
			}
			else
			{
				// While a dialog from the last drop is still open, the state is kept and this
				// branch repeats every frame; ShowWarGodTicketMessage runs once on leaving.
				if(!m_bWait)
				{
					m_fTime = 0f;
					m_eState = State.Num;
					ShowWarGodTicketMessage();
				}
			}
			break;

		default:
			// Runs every frame once the state is Num: hides the shortcut and enables Cancel.
			this.gameObject.FindFromNameInChildWithCache("Button_Shortcut", ref objShortcutButton);
			objShortcutButton.SetActive(false);

			this.gameObject.FindFromNameInChildWithCache("Cancel", ref objStartButton);
			KTUIButton	buttonscriptCancel = objStartButton.GetComponent<KTUIButton>();
			buttonscriptCancel.enable = true;
			break;
		}
	}

	/// <summary>
	/// Spawns the opening effect under this panel at a fixed local offset and 1/100 scale, plays
	/// its sound, and hands over to StartAnimeWait with the timer at zero.
	/// </summary>
	void ShowEffect()
	{
		objectEffect = Instantiate( PrefabEffect ) as GameObject;
		objectEffect.transform.parent = this.transform;
		objectEffect.transform.localPosition = new Vector3( 0f, 5.0f, 1f );
		objectEffect.transform.localScale = new Vector3( 0.01f, 0.01f, 1f );
		objectEffect.SetLayerChildAll(this.gameObject, 0);
        SoundManager.Instance.PlaySE(SE_ClearBonus);
        m_eState = State.StartAnimeWait;
        m_fTime += GameMath.DeltaTime();
        m_fTime = 0f;
	}

	/// <summary>
	/// Adds an AnimationSlide that starts after fTime seconds, runs for fRewardAnimeLength and
	/// slides by 6.4 units along x with the scroll sound, then calls UpdateProcess once at setup.
	/// </summary>
	AnimationSlide AddAnimation(GameObject obj, float fTime)
	{
		AnimationSlide scriptAnime = obj.AddComponent<AnimationSlide>();
		scriptAnime.animeDelay = fTime;
		scriptAnime.animeLength = fRewardAnimeLength;
		scriptAnime.posAnime = new Vector2(6.4f, 0f);
		scriptAnime.se_Slide = SE_ID.Global_Scroll;
		scriptAnime.UpdateProcess();
		return scriptAnime;
	}

	/// <summary>
	/// Forces an unfinished slide on obj to its end; objects without an AnimationSlide, or with one
	/// already finished, are left as they are.
	/// </summary>
	void FinishAnimation(GameObject obj)
	{
		AnimationSlide scriptAnime = obj.GetComponent<AnimationSlide>();
		if(scriptAnime != null && scriptAnime.isFinish == false)
		{
			scriptAnime.FinishAnime();
		}
	}

	/// <summary>
	/// Used by the shortcut to end reward row slides early: it looks up children named "Reward"
	/// plus i for i from 0 to m_nEnableRewardNum - 1, caches them in slot i and skips any that are
	/// missing.
	/// </summary>
	void SetAnimationEnd()
	{
		// 報酬を表示する
		for(int i = 0; i < m_nEnableRewardNum; ++i)
		{
			if(i < aObjReward.Length)
			{
				this.gameObject.FindFromNameInChildWithCache("Reward"+i, ref aObjReward[i]);
				if(aObjReward[i] != null)
				{
					FinishAnimation(aObjReward[i]);
				}
			}
		}
	}

    // このdropIndexを表示する？
	bool IsShowDropType(int nType)
	{
        // Mirrors eDropType below: a drop is revealed only if its recorded type equals the mode's
        // drop type, and nothing is revealed in ForceAllClear mode.
        switch (m_eMode)
        {
		case Mode.ClearBonus:		if(nDungeonEventRewardID > 0){ return nType == (int)BattleReportData.DropType.OneShot_Event; }else{ return nType == (int)BattleReportData.DropType.OneShot; }	//基本報酬
		case Mode.TreasureEnemy:	return nType == (int)BattleReportData.DropType.Treasure;	//トレ敵
		case Mode.FirstSClear:		return nType == (int)BattleReportData.DropType.FirstSClear;	//S評価初回報酬
		case Mode.ForceAllSClear:	return nType == (int)BattleReportData.DropType.ForceAllSClear;	//全SS報酬
		case Mode.ForceAllClear:	return false;	//強行クリア報酬
		case Mode.Trophy:			return nType == (int)BattleReportData.DropType.Trophy;	 //報道報酬
		case Mode.WarGod:			return nType == (int)BattleReportData.DropType.WarGod;	 //神獲得
		case Mode.Clear:			return nType == (int)BattleReportData.DropType.Clear;	 //クリア報酬
        }    
        return false;
	}

	/// <summary>
	/// Drop type passed to every count and index query on brd; ForceAllClear and unknown modes give
	/// DropType.None.
	/// </summary>
	BattleReportData.DropType eDropType
	{get{
		switch(m_eMode)
		{
		case Mode.ClearBonus:		if(nDungeonEventRewardID > 0){ return BattleReportData.DropType.OneShot_Event; }else{ return BattleReportData.DropType.OneShot; }	//基本報酬
		case Mode.TreasureEnemy:	return BattleReportData.DropType.Treasure;	//トレ敵
		case Mode.FirstSClear:		return BattleReportData.DropType.FirstSClear;	//S評価初回報酬
		case Mode.ForceAllSClear:	return BattleReportData.DropType.ForceAllSClear;	//全SS報酬
		case Mode.ForceAllClear:	return BattleReportData.DropType.None;	//強行クリア報酬
		case Mode.Trophy:			return BattleReportData.DropType.Trophy;	 //報道報酬
		case Mode.WarGod:			return BattleReportData.DropType.WarGod;	 //神獲得
		case Mode.Clear:			return BattleReportData.DropType.Clear;	 //クリア報酬
		}    
		return BattleReportData.DropType.None;
	}}

	// 次のドロップを表示する
	private int GetDropNextIndex(int nOpenIndex)
	{
		// In WarGod mode an index below the war god count is returned as is, since every war god
		// is shown; past that the player and item scan below runs with the WarGod drop type.
		if(m_eMode == Mode.WarGod)
		{
			int nWarGodCount = brd.GetWarGodCount(eDropType);
			if(nOpenIndex < nWarGodCount)
			{
				return nOpenIndex;
			}
		}
		// Shared index space: 0 to nCount - 1 are players and nCount onward are items. For players
		// with unique IDs 0 and 5 and one shown item, a call with 0 returns 1 and a call with 2
		// returns 2.
		int nCount = brd.GetPlayerCount(eDropType);
		int nCountItem = brd.GetItemCount(eDropType);
		int nIndex;
		for(nIndex = nOpenIndex; 
			nIndex < (nCount + nCountItem);
			++nIndex
		)
		{
			if(nIndex < nCount)
			{
				// Playerの場合
				int nPlayerIndex = brd.GetPlayerIndex(eDropType,nIndex);
				uint unPlayerUniqueID = brd.aunPlayerUniqueID[nPlayerIndex];
				if(unPlayerUniqueID > 0 &&
					IsShowDropType(brd.anPlayerDropType[nPlayerIndex])
				){
					return nIndex;
				}
			}
			else
			{
				// Itemの場合
				int nItemIndex = brd.GetItemIndex(eDropType,nIndex - nCount);
				uint unItemUniqueID = brd.aunItemUniqueID[nItemIndex];
				if(unItemUniqueID > 0 &&
					IsShowDropType(brd.anItemDropType[nItemIndex])
				){
					return nIndex;
				}
			}
		}
		// With no later shown entry this is nCount + nCountItem, or nOpenIndex itself if it was
		// already past the end.
		return nIndex;
	}

	// ドロップアイテムを表示する
	void OpenDropItem(int nOpenIndex, bool isSkip=false)
	{
		// nOpenIndex is the shared drop index from GetDropNextIndex. The loops below walk every
		// entry and fire on the shown one whose index matches.
		if(m_eMode == Mode.WarGod)
		{
			// War gods are matched by position; nCheck advances on every pass, so it always equals
			// nIndex.
			int nCount = brd.GetWarGodCount(eDropType);
			// Playerを表示する
			int nIndex;
			int nCheck = 0;
			for(nIndex = 0; nIndex < nCount; ++nIndex)
			{
				if(nCheck == nOpenIndex)
				{
					// Created far off screen at x = -10000 and placed by the list; the name
					// "WarGodFrame" plus position is what ShowStatus searches for.
					GameObject obj = (GameObject)Instantiate( warGodDropListItem , new Vector3( -10000f, 0.0f, 0.0f ), Quaternion.identity );
					obj.name = "WarGodFrame"+(nIndex+1);
                    KTUIListBox.ReplaceButtonWithListButton(obj, this.gameObject);
					WarGodFrame frame = obj.GetComponent<WarGodFrame>();
					frame.itemData = ConstData.Instance.warGodData[brd.anWarGodID[nOpenIndex]];

                    // Counts later entries for the same god whose ticket is 0 or less and passes
                    // that as the demote level. For IDs 7, 7, 7 with tickets 0, 0, 3, opening
                    // index 0 gives 1, because index 2 has a ticket.
                    int nTicketItemCount = 0;
                    for (int i = nOpenIndex + 1; i < nCount; ++i)
                    {
                        if (brd.anWarGodID[nOpenIndex] == brd.anWarGodID[i])
                        {
                            if (brd.anWarGodTicket[i] <= 0)
                            {
                                ++nTicketItemCount;
                            }
                        }
                    }
                    frame.SetDemoteLevel(nTicketItemCount);
                    warGodDropListUI.AddListItem( obj );
					this.gameObject.FindFromNameInChildWithCache("DropWarGodNum", ref objDropWarGodNum);
					objDropWarGodNum.ChangeText((++nDropWarGodCount).ToString());
					if(isSkip == false) { warGodDropListUI.ScrollToEnd(); }
                    obj.Open2(SE_ID.None);
					// SE
                    SoundManager.Instance.PlaySE(SE_Open);
					Vector3 p = obj.transform.position;

					// The open effect is added only when the new frame's world x lies between -10
					// and 10; frames placed outside that band get none.
					if(p.x < 10f && p.x > -10f)
					{
						objectEffect = Instantiate( PrefabOpenEffect ) as GameObject;
						objectEffect.transform.parent = obj.transform;
						objectEffect.transform.localPosition = new Vector3( 0f, 0f, 0f );
						objectEffect.transform.localScale = new Vector3( 0.01f, 0.01f, 1f );
						objectEffect.SetLayerChildAll(this.gameObject, 0);
					}
					if(isSkip == false)
					{
						//神をダイアログで表示する
						Transform	trParent = this.transform;
						// A god at level 0 in the player's data gets a status dialog, which
						// becomes the effect's parent and pauses the sequence through m_bWait.
						if(WarGodDataExtension.Get(GameData.Instance.warGodData,brd.anWarGodID[nOpenIndex]) != null && 
						   WarGodDataExtension.Get(GameData.Instance.warGodData,brd.anWarGodID[nOpenIndex]).nLevel == 0)
						{
							WarGodStatus	warGodstatus = KTUIRoot.WarGodStatus( WarGodDataExtension.Get(GameData.Instance.warGodData,brd.anWarGodID[nOpenIndex]) , false , this.gameObject , false, false);
							warGodstatus.gameObject.Open( SE_ID.Default );
							trParent = warGodstatus.transform;
							m_bWait = true;
						}
						// At most one rarity effect runs at a time; its status is stored so
						// DropAnime waits for it to finish.
						if(statusAnimation == null)
						{
							GameObject objRareEffect = Instantiate( PrefabGetWarGodEffect ) as GameObject;
							objRareEffect.transform.parent = trParent;
							objRareEffect.transform.localPosition = new Vector3( 0f, 0f, 1f );
							objRareEffect.transform.localScale = new Vector3( 0.01f, 0.01f, 1f );
							EffectSpriteStudio	effect = objRareEffect.AddComponent<EffectSpriteStudio>();
							effect.nLoopCount = 1;
							effect.nSortingLayerOffset = 100;
							SetSortingLayer	sortingOrder = objRareEffect.AddComponent<SetSortingLayer>();
							sortingOrder.OrderInLayer = 100;
							SoundManager.Instance.PlaySE( seRare3 );
							statusAnimation = effect.GetStatus();
						}
					}
				}
				++nCheck;
			}
		}
		else
		{
			int nCount = brd.GetPlayerCount(eDropType);
			int nCountItem = brd.GetItemCount(eDropType);
			// Playerを表示する
			int nIndex;
			int nCheck = 0;
			for(nIndex = 0; nIndex < nCount; ++nIndex)
			{
				// A player is a candidate only with a non-zero unique ID and a drop type for this
				// mode, and only the one at position nOpenIndex is built.
				int nPlayerIndex = brd.GetPlayerIndex(eDropType,nIndex);
				uint unPlayerUniqueID = brd.aunPlayerUniqueID[nPlayerIndex];
				if(unPlayerUniqueID > 0 &&
					IsShowDropType(brd.anPlayerDropType[nPlayerIndex])
				){
					if(nIndex == nOpenIndex)
					{
						GameObject obj = (GameObject)Instantiate( playerDropListItem , new Vector3( -10000f, 0.0f, 0.0f ), Quaternion.identity );
						obj.name = "PlayerFrameSN"+(nIndex+1);
						KTUIListBox.ReplaceButtonWithListButton(obj, this.gameObject);
						PlayerFrameSN frame = obj.GetComponent<PlayerFrameSN>();
						// The frame shows the player looked up from current game data by unique
						// ID, not a copy held by the report.
						PlayerData player = PlayerDataArrayExtension.GetPlayerFromUniqueID(GameData.Instance.playerData, unPlayerUniqueID);
						frame.SetBattleDropItemParts(true);
						frame.playerData = player;
						bool	isNew = brd.aisPlayerNew[nPlayerIndex];
						frame.SetNew(isNew);
						frame.objSelectedText.SetActive(false);
						frame.objSelected.SetActive(false);
						frame.objDisableText.SetActive(false);
						frame.objDisabler.SetActive(false);
						playerDropListUI.AddListItem( obj );
						this.gameObject.FindFromNameInChildWithCache("DropPlayerNum", ref objDropPlayerNum);
						objDropPlayerNum.ChangeText((++nDropPlayerCount).ToString());
						if(isSkip == false) { playerDropListUI.ScrollToEnd(); }
						obj.Open2( SE_ID.None );
						// SE
						SoundManager.Instance.PlaySE( SE_Open );
						Vector3 p = obj.transform.position;

						if(p.x < 10f && p.x > -10f)
						{
							objectEffect = Instantiate( PrefabOpenEffect ) as GameObject;
							objectEffect.transform.parent = obj.transform;
							objectEffect.transform.localPosition = new Vector3( 0f, 0f, 0f );
							objectEffect.transform.localScale = new Vector3( 0.01f, 0.01f, 1f );
							objectEffect.SetLayerChildAll(this.gameObject, 0);
						}
						if(isSkip == false)
						{
							//隊員が新規ならダイアログで表示する
							Transform	trParent = this.transform;
							// A new player opens a status dialog and pauses the sequence; a rarity
							// 3 or 4 player also gets its star effect, placed on the dialog when
							// one was opened.
							if(isNew == true)
							{
								PlayerStatus	playerstatus = KTUIRoot.PlayerStatus( player , false , false , 0, this.gameObject, true, false );
								trParent = playerstatus.transform;
								m_bWait = true;
							}
							if( player.nRare == 3 &&
								statusAnimation == null)
							{
								GameObject objRareEffect = Instantiate( PrefabGacyaStar3Effect ) as GameObject;
								objRareEffect.transform.parent = trParent;
								objRareEffect.transform.localPosition = new Vector3( 0f, 0f, 1f );
								objRareEffect.transform.localScale = new Vector3( 0.01f, 0.01f, 1f );
								EffectSpriteStudio	effect = objRareEffect.AddComponent<EffectSpriteStudio>();
								effect.nLoopCount = 1;
								effect.nSortingLayerOffset = 100;
								SetSortingLayer	sortingOrder = objRareEffect.AddComponent<SetSortingLayer>();
								sortingOrder.OrderInLayer = 100;
								SoundManager.Instance.PlaySE( seRare3 );
								statusAnimation = effect.GetStatus();
							}else if( player.nRare == 4 &&
								statusAnimation == null){
								GameObject objRareEffect = Instantiate( PrefabGacyaStar4Effect ) as GameObject;
								objRareEffect.transform.parent = trParent;
								objRareEffect.transform.localPosition = new Vector3( 0f, 0f, 1f );
								objRareEffect.transform.localScale = new Vector3( 0.01f, 0.01f, 1f );
								EffectSpriteStudio	effect = objRareEffect.AddComponent<EffectSpriteStudio>();
								effect.nLoopCount = 1;
								effect.nSortingLayerOffset = 100;
								// Only the rarity 4 effect is set up to end on a click.
								effect.EnableClickEnd();
								SetSortingLayer	sortingOrder = objRareEffect.AddComponent<SetSortingLayer>();
								sortingOrder.OrderInLayer = 100;
								SoundManager.Instance.PlaySE( seRare4 );
								statusAnimation = effect.GetStatus();
							}
						}
					}
					++nCheck;
				}

			}
			//次にアイテムを表示する
			nCheck = 0;
			for(nIndex = 0; nIndex < nCountItem; ++nIndex)
			{
				// Itemの場合
				int nItemIndex = brd.GetItemIndex(eDropType,nIndex);
				uint unItemUniqueID = brd.aunItemUniqueID[nItemIndex];
				if(unItemUniqueID > 0 &&
				   IsShowDropType(brd.anItemDropType[nItemIndex])
				){
					// Item positions follow all player positions in the shared index, so nCount is
					// added to the item's index.
					if(nIndex + nCount == nOpenIndex)
					{
						// Item types of 2 or less use the equipment frame and equipment data;
						// larger types use the consumable frame, with the unique ID passed as the
						// consumable ID.
						if(brd.anItemType[nItemIndex] <= 2)
						{
							GameObject obj = (GameObject)Instantiate( equipDropListItem , new Vector3( -10000f, 0.0f, 0.0f ), Quaternion.identity );
							obj.name = "EquipItemFrame_SS"+(nIndex+1);
							KTUIListBox.ReplaceButtonWithListButton(obj, this.gameObject);
							EquipItemFrame_SS frame = obj.GetComponent<EquipItemFrame_SS>();
							frame.equipItemData = ItemDataArrayExtension.GetItemFromUniqueID(GameData.Instance.equipItemData, unItemUniqueID);
							frame.buttonScript = obj.GetComponent<KTUIListButton>();
							frame.SetNew(brd.aisItemNew[nItemIndex]);
							// Items that hit the holding limit are shown disabled with the limit
							// label.
							if(brd.aisItemLimit[nItemIndex])
							{
								frame.Disable("所持\n上限".Localize());
							}
							itemDropListUI.AddListItem( obj );
							this.gameObject.FindFromNameInChildWithCache("DropItemNum", ref objDropItemNum);
							objDropItemNum.ChangeText((++nDropItemCount).ToString());
							if(isSkip == false) { itemDropListUI.ScrollToEnd(); }
							obj.Open2( SE_ID.None );
							// SE
							SoundManager.Instance.PlaySE( SE_Open );
							Vector3 p = obj.transform.position;

							if(p.x < 10f && p.x > -10f)
							{
								objectEffect = Instantiate( PrefabOpenEffect ) as GameObject;
								objectEffect.transform.parent = obj.transform;
								objectEffect.transform.localPosition = new Vector3( 0f, 0f, 0f );
								objectEffect.transform.localScale = new Vector3( 0.01f, 0.01f, 1f );
								objectEffect.SetLayerChildAll(this.gameObject, 0);
							}
							// Only a new item opens a dialog and pauses the sequence; items never
							// get a rarity effect.
							if(isSkip == false && brd.aisItemNew[nItemIndex])
							{
								//新規ならダイアログで表示する
								KTUIRoot.ItemStatus( ItemDataArrayExtension.GetItemFromUniqueID( GameData.Instance.equipItemData ,unItemUniqueID) ,this.gameObject, true, true);
								m_bWait = true;
							}
						}
						else
						{
							GameObject obj = (GameObject)Instantiate( consumableDropListItem , new Vector3( -10000f, 0.0f, 0.0f ), Quaternion.identity );
							obj.name = "ConsumableFrame_SS"+(nIndex+1);
							KTUIListBox.ReplaceButtonWithListButton(obj, this.gameObject);
							ConsumableFrame_SS frame = obj.GetComponent<ConsumableFrame_SS>();
							ConsumableData consumabledata =  ConsumableDataArrayExtension.GetConsumableItem(GameData.Instance.consumableData, (int)unItemUniqueID);
							frame.consumableData = consumabledata;
							frame.buttonScript = obj.GetComponent<KTUIListButton>();
							frame.SetNew(brd.aisItemNew[nItemIndex]);
							// The count shown comes from the report entry, not from the consumable
							// data.
							frame.SetNum(brd.anItemNum[nItemIndex]);
							if(brd.aisItemLimit[nItemIndex])
							{
								frame.Disable("所持\n上限".Localize());
							}
							itemDropListUI.AddListItem( obj );
							this.gameObject.FindFromNameInChildWithCache("DropItemNum", ref objDropItemNum);
							objDropItemNum.ChangeText((++nDropItemCount).ToString());
							if(isSkip == false) { itemDropListUI.ScrollToEnd(); }
							obj.Open2( SE_ID.None );
							// SE
							SoundManager.Instance.PlaySE( SE_Open );
							Vector3 p = obj.transform.position;

							if(p.x < 10f && p.x > -10f)
							{
								objectEffect = Instantiate( PrefabOpenEffect ) as GameObject;
								objectEffect.transform.parent = obj.transform;
								objectEffect.transform.localPosition = new Vector3( 0f, 0f, 0f );
								objectEffect.transform.localScale = new Vector3( 0.01f, 0.01f, 1f );
								objectEffect.SetLayerChildAll(this.gameObject, 0);
							}
							if(isSkip == false && brd.aisItemNew[nItemIndex])
							{
								//新規ならダイアログで表示する
								KTUIRoot.ItemStatusConstData( consumabledata.consumable ,this.gameObject, false);
								m_bWait = true;
							}
						}
					}
					++nCheck;
				}
			}
		}
	}

	// ドロップ表示を終わりまで表示する
	void SetDropEnd()
	{
		// Stops list scrolling, then opens every remaining index with isSkip set, so no dialogs,
		// rarity effects or scrolling happen; indexes of hidden entries match nothing in
		// OpenDropItem. The ticket message follows as at the normal end.
		playerDropListUI.StopScroll();
		itemDropListUI.StopScroll();
		warGodDropListUI.StopScroll();
		for(int nIndex = m_nAnimeCount; nIndex < brd.GetTotalCount(eDropType) ; ++nIndex)
		{
			OpenDropItem(nIndex,true);
		}
		ShowWarGodTicketMessage();
	}


	void ShowWarGodTicketMessage()
	{
		// Only in WarGod mode: per-god tickets are summed first; if that sum is not positive the
		// report-level nWarGodTicket is shown instead, and nothing is shown when both are 0 or
		// less. The message runs as a coroutine on this object.
		if(m_eMode == Mode.WarGod)
		{
			int nTotalWarGodTicket = 0;
			for(int i = 0; i < brd.GetWarGodCount(eDropType); ++i)
			{
				nTotalWarGodTicket += brd.anWarGodTicket[i];
			}
			if(nTotalWarGodTicket > 0)
			{
				KTUIYesNo.Blocked blockedScript = new KTUIYesNo.Blocked();
				StartCoroutine(blockedScript.Message(string.Format("神珠レベルが最大のため、\n代わりに勾玉{0}個を\n獲得しました。".Localize(), nTotalWarGodTicket), null, false));
			}
            else if (brd.nWarGodTicket > 0)
            {
                KTUIYesNo.Blocked blockedScript = new KTUIYesNo.Blocked();
                StartCoroutine(blockedScript.Message(string.Format("神珠レベルが最大のため、\n代わりに勾玉{0}個を\n獲得しました。".Localize(), brd.nWarGodTicket), null, false));
            }
		}
	}

    /// <summary>
    /// Called when a player status dialog closes: clears the wait and marks the current effect
    /// finished, so DropAnime may open the next drop once fStartWait has passed.
    /// </summary>
    public void OnPlayerStatusExit()
    {
        m_bWait = false;
		if( statusAnimation != null ){ statusAnimation.isFinish = true; }
    }

	/// <summary>
	/// Same as OnPlayerStatusExit, for item dialogs.
	/// </summary>
	public void OnItemStatusExit()
	{
		m_bWait = false;
		if( statusAnimation != null ){ statusAnimation.isFinish = true; }
	}

	/// <summary>
	/// Same as OnPlayerStatusExit, for war god dialogs.
	/// </summary>
	public void OnWarGodStatusExit()
	{
		m_bWait = false;
		if( statusAnimation != null ){ statusAnimation.isFinish = true; }
	}

	/// <summary>
	/// Opens the status list for the frame named name. For players, items and war gods in turn, it
	/// collects the data of every existing frame, looked up by name at positions 1 to the drop
	/// count, and opens that list with the selected entry; a name that matches no frame of a kind
	/// opens nothing for it.
	/// </summary>
	void
	ShowStatus(string name)
	{
		//プレイヤーの処理
		int nSearch = 0;
		PlayerData playerSelectedData = null;
		System.Collections.Generic.List<PlayerData> playerList = new System.Collections.Generic.List<PlayerData>();
		
		for(nSearch=0;nSearch<brd.GetPlayerCount(eDropType); nSearch++)
		{
			this.gameObject.FindFromNameInChildWithCache("PlayerFrameSN"+(nSearch+1), ref aObjPlayerList[nSearch]);
			
			if( aObjPlayerList[nSearch] != null )
			{
				PlayerFrameSN scriptframe = aObjPlayerList[nSearch].GetComponent<PlayerFrameSN>();
				
				if(scriptframe.playerData != null)
				{
					playerList.Add(scriptframe.playerData);
					if(name == string.Format("PlayerFrameSN{0}", nSearch + 1))
					{
						playerSelectedData = scriptframe.playerData;
					}
				}
			}					
		}	
		if(playerSelectedData != null)
		{
			KTUIRoot.PlayerStatusList( playerList.ToArray() , playerSelectedData, false , false, 0, gameObject, -1, false, false);					
		}
		playerList.Clear();

		//アイテムの処理
		EquipItemData itemSelectedData = null;
		// -1 means no consumable is selected; an equipment selection takes precedence over it.
		int consumableSelectedItemId = -1;
		System.Collections.Generic.List<JointItemData> itemList = new System.Collections.Generic.List<JointItemData>();
		for(nSearch=0;nSearch<brd.GetItemCount(eDropType); nSearch++)
		{
			this.gameObject.FindFromNameInChildWithCache("EquipItemFrame_SS"+(nSearch+1), ref aObjEquipItemList[nSearch]);
			if( aObjEquipItemList[nSearch] != null )
			{
				EquipItemFrame_SS scriptframe = aObjEquipItemList[nSearch].GetComponent<EquipItemFrame_SS>();
				
				if(scriptframe.equipItemData != null)
				{
					// Equipment and consumables share one list in position order, with the
					// equipment frame first when both exist at one position.
					itemList.Add(new JointItemData(scriptframe.equipItemData, true));
					if(name == string.Format("EquipItemFrame_SS{0}", nSearch + 1))
					{
						itemSelectedData = scriptframe.equipItemData;
					}
				}					
			}
			this.gameObject.FindFromNameInChildWithCache("ConsumableFrame_SS"+(nSearch+1), ref aObjConsumableList[nSearch]);
			if( aObjConsumableList[nSearch] != null )
			{
				ConsumableFrame_SS scriptframe = aObjConsumableList[nSearch].GetComponent<ConsumableFrame_SS>();
				
				if(scriptframe.consumableData != null)
				{
					itemList.Add(new JointItemData(ConstData.Instance.consumablesData[scriptframe.consumableData.nID]));
					if(name == string.Format("ConsumableFrame_SS{0}", nSearch + 1))
					{
						consumableSelectedItemId = scriptframe.consumableData.nID;
					}
				}					
			}
		}
		if(itemSelectedData != null)
		{
			KTUIRoot.ItemStatusList( itemList.ToArray() , itemSelectedData, gameObject );					
		}
		else if(consumableSelectedItemId >= 0)
		{
			KTUIRoot.ItemStatusList( itemList.ToArray() , ConstData.Instance.consumablesData[consumableSelectedItemId] , gameObject );					
		}

		//神の処理
		WarGodData warGodSelected = null;
		System.Collections.Generic.List<WarGodData> warGodList = new System.Collections.Generic.List<WarGodData>();
		for(nSearch = 0; nSearch < brd.GetWarGodCount(eDropType); ++nSearch)
		{
			this.gameObject.FindFromNameInChildWithCache("WarGodFrame"+(nSearch+1), ref aObjWarGodList[nSearch]);
			
			if( aObjWarGodList[nSearch] != null )
			{
                WarGodFrame scriptframe = aObjWarGodList[nSearch].GetComponent<WarGodFrame>();
				
				if(scriptframe.itemData != null)
				{
					// Gods are re-read from current game data, while players above use the data
					// held by their frames.
					warGodList.Add(WarGodDataExtension.Get(GameData.Instance.warGodData, scriptframe.itemData.id));
					if(name == string.Format("WarGodFrame{0}", nSearch + 1))
					{
						warGodSelected = WarGodDataExtension.Get(GameData.Instance.warGodData, scriptframe.itemData.id);
					}
				}				
			}
		}	
		if(warGodSelected != null)
		{
			KTUIRoot.WarGodStatusList( warGodList.ToArray() , warGodSelected, true , gameObject );					
		}
		warGodList.Clear();
	}

	// ボタン通知
	public void
	OnPushButton(string name)
	{
		// Status dialogs open on a press only outside DropAnime; OnPushButtonLong opens them in
		// any state.
		if(m_eState != State.DropAnime)
		{
			ShowStatus(name);
		}

		if(name == "Cancel")
		{
			// Cancel forwards at once, while CancelLayer forwards only after the sequence has
			// reached Num.
			objMessageReciever.SendMessage("OnStartButtonNext");
		}
		else if(name == "CancelLayer")
		{
			if(m_eState == State.Num)
			{
				objMessageReciever.SendMessage("OnStartButtonNext");
			}
		}
		else if(name == "Button_Shortcut")
		{
			// Finishes the row slides, opens all remaining drops without dialogs, then jumps to
			// Num so OnUpdate enables Cancel from the next frame.
			SetAnimationEnd();
			SetDropEnd();
			m_eState = State.Num;
			
			this.gameObject.FindFromNameInChildWithCache("Button_Shortcut", ref objShortcutButton);
			objShortcutButton.SetActive(false);
		}
	}

	public void OnPushButtonLong(string name)
	{
		ShowStatus(name);
	}

	// ロック情報変更
	public void
	OnPlayerProtectSet()
	{
		// Re-reads each existing player frame's data from current game data by unique ID and
		// updates its lock icon from the refreshed data.
		int nSearch = 0;

		for(nSearch=0;nSearch<brd.GetPlayerCount(eDropType); nSearch++)
		{
			this.gameObject.FindFromNameInChildWithCache("PlayerFrameSN"+(nSearch+1), ref aObjPlayerList[nSearch]);

			if( aObjPlayerList[nSearch] != null )
			{
				PlayerFrameSN frame = aObjPlayerList[nSearch].GetComponent<PlayerFrameSN>();
				
				if(frame.playerData != null)
				{
					frame.playerData = GameData.Instance.playerData.GetPlayerFromUniqueID(frame.playerData.uniqueID);
					frame.SetRockIcon(frame.playerData.isProtect);
				}
			}					
		}	
	}

	// ロック情報変更
	public void
	OnItemProtectSet()
	{
		// Same refresh for equipment frames; consumable and war god frames are not touched.
		int nSearch = 0;
		
		for(nSearch=0;nSearch<brd.GetItemCount(eDropType); nSearch++)
		{
			this.gameObject.FindFromNameInChildWithCache("EquipItemFrame_SS"+(nSearch+1), ref aObjEquipItemList[nSearch]);
			if( aObjEquipItemList[nSearch] != null )
			{
				EquipItemFrame_SS scriptframe = aObjEquipItemList[nSearch].GetComponent<EquipItemFrame_SS>();
				
				if(scriptframe.equipItemData != null)
				{
					scriptframe.equipItemData = ItemDataArrayExtension.GetItemFromUniqueID( GameData.Instance.equipItemData ,scriptframe.equipItemData.uniqueID);
					scriptframe.SetRockIcon(scriptframe.equipItemData.isProtect);
				}					
			}
		}
	}
}
