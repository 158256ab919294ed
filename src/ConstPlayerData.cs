/*
 * Holds one player unit's master record (stats, skill ids, passive slots, display flags) and
 * helpers that query it. RW moves the fields in a fixed order for binary or CSV. After a CSV load,
 * SetupCsv runs over the whole table: it links rows through nSameID chains so that each chain
 * shares its smallest index, and it fills the upgrade skill id from the skillUpgrade table. Other
 * members read ConstData.Instance tables and NetConf.Instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//----------------------------------------
// プレイヤー
//----------------------------------------
public class ConstPlayerData : ConstBaseData
{
	public const int NUM_PASSIVE = 4;

	public string	name;
	public string	rubi;
	public int		nSameID;
	public int		nRare;
	public int		nPowerID;
	public int		nCost;
	public int		nImageID;
	public int		nPersonality;
	public int		nJobID;
	public int		nBaseHP;
	public int		nBaseAttack;
	public int		nBaseSpeed;
	public int		nBasicSkillID;
	public int		nUpgradeSkillID;
	public int		nMaxPassive;
	public int[]	nPassive;
	public int		nPotentialMaxLevel;
	public int		nStartingLevel;
	public string	strExplanation;
	public int		nSortID;
	public int		nClientVersion;
	public int      nIncMaxLvSpPSkillPower;
	public int      nShowPlatform;
	public bool		bShowYahooSearch;

	public ConstPlayerData()
	{
		name			= string.Empty;
		rubi			= string.Empty;
		nSameID			= 0;
		nRare			= 0;
		nCost			= 0;
		nPowerID		= 0;
		nImageID		= 0;
		nPersonality	= 0;
		nBaseHP			= 0;
		nBaseAttack		= 0;
		nBaseSpeed		= 0;
		nBasicSkillID	= 0;
		nUpgradeSkillID	= 0;
		nMaxPassive		= 0;
		nPassive		= new int[NUM_PASSIVE];
		nPotentialMaxLevel = 0;
		nStartingLevel	= 0;
		strExplanation	= string.Empty;
		nSortID			= 0;
		nClientVersion	= 0;
		nIncMaxLvSpPSkillPower	= 0;
		nShowPlatform		= 0;
		bShowYahooSearch	= false;
	}

	/// <summary>
	/// Personality 1 to 5 counts as male and 6 to 10 as female; 0 and any value above 10 are
	/// neither.
	/// </summary>
	public bool isMale {
		get { return nPersonality >= 1 && nPersonality <= 5; }
	}
	public bool isFemale {
		get { return nPersonality >= 6 && nPersonality <= 10; }
	}
	/// <summary>
	/// 戦闘中に使うスキルIDです。
	/// 昇格していて専用スキルがあれば専用、無ければ通常スキルを
	/// </summary>
	public int nSkillID {
		get {
			// The upgrade skill is used only when one is set and the upgrade event reports this id
			// as upgraded. Otherwise, and before ConstData.Instance exists, the basic skill is
			// returned.
			if( ConstData.Instance != null && nUpgradeSkillID > 0 && ConstSkillUpgradeEvent.IsSkillUpgraded( id ) )
			{
				return nUpgradeSkillID;
			}
			return nBasicSkillID;
		}
	}

	public bool isShowOnlyHave = false;
	//顔画像を大きく
	public bool isLargeFace = false;

	//エンライトンパッシブ
	public int nEnlightenPassive = 0;

	// Convert to binary/csv.
	protected override bool RW( DataRW data )
	{
	id					= (int)data.RW_MS ( (uint)id );
	name				= data.RW( name );
	rubi				= data.RW( rubi );
	nSameID				= data.RW_MSU( nSameID );
	nRare				= data.RW_MSU( nRare );
	nPowerID			= data.RW_MSU( nPowerID );
	nCost				= data.RW_MSU( nCost );
	nImageID			= data.RW_MSU( nImageID );
	nPersonality		= data.RW_MSU( nPersonality );
	nJobID				= data.RW_MSU( nJobID );
	nBaseHP				= data.RW_MSU( nBaseHP );
	nBaseAttack			= data.RW_MSU( nBaseAttack );
	nBaseSpeed			= data.RW_MSU( nBaseSpeed );

	// This column sits between nBaseSpeed and nBasicSkillID. Its value is discarded on read, and 0
	// is passed for writing.
	data.RW_MSU( 0 );

	nBasicSkillID		= data.RW_MSU( nBasicSkillID );
	nMaxPassive			= data.RW_MSU( nMaxPassive );
	for( int i = 0; i < NUM_PASSIVE; i++ ){
		nPassive[i]		= data.RW_MSU( nPassive[i] );
	}
	nPotentialMaxLevel	= data.RW_MSU( nPotentialMaxLevel );
	nStartingLevel		= data.RW_MSU( nStartingLevel );
	strExplanation		= data.RW( strExplanation );
	nSortID				= data.RW_MS( nSortID );
	nClientVersion		= data.RW_MSU( nClientVersion );
	nIncMaxLvSpPSkillPower		= data.RW_MSU( nIncMaxLvSpPSkillPower );
	nShowPlatform		= data.RW_MSU( nShowPlatform );
	bShowYahooSearch	= data.RW( bShowYahooSearch );

	isShowOnlyHave		= data.RW( isShowOnlyHave );
	isLargeFace			= data.RW( isLargeFace );
	nEnlightenPassive	= data.RW( nEnlightenPassive );

	// CSVでは昇格スキルIDはSetupCsvで設定するので、バイナリの時のみ読み書きする
	if( !data.isString ){
		nUpgradeSkillID	= data.RW( nUpgradeSkillID );
	}

	return true;
	}

	/// <summary>
	/// クライアントのバージョンが、設定されているクライアントのバージョン以上かを返す
	/// </summary>
	public bool isClientOK()
	{
		// A record whose nClientVersion is above the running client's version fails; an equal
		// version passes.
		return nClientVersion <= ( NetConf.Instance.VERSION );
	}

	public override bool SetupCsv(ConstBaseData[] data)
	{
		ConstPlayerData[] playerList = data as ConstPlayerData[];
		for( int i = 0; i < playerList.Length; i++ )
		{
			if( playerList[i] != null && playerList[i].isValid() )
			{
				// A zero nSameID makes the row its own group. Any other value that differs from
				// the row index is followed as a chain of array indices by SetSameID, with this
				// row's index as the first minimum.
				if( playerList[i].nSameID == 0 ) {
					playerList[i].nSameID = playerList[i].id;
				}
				else if( playerList[i].nSameID != i ){
					// 同姓別名の同姓のデータが入っているので、そのデータをセットする
					SetSameID( playerList, i, i );
				}

				//昇格スキルIDを設定する
				for (int j = 1; j < ConstData.Instance.skillUpgrade.Length; j++ )
				{
					// The scan starts at index 1, stops at the first null entry and takes the
					// first row whose nPlayerID matches. With no match, nUpgradeSkillID is left
					// unchanged.
					if (ConstData.Instance.skillUpgrade[j] == null) break;
					if (ConstData.Instance.skillUpgrade[j].nPlayerID == playerList[i].id)
					{
						playerList[i].nUpgradeSkillID = ConstData.Instance.skillUpgrade[j].nSkillID;
						break;
					}
				}
			}
		}
		return true;
	}

	//同姓武将のIDの情報を DataArrayの添え字から今のIDを返す
	private static int SetSameID( ConstPlayerData[] playerList , int nID , int nIDMin )
	{
		// Walks nID, then its nSameID and so on, treating each value as an array index, and writes
		// the smallest index seen to every entry on the walk. Each entry points at itself before
		// the recursion, so coming back to a visited entry ends the walk and cycles stop. Example:
		// 5 to 3, 3 to 7, 7 to 0; the walk from 5 ends at 7's zero, and 5, 3 and 7 all get 3.
		if( nIDMin > nID ) {
			//最小の更新
			nIDMin = nID;
		}

		if( playerList[nID].nSameID == 0 || playerList[nID].nSameID == nID ){
			//最後に辿り着いたのでnIDMinを入れる	
			playerList[nID].nSameID = nIDMin;
			return nIDMin;
		}

		//nIDをキープして
		int nNextID = playerList[nID].nSameID;
		//ちょっと代入しておいて
		playerList[nID].nSameID = nID;
		//次のをみる
		nIDMin = SetSameID( playerList ,nNextID , nIDMin );
		//返してきたら代入しておく
		playerList[nID].nSameID = nIDMin;

		return nIDMin;
	}

	/// <summary>
	/// 武将が役職持ちかどうか
	/// </summary>
	public bool IsMentorBushou()
	{
		// Checks every NUM_PASSIVE slot, not just the first nMaxPassive; any referenced skill with
		// a flag above 0 counts.
		foreach( int i in nPassive ){
			ConstPassiveSkill passive = ConstData.Instance.passiveSkill[ i ];
			if( passive != null && passive.flag > 0 ){
				return true;
			}
		}
		return false;
	}

	public int GetJobAsNarrowByte()
	{
		// One bit per block of 50 job ids: 1 to 50 give 1, 51 to 100 give 2 and 101 to 150 give 4;
		// 0 and negative ids also give 1.
		int temp = nJobID;
		int result = 1;
		while(temp > 50) {
			temp -= 50;
			result = result << 1;
		}
		return result;
	}

	/// <summary>
	/// ソート番号が設定されているかのチェックと、
	/// 指定があれば役職持ちかどうかのチェックをして、
	/// 公開されている武将のListを返す
	/// </summary>
	public static ConstPlayerData[] GetReleasedList(bool checkPassiveFlag = false)
	{
		List<ConstPlayerData> outPlayer = new List<ConstPlayerData>();
		
		for( int i = 0; i < ConstData.Instance.playerData.Length; i++ )
		{
			ConstPlayerData data = ConstData.Instance.playerData[i];
			if( data != null && data.isValid() && data.nSortID > 0 ) {
				if( checkPassiveFlag ){
					// Unlike IsMentorBushou, this filter checks only the first passive slot.
					ConstPassiveSkill passive = ConstData.Instance.passiveSkill[ data.nPassive[0] ];
					if( passive != null && passive.flag > 0 ){
						continue;
					}
				}
				outPlayer.Add( data );
			}
		}
		
		return outPlayer.ToArray();
	}

	/// <summary>
	/// 決まった効果のパッシブスキルを取得する
	/// </summary>
	/// <returns>決まったパッシブスキルの情報</returns>
	/// <param name="effectID">Effect ID.</param>
	public IEnumerable GetPassiveEffectList( PassiveSkillEffectID effectID = PassiveSkillEffectID.None ){

		// Runs lazily as an iterator over only the first nMaxPassive slots; each of those slots
		// must reference a loaded passiveSkill entry.
		for( int nPassiveIndex = 0 ; nPassiveIndex < nMaxPassive ; nPassiveIndex++ ){

			foreach( ConstPassiveSkill.Effect effect in ConstData.Instance.passiveSkill[ nPassive[ nPassiveIndex ] ].GetEffectList( effectID ) ){

				yield return (ConstPassiveSkill.Effect)effect;
			}
		}
	}

	/// <summary>
	/// 図鑑の表示専用列挙型
	/// </summary>
	public enum Library_Disp{
		All,		// すべて
		YM_Only,	// 源平武将専用
		SP_Only,	// 新登場武将専用
	}
}
