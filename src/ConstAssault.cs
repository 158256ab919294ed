/*
 * Constant-data records for assault quests. They cover difficulty settings, quest banners with a
 * per-floor order for two difficulties, and dungeon levels with rewards, enemy rank limits, boss
 * and enemy groups and formation conditions. Each type reads and writes itself through RW, with
 * one DataRW call per field in a fixed order. After a dungeon-level table is loaded, SetupCsv
 * walks each level's boss groups through the enemy-list, enemy, still and race tables in
 * ConstData.Instance and stores the most common races in nRaceList. Formation-condition slots are
 * checked through ConstDungeonSub.HellCondition.
 */
using UnityEngine;

/// <summary>
/// 討伐クエスト・難度の定数データ
/// </summary>
public class ConstAssaultDifficulty : ConstBaseData
{
	public string name;				// 難度名
	public string szDisplayName;	// 難度の表示名
	public int nMove;				// この難度になることで増える探索回数
	public int nDropModifier;		// ドロップ補正値実数値（1/10000）
	public int nDisplayLevel;		// インフォダイアログで表示する推奨レベル
	public int nNeedEnergy;			// エナジー必要数
	public int nEscapeRemain;		// 逃避回数
	public bool isMoveResetRestricted;	// 探索回数回復アイテムを使用不可にするかどうか
	
	//---------------------------------------------------
	
	protected override bool RW( DataRW data )
	{
		// Each call is passed the current value and its result is stored back. The call order is
		// therefore the column order, and moving or inserting a call shifts every field after it.
		id				= data.RW_MSU( id );						// ID
		name			= data.RW( name );							// 名前
		szDisplayName	= data.RW( szDisplayName );					// 表示名
		nMove			= data.RW_MSU( nMove );						// 探索回数の補正値
		nDropModifier	= data.RW_MSU( nDropModifier );				// ドロップ率補正値
		nDisplayLevel	= data.RW_MSU( nDisplayLevel );				// 推奨レベル
		nNeedEnergy		= data.RW_MSU( nNeedEnergy );				// エナジー消費数
		nEscapeRemain	= data.RW_MSU( nEscapeRemain );				// 逃避回数
		isMoveResetRestricted = data.RW_MS( isMoveResetRestricted);	// 探索回数回復アイテムの使用可否

		return true;
	}
}

/// <summary>
/// 討伐クエスト・バナーの定数データ
/// </summary>
public class ConstAssaultDungeon : ConstBaseData
{
	public string name;				// 討伐クエスト名
	public int	version;			// バナーバージョン
	public int	nSort;				// ソート番号
	public int	nBannerID;			// バナー画像のID
	public int	nRemain;			// 基礎探索回数
	public int	nFormationLimit;	// 編成制限
	public int	nFloors;			// 階層数
	// 難度「難問」時の各階層出現順
	public int nOrderHard1;			// 1階順序
	public int nOrderHard2;			// 2階順序
	public int nOrderHard3;			// 3階順序
	public int nOrderHard4;			// 4階順序
	public int nOrderHard5;			// 5階順序
	public int nOrderHard6;			// 6階順序
	public int nOrderHard7;			// 7階順序
	public int nOrderHard8;			// 8階順序
	public int nOrderHard9;			// 9階順序
	public int nOrderHard10;		// 10階順序
	
	// 難度「簡単」時の各階層出現順
	public int nOrderEasy1;			// 1階順序
	public int nOrderEasy2;			// 2階順序
	public int nOrderEasy3;			// 3階順序
	public int nOrderEasy4;			// 4階順序
	public int nOrderEasy5;			// 5階順序
	public int nOrderEasy6;			// 6階順序
	public int nOrderEasy7;			// 7階順序
	public int nOrderEasy8;			// 8階順序
	public int nOrderEasy9;			// 9階順序
	public int nOrderEasy10;		// 10階順序
	
	//---------------------------------------------------

