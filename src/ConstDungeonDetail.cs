/*
 * Holds one dungeon's static definition. RW fills it field by field, then SetupCsv post-processes
 * the whole table: it ranks enemy races into nRaceList and links skill-upgrade entries. Lookup
 * properties turn stored IDs into ConstData records through small caches keyed on the last ID
 * seen. World-dependent properties pick normal or hell values from ClientUserData's current world
 * type. isPlayable combines the client version gate, the special-rule list, raid stage progress
 * and up to three prerequisite dungeons checked against GameData's clear flags.
 */
using UnityEngine;

public class ConstDungeonDetail : ConstBaseData
{
	public const int MAX_STAGE = 8;
	/// <summary>
	/// Sizes nRaceList and so caps how many ranked races SetupCsv keeps per dungeon.
	/// </summary>
	public const int MAX_RACE  = 5;

	/// <summary>
	/// Chooses how isPlayable combines nNeedClear1..3; the Reserved values match no case there, so
	/// such a dungeon is never playable unless it is on the special-rule list.
	/// </summary>
	public enum NeedClearType
	{
		And,
		Or,
		Any2,
		OneAndAny1,
		OneOrOther2,
		Reserved_00,
		Reserved_01,
		Reserved_02,
		Reserved_03,
		Reserved_04,
		Reserved_05,
		Reserved_06,
		Reserved_07,
		Reserved_08,
		Reserved_09,
	}

	public string                    name;
	public DungeonType               type;
	public BGM_PACK_ID               bgm;
	public BGM_PACK_ID               bgmBoss;
	public BGM_PACK_ID               bgmHell = BGM_PACK_ID.BGM_07;
	public int                       battleBG;
	/// <summary>
	/// Last battleBG ID resolved by battleBGData; it starts at 0, so an unset battleBG yields the
	/// default null without any lookup.
	/// </summary>
	private int                      __battleBG_bak;
	private ConstBattleBG            __battleBGData_bak;
	public bool                      special;
	public int                       subDungeonID;
	private int                      __subDungeonID_bak;
	private ConstDungeonSub          __subDungeon_bak;
	public int                       sortID;
	/// <summary>
	/// Prerequisite dungeon IDs; 0 marks an empty slot, and each isPlayable case decides per slot
	/// whether an empty slot counts as cleared.
	/// </summary>
	public int                       nNeedClear1;
	public int                       nNeedClear2;
	public int                       nNeedClear3;
	public NeedClearType             needClearType;
	/// <summary>
	/// Read only through nNeedEnergy, which also applies the first-clear cost and the world choice.
	/// </summary>
	private int                      nNeedEnergyNormal;
	private int                      nNeedEnergyHell;
	/// <summary>
	/// Holds raw race values after RW; SetupCsv replaces it with race IDs ordered by weight,
	/// zero-padded to the same length.
	/// </summary>
	public int[]                     nRaceList;
	public int                       limitTime;
	public int                       limitTurn;
	public int                       battleNum;
	public bool                      thinkingTime;
	public int                       damageDisp1;
	public int                       damageDisp2;
	public int                       levelNormal;
	public int                       levelHell;
	private int                      oneShotRewardIDNormal;
	private int                      oneShotRewardIDHell;

	private int                      __oneShotRewardIDNormal_bak;
	private ConstRewardOneShotDungeon __oneShotRewardNormal_bak;
	private int                      __oneShotRewardIDHell_bak;
	private ConstRewardOneShotDungeon __oneShotRewardHell_bak;

	public int						credit; 
	public int						nSelfExp; 
	public int						nPlayerExp; 

	public ConstStructArray<DungeonEnemyListID>		enemyList;

	public int                      nClientVersion;
	public bool                     isContinueNG;

	public int                      nExtraAddLevel;

	public int                      nFirstSClearReward;

	public int                      nStartEffectID;
	public int                      nPassiveID;
	public int                      nPassiveMin;
	public int                      nPassiveMax;
	public int                      nExpeditionID;
	public int                      nExpeditionSpecialID;

	public int                      nSClearReward;
	public int                      nAClearReward;
	public int                      nBClearReward;
	public int                      nCClearReward;
	public int                      nDClearReward;
	public int                      nEClearReward;

	public int                      nSkillPosNum;

	public int                      nFirstNeedEnergy;

	public int                      nEndAnime;

	public int                      nMoveLimit;

	public int                      nSkillDungeon;

	public bool                     isNoRepeat;
	public bool						isNeedFriend;

