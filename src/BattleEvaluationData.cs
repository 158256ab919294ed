/*
 * Collects battle statistics over a dungeon run and turns them into a score and a result from 1 to
 * 6. Init resets every counter and flag. ClearEveryTurn folds per-turn player counters into
 * latched flags. ClearEveryBattle adds per-battle amounts to run totals and latches the
 * attack-style, first-strike and no-move flags. CalcResult reads these fields together with global
 * state from GameWorkData, BattleData, GameData and ConstData, fills the per-Kind arrays, and sums
 * them into nScore. So ClearEveryBattle has to have run for each battle before CalcResult reads
 * the totals and latched flags. RWInside saves and loads the fields in a fixed sequence, while
 * CreateSendData and RecieveData move a subset of them through the nested NetworkData.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Overrides the RWInside, RecieveData and CreateSendData hooks of SavedBaseData. CalcResult also
/// reads the per-player arrays through GameWorkData.Instance.battleEvaluation rather than through
/// this instance.
/// </summary>
public class BattleEvaluationData : SavedBaseData
{
	/// <summary>
	/// Each member except Num is an index into anValue, anEvaluation, anMessageParam1,
	/// anMessageParam2 and ConstData.Instance.battleEvaluationData, and Num sizes those arrays.
	/// RWInside stores anValue and anEvaluation by position, so inserting or reordering members
	/// shifts what saved entries mean and which table row each index reads.
	/// </summary>
	public enum Kind
	{
		/// <summary>
		/// CalcResult never writes this index, so its anValue slot keeps the zero from Init and
		/// adds nothing to nScore.
		/// </summary>
		None,
		TotalTurn,
		RegularNum1,
		RegularNum2,
		RegularNum3,
		DestroyNum,
		SkillNum,
		WeaponNum,
		WeaponUseNum,
		Rensahyouka,
		Tentekiganwougatsu,
		Houendanu,
		Nyushinnowaza,
		Ishairazu,
		Shippujinrai,
		Fukutsunotoushi,
		Manshinsoui,
		Issyoukounarite,
		Heiheibonbon,
		Sonshitetokutore,
		Higaitantoukokoniari,
		NoDamage,
		Formation3Combo,
		Formation4Combo,
		Saigonokousei,
		Zeninkougeki,
		Kanjukutyu,
		Ichibanyari,
		OnlyWeaponAttack,
		OnlySkillAttack,
		Kihonhadaiji,
		Mukizu,
		OneTurnKill,
		NoRecover,
		Fudou,
		Senpenbanka,
		Zetsumyounaichigeki,
		OverKillDamageDouble,
		Nimaruichiekkusu,
		Doujigekiha,
		Fukurodatakiniau,
		Kahogo,
		RegularNum4,
		DungeonPassiveItemUse,
		TotalKill,
		ToppaNum,
		FirstClear,
		DeathPoint,
		RemainPoint,
		OrderPoint,
		SkillUpgrade,
		/// <summary>
		/// Used only as the index that CalcResult fills for the once-only event case; it is not a
		/// boolean flag.
		/// </summary>
		isOnce,
		/// <summary>
		/// Must stay last, because its integer value is the length of every per-Kind array.
		/// </summary>
		Num
	};


	public int			nRegularNum;				//レギュラーメンバー人数
	public int			nSubPlayerNum;				//控えメンバー人数
	public int			nDestroyNum;				//撃破数
	public int			nDestroyNum_NoContinue;		//撃破数（コンティニューなし）
	public int			nEnemyDestroyNum;			//敵撃破数
	public int			nDamage;					//与ダメージ
	public int			nTotalDamage;				//戦闘開始～終了までの与ダメージ
	public int			nRecover;					//スキル回復
	public int			nTotalRecover;				//戦闘開始～終了までのスキル回復
	public int			nDamageEnemy;				//被ダメージ
	public int			nTotalDamageEnemy;			//戦闘開始～終了までの被ダメージ
	/// <summary>
	/// Set by ClearEveryBattle when a battle ends having used weapon attacks and no other kind.
	/// Only Init clears it again, so one such battle is enough for CalcResult to award
	/// OnlyWeaponAttack.
	/// </summary>
	public bool			isOnlyWeaponAttackClear;
	public bool			isWeaponAttack;				//武器攻撃
	/// <summary>
	/// Starts true in Init and is only ever cleared. It stays true only if every battle passed
	/// through ClearEveryBattle used weapon attacks exclusively. The skill and normal Total flags
	/// follow the same rule for their own attack kind.
	/// </summary>
	public bool			isTotalWeaponAttack;		//戦闘開始から終了まで武器攻撃
	public bool			isOnlySkillAttackClear;
	public bool			isSkillAttack;				//スキル攻撃
	public bool			isTotalSkillAttack;			//戦闘開始から終了までスキル攻撃
	public bool			isOnlyNormalAttackClear;
	public bool			isNormalAttack;				//通常攻撃
	public bool			isTotalNormalAttack;		//戦闘開始から終了まで通常攻撃
	/// <summary>
	/// Latched by ClearEveryBattle when a battle ends with nPassedTurn exactly 1. It is never
	/// cleared except by Init.
	/// </summary>
	public bool			isOneTurnKill;				//全滅ターン１
	public bool			isOverKillDamageDouble;
	public bool			isJustKillDamage;
	public bool			is201XDamage;
	/// <summary>
	/// Latched by ClearEveryBattle when any battle ends with nDamage at zero. The flag then holds
	/// for the rest of the run.
	/// </summary>
	public bool			isDamageZero;				//ダメージゼロ
	public bool			isRecoverZero;				//スキル回復ゼロ
	public bool			isNoDrop;					//ドロップ無し
	public bool			isIchibanyariPlayer;		//味方による1番槍達成
	public bool			isIchibanyariEnemy;			//敵襲による1番槍喪失
	public bool			isTotalIchibanyari;
	public bool			isFukurodatakiniau;
	public bool			isKahogo;
	/// <summary>
	/// ClearEveryBattle latches isFudou when this is still true at the end of a battle, and
	/// otherwise sets it back to true for the next battle.
	/// </summary>
	public bool			isNoMove;
	public bool			isFudou;

	public bool			isSenpenbanka;
	/// <summary>
	/// Starts true in Init and is only read by CalcResult, which awards Heiheibonbon while it
	/// remains true.
	/// </summary>
	public bool			isHeiheibonbon;

	public int			nTotalTurn;					//ゲーム開始～ゲーム終了までのターン数
	/// <summary>
	/// ClearEveryBattle compares this with 1 to set isOneTurnKill and then zeroes it, so it covers
	/// a single battle.
	/// </summary>
	public int			nPassedTurn;				//戦闘敗戦開始～終了までのターン数
	public int			nSkillCount;				//スキル発動回数
	public int			nFormation3Combo;
	public int			nFormation4Combo;
	public int			nWeaponNum;					//武器持有数
	public int			nWeaponUseNum;				//武器使用数
	public int			nWeaponComboNum;
	public int			nContinueNum;				//コンティニュー回数
	/// <summary>
	/// CalcResult adds to this and to nRestPlayerNum without zeroing them first, so whatever values
	/// they hold before the call feed the Manshinsoui and Issyoukounarite checks.
	/// </summary>
	public int			nManshinsouiNum;
	public int			nRestPlayerNum;
	public ulong		uAttackPlayerUniqueID;
	public int			nAttackType;
	public int			nDestroyCount;
	public int			nSameTimeDestroyNum;
	public int			nMoveCount;
	public int			nScore;
	public int			nResult;
	public bool			isFirstResultS;
	public ulong[]		auPlayerUniqueID;
	/// <summary>
	/// Counts per player slot within one turn. ClearEveryTurn sets isFukurodatakiniau if any slot
	/// reached 5 and then zeroes every slot.
	/// </summary>
	public int[]		anPlayerDamageCount;
	/// <summary>
	/// Counts per player slot within one turn. ClearEveryTurn sets isKahogo if any slot reached 3
	/// and then zeroes every slot.
	/// </summary>
	public int[]		anPlayerSupportCount;
	public bool[]		aisPlayerAttack;
	/// <summary>
	/// Never reset per turn or per battle. CalcResult awards Higaitantoukokoniari when any slot is
	/// at least 5.
	/// </summary>
	public int[]		anPlayerSkillDamageCount;
	/// <summary>
	/// Points earned for each Kind. CalcResult sums all entries into nScore, so any slot left
	/// non-zero counts toward the total.
	/// </summary>
	public int[]		anValue;
	/// <summary>
	/// Tier from 1 to 6 for the graded kinds, matching point index 0 to 5 in the table. Kinds that
	/// only award the top point leave it at 0.
	/// </summary>
	public int[]		anEvaluation;
	/// <summary>
	/// This array and anMessageParam2 are written only by CalcResult. They are neither saved by
	/// RWInside nor carried in NetworkData.
	/// </summary>
	public int[]		anMessageParam1;
	public int[]		anMessageParam2;
	public ulong		uLastActionPlayer;
	public int			nDestroyBossID;
	public int			nLastDestroyEnemyID;
	public byte			formationComboFlag;
	public int			nToppaNum;

	/// <summary>
	/// Initialized at declaration, so Init can Clear it and RWInside can read and add to it without
	/// allocating. RWInside keeps entries unique and never stores a zero ID when loading.
	/// </summary>
	public List<ulong> deadPlayerUIDs = new List<ulong>();  // 死んだプレイヤーのユニークIDを登録しておく

	public int nEnemyGodDestroyNum;     // 倒した 聖 系の数
	public int nEnemyDemonDestroyNum;   // 倒した 魔 系の数
	public int nEnemyCorpseDestroyNum;  // 倒した 屍 系の数
	public int nEnemyBeastDestroyNum;   // 倒した 獣 系の数

	/// <summary>
	/// This is an instance field, not a constant. Its initializer runs before the constructor body,
	/// so Init already sees 64 when it sizes the destroy lists.
	/// </summary>
	public int ENEMY_DESTROY_ARRAY_MAX = 64;

	/// <summary>
	/// Sentinel that marks unused slots in anEnemyDestroyIDList and anEnemyDestroyNumList.
	/// CreateSendData stops counting at the first slot where either list holds it.
	/// </summary>
	public int ENEMY_DESTROY_ARRAY_NULL;
	/// <summary>
	/// Parallel to anEnemyDestroyNumList, so slot i in both lists describes the same enemy.
	/// CreateSendData sends only the leading run of slots before the first sentinel, so used slots
	/// have to be contiguous from index 0.
	/// </summary>
	public int[] anEnemyDestroyIDList;  // 倒した敵ID
	public int[] anEnemyDestroyNumList; // 倒した敵の数

	//--------------------------------------------------------------
	/*
	 *	コンストラクタ
	 *	@param	none
	 *	@retval	none
	 */
	//--------------------------------------------------------------
	public BattleEvaluationData()
	{
		// RWInside writes into existing arrays without allocating them, so Init must have created
		// them first, which the constructor guarantees.
		Init();
	}

	//--------------------------------------------------------------
	/*
	 *	初期化
	 *	@param	none
	 *	@retval	none
	 */
	//--------------------------------------------------------------
	public void Init()
	{
		nRegularNum				= 0;
		nSubPlayerNum			= 0;
		nDestroyNum				= 0;
		nDestroyNum_NoContinue	= 0;
		nEnemyDestroyNum		= 0;
		nDamage					= 0;
		nTotalDamage			= 0;
		nRecover				= 0;
		nTotalRecover			= 0;
		nDamageEnemy			= 0;
		nTotalDamageEnemy		= 0;
		isOnlyWeaponAttackClear	= false;
		isWeaponAttack			= false;
		// The three Total attack flags start true because ClearEveryBattle can only clear them.
		// They therefore mean "every battle so far", and a run with no finished battles keeps all
		// three true.
		isTotalWeaponAttack		= true;
		isOnlySkillAttackClear	= false;
		isSkillAttack			= false;
		isTotalSkillAttack		= true;
		isOnlyNormalAttackClear	= false;
		isNormalAttack			= false;
		isTotalNormalAttack		= true;
		isOneTurnKill			= false;
		isOverKillDamageDouble	= false;
		isJustKillDamage		= false;
		is201XDamage			= false;
		isDamageZero			= false;
		isRecoverZero			= false;
		// Starts true. CalcResult clears it as soon as it finds any positive drop ID in a cleared
		// round.
		isNoDrop				= true;
		isIchibanyariPlayer		= false;
		isIchibanyariEnemy		= false;
		// Starts true. ClearEveryBattle clears it for good after any battle in which
		// isIchibanyariEnemy was set.
		isTotalIchibanyari		= true;
		isFukurodatakiniau		= false;
		isKahogo				= false;
		isNoMove				= true;
		isFudou					= false;
		isSenpenbanka			= false;
		isHeiheibonbon			= true;
		nTotalTurn				= 0;
		nPassedTurn				= 0;
		nSkillCount				= 0;
		nFormation3Combo		= 0;
		nFormation4Combo		= 0;
		nWeaponNum				= 0;
		nWeaponUseNum			= 0;
		nWeaponComboNum			= 0;
		nContinueNum			= 0;
		nManshinsouiNum			= 0;
		nRestPlayerNum			= 0;
		uAttackPlayerUniqueID	= 0;
		nAttackType				= 0;
		nDestroyCount			= 0;
		nSameTimeDestroyNum		= 0;
		nMoveCount				= 0;
		nScore					= 0;
		nResult					= 0;
		isFirstResultS			= false;
		// The arrays are reallocated on every Init, so references to the old arrays held elsewhere
		// stop reflecting this object.
		auPlayerUniqueID		= new System.UInt64[BattleData.PLAYER_MAX];
		anPlayerDamageCount		= new System.Int32[BattleData.PLAYER_MAX];
		anPlayerSupportCount	= new System.Int32[BattleData.PLAYER_MAX];
		aisPlayerAttack			= new System.Boolean[BattleData.PLAYER_MAX];
		anPlayerSkillDamageCount= new System.Int32[BattleData.PLAYER_MAX];
		anValue					= new System.Int32[(int)Kind.Num];
		anEvaluation			= new System.Int32[(int)Kind.Num];
		anMessageParam1			= new System.Int32[(int)Kind.Num];
		anMessageParam2			= new System.Int32[(int)Kind.Num];

		int		i = 0;
		// Fresh C# arrays already hold zero and false, so these loops only restate the default
		// contents.
		for( i = 0; i < BattleData.PLAYER_MAX; i++ )
		{
			auPlayerUniqueID[i]			= 0;
			anPlayerDamageCount[i]		= 0;
			anPlayerSupportCount[i]		= 0;
			aisPlayerAttack[i]			= false;
			anPlayerSkillDamageCount[i] = 0;
		}
		for( i = 0; i < (int)Kind.Num; i++ )
		{
			anValue[i]			= 0;
			anEvaluation[i]		= 0;
			anMessageParam1[i]	= 0;
			anMessageParam2[i]	= 0;
		}
		uLastActionPlayer		= 0;
		nDestroyBossID          = 0;
		nLastDestroyEnemyID     = 0;
		formationComboFlag		= 0x00;
		// The list is cleared in place rather than replaced, unlike the arrays above, so
		// references to it stay valid.
		deadPlayerUIDs.Clear();

		nToppaNum = 0;
        //--- 倒した敵系統ごと．
		nEnemyGodDestroyNum		= 0;	
		nEnemyDemonDestroyNum	= 0;	
		nEnemyCorpseDestroyNum	= 0;	
		nEnemyBeastDestroyNum	= 0;	

		//--- 倒した敵の情報
		anEnemyDestroyIDList    = new int[ENEMY_DESTROY_ARRAY_MAX];	
		anEnemyDestroyNumList   = new int[ENEMY_DESTROY_ARRAY_MAX];	
		// Every slot of both lists is set to the sentinel, so the lists read as empty to
		// CreateSendData.
		for( i = 0; i < ENEMY_DESTROY_ARRAY_MAX; i++ )
		{
			anEnemyDestroyIDList[i]		= ENEMY_DESTROY_ARRAY_NULL;
			anEnemyDestroyNumList[i]	= ENEMY_DESTROY_ARRAY_NULL;
		}

	}

	//--------------------------------------------------------------
	/*
	 *	ターンごと初期化
	 *	@param	none
	 *	@retval	none
	 */
	//--------------------------------------------------------------
	public void ClearEveryTurn()
	{
		// Must run once at the end of each turn. The per-slot damage and support counts and
		// nMoveCount only mean "this turn" because this method zeroes them after checking them.
		int i;

		for( i = 0; i < BattleData.PLAYER_MAX; i++ )
		{
			// For example, a slot holding 5 latches isFukurodatakiniau, and the flag stays set
			// after the slot is zeroed on the next line. A slot holding 4 leaves the flag
			// unchanged.
			if( anPlayerDamageCount[i] >= 5 )
			{
				isFukurodatakiniau = true;
			}
			anPlayerDamageCount[i] = 0;

			if( anPlayerSupportCount[i] >= 3 )
			{
				isKahogo = true;
			}
			anPlayerSupportCount[i] = 0;
		}

		// Per-turn attacker data is cleared for the next turn. Only the latched flags keep
		// anything from the turn that just ended.
		uAttackPlayerUniqueID	= 0;
		nAttackType				= 0;
		nDestroyCount			= 0;

		// At least 25 moves within a single turn latch isSenpenbanka. Moves do not add up across
		// turns, because the count is zeroed right after this check.
		if( nMoveCount >= 25 )
		{
			isSenpenbanka = true;
		}
		nMoveCount				= 0;
	}

	//--------------------------------------------------------------
	/*
	 *	バトルごと初期化
	 *	@param	none
	 *	@retval	none
	 */
	//--------------------------------------------------------------
	public void ClearEveryBattle()
	{
		//与ダメージ積算
		if( nDamage == 0 )
		{
			// A battle with no damage latches the run-wide flag. Only non-zero amounts are added
			// to nTotalDamage, and nDamage is zeroed there, ready for the next battle.
			isDamageZero = true;
		}
		else
		{
			nTotalDamage += nDamage;
			nDamage = 0;
		}
		//回復積算
		if( nRecover == 0 )
		{
			// Same pattern as damage: zero recovery latches isRecoverZero, and a non-zero amount
			// is added to nTotalRecover and then reset.
			isRecoverZero = true;
		}
		else
		{
			nTotalRecover += nRecover;
			nRecover = 0;
		}
		//被ダメージ積算
		nTotalDamageEnemy += nDamageEnemy;
		// Enemy damage is always added to its total and zeroed, with no flag attached.
		nDamageEnemy = 0;

		//武器攻撃、スキル攻撃、通常攻撃
		if( isWeaponAttack && !isSkillAttack && !isNormalAttack )
		{
			// Exactly one of the three per-battle attack flags being set latches the matching Only
			// flag and clears the other two Total flags. For example, weapon plus skill in the
			// same battle, or no attack at all, falls to the last branch and clears all three
			// Totals.
			isOnlyWeaponAttackClear	= true;
			isTotalSkillAttack		= false;
			isTotalNormalAttack		= false;
		}
		else if( !isWeaponAttack && isSkillAttack && !isNormalAttack )
		{
			isOnlySkillAttackClear	= true;
			isTotalWeaponAttack		= false;
			isTotalNormalAttack		= false;
		}
		else if( !isWeaponAttack && !isSkillAttack && isNormalAttack )
		{
			isOnlyNormalAttackClear	= true;
			isTotalWeaponAttack		= false;
			isTotalSkillAttack		= false;
		}
		else
		{
			isTotalWeaponAttack		= false;
			isTotalSkillAttack		= false;
			isTotalNormalAttack		= false;
		}
		// The per-battle attack flags are cleared so that the next battle is classified on its
		// own.
		isWeaponAttack = false;
		isSkillAttack = false;
		isNormalAttack = false;


		//1ターン敗戦
		if( nPassedTurn > 0 && nPassedTurn == 1 )
		{
			// Only a battle that lasted exactly one turn qualifies. Zero turns or two or more
			// turns leave isOneTurnKill as it was.
			isOneTurnKill = true;
		}
		nPassedTurn = 0;

		//1番槍
		if( isIchibanyariEnemy )
		{
			// One enemy-first battle cancels the run-wide bonus permanently. Both per-battle
			// first-strike flags are then reset.
			isTotalIchibanyari = false;
		}
		isIchibanyariPlayer = false;
		isIchibanyariEnemy = false;

		//不動
		if( isNoMove )
		{
			// When isNoMove is still true it stays true, so only the false case needs re-arming.
			isFudou = true;
		}
		else
		{
			isNoMove = true;
		}
	}

	//--------------------------------------------------------------
	public void CalcResult()
	{
		//------------------------------
		//アサルトイベントの場合
		if( GameWorkData.Instance.stage.assaultEvent )
		{
			// Assault events are scored from three parts only: deaths, remaining turns and cleared
			// orders. None of the per-Kind rules below apply to them.
			int nDeathCount = 0;
			for( int i = 0; i < BattleData.Instance.deadPlayerData.Length; i++ )
			{
				if( BattleData.Instance.deadPlayerData[i] != null )
				{
					nDeathCount++;
				}
			}

			//アサルト成功時のパーティ死亡人数ポイント
			int nDeathPoint = 30 - nDeathCount * 5;
			// Each non-null slot in deadPlayerData costs 5 of the 30 base points, floored at 0,
			// and the result is scaled by 100. For example, 2 deaths give (30 − 10) × 100 = 2000,
			// and 6 or more deaths give 0.
			if( nDeathPoint < 0 )
			{
				nDeathPoint = 0;
			}
			nDeathPoint = nDeathPoint * 100;
			anValue[(int)Kind.DeathPoint] = nDeathPoint;

			//アサルト成功時の素早さポイント
			int nRemainPoint = 50;
			// The rate is the number of turns left divided by nRemain, clamped to the range 0 to
			// 1. The product with 50 is truncated before scaling, so the points move in steps of
			// 100. For example, limitTurn 20, nowTurn 15 and nRemain 10 give 0.5, then 25, then
			// 2500.
			float rate = (float)( GameWorkData.Instance.stage.limitTurn - GameWorkData.Instance.stage.nowTurn ) / (float)GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nRemain;
			if( rate > 1.0f )
			{
				rate = 1.0f;
			}
			if( rate < 0.0f )
			{
				rate = 0.0f;
			}
			nRemainPoint = (int)( (float)nRemainPoint * rate ) * 100;
			anValue[(int)Kind.RemainPoint] = nRemainPoint;

			//アサルト成功時のオーダークリアポイント
			int nOrderPoint = 0;
			// Four order slots are checked. Each order whose isClear(true) returns true adds its
			// nDropNum, unscaled.
			for( int i = 0; i < 4; i++ )
			{
				ConstAssaultOrder data = ConstData.Instance.assaultOrder[GameWorkData.Instance.dataAssaultEvent.dbAssaultData.OrderID( i )];
				if( data.isClear( true ) )
				{
					nOrderPoint += data.nDropNum;
				}
			}
			anValue[(int)Kind.OrderPoint] = nOrderPoint;

			// nScore is assigned here, not accumulated. Any earlier value is replaced.
			nScore = nDeathPoint + nRemainPoint + nOrderPoint;

			// Below 5000 gives 1, and each further 1000 raises the result by one, up to 6 at 9000
			// or more. For example, 2000 + 2500 + 1500 = 6000 falls in the band from 6000 to 6999
			// and gives 3.
			if( nScore < 5000 )
			{
				nResult = 1;
			}
			else if( nScore < 6000 )
			{
				nResult = 2;
			}
			else if( nScore < 7000 )
			{
				nResult = 3;
			}
			else if( nScore < 8000 )
			{
				nResult = 4;
			}
			else if( nScore < 9000 )
			{
				nResult = 5;
			}
			else
			{
				nResult = 6;
			}
		}
		else
		{
			//------------------------------
			//通常ダンジョンの場合

			ConstDungeonEvent dungeonEvent		= GameWorkData.Instance.stage.eventID >= ConstData.Instance.dungeonEvent.Length ? null : ConstData.Instance.dungeonEvent[GameWorkData.Instance.stage.eventID];
			ConstDungeonDetail detailData		= GameWorkData.Instance.stage.dungeonDetail;

			// A once-only event fixes the score at 10000 with result 6 and marks isFirstResultS.
			// Every other Kind is skipped, and the summing loop below is not reached.
			if( dungeonEvent != null && dungeonEvent.isOnce )
			{
				anValue[(int)Kind.isOnce] = 10000;
				nScore = 10000;
				nResult = 6;
				isFirstResultS = true;
			}
			// スキル鍛錬dungeonの場合
			else if( detailData.nSkillDungeon > 0 )
			{
				// Skill dungeons get the same fixed 10000 and result 6 but leave isFirstResultS
				// unchanged.
				anValue[(int)Kind.SkillUpgrade] = 10000;
				nScore = 10000;
				nResult = 6;
			}
			else
			{
				// bUseTurnRate does two jobs. It gates the standard per-Kind scoring, and it
				// selects the threshold table used for nResult at the end.
				bool			bUseTurnRate	= true;		//ターン制限による+評価を使用するか
				bool			bNoDungeonClear = false;	//そのダンジョンを一度もクリアしていないか

				//-------------------------
				//-ダンジョンクリア履歴チェック
				if( detailData.nFirstNeedEnergy > 0 )
				{
					// The clear history is consulted only when nFirstNeedEnergy is positive.
					// Otherwise bNoDungeonClear stays false even for a dungeon that has never been
					// cleared.
					BattleRank		btRank = GameData.Instance.dungeonClearFlags.GetDungeonClearRank( detailData.id );
					if( btRank == BattleRank.None )
					{
						bNoDungeonClear = true;
					}
				}


				int nRound		= 0;


				// Dungeon IDs 1 to 9, and then never-cleared dungeons, each receive a single
				// top-tier award and skip all other scoring. Both paths keep bUseTurnRate true, so
				// their score is graded on the 10000-based table.
				if( 1 <= detailData.id && detailData.id <= 9 )
				{
					anValue[(int)Kind.Kanjukutyu] = ConstData.Instance.battleEvaluationData[(int)Kind.Kanjukutyu].point[5];
				}
				else if( bNoDungeonClear )
				{
					anValue[(int)Kind.FirstClear] = ConstData.Instance.battleEvaluationData[(int)Kind.FirstClear].point[5];
				}
				else
				{
					// Only nRule values 1, 2 and 3 change anything. Each of them turns off the
					// turn-rate scoring, and any other rule value falls through to the standard
					// scoring.
					if( detailData.nExpeditionSpecialID > 0 )
					{
						ConstExpeditionSpecialDungeon		data		= ConstData.Instance.expeditionSpecialDungeon[detailData.nExpeditionSpecialID];
						if( data.nRule == 1 )
						{
							bUseTurnRate = false;

							int			nEnemyTotalNum		= 0;
							// The total enemy count is the sum of lineMax[0] to lineMax[2] over
							// every round whose list ID is positive. Rounds with an ID of 0 or
							// less add nothing.
							for( nRound = 0; nRound < detailData.enemyList.Length; nRound++ )
							{
								DungeonEnemyListID		listID	= detailData.enemyList[nRound];
								if( listID.listID > 0 )
								{
									nEnemyTotalNum += ConstData.Instance.dungeonEnemyList[listID.listID].lineMax[0]
													+ ConstData.Instance.dungeonEnemyList[listID.listID].lineMax[1]
													+ ConstData.Instance.dungeonEnemyList[listID.listID].lineMax[2];
								}
							}
							//途中での撤退、後続部隊の不足などを回避．
							if( nEnemyTotalNum <= 0 )
							{
								// With no total available, the kill count itself becomes the
								// total. Any kill then scores 100 and takes the top tier.
								nEnemyTotalNum				= nEnemyDestroyNum;
							}

							// The divisor is kept at 1 or more, so no kills and no total gives x = 0.
							// Example: 27 kills out of 30 enemies gives x = 90, which takes
							// the top tier.
							int	 x = nEnemyDestroyNum * 100 / Mathf.Max( nEnemyTotalNum, 1 );
							if( x >= 90 )
							{
								anValue[(int)Kind.TotalKill] = ConstData.Instance.battleEvaluationData[(int)Kind.TotalKill].point[5];
								anEvaluation[(int)Kind.TotalKill] = 6;
							}
							else if( x >= 80 )
							{
								anValue[(int)Kind.TotalKill] = ConstData.Instance.battleEvaluationData[(int)Kind.TotalKill].point[4];
								anEvaluation[(int)Kind.TotalKill] = 5;
							}
							else if( x >= 70 )
							{
								anValue[(int)Kind.TotalKill] = ConstData.Instance.battleEvaluationData[(int)Kind.TotalKill].point[3];
								anEvaluation[(int)Kind.TotalKill] = 4;
							}
							else if( x >= 60 )
							{
								anValue[(int)Kind.TotalKill] = ConstData.Instance.battleEvaluationData[(int)Kind.TotalKill].point[2];
								anEvaluation[(int)Kind.TotalKill] = 3;
							}
							else if( x >= 50 )
							{
								anValue[(int)Kind.TotalKill] = ConstData.Instance.battleEvaluationData[(int)Kind.TotalKill].point[1];
								anEvaluation[(int)Kind.TotalKill] = 2;
							}
							else
							{
								anValue[(int)Kind.TotalKill] = ConstData.Instance.battleEvaluationData[(int)Kind.TotalKill].point[0];
								anEvaluation[(int)Kind.TotalKill] = 1;
							}

							// The kill count and the total are kept so the result text can show
							// them as a pair.
							anMessageParam1[(int)Kind.TotalKill] = nEnemyDestroyNum;
							anMessageParam2[(int)Kind.TotalKill] = nEnemyTotalNum;
						}
						else if( data.nRule == 2 )
						{
							bUseTurnRate = false;

							// nToppaNum is expressed as a truncated percentage of battleNum. For
							// example, 9 of 10 gives 90 and tier 6, while 7 of 9 gives 77 and tier
							// 4.
							int		nRate			= nToppaNum * 100 / detailData.battleNum;

							if( nRate >= 90 )
							{
								anValue[(int)Kind.ToppaNum]			= ConstData.Instance.battleEvaluationData[(int)Kind.ToppaNum].point[5];
								anEvaluation[(int)Kind.ToppaNum]	= 6;
							}
							else if( nRate >= 80 )
							{
								anValue[(int)Kind.ToppaNum]			= ConstData.Instance.battleEvaluationData[(int)Kind.ToppaNum].point[4];
								anEvaluation[(int)Kind.ToppaNum]	= 5;
							}
							else if( nRate >= 70 )
							{
								anValue[(int)Kind.ToppaNum]			= ConstData.Instance.battleEvaluationData[(int)Kind.ToppaNum].point[3];
								anEvaluation[(int)Kind.ToppaNum]	= 4;
							}
							else if( nRate >= 60 )
							{
								anValue[(int)Kind.ToppaNum]			= ConstData.Instance.battleEvaluationData[(int)Kind.ToppaNum].point[2];
								anEvaluation[(int)Kind.ToppaNum]	= 3;
							}
							else if( nRate >= 50 )
							{
								anValue[(int)Kind.ToppaNum]			= ConstData.Instance.battleEvaluationData[(int)Kind.ToppaNum].point[1];
								anEvaluation[(int)Kind.ToppaNum]	= 2;
							}
							else
							{
								anValue[(int)Kind.ToppaNum]			= ConstData.Instance.battleEvaluationData[(int)Kind.ToppaNum].point[0];
								anEvaluation[(int)Kind.ToppaNum]	= 1;
							}

							anMessageParam1[(int)Kind.ToppaNum]		= nToppaNum;
							anMessageParam2[(int)Kind.ToppaNum]		= detailData.battleNum;
						}
						else if( data.nRule == 3 )
						{
							bUseTurnRate			= false;

							// Rule 3 grades the raw count instead of a ratio: 8 or more gives tier
							// 6, each step down lowers the tier by one, and anything below 4 gives
							// tier 1.
							if     ( nToppaNum >= 8 )
							{
								anValue[(int)Kind.ToppaNum]			= ConstData.Instance.battleEvaluationData[(int)Kind.ToppaNum].point[5];
								anEvaluation[(int)Kind.ToppaNum]	= 6;
							}
							else if( nToppaNum >= 7 )
							{
								anValue[(int)Kind.ToppaNum]			= ConstData.Instance.battleEvaluationData[(int)Kind.ToppaNum].point[4];
								anEvaluation[(int)Kind.ToppaNum]	= 5;
							}
							else if( nToppaNum >= 6 )
							{
								anValue[(int)Kind.ToppaNum]			= ConstData.Instance.battleEvaluationData[(int)Kind.ToppaNum].point[3];
								anEvaluation[(int)Kind.ToppaNum]	= 4;
							}
							else if( nToppaNum >= 5 )
							{
								anValue[(int)Kind.ToppaNum]			= ConstData.Instance.battleEvaluationData[(int)Kind.ToppaNum].point[2];
								anEvaluation[(int)Kind.ToppaNum]	= 3;
							}
							else if( nToppaNum >= 4 )
							{
								anValue[(int)Kind.ToppaNum]			= ConstData.Instance.battleEvaluationData[(int)Kind.ToppaNum].point[1];
								anEvaluation[(int)Kind.ToppaNum]	= 2;
							}
							else
							{
								anValue[(int)Kind.ToppaNum]			= ConstData.Instance.battleEvaluationData[(int)Kind.ToppaNum].point[0];
								anEvaluation[(int)Kind.ToppaNum]	= 1;
							}

							// The message still reports battleNum as the second value, even though
							// the grade here ignores it.
							anMessageParam1[(int)Kind.ToppaNum]		= nToppaNum;
							anMessageParam2[(int)Kind.ToppaNum]		= detailData.battleNum;
						}

					}

					// Standard scoring. Each block writes only its own Kind slot, so the blocks
					// are independent of each other, and a block whose condition fails leaves its
					// slot at 0.
					if( bUseTurnRate )
					{
						//-------------------------
						//-ターン制限による+評価
						int             nNeedTurn				= 0;

						// nNeedTurn adds the bossNum of every round with a positive list ID. It
						// raises the numerator below, which allows more turns before the rate
						// falls.
						for( nRound = 0; nRound < detailData.enemyList.Length; nRound++ )
						{
							DungeonEnemyListID		listID	= detailData.enemyList[nRound];
							if( listID.listID > 0 )
							{
								nNeedTurn += ConstData.Instance.dungeonEnemyList[listID.listID].bossNum;
							}
						}

						// The numerator is limitTurn + nNeedTurn − nTotalTurn, times 100. For
						// example, limitTurn 30, nNeedTurn 3 and nTotalTurn 15 give 1800 before
						// the division. A rate of 80 or more gives tier 6, each 10 below that
						// lowers the tier by one, and under 30 leaves TotalTurn at 0.
						int         nRate = ( detailData.limitTurn + nNeedTurn - nTotalTurn ) * 100 / GameMath.MinMax( detailData.limitTurn - detailData.battleNum, 1, detailData.limitTurn );
						if( 80 <= nRate )
						{
							anValue[(int)Kind.TotalTurn] = ConstData.Instance.battleEvaluationData[(int)Kind.TotalTurn].point[5];
							anEvaluation[(int)Kind.TotalTurn] = 6;
						}
						else if( 70 <= nRate && nRate < 80 )
						{
							anValue[(int)Kind.TotalTurn] = ConstData.Instance.battleEvaluationData[(int)Kind.TotalTurn].point[4];
							anEvaluation[(int)Kind.TotalTurn] = 5;
						}
						else if( 60 <= nRate && nRate < 70 )
						{
							anValue[(int)Kind.TotalTurn] = ConstData.Instance.battleEvaluationData[(int)Kind.TotalTurn].point[3];
							anEvaluation[(int)Kind.TotalTurn] = 4;
						}
						else if( 50 <= nRate && nRate < 60 )
						{
							anValue[(int)Kind.TotalTurn] = ConstData.Instance.battleEvaluationData[(int)Kind.TotalTurn].point[2];
							anEvaluation[(int)Kind.TotalTurn] = 3;
						}
						else if( 40 <= nRate && nRate < 50 )
						{
							anValue[(int)Kind.TotalTurn] = ConstData.Instance.battleEvaluationData[(int)Kind.TotalTurn].point[1];
							anEvaluation[(int)Kind.TotalTurn] = 2;
						}
						else if( 30 <= nRate && nRate < 40 )
						{
							anValue[(int)Kind.TotalTurn] = ConstData.Instance.battleEvaluationData[(int)Kind.TotalTurn].point[0];
							anEvaluation[(int)Kind.TotalTurn] = 1;
						}
						// The turns used and the turn limit are recorded for the message whether
						// or not a tier was awarded.
						anMessageParam1[(int)Kind.TotalTurn] = nTotalTurn;
						anMessageParam2[(int)Kind.TotalTurn] = detailData.limitTurn;

						//-------------------------
						//-不殺
						if( nRegularNum == 1 )
						{
							// The four RegularNum checks compare nRegularNum exactly, so at most
							// one of them can award points.
							anValue[(int)Kind.RegularNum1] = ConstData.Instance.battleEvaluationData[(int)Kind.RegularNum1].point[5];
						}

						//-------------------------
						//-無血
						if( nRegularNum == 2 )
						{
							anValue[(int)Kind.RegularNum2] = ConstData.Instance.battleEvaluationData[(int)Kind.RegularNum2].point[5];
						}

						//-------------------------
						//-ワンマンアーミー
						if( nRegularNum == 3 )
						{
							anValue[(int)Kind.RegularNum3] = ConstData.Instance.battleEvaluationData[(int)Kind.RegularNum3].point[5];
						}

						//-------------------------
						//-三国志
						if ( nRegularNum == 4 )
						{
							anValue[(int)Kind.RegularNum4] = ConstData.Instance.battleEvaluationData[(int)Kind.RegularNum4].point[5];
						}

						//-------------------------
						//-撃破数
						switch( nDestroyNum )
						{
						// Fewer destroys score higher: 0 gives tier 6, 1 gives tier 5, and so on
						// down to 4, which gives tier 2. Five or more match no case, and the slot
						// stays 0.
						case 0:
							anValue[(int)Kind.DestroyNum] = ConstData.Instance.battleEvaluationData[(int)Kind.DestroyNum].point[5];
							anEvaluation[(int)Kind.DestroyNum] = 6;
							break;
						case 1:
							anValue[(int)Kind.DestroyNum] = ConstData.Instance.battleEvaluationData[(int)Kind.DestroyNum].point[4];
							anEvaluation[(int)Kind.DestroyNum] = 5;
							break;
						case 2:
							anValue[(int)Kind.DestroyNum] = ConstData.Instance.battleEvaluationData[(int)Kind.DestroyNum].point[3];
							anEvaluation[(int)Kind.DestroyNum] = 4;
							break;
						case 3:
							anValue[(int)Kind.DestroyNum] = ConstData.Instance.battleEvaluationData[(int)Kind.DestroyNum].point[2];
							anEvaluation[(int)Kind.DestroyNum] = 3;
							break;
						case 4:
							anValue[(int)Kind.DestroyNum] = ConstData.Instance.battleEvaluationData[(int)Kind.DestroyNum].point[1];
							anEvaluation[(int)Kind.DestroyNum] = 2;
							break;
						}
						anMessageParam1[(int)Kind.DestroyNum] = nDestroyNum;

						//-------------------------
						//-スキル使用数
						int     nSkillRate				= nSkillCount * 100 / nTotalTurn;
						// nSkillRate is skill uses per 100 turns, truncated. For example, 12
						// skills in 10 turns give 120 and tier 5. Under 80 nothing is awarded.
						if( 150 <= nSkillRate )
						{
							anValue[(int)Kind.SkillNum] = ConstData.Instance.battleEvaluationData[(int)Kind.SkillNum].point[5];
							anEvaluation[(int)Kind.SkillNum] = 6;
						}
						else if( 120 <= nSkillRate && nSkillRate < 150 )
						{
							anValue[(int)Kind.SkillNum] = ConstData.Instance.battleEvaluationData[(int)Kind.SkillNum].point[4];
							anEvaluation[(int)Kind.SkillNum] = 5;
						}
						else if( 100 <= nSkillRate && nSkillRate < 120 )
						{
							anValue[(int)Kind.SkillNum] = ConstData.Instance.battleEvaluationData[(int)Kind.SkillNum].point[3];
							anEvaluation[(int)Kind.SkillNum] = 4;
						}
						else if( 80 <= nSkillRate && nSkillRate < 100 )
						{
							anValue[(int)Kind.SkillNum] = ConstData.Instance.battleEvaluationData[(int)Kind.SkillNum].point[2];
							anEvaluation[(int)Kind.SkillNum] = 3;
						}
						anMessageParam1[(int)Kind.SkillNum] = nSkillCount;


						//-------------------------
						//-武器所持数
						if( nWeaponNum == 0 )
						{
							// Awarded only when nWeaponNum is exactly 0. There is no partial
							// grading.
							anValue[(int)Kind.WeaponNum] = ConstData.Instance.battleEvaluationData[(int)Kind.WeaponNum].point[5];
						}

						//-------------------------
						//-武器使用数
						if( 7 <= nWeaponUseNum )
						{
							// Seven or more uses give tier 6, and each use fewer lowers the tier
							// by one down to tier 1 at 2 uses. Fewer than 2 uses award nothing.
							anValue[(int)Kind.WeaponUseNum] = ConstData.Instance.battleEvaluationData[(int)Kind.WeaponUseNum].point[5];
							anEvaluation[(int)Kind.WeaponUseNum] = 6;
						}
						else if( 6 <= nWeaponUseNum )
						{
							anValue[(int)Kind.WeaponUseNum] = ConstData.Instance.battleEvaluationData[(int)Kind.WeaponUseNum].point[4];
							anEvaluation[(int)Kind.WeaponUseNum] = 5;
						}
						else if( 5 <= nWeaponUseNum )
						{
							anValue[(int)Kind.WeaponUseNum] = ConstData.Instance.battleEvaluationData[(int)Kind.WeaponUseNum].point[3];
							anEvaluation[(int)Kind.WeaponUseNum] = 4;
						}
						else if( 4 <= nWeaponUseNum )
						{
							anValue[(int)Kind.WeaponUseNum] = ConstData.Instance.battleEvaluationData[(int)Kind.WeaponUseNum].point[2];
							anEvaluation[(int)Kind.WeaponUseNum] = 3;
						}
						else if( 3 <= nWeaponUseNum )
						{
							anValue[(int)Kind.WeaponUseNum] = ConstData.Instance.battleEvaluationData[(int)Kind.WeaponUseNum].point[1];
							anEvaluation[(int)Kind.WeaponUseNum] = 2;
						}
						else if( 2 <= nWeaponUseNum )
						{
							anValue[(int)Kind.WeaponUseNum] = ConstData.Instance.battleEvaluationData[(int)Kind.WeaponUseNum].point[0];
							anEvaluation[(int)Kind.WeaponUseNum] = 1;
						}
						anMessageParam1[(int)Kind.WeaponUseNum] = nWeaponUseNum;

						//-------------------------
						//-武器カウンター
						if( 6 <= nWeaponComboNum )
						{
							// This grade starts at tier 2 for 2 combos and reaches tier 6 at 6 or
							// more. point[0] is never used here, and fewer than 2 combos award
							// nothing.
							anValue[(int)Kind.Rensahyouka] = ConstData.Instance.battleEvaluationData[(int)Kind.Rensahyouka].point[5];
							anEvaluation[(int)Kind.Rensahyouka] = 6;
						}
						else if( 5 <= nWeaponComboNum )
						{
							anValue[(int)Kind.Rensahyouka] = ConstData.Instance.battleEvaluationData[(int)Kind.Rensahyouka].point[4];
							anEvaluation[(int)Kind.Rensahyouka] = 5;
						}
						else if( 4 <= nWeaponComboNum )
						{
							anValue[(int)Kind.Rensahyouka] = ConstData.Instance.battleEvaluationData[(int)Kind.Rensahyouka].point[3];
							anEvaluation[(int)Kind.Rensahyouka] = 4;
						}
						else if( 3 <= nWeaponComboNum )
						{
							anValue[(int)Kind.Rensahyouka] = ConstData.Instance.battleEvaluationData[(int)Kind.Rensahyouka].point[2];
							anEvaluation[(int)Kind.Rensahyouka] = 3;
						}
						else if( 2 <= nWeaponComboNum )
						{
							anValue[(int)Kind.Rensahyouka] = ConstData.Instance.battleEvaluationData[(int)Kind.Rensahyouka].point[1];
							anEvaluation[(int)Kind.Rensahyouka] = 2;
						}
						anMessageParam1[(int)Kind.Rensahyouka] = nWeaponComboNum;

						//-------------------------
						//-通常攻撃
						if( isTotalNormalAttack )
						{
							// The three Total attack flags are true only if ClearEveryBattle found
							// every battle to be of that single kind.
							anValue[(int)Kind.Tentekiganwougatsu] = ConstData.Instance.battleEvaluationData[(int)Kind.Tentekiganwougatsu].point[5];
						}

						//-------------------------
						//-武器攻撃
						if( isTotalWeaponAttack )
						{
							anValue[(int)Kind.Houendanu] = ConstData.Instance.battleEvaluationData[(int)Kind.Houendanu].point[5];
						}

						//-------------------------
						//-スキル攻撃
						if( isTotalSkillAttack )
						{
							anValue[(int)Kind.Nyushinnowaza] = ConstData.Instance.battleEvaluationData[(int)Kind.Nyushinnowaza].point[5];
						}

						//-------------------------
						//-スキル回復無し
						if( nTotalRecover == 0 )
						{
							// This checks the run total, which ClearEveryBattle or RecieveData
							// supplies.
							anValue[(int)Kind.Ishairazu] = ConstData.Instance.battleEvaluationData[(int)Kind.Ishairazu].point[5];
						}

						//-------------------------
						//-序戦で終わる
						if( nTotalTurn == detailData.battleNum )
						{
							// Awarded when the total turn count exactly equals the dungeon's
							// battleNum.
							anValue[(int)Kind.Shippujinrai] = ConstData.Instance.battleEvaluationData[(int)Kind.Shippujinrai].point[5];
						}

						//-------------------------
						//-超連続行動
						if( nContinueNum >= 5 )
						{
							// Five or more continues earn the bonus. Lower counts award nothing.
							anValue[(int)Kind.Fukutsunotoushi] = ConstData.Instance.battleEvaluationData[(int)Kind.Fukutsunotoushi].point[5];
						}

						//-------------------------
						//-満身創痍
						for( nRound = 0; nRound < BattleData.Instance.playerData.Length; nRound++ )
						{
							// Only non-null, living players are counted. A player counts as worn
							// down when max HP is at least twice the current HP, so max 100 with
							// 50 HP counts, and max 100 with 51 HP does not.
							if( BattleData.Instance.playerData[nRound] != null && BattleData.Instance.playerData[nRound].isLiving )
							{
								if( BattleData.Instance.playerData[nRound].GetMaxHP() >= BattleData.Instance.playerData[nRound].GetHP() * 2 )
								{
									nManshinsouiNum++;
								}
								nRestPlayerNum++;
							}
						}
						// At least four living players must be worn down, and every living player
						// must be. For example, 4 of 4 qualifies, while 4 of 5 does not.
						if( nManshinsouiNum >= 4 && nManshinsouiNum == nRestPlayerNum )
						{
							anValue[(int)Kind.Manshinsoui] = ConstData.Instance.battleEvaluationData[(int)Kind.Manshinsoui].point[5];
						}
						
						//-------------------------
						//-一心同隊
						if( nSubPlayerNum == 3 && nRestPlayerNum == 1 )
						{
							// Requires exactly three sub members and exactly one living player.
							anValue[(int)Kind.Issyoukounarite] = ConstData.Instance.battleEvaluationData[(int)Kind.Issyoukounarite].point[5];
						}

						//-------------------------
						//-平平凡凡
						if( isHeiheibonbon )
						{
							anValue[(int)Kind.Heiheibonbon] = ConstData.Instance.battleEvaluationData[(int)Kind.Heiheibonbon].point[5];
						}

						//-------------------------
						//-孫子の戦術
						for( nRound = 0; nRound < 8; nRound++ )
						{
							// The first scan looks at player IDs in up to 8 rounds, counting only
							// rounds marked cleared. The inner break leaves only the inner loop,
							// so this check at the top of each round ends the outer loop once a
							// drop is found.
							if( isNoDrop == false )
							{
								break;
							}
							if( GameData.Instance.battleReportData.aisClear[nRound] )
							{
								for( int pid = 0; pid < 8; pid++ )
								{
									int		drop = GameData.Instance.battleResultData.acRound[nRound].anPlayerID[pid];
									if( drop > 0 )
									{
										isNoDrop = false;
										break;
									}
								}
							}
						}
						// The second scan checks weapon, equipment and consumable IDs in the same
						// cleared rounds. Any positive ID clears isNoDrop, and the award below
						// needs both scans to find nothing.
						for( nRound = 0; nRound < 8; nRound++ )
						{
							if( isNoDrop == false )
							{
								break;
							}
							if( GameData.Instance.battleReportData.aisClear[nRound] )
							{
								for( int i = 0; i < 8; i++ )
								{
									int		drop;
									drop = GameData.Instance.battleResultData.acRound[nRound].anWeaponID[i];
									if( drop > 0 )
									{
										isNoDrop = false;
										break;
									}
									drop = GameData.Instance.battleResultData.acRound[nRound].anSengokuEquipID[i];
									if( drop > 0 )
									{
										isNoDrop = false;
										break;
									}
									drop = GameData.Instance.battleResultData.acRound[nRound].anConsumablesID[i];
									if( drop > 0 )
									{
										isNoDrop = false;
										break;
									}
								}
							}
						}
						if( isNoDrop )
						{
							anValue[(int)Kind.Sonshitetokutore] = ConstData.Instance.battleEvaluationData[(int)Kind.Sonshitetokutore].point[5];
						}
						
						//-------------------------
						//-巨人の墜落
						for( int i=0 ; i<BattleData.PLAYER_MAX ; i++ )
						{
							// Any single slot with at least 5 awards the bonus. Several qualifying
							// slots just write the same value again, so the award is never
							// doubled.
							if( GameWorkData.Instance.battleEvaluation.anPlayerSkillDamageCount[i] >= 5 )
							{
								anValue[(int)Kind.Higaitantoukokoniari] = ConstData.Instance.battleEvaluationData[(int)Kind.Higaitantoukokoniari].point[5];
							}
						}
						
						//-------------------------
						//-無防備
						if( nTotalDamage == 0 )
						{
							// This reads the accumulated total, not the per-battle nDamage.
							anValue[(int)Kind.NoDamage] = ConstData.Instance.battleEvaluationData[(int)Kind.NoDamage].point[5];
						}
						
						//-------------------------
						//-D2★D2制圧！
						anValue[(int)Kind.Formation3Combo] = nFormation3Combo * ConstData.Instance.battleEvaluationData[(int)Kind.Formation3Combo].point[5];
						// The formation combo kinds scale linearly: the value is the combo count
						// times the top table point. For example, 3 combos give three times
						// point[5], and 0 combos give 0.
						anMessageParam1[(int)Kind.Formation3Combo] = nFormation3Combo;
						
						//-------------------------
						//-D4はとても安全
						anValue[(int)Kind.Formation4Combo] = nFormation4Combo * ConstData.Instance.battleEvaluationData[(int)Kind.Formation4Combo].point[5];
						anMessageParam1[(int)Kind.Formation4Combo] = nFormation4Combo;
						
						//-------------------------
						//-総仕上げ
						if( nTotalTurn == detailData.limitTurn )
						{
							// Awarded only when the run used exactly the turn limit.
							anValue[(int)Kind.Saigonokousei] = ConstData.Instance.battleEvaluationData[(int)Kind.Saigonokousei].point[5];
						}
						
						//-------------------------
						//-全方位攻撃
						int     nAllAttackNum		= 0;
						for( int i=0 ; i<BattleData.PLAYER_MAX ; i++ )
						{
							// Counts the player slots flagged as having attacked. The bonus needs
							// at least 5 of them.
							if( GameWorkData.Instance.battleEvaluation.aisPlayerAttack[i] )
							{
								nAllAttackNum++;
							}
						}
						if( nAllAttackNum >= 5 )
						{
							anValue[(int)Kind.Zeninkougeki] = ConstData.Instance.battleEvaluationData[(int)Kind.Zeninkougeki].point[5];
						}
						//-------------------------
						//-一番目は味方陣形
						if( isTotalIchibanyari )
						{
							// True only if no battle ever had the enemy strike first, as tracked
							// by ClearEveryBattle.
							anValue[(int)Kind.Ichibanyari] = ConstData.Instance.battleEvaluationData[(int)Kind.Ichibanyari].point[5];
						}
						
						//-------------------------
						//-武器攻撃のみ全滅
						if( isOnlyWeaponAttackClear )
						{
							anValue[(int)Kind.OnlyWeaponAttack] = ConstData.Instance.battleEvaluationData[(int)Kind.OnlyWeaponAttack].point[5];
						}
						
						//-------------------------
						//-スキル攻撃のみ全滅
						if( isOnlySkillAttackClear )
						{
							anValue[(int)Kind.OnlySkillAttack] = ConstData.Instance.battleEvaluationData[(int)Kind.OnlySkillAttack].point[5];
						}
						
						//-------------------------
						//-基本開始以外全滅
						if( isOnlyNormalAttackClear )
						{
							anValue[(int)Kind.Kihonhadaiji] = ConstData.Instance.battleEvaluationData[(int)Kind.Kihonhadaiji].point[5];
						}
						
						//-------------------------
						//-無傷
						if( isDamageZero )
						{
							// The flags from here down to isKahogo were latched during the run by
							// ClearEveryTurn and ClearEveryBattle. Each one awards only the top
							// point.
							anValue[(int)Kind.Mukizu] = ConstData.Instance.battleEvaluationData[(int)Kind.Mukizu].point[5];
						}
						
						//-------------------------
						//-速攻！電光石火！
						if( isOneTurnKill )
						{
							anValue[(int)Kind.OneTurnKill] = ConstData.Instance.battleEvaluationData[(int)Kind.OneTurnKill].point[5];
						}
						
						//-------------------------
						//-ノーヒール
						if( isRecoverZero )
						{
							anValue[(int)Kind.NoRecover] = ConstData.Instance.battleEvaluationData[(int)Kind.NoRecover].point[5];
						}
						
						//-------------------------
						//-不動
						if( isFudou )
						{
							anValue[(int)Kind.Fudou] = ConstData.Instance.battleEvaluationData[(int)Kind.Fudou].point[5];
						}
						
						//-------------------------
						//-潜伏番火
						if( isSenpenbanka )
						{
							anValue[(int)Kind.Senpenbanka] = ConstData.Instance.battleEvaluationData[(int)Kind.Senpenbanka].point[5];
						}

						//-------------------------
						//-絶命的な一撃
						if( isJustKillDamage )
						{
							anValue[(int)Kind.Zetsumyounaichigeki] = ConstData.Instance.battleEvaluationData[(int)Kind.Zetsumyounaichigeki].point[5];
						}
						
						//-------------------------
						//-絶命的な一撃
						if( isOverKillDamageDouble )
						{
							anValue[(int)Kind.OverKillDamageDouble] = ConstData.Instance.battleEvaluationData[(int)Kind.OverKillDamageDouble].point[5];
						}
						
						//-------------------------
						//-2兆1378億ダメージ
						if( is201XDamage )
						{
							anValue[(int)Kind.Nimaruichiekkusu] = ConstData.Instance.battleEvaluationData[(int)Kind.Nimaruichiekkusu].point[5];
						}
						
						//-------------------------
						//-同時撃破
						if( 5 <= nSameTimeDestroyNum )
						{
							// Five or more simultaneous destroys give tier 6, grading down to tier
							// 3 at 2. So tiers 1 and 2 never occur here, and a single destroy
							// awards nothing.
							anValue[(int)Kind.Doujigekiha] = ConstData.Instance.battleEvaluationData[(int)Kind.Doujigekiha].point[5];
							anEvaluation[(int)Kind.Doujigekiha] = 6;
						}
						else if( 4 <= nSameTimeDestroyNum )
						{
							anValue[(int)Kind.Doujigekiha] = ConstData.Instance.battleEvaluationData[(int)Kind.Doujigekiha].point[4];
							anEvaluation[(int)Kind.Doujigekiha] = 5;
						}
						else if( 3 <= nSameTimeDestroyNum )
						{
							anValue[(int)Kind.Doujigekiha] = ConstData.Instance.battleEvaluationData[(int)Kind.Doujigekiha].point[3];
							anEvaluation[(int)Kind.Doujigekiha] = 4;
						}
						else if( 2 <= nSameTimeDestroyNum )
						{
							anValue[(int)Kind.Doujigekiha] = ConstData.Instance.battleEvaluationData[(int)Kind.Doujigekiha].point[2];
							anEvaluation[(int)Kind.Doujigekiha] = 3;
						}
						anMessageParam1[(int)Kind.Doujigekiha] = nSameTimeDestroyNum;

						//-------------------------
						//-フクロタタキ
						if( isFukurodatakiniau )
						{
							anValue[(int)Kind.Fukurodatakiniau] = ConstData.Instance.battleEvaluationData[(int)Kind.Fukurodatakiniau].point[5];
						}

						//-------------------------
						//-寡鋼
						if( isKahogo )
						{
							anValue[(int)Kind.Kahogo] = ConstData.Instance.battleEvaluationData[(int)Kind.Kahogo].point[5];
						}


						// クリアしたダンジョンで使用されていたパッシブ（鉢巻系限定）に対応した消費アイテムを勝利時に使用した数によって加点
						if( ConstData.Instance.battleEvaluationData[(int)Kind.DungeonPassiveItemUse] != null
						 && GameWorkData.Instance.stage != null 
						 && GameWorkData.Instance.stage.dungeonDetail != null
						 && GameWorkData.Instance.stage.dungeonDetail.nPassiveID > 0 
						 && ConstConsumablesData.GetItemIDForDungeonPassive( GameWorkData.Instance.stage.dungeonDetail.nPassiveID ) != 0 )
						{
							// num is 6 minus the number of passive-matched consumables used. It
							// only counts when num is positive and the table point at num − 1 is
							// above 0, and the evaluation is num itself. For example, 2 used gives
							// point[3] and tier 4, while 6 or more give nothing.
							int		num		= 6 - GameData.Instance.battleResultData.nDungeonPassiveConsumable;
							if( num > 0 && ConstData.Instance.battleEvaluationData[(int)Kind.DungeonPassiveItemUse].point[num - 1] > 0 )
							{
								anValue[(int)Kind.DungeonPassiveItemUse]		= ConstData.Instance.battleEvaluationData[(int)Kind.DungeonPassiveItemUse].point[num - 1];
								anEvaluation[(int)Kind.DungeonPassiveItemUse]	= num;
							}
						}

					}
				}
				// Adds every per-Kind value onto nScore's current value rather than assigning it.
				for( int i = 0; i < (int)Kind.Num; i++ )
				{
					nScore += anValue[i];
				}

				if( bUseTurnRate == false )
				{
					// The table for special rules: 4000 or more gives 6, 3000 gives 5, 2000 gives
					// 4, 1500 gives 3, 1000 gives 2, and anything lower gives 1.
					if( 4000 <= nScore )
					{
						nResult = 6;
					}
					else if( 3000 <= nScore && nScore < 4000 )
					{
						nResult = 5;
					}
					else if( 2000 <= nScore && nScore < 3000 )
					{
						nResult = 4;
					}
					else if( 1500 <= nScore && nScore < 2000 )
					{
						nResult = 3;
					}
					else if( 1000 <= nScore && nScore < 1500 )
					{
						nResult = 2;
					}
					else
					{
						nResult = 1;
					}
				}
				else
				{
					// The standard table: 10000 or more gives 6, then 8000, 6000, 4000 and 2000
					// give 5 down to 2. A top result also marks isFirstResultS when the stored
					// clear rank is below S.
					if( nScore >= 10000 )
					{
						nResult = 6;
						BattleRank		btRank = GameData.Instance.dungeonClearFlags.GetDungeonClearRank( detailData.id );
						if( btRank < BattleRank.S )
						{
							isFirstResultS = true;
						}
					}
					else if( 8000 <= nScore && nScore < 10000 )
					{
						nResult = 5;
					}
					else if( 6000 <= nScore && nScore < 8000 )
					{
						nResult = 4;
					}
					else if( 4000 <= nScore && nScore < 6000 )
					{
						nResult = 3;
					}
					else if( 2000 <= nScore && nScore < 4000 )
					{
						nResult = 2;
					}
					else
					{
						nResult = 1;
					}
				}


			}
		}
	}

	//--------------------------------------------------------------
	protected override SavedBaseData RWInside( DataRW data, object param )
	{
		// Each field is passed to DataRW and replaced by its return value, in a fixed sequence.
		// The sequence defines the saved layout, so inserting, removing or reordering calls shifts
		// every later field.
		nRegularNum = data.RW_MSU( nRegularNum );
		nSubPlayerNum = data.RW_MSU( nSubPlayerNum );
		nDestroyNum = data.RW_MSU( nDestroyNum );
		nEnemyDestroyNum = data.RW_MSU( nEnemyDestroyNum );
		nDamage = data.RW_MSU( nDamage );
		nTotalDamage = data.RW_MSU( nTotalDamage );
		nRecover = data.RW_MSU( nRecover );
		nTotalRecover = data.RW_MSU( nTotalRecover );
		nDamageEnemy = data.RW_MSU( nDamageEnemy );
		nTotalDamageEnemy = data.RW_MSU( nTotalDamageEnemy );
		isOnlyWeaponAttackClear = data.RW( isOnlyWeaponAttackClear );
		isWeaponAttack = data.RW( isWeaponAttack );
		isTotalWeaponAttack = data.RW( isTotalWeaponAttack );
		isOnlySkillAttackClear = data.RW( isOnlySkillAttackClear );
		isSkillAttack = data.RW( isSkillAttack );
		isTotalSkillAttack = data.RW( isTotalSkillAttack );
		isOnlyNormalAttackClear = data.RW( isOnlyNormalAttackClear );
		isNormalAttack = data.RW( isNormalAttack );
		isTotalNormalAttack = data.RW( isTotalNormalAttack );
		isOneTurnKill = data.RW( isOneTurnKill );
		isOverKillDamageDouble = data.RW( isOverKillDamageDouble );
		isJustKillDamage = data.RW( isJustKillDamage );
		is201XDamage = data.RW( is201XDamage );
		isDamageZero = data.RW( isDamageZero );
		isRecoverZero = data.RW( isRecoverZero );
		isNoDrop = data.RW( isNoDrop );
		isIchibanyariPlayer = data.RW( isIchibanyariPlayer );
		isIchibanyariEnemy = data.RW( isIchibanyariEnemy );
		isTotalIchibanyari = data.RW( isTotalIchibanyari );
		isFukurodatakiniau = data.RW( isFukurodatakiniau );
		isKahogo = data.RW( isKahogo );
		isNoMove = data.RW( isNoMove );
		isFudou = data.RW( isFudou );
		isSenpenbanka = data.RW( isSenpenbanka );
		isHeiheibonbon = data.RW( isHeiheibonbon );
		nTotalTurn = data.RW_MSU( nTotalTurn );
		nPassedTurn = data.RW_MSU( nPassedTurn );
		nSkillCount = data.RW_MSU( nSkillCount );
		nFormation3Combo = data.RW_MSU( nFormation3Combo );
		nFormation4Combo = data.RW_MSU( nFormation4Combo );
		nWeaponNum = data.RW_MSU( nWeaponNum );
		nWeaponUseNum = data.RW_MSU( nWeaponUseNum );
		nWeaponComboNum = data.RW_MSU( nWeaponComboNum );
		nContinueNum = data.RW_MSU( nContinueNum );
		nManshinsouiNum = data.RW_MSU( nManshinsouiNum );
		nRestPlayerNum = data.RW_MSU( nRestPlayerNum );
		uAttackPlayerUniqueID = data.RW( uAttackPlayerUniqueID );
		nAttackType = data.RW_MSU( nAttackType );
		nDestroyCount = data.RW_MSU( nDestroyCount );
		nSameTimeDestroyNum = data.RW_MSU( nSameTimeDestroyNum );
		nMoveCount = data.RW_MSU( nMoveCount );
		nScore = data.RW_MSU( nScore );
		nResult = data.RW_MSU( nResult );
		isFirstResultS = data.RW( isFirstResultS );

		int i = 0;
		// Five per-player values are interleaved for each slot, PLAYER_MAX times, which makes the
		// layout depend on PLAYER_MAX.
		for( i = 0; i < BattleData.PLAYER_MAX; i++ )
		{
			auPlayerUniqueID[i]				= data.RW( auPlayerUniqueID[i] );
			anPlayerDamageCount[i]			= data.RW_MSU( anPlayerDamageCount[i] );
			anPlayerSupportCount[i]			= data.RW_MSU( anPlayerSupportCount[i] );
			aisPlayerAttack[i]				= data.RW( aisPlayerAttack[i] );
			anPlayerSkillDamageCount[i]		= data.RW_MSU( anPlayerSkillDamageCount[i] );
		}
		// Only anValue and anEvaluation are stored for each Kind. The message parameters are not.
		for( i = 0; i < (int)Kind.Num; i++ )
		{
			anValue[i]						= data.RW_MSU( anValue[i] );
			anEvaluation[i]					= data.RW_MSU( anEvaluation[i] );
		}
		uLastActionPlayer					= data.RW( uLastActionPlayer );
		nDestroyBossID                      = data.RW_MSU( nDestroyBossID );
		nLastDestroyEnemyID                 = data.RW_MSU( nLastDestroyEnemyID );
		formationComboFlag					= data.RW( formationComboFlag );
		// This counter sits after formationComboFlag in the layout, apart from the other destroy
		// counters, and has to stay in that position.
		nDestroyNum_NoContinue              = data.RW_MSU ( nDestroyNum_NoContinue );

        // The dead-player block exists only when BattleData.Instance.nVersion is 12 or more. Data
        // from earlier versions skips it and leaves the list as it was.
        if( BattleData.Instance.nVersion >= 12 )
        {
            // Exactly PLAYER_MAX entries always pass through DataRW, with missing ones padded with
            // 0. For example, a list holding 2 IDs goes out as those 2 followed by PLAYER_MAX − 2
            // zeros. Returned positive IDs not already present are appended.
            ulong[] arrDeadPlayerUIDs = deadPlayerUIDs.ToArray();
            for( int j = 0; j < BattleData.PLAYER_MAX; j++ )
            {
                ulong deadPlayerUID = data.RW( (j >= arrDeadPlayerUIDs.Length) ? (ulong)0 : arrDeadPlayerUIDs[j] );
                if( deadPlayerUID > 0 && ! deadPlayerUIDs.Contains( deadPlayerUID ) )
                {
                    deadPlayerUIDs.Add( deadPlayerUID );
                }
            }
        }

		
		//聖書倒した数
        nEnemyGodDestroyNum                 = data.RW_MSU( nEnemyGodDestroyNum );
        //魔系統倒した数
        nEnemyDemonDestroyNum               = data.RW_MSU( nEnemyDemonDestroyNum );
        //屍系統倒した数
        nEnemyCorpseDestroyNum              = data.RW_MSU( nEnemyCorpseDestroyNum );
        //獣系統倒した数
        nEnemyBeastDestroyNum               = data.RW_MSU( nEnemyBeastDestroyNum );

        //突破数
        nToppaNum                           = data.RW_MSU( nToppaNum );

		//倒した敵の種類と数	
		//	NetworkData で送っている．
		for( i = 0; i < ENEMY_DESTROY_ARRAY_MAX; i++ )
		{
			// The ID and count for each slot are interleaved, for ENEMY_DESTROY_ARRAY_MAX pairs.
			anEnemyDestroyIDList[i]		= data.RW_MSU( anEnemyDestroyIDList[i] );
			anEnemyDestroyNumList[i] 	= data.RW_MSU( anEnemyDestroyNumList[i] );
		}

		return	this;
	}


	//--------------------------------------------------------------
	//	データを受け取る
	//--------------------------------------------------------------
	public override SavedBaseData 				RecieveData( NetworkData_Base _data )
	{
		// Copies only the fields that NetworkData carries, and every other field keeps its current
		// value. The damage and recovery values land in the run totals, not in the per-battle
		// fields.
		NetworkData		nd = _data as NetworkData;

		nDestroyNum		= nd.dn;
		nEnemyDestroyNum= nd.ed;
		nTotalDamage	= nd.dm;
		nTotalRecover	= nd.rc;
		nTotalDamageEnemy = nd.dme;

		nTotalTurn		= nd.tt;
		nPassedTurn		= nd.pt;
		nSkillCount		= nd.sc;
		nFormation3Combo= nd.f3c;
		nFormation4Combo= nd.f4c;
		nWeaponUseNum	= nd.wun;

		nScore			= nd.sco;
		nResult			= nd.rs;
		isFirstResultS	= nd.bfs;
		uLastActionPlayer= nd.la;

		nDestroyBossID	= nd.bs;
		nLastDestroyEnemyID= nd.ld;
		formationComboFlag= nd.fcf;

		nEnemyGodDestroyNum  = nd.egd;
		nEnemyDemonDestroyNum= nd.edd;
		nEnemyCorpseDestroyNum= nd.ecd;
		nEnemyBeastDestroyNum= nd.ebd;

		// The received arrays may be null or shorter than ENEMY_DESTROY_ARRAY_MAX, so they are
		// copied into full-size arrays padded with ENEMY_DESTROY_ARRAY_NULL.
		anEnemyDestroyIDList = new int[ENEMY_DESTROY_ARRAY_MAX];
		anEnemyDestroyNumList= new int[ENEMY_DESTROY_ARRAY_MAX];
		for( int i = 0; i < ENEMY_DESTROY_ARRAY_MAX; i++ )
		{
			anEnemyDestroyIDList[i]		= ( nd.edidx != null && i < nd.edidx.Length ) ? nd.edidx[i] : ENEMY_DESTROY_ARRAY_NULL;
			anEnemyDestroyNumList[i]	= ( nd.edcnt != null && i < nd.edcnt.Length ) ? nd.edcnt[i] : ENEMY_DESTROY_ARRAY_NULL;
		}

        // Returns this same instance, as RWInside does.
        return this;
	}

	//--------------------------------------------------------------
	//	データを作る
	//--------------------------------------------------------------
	public override SavedBaseData.NetworkData_Base CreateSendData()
	{
		// Mirrors RecieveData field for field. The short names pair up with the same fields there,
		// so a field added on one side needs its twin on the other.
		NetworkData		nd = new NetworkData();

		nd.dn	= nDestroyNum;
		nd.ed	= nEnemyDestroyNum;
		nd.dm	= nTotalDamage;
		nd.rc	= nTotalRecover;
		nd.dme	= nTotalDamageEnemy;

		nd.tt	= nTotalTurn;
		nd.pt	= nPassedTurn;
		nd.sc	= nSkillCount;	
		nd.f3c	= nFormation3Combo;
		nd.f4c	= nFormation4Combo;
		nd.wun	= nWeaponUseNum;

		nd.sco	= nScore;
		nd.rs	= nResult;
		nd.bfs	= isFirstResultS;
		nd.la	= uLastActionPlayer;

		nd.bs	= nDestroyBossID;
		nd.ld	= nLastDestroyEnemyID;
		nd.fcf	= formationComboFlag;

		nd.egd  = nEnemyGodDestroyNum;
		nd.edd  = nEnemyDemonDestroyNum;
		nd.ecd  = nEnemyCorpseDestroyNum;
		nd.ebd  = nEnemyBeastDestroyNum;

		int i;
		int cnt = 0;
		// Counts the leading slots where both lists are set. For example, slots 0 to 2 filled and
		// slot 3 holding the sentinel give cnt 3, and anything after the first sentinel is never
		// sent.
		for( i = 0; i < ENEMY_DESTROY_ARRAY_MAX; i++ )
		{
			if( anEnemyDestroyIDList[i] == ENEMY_DESTROY_ARRAY_NULL )
			{
				break;
			}
			if( anEnemyDestroyNumList[i] == ENEMY_DESTROY_ARRAY_NULL )
			{
				break;
			}
			cnt++;
		}

		// When cnt is 0, edidx and edcnt keep their default null. RecieveData handles that by
		// filling every slot with the sentinel.
		if( 0 < cnt )
		{
			nd.edidx = new int[cnt];
			nd.edcnt = new int[cnt];
			for( i = 0; i < cnt; i++ ) 
			{
				nd.edidx[i] = anEnemyDestroyIDList[i];
				nd.edcnt[i] = anEnemyDestroyNumList[i];
			}
		}

		return nd;
	}


	/// <summary>
	/// The transfer form used by CreateSendData and RecieveData. edidx and edcnt are parallel
	/// arrays that may be null or shorter than the local lists.
	/// </summary>
	public class NetworkData : SavedBaseData.NetworkData_Base
	{
		public	int			dn;
		public	int			ed;
		public	int			dm;
		public	int			rc;
		public	int			dme;
		public	int			tt;
		public	int			pt;
		public	int			sc;
		public	int			f3c;
		public	int			f4c;
		public	int			wun;
		public	int			sco;
		public	int			rs;
		public	bool		bfs;
		public	ulong		la;
		public	int			bs;
		public	int			ld;
		public	byte		fcf;
		public	int			egd;
		public	int			edd;
		public	int			ecd;
		public	int			ebd;
		public  int[]       edidx;
		public  int[]       edcnt;
	}
}