	/// <summary>
	/// CSV解析用
	/// </summary>
	protected override bool RW( DataRW data )
	{
		id				= data.RW_MSU( id );			// ID
		name			= data.RW( name );				// 討伐クエスト名
		version			= data.RW_MSU( version );		// バナーバージョン
		nSort			= data.RW_MSU( nSort );			// ソート番号
		nBannerID		= data.RW_MSU( nBannerID );		// バナー画像のID
		nRemain			= data.RW_MSU( nRemain );		// 基礎探索回数
		nFormationLimit	= data.RW_MSU( nFormationLimit );	// 編成制限ID
		nFloors			= data.RW_MSU( nFloors );		// 階層数
		
		// 難度「難問」時の1階～10階
		nOrderHard1		= data.RW_MSU( nOrderHard1 );	// (難度難問)1階の順次出現ダンジョン
		nOrderHard2		= data.RW_MSU( nOrderHard2 );	// (難度難問)2階の順次出現ダンジョン
		nOrderHard3		= data.RW_MSU( nOrderHard3 );	// (難度難問)3階の順次出現ダンジョン
		nOrderHard4		= data.RW_MSU( nOrderHard4 );	// (難度難問)4階の順次出現ダンジョン
		nOrderHard5		= data.RW_MSU( nOrderHard5 );	// (難度難問)5階の順次出現ダンジョン
		nOrderHard6		= data.RW_MSU( nOrderHard6 );	// (難度難問)6階の順次出現ダンジョン
		nOrderHard7		= data.RW_MSU( nOrderHard7 );	// (難度難問)7階の順次出現ダンジョン
		nOrderHard8		= data.RW_MSU( nOrderHard8 );	// (難度難問)8階の順次出現ダンジョン
		nOrderHard9		= data.RW_MSU( nOrderHard9 );	// (難度難問)9階の順次出現ダンジョン
		nOrderHard10	= data.RW_MSU( nOrderHard10 );	// (難度難問)10階の順次出現ダンジョン
		
		// 難度「簡単」時の1階～10階
		nOrderEasy1		= data.RW_MSU( nOrderEasy1 );	// (難度簡単)1階の順次出現ダンジョン
		nOrderEasy2		= data.RW_MSU( nOrderEasy2 );	// (難度簡単)2階の順次出現ダンジョン
		nOrderEasy3		= data.RW_MSU( nOrderEasy3 );	// (難度簡単)3階の順次出現ダンジョン
		nOrderEasy4		= data.RW_MSU( nOrderEasy4 );	// (難度簡単)4階の順次出現ダンジョン
		nOrderEasy5		= data.RW_MSU( nOrderEasy5 );	// (難度簡単)5階の順次出現ダンジョン
		nOrderEasy6		= data.RW_MSU( nOrderEasy6 );	// (難度簡単)6階の順次出現ダンジョン
		nOrderEasy7		= data.RW_MSU( nOrderEasy7 );	// (難度簡単)7階の順次出現ダンジョン
		nOrderEasy8		= data.RW_MSU( nOrderEasy8 );	// (難度簡単)8階の順次出現ダンジョン
		nOrderEasy9		= data.RW_MSU( nOrderEasy9 );	// (難度簡単)9階の順次出現ダンジョン
		nOrderEasy10	= data.RW_MSU( nOrderEasy10 );	// (難度簡単)10階の順次出現ダンジョン

		return true;
	}
}

/// <summary>
/// 討伐クエスト・ダンジョンの定数データ
/// </summary>
public class ConstAssaultDungeonLevel : ConstBaseData
{
	public int nCategory;			// ダンジョンのカテゴリ
	public string	name;			// ダンジョン名
	public string	szDisplayName;	// ダンジョンの表示名
	public int		nSortID;		// ソート番号
	public int		nNormalBGM;		// 通常BGM
	public int		nBossBGM;		// ボスBGM
	public int		nBackground;	// 背景画像
	public int		nBattleNum;		// バトル回数
	public int		nExp;			// 獲得会得経験値
	public int		nCredit;		// 獲得スキルクレジット
	public int		nRankExp;		// 獲得討伐ランク経験値
	public int		nNeedClear;		// クリアに必要な回数
	public int		nClearBonus;	// クリア時追加獲得経験値
	
	public int		nEnemyLowerLimit;	// 通常出現敵ランク下限
	public int		nEnemyUpperLimit;	// 通常出現敵ランク上限
	
	public int		nBossLowerLimit;	// ボス出現敵ランク下限
	public int		nBossUpperLimit;	// ボス出現敵ランク上限
	
	// 難度
	public int[]	nDifficulty = new int[5];		// 難度
	public int[]	nDifficultyModifier = new int[5];	// 難度補正値
	
	// 編成条件
	public int[]	nFormationCondition	= new int[4];	// 条件ID
	public int[]	nFormationConditionA= new int[4];	// 条件要素A
	public int[]	nFormationConditionB= new int[4];	// 条件要素B
	public int[]	nFormationConditionC= new int[4];	// 条件要素C
	
	public int[]	nBossGroup	= new int[5];		// ボスグループ
	public int[]	nBossGroupLevel	= new int[5];	// ボスグループ用強制敵レベル
	public int[]	nBossGroupReward = new int[5];	// ボスグループ撃破ボーナス
	
	public int[]	nDungeonGroup = new int[30];		// 敵グループ
	
	public int		nAddRemain;		// 探索回数増
	public int		nBossAddRemain;	// ボス敵による探索回数増
	public int		nStartFloor;	// スタート階層数
	