	public ConstDungeonDetail()
	{
		nRaceList = new int[MAX_RACE];
		enemyList = new ConstStructArray<DungeonEnemyListID>();
		// 0 means no skill upgrade is linked yet; SetupCsv searches only while the value is still
		// 0.
		nSkillDungeon = 0;
	}

	public ConstBattleBG battleBGData
	{
		get 
		{
			// The cache is keyed only on the ID, so assigning battleBG a new value forces a fresh
			// ConstData lookup on the next read.
			if( battleBG != __battleBG_bak )
			{
				__battleBG_bak = battleBG;
				// IDs of 0 or below resolve to null instead of indexing the table.
				__battleBGData_bak = ( battleBG <= 0 ) ? null : ConstData.Instance.battleBG[ battleBG ];
			}
			return __battleBGData_bak;
		}
	}

	public ConstDungeonSub subDungeon
	{

		get
		{
			if( subDungeonID != __subDungeonID_bak )
			{
				__subDungeonID_bak = subDungeonID;
				__subDungeon_bak = ( subDungeonID <= 0 ) ? null : ConstData.Instance.dungeonSub[ subDungeonID ];
			}
			return __subDungeon_bak;
		}
	}



	public int nNeedEnergy
	{
		get
		{
			/// 最初のクリア時のみ特別消費スタミナを適用
			if( nFirstNeedEnergy > 0 && ( ! GameData.Instance.GetDungeonClearFlag( ClientUserData.Instance.eWorldType ).IsDungeonClear( id ) ) )
			{
				// The first-clear cost wins in both worlds while the dungeon is uncleared in the
				// current world.
				return nFirstNeedEnergy;
			}

			// Every world type except Hell, including any other value, uses the normal cost.
			return ( ClientUserData.Instance.eWorldType != WorldType.Hell ) ? nNeedEnergyNormal : nNeedEnergyHell;
		}
	}

	public int level
	{
		get
		{
			// As with energy, every world type other than Hell selects levelNormal.
			return (ClientUserData.Instance.eWorldType != WorldType.Hell) ? levelNormal : levelHell;
		}
	}

	public ConstRewardOneShotDungeon oneShotRewardNormal
	{
		get 
		{
			if( oneShotRewardIDNormal != __oneShotRewardIDNormal_bak )
			{
				__oneShotRewardIDNormal_bak = oneShotRewardIDNormal;
				// Shares the caching scheme of battleBGData; the normal and hell rewards keep
				// separate caches so switching worlds does not evict either.
				__oneShotRewardNormal_bak = ( oneShotRewardIDNormal <= 0 ) ? null : ConstData.Instance.rewardOneShotDungeon[ oneShotRewardIDNormal ];
			}
			return __oneShotRewardNormal_bak;
		}
	}

	public ConstRewardOneShotDungeon oneShotRewardHell
	{
		get 
		{
			if( oneShotRewardIDHell != __oneShotRewardIDHell_bak )
			{
				__oneShotRewardIDHell_bak = oneShotRewardIDHell;
				__oneShotRewardHell_bak = ( oneShotRewardIDHell <= 0 ) ? null : ConstData.Instance.rewardOneShotDungeon[ oneShotRewardIDHell ];
			}
			return __oneShotRewardHell_bak;
		}
	}

	public string fullName
	{
		get 
		{
			ConstDungeonCategory category = null;
			if( subDungeon != null ) category = subDungeon.category;
			// Parts are joined with single spaces and skipped when missing, e.g. category "A", sub
			// "B", name "C" gives "A B C"; without a sub dungeon the category is unreachable, so
			// only "C" results.
			string buf = string.Empty;
			if( category != null ) buf += category.name + " ";
			if( subDungeon != null ) buf += subDungeon.name + " ";
			buf += name;

			return buf;
		}
	}

	public bool isForceEvent
	{
		get 
		{ 
			// A dungeon with no sub dungeon is never a forced event.
			return ( subDungeon != null && subDungeon.isForceEvent );
		}
	}

