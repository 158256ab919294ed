/*
 * Ranking reward data. A sortable base holds a gift type, item and count. A network-fed ranking
 * reward adds a rank range and a ranking kind. A table record converts its row into a
 * RankingRewardData for a single rank.
 */
using UnityEngine;


public abstract class RankingRewardData_Base : SavedBaseData, System.IComparable
{
	public int nTypeID;
	public int nItemID;
	public int nNum;

	protected RankingRewardData_Base()
	{

	}

	/// <summary>
	/// Orders first by gift type rank (player, weapon, sengoku, consumable, wargod, then everything
	/// else), then by item ID descending. other.nItemID - nItemID is positive when the other ID is
	/// larger, which places this entry later.
	/// </summary>
	public int CompareTo(object obj)
	{
		var other = obj as RankingRewardData_Base;
		if( other.GetTypeSortID() < GetTypeSortID() ){
			return 1;
		}
		if( other.GetTypeSortID() > GetTypeSortID() ){
			return -1;
		}
		return other.nItemID - nItemID;
	}

	/// <summary>
	/// Types not listed here, such as RESOURCE, share rank 100 and sort last.
	/// </summary>
	private int GetTypeSortID()
	{
		switch(nTypeID){
		case (int)GiftData.E_GIFT_TYPE.PLAYER:
			return 0;
		case (int)GiftData.E_GIFT_TYPE.WEAPON:
			return 1;
		case (int)GiftData.E_GIFT_TYPE.SENGOKU:
			return 2;
		case (int)GiftData.E_GIFT_TYPE.CONSUMABLE:
			return 3;
		case (int)GiftData.E_GIFT_TYPE.WARGOD:
			return 4;
		}
		return 100;
	}
}
public class RankingRewardData : RankingRewardData_Base
{
	public enum E_RANKING_KIND
	{
		NONE = 0,
		PERSONAL = 1,
		GROUP_MEMBER_SCORE = 2,
		GROUP_TOTAL_SCORE = 3,	
	};
	
	public int nStartRank;
	public int nEndRank;
	
	public E_RANKING_KIND nRankingKind;

	public class NetworkData : SavedBaseData.NetworkData_Base
	{
		public int rk;
		public int sr;
		public int er;
		public int tp;
		public int iid;
		public int nm;
	}
	public RankingRewardData()
	{

	}

	protected override SavedBaseData RWInside (DataRW data, object param) { return this; }

	/// <summary>
	/// Copies the short network fields into the named fields. rk is converted to E_RANKING_KIND by
	/// value, so an undefined number stays as an unnamed enum value.
	/// </summary>
	public override SavedBaseData RecieveData (SavedBaseData.NetworkData_Base _data)
	{
		var data = _data as NetworkData;
		nRankingKind	= (E_RANKING_KIND)System.Enum.ToObject( typeof( E_RANKING_KIND ), data.rk );
		nStartRank		= data.sr;
		nEndRank		= data.er;
		nTypeID			= data.tp;
		nItemID			= data.iid;
		nNum			= data.nm;

		return this;
	}
}
public class ConstRankMatchGroupReward : ConstBaseData
{
	public ConstRankMatchGroupReward()
	{

	}

	public int nRank{get;set;}
	public int nRanking{get;set;}
	public int nResourceID{get;set;}
	public int nPlayerID{get;set;}
	public int nWeaponID{get;set;}
	public int nEquipID{get;set;}
	public int nConsumableID{get;set;}
	public int nRewardNum{get;set;}
	
	protected override bool RW (DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		nRank			= (int)data.RW_MS((uint)nRank);
		nRanking		= (int)data.RW_MS((uint)nRanking);
		nResourceID		= (int)data.RW_MS((uint)nResourceID);
		nPlayerID		= (int)data.RW_MS((uint)nPlayerID);
		nWeaponID		= (int)data.RW_MS((uint)nWeaponID);
		nEquipID		= (int)data.RW_MS((uint)nEquipID);
		nConsumableID	= (int)data.RW_MS((uint)nConsumableID);
		nRewardNum		= (int)data.RW_MS((uint)nRewardNum);
		return true;
	}
	/// <summary>
	/// The rank range collapses to the single nRanking value.
	/// </summary>
	public RankingRewardData GetRankingRewardData()
	{
		var Data = new RankingRewardData();
		Data.nStartRank = Data.nEndRank = nRanking;

		// Each positive ID overwrites the type and item set before it, so when several are set the
		// last one in this order wins, with consumable highest. If none is positive, the type and
		// item stay 0.
		if( nResourceID > 0)		{ Data.nTypeID = (int)GiftData.E_GIFT_TYPE.RESOURCE		;Data.nItemID = nResourceID	;}
		if( nPlayerID > 0)			{ Data.nTypeID = (int)GiftData.E_GIFT_TYPE.PLAYER		;Data.nItemID = nPlayerID	;}
		if( nWeaponID > 0)			{ Data.nTypeID = (int)GiftData.E_GIFT_TYPE.WEAPON		;Data.nItemID = nWeaponID	;}
		if( nEquipID > 0)			{ Data.nTypeID = (int)GiftData.E_GIFT_TYPE.SENGOKU	;Data.nItemID = nEquipID	;}
		if( nConsumableID > 0)		{ Data.nTypeID = (int)GiftData.E_GIFT_TYPE.CONSUMABLE		;Data.nItemID = nConsumableID;}

		Data.nNum = nRewardNum;
		return Data;
	}

}