	/// <summary>
	/// Five race IDs. Text data has no column for them; SetupCsv rebuilds them from the boss
	/// groups, most frequent first, with 0 in slots it cannot fill.
	/// </summary>
	public int[]	nRaceList = new int[5];		// 種族リスト　初期順

	//---------------------------------------------------
	
	protected override bool RW( DataRW data )
	{
		int i;
		
		id					= data.RW_MSU( id );					// ID
		nCategory			= data.RW_MSU( nCategory );				// ダンジョンカテゴリ
		name				= data.RW( name );						// クエスト名
		szDisplayName		= data.RW( szDisplayName );				// 表示名
		nSortID				= data.RW_MSU( nSortID );				// ソート番号
		nNormalBGM			= data.RW_MSU( nNormalBGM );			// 通常BGM
		nBossBGM			= data.RW_MSU( nBossBGM );				// ボスBGM
		nBackground			= data.RW_MSU( nBackground );			// 背景画像
		nBattleNum			= data.RW_MSU( nBattleNum );			// バトル回数
		nExp				= data.RW_MSU( nExp );					// 獲得経験値
		nCredit				= data.RW_MSU( nCredit );				// 獲得クレジット
		nRankExp			= data.RW_MSU( nRankExp );				// 獲得討伐ランク経験値
		nNeedClear			= data.RW_MSU( nNeedClear );			// クリアに必要な回数
		nClearBonus			= data.RW_MSU( nClearBonus );			// クリアボーナス経験値	
		nEnemyLowerLimit	= data.RW_MSU( nEnemyLowerLimit );		// 通常敵ランクの下限
		nEnemyUpperLimit	= data.RW_MSU( nEnemyUpperLimit );		// 通常敵ランクの上限
		
		nBossLowerLimit	= data.RW_MSU( nBossLowerLimit );		// ボスランクの下限
		nBossUpperLimit	= data.RW_MSU( nBossUpperLimit );		// ボスランクの上限
		
		// 難度
		for( i=0; i<5; i++ )
		{
			// Each difficulty is read together with its modifier, so the columns alternate
			// difficulty, modifier across all five slots.
			nDifficulty[i]			= data.RW_MSU( nDifficulty[i] );		
			nDifficultyModifier[i]	= data.RW_MSU( nDifficultyModifier[i]);
		}
		
		// 編成条件
		for( i=0; i<4; i++ )
		{
			// Columns are grouped per slot: ID, A, B and C for slot 0, then the same for slot 1,
			// and so on. A slot whose ID is 0 is skipped by the condition checks.
			nFormationCondition[i]	= data.RW_MSU( nFormationCondition[i] );
			nFormationConditionA[i]	= data.RW_MSU( nFormationConditionA[i] );
			nFormationConditionB[i]	= data.RW_MSU( nFormationConditionB[i] );
			nFormationConditionC[i]	= data.RW_MSU( nFormationConditionC[i] );
		}
		
		for( i=0; i<5; i++ )
		{
			// The five boss groups use the same per-slot grouping: group ID, forced level, then
			// defeat bonus.
			nBossGroup[i]	= data.RW_MSU( nBossGroup[i] );		// ボスグループID
			nBossGroupLevel[i]	= data.RW_MSU( nBossGroupLevel[i] );	// ボスグループ強制レベル
			nBossGroupReward[i]	= data.RW_MSU( nBossGroupReward[i] );	// ボスグループ撃破ボーナス
		}
		
		for( i=0; i<30; i++ )
		{
			nDungeonGroup[i] = data.RW_MSU( nDungeonGroup[i] );	// 敵グループ
		}
		
		// The race list is read only from non-string data; for text data it is derived later in
		// SetupCsv.
		if( data.isString == false )
		{
			for( i=0; i<nRaceList.Length; i++ )
			{
				nRaceList[i] = data.RW_MSU( nRaceList[i] );	// 種族リスト
			}
		}
		
		// In binary data these three fields follow the race list, while in text data they follow
		// the enemy groups directly, so the two layouts differ in position.
		nAddRemain			= data.RW_MSU( nAddRemain );			// 追加探索回数
		nBossAddRemain		= data.RW_MSU( nBossAddRemain );		// ボスがいることで追加探索回数
		nStartFloor		= data.RW_MSU( nStartFloor );	// スタート階層
		

		return true;
	}
	
