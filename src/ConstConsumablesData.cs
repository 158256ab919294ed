/*
 * Holds one row of the consumable item table. RW fills the fields in a fixed sequence from a
 * DataRW, and for dungeon-passive-weaken items it also records a passive-ID-to-item-ID entry in a
 * static dictionary that every instance shares. The use properties look up this item's row by id
 * in ConstData.Instance.consumablesUseData. The price methods apply sponsor discounts or a flat
 * sell ratio, and GetUnitString formats counts by unit kind. GetItemIDForDungeonPassive reads the
 * shared dictionary and, on a miss, fills it by scanning ConstData.Instance.consumablesData.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


/// <summary>
///  消耗品を管理するテーブルクラス
/// </summary>
public class ConstConsumablesData : ConstBaseData
{
	/// <summary>
	/// Unit kind read in RW; the instance GetUnitString passes it to the static overload, where 1
	/// and 2 pick a counter format and anything else prints the bare number.
	/// </summary>
	public int nUnit;
	public int nSortID;							// ソート順

	public ConstConsumablesData(){}

	/// <summary>
	/// アイテム名
	/// </summary>
	public string name { get; set; }

	/// <summary>
	/// 種別
	/// </summary>
	public int nKind { get; set; }

	/// <summary>
	/// 効果種別
	/// </summary>
	public int nEffectKind { get; set; }

	/// <summary>
	/// 効果量
	/// </summary>
	public int nEffectValue { get; set; }

	/// <summary>
	/// 説明
	/// </summary>
	public string strExplain { get; set; }

	/// <summary>
	/// 説明２
	/// </summary>
	public string strExplain2 { get; set; }

	/// <summary>
	/// 所持上限
	/// </summary>
	public int nEnableStackNum { get; set; }

	/// <summary>
	/// 価格
	/// </summary>
	public int nPrice { get; set; }

	/// <summary>
	/// バザール売却対象？
	/// </summary>
	public bool bSale { get; set; }

	/// <summary>
	/// 指定クリアリーグ カテゴリ
	/// </summary>
	public int nNeedClearDungeonCategory { get; set; }

	/// <summary>
	/// 依頼主ID
	/// </summary>
	public int nNeedSponsor { get; set; }

	/// <summary>
	/// 開始日
	/// </summary>
	public DateTime dateSellStart { get; set; }

	/// <summary>
	/// 終了日
	/// </summary>
	public DateTime dateSellEnd { get; set; }

	public bool isUsable{ get{ return ConstData.Instance.consumablesUseData.IsExist( id ); } }

	public ConstConsumablesUseData.UseEffect eUseEffect{
		get{
			// When the item has no use-data row, this returns -1 cast to the enum.
			return (ConstConsumablesUseData.UseEffect)( ConstData.Instance.consumablesUseData[id] != null ? (int)ConstData.Instance.consumablesUseData[id].eUseEffect : -1 );
		}
	}

	public int nUseParam{
		// Returns 0 when the item has no use-data row.
		get{ return ConstData.Instance.consumablesUseData[id] != null ? ConstData.Instance.consumablesUseData[id].nEffectValue : 0; }
	}

	protected override bool RW( DataRW data )
	{
		// The calls run in a fixed order on one DataRW, so moving or removing one would shift
		// which stored value each later field receives.
		id = ( int )data.RW_MS( ( uint )id );

		name				= data.RW(			name );						// アイテム名
		nKind				= ( int )data.RW_MS( ( uint )nKind );			// 種別
		nEffectKind			= ( int )data.RW_MS( ( uint )nEffectKind );		// 効果種別
		strExplain			= data.RW(			strExplain );				// 説明
		strExplain2			= data.RW(			strExplain2 );				// 説明2
		nEffectValue		= ( int )data.RW_MS( ( uint )nEffectValue );	// 効果量
		nEnableStackNum		= ( int )data.RW_MS( ( uint )nEnableStackNum );	// 所持上限
		nPrice				= ( int )data.RW_MS( ( uint )nPrice );			// 価格
		bSale				= data.RW( bSale );								// バザール売却対象？

		nNeedClearDungeonCategory	= ( int )data.RW_MS( ( uint )nNeedClearDungeonCategory );		// 指定クリアリーグ カテゴリ
		nNeedSponsor				= ( int )data.RW_MS( ( uint )nNeedSponsor );					// 依頼主ID

		// 開始日・終了日
		dateSellStart	= GameFuncs.DateTimeParse( data.RW(            dateSellStart.ToString() ),  null );
		// Dates pass through DataRW as strings and are turned back into DateTime by
		// GameFuncs.DateTimeParse.
		dateSellEnd		= GameFuncs.DateTimeParse( data.RW(            dateSellEnd.ToString() ),    null );

		// ソートID
		nSortID = data.RW_MSU( nSortID );
		nUnit = data.RW_MSU( nUnit );

		// Remove-then-Add lets the last loaded row win when two items share a passive ID, and
		// avoids the exception Dictionary.Add throws on a duplicate key.
		if( nEffectKind == ( int )E_CONSUMABLES_TYPE.DUNGEON_PASSIVE_WEAKEN ) {
			if( dictDungeonPassiveID.ContainsKey( nEffectValue ) ) {
				dictDungeonPassiveID.Remove( nEffectValue );
			}
			dictDungeonPassiveID.Add( nEffectValue, id );
		}
		return true;
	}

	// 価格
	public int GetBuyPrice()
	{
		// The two sponsor discount percentages are summed, e.g. 10 + 5 = 15 on a price of 1000
		// gives floor(1000 * 85 / 100.0f) = 850; the product is taken in integers before the float
		// division.
		int nDiscount = GameData.Instance.sponsorData.GetActiveTotalParam( ConstSponsorData.RewardType.SaleShopAll ) + GameData.Instance.sponsorData.GetActiveTotalParam( ConstSponsorData.RewardType.SaleShopConsumables );
		if( nDiscount > 0 ) {
			return Mathf.FloorToInt( nPrice * ( 100 - nDiscount ) / 100.0f );
		} else {
			return nPrice;
		}
	}
	public int GetSellPrice()
	{
		// Sell price is a tenth of nPrice truncated toward zero: 1234 gives 123, and 9 gives 0.
		return ( int )( nPrice * 0.1f );
	}

	// 単位
	public static string GetUnitString( int nNum, int nUnit )
	{
		// Kinds 1 and 2 wrap the number in a counter suffix passed through
		// StringExtension.Localize.
		switch( nUnit ) {
			case 1:	return string.Format( StringExtension.Localize( "{0}個" ), nNum );
			case 2:	return string.Format( StringExtension.Localize( "{0}枚" ), nNum );
			default:return nNum.ToString();
		}
	}
	public string GetUnitString( int nNum )
	{
		return GetUnitString( nNum, nUnit );
	}

	// 戦闘で使わないアイテムか
	public bool IsNotBattleItem
	{
		// Non-positive effect kinds count as having no battle effect.
		get { return nEffectKind <= 0 || nEffectKind == ( int )E_CONSUMABLES_TYPE.DUNGEON_PASSIVE_WEAKEN; }
	}

	// 使用禁止アイテムか
	public bool IsAssaultBannedItem
	{
		get {
			// These numeric kinds are checked as literals, not through E_CONSUMABLES_TYPE.
			return nEffectKind <= 0
				|| nEffectKind == 2
				|| nEffectKind == 3
				|| nEffectKind == 4
				|| nEffectKind == 5
				|| nEffectKind == 29
				|| nEffectKind == 27
				|| nEffectKind == 17;
		}
	}

	// ダンジョンパッシブIDからアイテムIDを取得
	public static int GetItemIDForDungeonPassive( int nPassiveID )
	{
		// Fast path for entries already added by RW or by an earlier scan.
		if( dictDungeonPassiveID.ContainsKey( nPassiveID ) ) {
			return dictDungeonPassiveID[nPassiveID];
		}

		for( int i = 0; i < ConstData.Instance.consumablesData.Length; i++ ) {
			ConstConsumablesData data = ConstData.Instance.consumablesData[i];
			if( data == null ) {
				continue;
			}
			if( data.nEffectKind != ( int )E_CONSUMABLES_TYPE.DUNGEON_PASSIVE_WEAKEN ) {
				continue;
			}
			// Unlike RW, an existing entry is kept here, so within a scan the first matching item
			// in array order wins.
			if( !dictDungeonPassiveID.ContainsKey( data.nEffectValue ) ) {
				dictDungeonPassiveID.Add( data.nEffectValue, data.id );
			}
		}

		if( dictDungeonPassiveID.ContainsKey( nPassiveID ) ) {
			return dictDungeonPassiveID[nPassiveID];
		}
		// 0 means no loaded consumable has this passive ID as its effect value.
		return 0;
	}

	/// <summary>
	/// Static and shared by all instances; the key is a passive ID taken from nEffectValue, the
	/// value is an item id.
	/// </summary>
	private static Dictionary<int, int> dictDungeonPassiveID = new Dictionary<int, int>();
}//~ConstConsumablesData