	protected override bool RW(DataRW data)
	{
		// One method serves both reading and writing, so the field order here is the stored
		// layout; moving or inserting a line shifts every later field. Signed fields pass through
		// uint for RW_MS and are cast back.
		id = (int)data.RW_MS( (uint)id );
		name = data.RW( name );
		type = (DungeonType)(int)data.RW_MS( (uint)type );
		bgm = (BGM_PACK_ID)(int)data.RW_MS( (uint)bgm );
		bgmBoss = (BGM_PACK_ID)(int)data.RW_MS( (uint)bgmBoss );
		battleBG = data.RW_MSU( battleBG );
		special = data.RW_MS( special );
		subDungeonID = data.RW_MSU( subDungeonID );
		sortID = data.RW_MSU( sortID );
		nNeedClear1 = (int)data.RW_MS( (uint)nNeedClear1 );
		nNeedClear2 = (int)data.RW_MS( (uint)nNeedClear2 );
		nNeedClear3 = (int)data.RW_MS( (uint)nNeedClear3 );
		needClearType = (NeedClearType)(int)data.RW_MS( (uint)needClearType );
		nNeedEnergyNormal = (int)data.RW_MS( (uint)nNeedEnergyNormal );
		// When data.isString is set, the race list is not part of the stream and keeps whatever
		// values it already holds.
		if ( ! data.isString )
		{
			for( int i = 0; i < ConstDungeonDetail.MAX_RACE; i++ )
			{
				nRaceList[i] = data.RW_MSU( nRaceList[i] );
			}
		}
		limitTurn = (int)data.RW_MS( (uint)limitTurn );
		battleNum = (int)data.RW_MS( (uint)battleNum );
		thinkingTime = data.RW( thinkingTime );
		damageDisp1 = (int)data.RW_MS( (uint)damageDisp1 );
		damageDisp2 = (int)data.RW_MS( (uint)damageDisp2 );
		levelNormal = (int)data.RW_MS( (uint)levelNormal );
		limitTime = (int)data.RW_MS( (uint)limitTime );
		oneShotRewardIDNormal = data.RW_MSU( oneShotRewardIDNormal );
		credit = (int)data.RW_MS( (uint)credit );
		nSelfExp = (int)data.RW_MS( (uint)nSelfExp );
		nPlayerExp = (int)data.RW_MS( (uint)nPlayerExp );
		int nEnemyNum = 0;
		// The count is read into a local only to keep the stream position; enemyList.RW reads the
		// entries themselves.
		nEnemyNum = (int)data.RW_MS( (uint)nEnemyNum );
		enemyList.RW( data, 8u );
		nClientVersion = data.RW_MSU( nClientVersion );
		isContinueNG = data.RW( isContinueNG );
		nNeedEnergyHell = data.RW_MSU( nNeedEnergyHell );
		levelHell = (int)data.RW_MS( (uint)levelHell );
		nExtraAddLevel = data.RW_MSU( nExtraAddLevel );
		oneShotRewardIDHell = data.RW_MSU( oneShotRewardIDHell );
		bgmHell = (BGM_PACK_ID)(int)data.RW_MS( (uint)bgmHell );
		nFirstSClearReward = data.RW_MSU( nFirstSClearReward );
		nStartEffectID = data.RW_MSU( nStartEffectID );
		nPassiveID = data.RW_MSU( nPassiveID );
		nPassiveMin = data.RW_MSU( nPassiveMin );
		nPassiveMax = data.RW_MSU( nPassiveMax );
		nExpeditionID = data.RW_MSU( nExpeditionID );
		nExpeditionSpecialID = data.RW_MSU( nExpeditionSpecialID );
		nSClearReward = data.RW_MSU( nSClearReward );
		nAClearReward = data.RW_MSU( nAClearReward );
		nBClearReward = data.RW_MSU( nBClearReward );
		nCClearReward = data.RW_MSU( nCClearReward );
		nDClearReward = data.RW_MSU( nDClearReward );
		nEClearReward = data.RW_MSU( nEClearReward );
		nSkillPosNum = data.RW_MSU( nSkillPosNum );
		nFirstNeedEnergy = data.RW_MSU( nFirstNeedEnergy );
		nEndAnime = data.RW_MSU( nEndAnime );

		nMoveLimit = data.RW_MSU( nMoveLimit );

		if ( ! data.isString )
		{
			// Skipped in string mode, leaving nSkillDungeon at 0 so SetupCsv derives it from
			// skillUpgrade.
			nSkillDungeon = data.RW_MSU( nSkillDungeon );
		}

		isNoRepeat = data.RW( isNoRepeat );

		isNeedFriend = data.RW( isNeedFriend );

		return true;
	}