	/// <summary>
	/// Runs over the whole loaded array and derives nRaceList for each valid level. Every boss
	/// group ID is looked up in dungeonEnemyList, so the enemy-list, enemy, still and race tables
	/// must already be filled.
	/// </summary>
	public override bool SetupCsv( ConstBaseData[] data )
	{
		ConstAssaultDungeonLevel[] datas	= data as ConstAssaultDungeonLevel[];
		
		for(int i = 0; i < datas.Length; i++)
		{
			if( datas[i] != null && datas[i].isValid() )
			{
				// Indexed by race ID. Each entry becomes a sort key in which boss appearances fill
				// the part from 100000000 upward and ordinary appearances the part below it.
				long[] check	= new long[64];	// ボスの種族を何体登録しているか
				check.Fill( 0, 0 );
				
				int ready = 0;
				int boss = 0;
				for( int lis=0; lis < datas[i].nBossGroup.Length; lis++ )
				{
					ConstDungeonEnemyList enemyDat = ConstData.Instance.dungeonEnemyList[ datas[i].nBossGroup[lis] ];
					for( int j=0; j < 3; j++ )
					{
						if( enemyDat.lineMax[j] > 0 )
						{
							for( int k=0; k < enemyDat.detail[ j ].Length; k++ )
							{
								ConstDungeonEnemyDetail data2 = enemyDat.detail[ j ][ k ];
								
								if( data2.enemyID > 0 )
								{
									ConstEnemyData enemyData = ConstData.Instance.enemyStaticData[ enemyDat.detail[ j ][ k ].enemyID ]; 
									ConstEnemyStill enemyStill = ConstData.Instance.enemyStill[ enemyData.nImageID ];
									int race = enemyStill.race.id;							
									// Bit 16 of line flags the first bossNum entries of an enemy
									// list, set when that list is parsed from text. A boss
									// replaces its race's high part with the running boss count,
									// so the race of the latest boss gets the largest key.
									// Example: ordinary race 3, ordinary race 5, ordinary race 3,
									// then boss race 7 give keys 199998, 99999 and 100000000,
									// ranked 7, 3, 5.
									if( (data2.line & 16)!=0 )
									{
										++boss;
										check[ race ] %= 100000000;
										check[ race ] += boss * 100000000;
									}
									else
									{
										// Each ordinary appearance adds close to 100000, so the
										// number of appearances decides the order, and earlier
										// appearances add slightly more, which settles equal
										// counts.
										check[ race ] += 100000 - ready;
										++ready;
									}
								}
							}
						}
					}
				}
				
				// 出現数が多い順に並べ直し
				
				int count = 0;
				int []work = new int[ datas[i].nRaceList.Length ];
				work.Fill( 0, 0 );
				// Repeated maximum extraction: each pass takes the largest key and zeroes it, and
				// strict > keeps the lower race ID when keys are equal. work2 staying 0 stops the
				// loop and leaves the remaining slots 0, so race ID 0 is never placed.
				while( count < work.Length )
				{
					long buff = 0;
					int work2 = 0;
					for(int j = 0; j < check.Length; j++)
					{
						if( check[j] > buff )
						{
							buff = check[j];
							work2 = j;
						}
					}
					
					if( work2 > 0 )
					{
						work[ count ] = work2;
						check[work2] = 0;
						count++;
					}
					else
					{
						break;
					}
				}
				// Replaces the array with a new one of the same length.
				datas[i].nRaceList = work;
			}
		}
		
		
		return true;
	}
	
	/// <summary>
	/// 編成条件が有効化
	/// </summary>
	/// <returns>
	/// The hell condition valid.
	/// </returns>
	public bool IsHellConditionValid()
	{
		for(int i = 0; i < nFormationCondition.Length; i++)
		{
			if( nFormationCondition[i] > 0 )
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// 編成条件チェック
	/// </summary>
	/// <returns>If false, conditions are not satisfied.</returns>
	/// <param name="nFormationIndex">formation index number.</param>
	/// <param name="friendData">Support character.</param>
	public bool CheckHellCondition( int nFormationIndex, PlayerData friendData )
	{
		for( int i = 0; i < nFormationCondition.Length; i++ )
		{
			if( nFormationCondition[i] > 0 )
			{
				ConstDungeonSub.HellCondition hellCondition = new ConstDungeonSub.HellCondition();
				hellCondition.condition	= nFormationCondition[i];
				hellCondition.param1	= nFormationConditionA[i];
				hellCondition.param2	= nFormationConditionB[i];
				hellCondition.param3	= nFormationConditionC[i];

				if( hellCondition.CheckCondition( nFormationIndex, friendData ) == false )
				{
					return false;
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Compares the type's numeric value against set slots only, so a type whose value is 0 or
	/// below never matches.
	/// </summary>
	public bool HasHellConditionType( HellConditionType type )
	{
		for( int i = 0; i < nFormationCondition.Length; i++ )
		{
			if( nFormationCondition[i] > 0 && nFormationCondition[i] == (int)type )
			{
				return true;
			}
		}
		return false;
	}

}
