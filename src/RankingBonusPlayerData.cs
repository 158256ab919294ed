/*
 * Holds one ranking bonus rule: which players or items it targets and what bonus it gives. The
 * rule is saved through DataRW and filled from NetworkData. The IsTarget overloads decode
 * nTargetType to test a player or a consumable against the rule's parameters.
 */
using UnityEngine;

public class RankingBonusPlayerData : SavedBaseData{
	public RankingBonusPlayerData()
	{
	}

	public int nRankingID;			//　ランキングＩＤ
	public int nTargetType;			// 対象指定タイプ
	public int nTargetParam1;		// 対象指定パラメータ１
	public int nTargetParam2;		// 対象指定パラメータ２
	public int nBonusType;			// ボーナスタイプ
	public int nEffectValue;		// 効果値

	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		// All six fields are read or written in this order, and the saved data depends on it.
		nRankingID		= data.RW_MSU( nRankingID );
		nTargetType		= data.RW_MSU( nTargetType );
		nTargetParam1	= data.RW_MSU( nTargetParam1 );
		nTargetParam2	= data.RW_MSU( nTargetParam2 );
		nBonusType		= data.RW_MSU( nBonusType );
		nEffectValue	= data.RW_MSU( nEffectValue );
		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		NetworkData		data = (_data as NetworkData);

		nRankingID		= data.RankingID;
		nTargetType		= data.TargetType;
		nTargetParam1	= data.TargetParam1;
		nTargetParam2	= data.TargetParam2;
		nBonusType		= data.BonusType;
		nEffectValue	= data.EffectValue;

		return this;
	}

	public class NetworkData : NetworkData_Base
	{
		public int			RankingID;		// ランキングＩＤ
		public int			TargetType;		// 対象指定タイプ
		public int			TargetParam1;	// 対象指定パラメータ１
		public int			TargetParam2;	// 対象指定パラメータ２
		public int			BonusType;		// ボーナスタイプ
		public int			EffectValue;	// 効果値
	}

	public enum E_TARGET_TYPE
	{
		NONE,
		SINGLE,		//	単体指定
		MULTIPLE,	//	複数指定
		ITEM,		//	アイテム指定
	};

	public bool IsTarget(ConstPlayerData playerData)
	{
		switch ((E_TARGET_TYPE)nTargetType) {
		case E_TARGET_TYPE.SINGLE:
			// SINGLE compares only the player's id with nTargetParam1.
			return nTargetParam1 == playerData.id;

		case E_TARGET_TYPE.MULTIPLE:
			// In MULTIPLE, each parameter is a filter only when positive. For example, (3, 0)
			// matches every player with power ID 3 of any rarity, and (0, 0) matches all players.
			if( nTargetParam1 > 0 && nTargetParam1 != playerData.nPowerID ){
				return false;
			}
			if( nTargetParam2 > 0 && nTargetParam2 != playerData.nRare ){
				return false;
			}
			return true;
		}
		// NONE, ITEM and unknown types never match a player.
		return false;
	}

	public bool IsTarget(ConstConsumablesData itemData)
	{
		switch ((E_TARGET_TYPE)nTargetType) {
		case E_TARGET_TYPE.ITEM:
			// Only the ITEM type can match an item, by id against nTargetParam1.
			return itemData.id == nTargetParam1;
		}
		return false;
	}

	public enum E_BONUS_TYPE
	{
		NONE,
		RANKING_POINT_UP, // ポイントアップ
	};

	/// <summary>
	/// 1 and 2 are SINGLE and MULTIPLE, and 3 is ITEM.
	/// </summary>
	public bool isTargetPlayers(){ return ( nTargetType == 1 || nTargetType == 2 ); }
	public bool isTargetItems(){ return ( nTargetType == 3 ); }

}