	public bool isPlayable( WorldType eWorldType = WorldType.Auto )
	{
		// Data meant for a newer client than NetConf's VERSION is never playable, whatever else
		// applies.
		if( nClientVersion > NetConf.Instance.VERSION )
		{
			return false;
		}

		// While a special-rule list exists, it alone decides: listed IDs are playable and every
		// other dungeon is not, ignoring prerequisites.
		if( GameWorkData.Instance.specialRule.nSpecialDungeon != null )
		{
			for( int n = 0; n < GameWorkData.Instance.specialRule.nSpecialDungeon.Length; n++ )
			{
				if( id == GameWorkData.Instance.specialRule.nSpecialDungeon[n] )
				{
					return true;
				}
			}
			return false;
		}

		// Special dungeons reach the final false unless the special-rule list named them.
		if( !special )
		{
			if( subDungeon != null && subDungeon.isRaidDungeon )
			{
				if ( GameData.Instance.eventWorkData == null ) return false;
				// A raid dungeon must be among the details the sub dungeon allows for the number
				// of cleared event stages; no event data means not playable.
				ConstDungeonDetail[] allowDungeons = subDungeon.GetDetailByStage(GameData.Instance.eventWorkData.GetClearedStageNum());
				if ( ! allowDungeons.isContains(this) ) return false;
			}

			// Empty slots (ID 0) count as cleared where true is passed to isCleard and as not
			// cleared where false is passed. For Or, all three slots empty gives true through slot
			// 1. With slot 1 set but uncleared and slots 2 and 3 empty, Or gives false.
			switch ( needClearType )
			{
				case NeedClearType.And:
					return ( isCleard( nNeedClear1, true, eWorldType ) && isCleard( nNeedClear2, true, eWorldType ) && isCleard( nNeedClear3, true, eWorldType ) );
				case NeedClearType.Or:
					return ( isCleard( nNeedClear1, true, eWorldType ) || isCleard( nNeedClear2, false, eWorldType ) || isCleard( nNeedClear3, false, eWorldType ) );
				case NeedClearType.Any2:
					// Example: slot 1 = 10 cleared, slot 2 = 0 (counts 1), slot 3 = 20 uncleared
					// (0) gives 1 + 1 + 0 = 2, so the dungeon is playable.
					return ( nCleard( nNeedClear1, true, eWorldType ) + nCleard( nNeedClear2, true, eWorldType ) + nCleard( nNeedClear3, false, eWorldType ) >= 2 );
				case NeedClearType.OneAndAny1:
					return ( isCleard( nNeedClear1, true, eWorldType ) && ( isCleard( nNeedClear2, true, eWorldType ) || isCleard( nNeedClear3, false, eWorldType ) ) );
				case NeedClearType.OneOrOther2:
					return ( isCleard( nNeedClear1, true, eWorldType ) || ( isCleard( nNeedClear2, false, eWorldType ) && isCleard( nNeedClear3, false, eWorldType ) ) );
			}
		}

		return false;
	}

	public bool isBossExist
	{
		get
		{
			// True when any entry with a nonzero listID points at an enemy list whose bossNum is
			// positive; entries with listID 0 are skipped before the table lookup.
			for( int i = 0; i < enemyList.Length; i++ )
			{
				if( 0 < enemyList[i].listID && 0 < ConstData.Instance.dungeonEnemyList[enemyList[i].listID].bossNum )
				{
					return true;
				}
			}
			return false;
		}
	}

	private int nCleard( int nID, bool isNotSet, WorldType eWorldType )
	{
		// Converts isCleard into 0 or 1 so Any2 can count satisfied slots.
		return ( isCleard( nID, isNotSet, eWorldType ) ) ? 1 : 0;
	}

	private bool isCleard( int nID, bool isNotSet, WorldType eWorldType )
	{
		if( nID == 0 )
		{
			// An empty slot returns the caller's isNotSet flag rather than consulting clear flags.
			return isNotSet;
		}

		// Consults the clear flags of the world passed in, which may be WorldType.Auto as
		// isPlayable's default.
		if( GameData.Instance.GetDungeonClearFlag( eWorldType ).IsDungeonClear( nID ) ) return true;

		return false;
	}

	public override bool SetupCsv(ConstBaseData[] data) 
	{
		// Runs once over the whole loaded table after RW; entries that are null or invalid are
		// left untouched.
		ConstDungeonDetail[] _data = data as ConstDungeonDetail[];
		for (int i = 0; i < _data.Length; i++ )
		{
			if (_data[i] != null && _data[i].isValid()) {
				// レース割合計算
				// 種族数５以上等に未対応
				long[] iRace = new long[64];
				// Indexed by race ID, so every race ID met must be below 64. Each slot packs a
				// back-row part in units of 100000000 above a front-row part below that.
				iRace.Fill<long>(0);

				// 種族カウント用
				int count = 0;
				// count runs over front-row enemies and backcount over back-row enemies of the
				// whole dungeon, across all enemy lists and rows.
				int backcount = 0;
				
				// 敵番号リスト
				for (int j = 0; j < _data[i].enemyList.Length; j++)
				{
					// Three rows per enemy list are scanned, and a row is considered only when its
					// lineMax entry is positive.
					DungeonEnemyListID list = _data[i].enemyList[j];
					// ３列全部
					for (int k = 0; k < 3; k++)
					{
						// 最大配置候補有無
						if (0 < ConstData.Instance.dungeonEnemyList[list.listID].lineMax[k])
						{
							// 詰め
							for (int c = 0; c < ConstData.Instance.dungeonEnemyList[list.listID].detail[k].Length; c++)
							{
								ConstDungeonEnemyDetail detail = ConstData.Instance.dungeonEnemyList[list.listID].detail[k][c];

								if (0 < detail.enemyID)
								{
									ConstEnemyData enemy = ConstData.Instance.enemyStaticData[ConstData.Instance.dungeonEnemyList[list.listID].detail[k][c].enemyID];
									ConstEnemyStill still = ConstData.Instance.enemyStill[enemy.nImageID];
									int raceID = still.race.id;
									// Bit 0x10 of line marks a back-row placement.
									if( ( ConstData.Instance.dungeonEnemyList[list.listID].detail[k][c].line & 0x10 ) != 0)
									{
										backcount++;
										// The back-row part is replaced, not summed: back enemies
										// of race 4 then race 5 give race 4 100000000 and race 5
										// 200000000, so the race of the latest back-row enemy
										// ranks first.
										iRace[raceID] = iRace[raceID] % 100000000;
										iRace[raceID] += backcount * 100000000;
									}
									else
									{
										// Earlier front-row enemies add more weight, and repeats
										// add up: front enemies of races 3, 3, 2 give race 3
										// 100000 + 99999 = 199999 and race 2 99998.
										iRace[raceID] += 100000 - count;
										count++;
									}
								}
							}
						}
					}
				}

				// レースの並び替える

				int iCount = 0;
				// The length follows the existing nRaceList, which the constructor makes MAX_RACE
				// long.
				int[] raceList = new int[_data[i].nRaceList.Length];
				raceList.Fill<int>(0);
				while( iCount < raceList.Length )
				{
					// Selection sort: each pass takes the largest remaining weight, and ties go to
					// the lower race ID because the comparison is strict. The loop ends early once
					// the best index is 0, which happens when every remaining weight is 0, leaving
					// the rest of raceList at 0.
					long iMax = 0;
					int imax_index = 0;
					
					// １つ最大値取り出し
					for (int k = 0; k < iRace.Length; k++)
					{
						if (iRace[k] > iMax)
						{
							iMax = iRace[k];
							imax_index = k;
						}
					}

					// ０じゃなければ
					if ( 0 < imax_index )
					{
						raceList[iCount] = imax_index;
						iRace[imax_index] = 0;
						iCount++;
					}
					else
					{
						break;
					}
				}
				// Replaces the array RW filled, so races read from data are discarded for valid
				// entries.
				_data[i].nRaceList = raceList;

				// 極意
				for (int k = 1; k < ConstData.Instance.skillUpgrade.Length && _data[i].nSkillDungeon == 0; k++)
				{
					// Scans skill upgrades from index 1 and stops at the first null entry. Both
					// loops end as soon as nSkillDungeon becomes nonzero, so the first upgrade
					// listing this dungeon wins.
					if (ConstData.Instance.skillUpgrade[k] == null)
					{
						break;
					}

					for (int j = 0; j < ConstData.Instance.skillUpgrade[k].nDungeonID.Length && _data[i].nSkillDungeon == 0; j++)
					{
						// A dungeon ID of 0 in an upgrade's list is an empty slot.
						if (ConstData.Instance.skillUpgrade[k].nDungeonID[j] == 0)
						{
							continue;
						}

						if (ConstData.Instance.skillUpgrade[k].nDungeonID[j] == _data[i].id)
						{
							_data[i].nSkillDungeon = ConstData.Instance.skillUpgrade[k].id;
						}
					}
				}
			}
		}
		return true;
	}

	public int   GetRankRewardID( int nResult )
	{
		int nRewardID = 0;
		// Rank codes map 6 to S down to 1 to E; any other value, including 0, yields reward ID 0.
		switch( nResult )
		{
		case 6:	nRewardID = this.nSClearReward;		break;
		case 5:	nRewardID = this.nAClearReward;		break;
		case 4:	nRewardID = this.nBClearReward;		break;
		case 3:	nRewardID = this.nCClearReward;		break;
		case 2:	nRewardID = this.nDClearReward;		break;
		case 1:	nRewardID = this.nEClearReward;		break;
		default:
			break;
		}

		return nRewardID;
	}

	public bool IsTutorialDungeon()
	{
		// Dungeon IDs 1 through 9 inclusive count as tutorial dungeons.
		return ( 1 <= this.id && this.id <= 9 );
	}
}
