/*
 * Supplies premium login bonus rows to the selection dialog. PremiumLoginSelectData wraps either a
 * constant login bonus entry or a sale reward entry and answers each query from whichever is set,
 * checking the constant entry first and falling back to 0. PremiumLoginSelect picks its source
 * once: if rootScript has a non-zero sale ID when first asked, rows come from that sale's reward
 * array, otherwise from the constant bonus list for the premium type. Each row also records
 * whether it is the first for its login day, so the day heading appears once per day.
 */
using System.Collections.Generic;


public class PremiumLoginSelectData
{
	public ConstPremiumServiceLoginBonusData	bonusData;
	public PremiumServiceRewardDataOne			rewardData;
	public bool									bShowDay;
	public bool									bReserveDetail;
	public bool									bReserved;

	public PremiumLoginSelectData ( ConstPremiumServiceLoginBonusData data, bool show, bool _bReserveDetail, bool _bReserved )
	{
		bonusData		= data;
		rewardData		= null;
		bShowDay		= show;
		bReserveDetail	= _bReserveDetail;
		bReserved		= _bReserved;
	}

	public PremiumLoginSelectData ( PremiumServiceRewardDataOne data, bool show, bool _bReserveDetail, bool _bReserved )
	{
		bonusData		= null;
		rewardData		= data;
		bShowDay		= show;
		bReserveDetail	= _bReserveDetail;
		bReserved		= _bReserved;
	}

	public	int	GetPremiumType  ()
	{
		if ( bonusData != null )
		{
			return	bonusData.nPremiumType;
		}

		if ( rewardData != null )
		{
			return	rewardData.nPremiumType;
		}

		return	( 0 );
	}

	public	int	GetLoginDay     ()
	{
		if ( bonusData != null )
		{
			return	bonusData.nLoginDay;
		}

		if ( rewardData != null )
		{
			return	rewardData.nLoginDay;
		}

		return	( 0 );
	}

	/// <summary>
	/// Constant entries already hold a point item type and are returned as they are. Sale entries
	/// map gift type to point item type, with resource IDs 1 to 5 each mapped to its own type, so
	/// an unmapped resource ID or gift type gives 0.
	/// </summary>
	public	int	GetRewardType   ()
	{
		if ( bonusData != null )
		{
			return	bonusData.nRewardType;
		}

		if ( rewardData != null )
		{
			switch ( rewardData.nRewardType )
			{
			case	(int) GiftData.E_GIFT_TYPE.RESOURCE:
				switch ( rewardData.nRewardID )
				{
				case	1:
				return	( (int) PointItemType.CREDIT );
				case	3:
				return	( (int) PointItemType.EX_TICKET );
				case	2:
				return	( (int) PointItemType.GEM );
				case	4:
				return	( (int) PointItemType.PARTY_SEAT );
				case	5:
				return	( (int) PointItemType.MAGATAMA );
				}
				break;
			case	(int) GiftData.E_GIFT_TYPE.PLAYER:
			return	( (int) PointItemType.PLAYER_CHR );
			case	(int) GiftData.E_GIFT_TYPE.CONSUMABLE:
			return	( (int) PointItemType.SPECIAL_ITEM );
			}
		}

		return	( 0 );
	}

	public	int	GetPlayerID     ()
	{
		if ( bonusData != null )
		{
			return	bonusData.nPlayerID;
		}

		if ( rewardData != null )
		{
			// For sale entries, both the player ID and the item ID come from nRewardID.
			return	rewardData.nRewardID;
		}

		return	( 0 );
	}

	public	int	GetItemID       ()
	{
		if ( bonusData != null )
		{
			return	bonusData.nItemID;
		}

		if ( rewardData != null )
		{
			return	rewardData.nRewardID;
		}

		return	( 0 );
	}

	public	int	GetNum          ()
	{
		if ( bonusData != null )
		{
			return	bonusData.nNum;
		}

		if ( rewardData != null )
		{
			return	rewardData.nRewardNum;
		}

		return	( 0 );
	}
}

public class PremiumLoginSelect : SelectDlgBase<PremiumLoginSelectItem, PremiumLoginSelectData>
{
    #region member
    public  PremiumLoginRoot    rootScript  = null;
	#endregion

	#region member variable
	private	int					_nSaleID;
	private	bool				_bInitSaleID;
	private	List < int >		_displayedDays	= new List < int > ();
	#endregion

	#region SelectDlgBase protected function
	protected override int    GetItemNum              ()
	{
		// A premium type of zero or less means no rows in either source.
		if ( rootScript.nPremiumType <= 0 ) {
		return ( 0 );
	}

		int nSaleID = GetSaleID();
		//セール情報を読み込んでいる場合
		if ( nSaleID != 0 ) {
			PremiumServiceSaleDataOne data = GameWorkData.Instance.premiumServiceData.GetData(nSaleID);
			if ( data != null ) {
				return ( data.premiumServiceReward.Length );
			}
			return ( 0 );
		}
		
		// 通常のプレミアム情報を参照します
		List<ConstPremiumServiceLoginBonusData> listBonus = ConstPremiumServiceLoginBonusData.GetListByType( rootScript.nPremiumType );
		return ( listBonus.Count );
	}
    
	protected override PremiumLoginSelectData GetItemData(int nID)
	{
		if ( rootScript.nPremiumType <= 0 ) {
			return ( null );
		}

		int nSaleID = GetSaleID();
		//セール情報を読み込んでいる場合
		if ( nSaleID != 0 ) {
			PremiumServiceSaleDataOne data = GameWorkData.Instance.premiumServiceData.GetData(nSaleID);
			if ( data != null )
			{
				// nID indexes the sale reward array directly, and the premium type from rootScript
				// is written onto the entry. A login day counts as first only on the first call
				// that meets it, because _displayedDays lasts for the component's lifetime and is
				// only added to.
				PremiumServiceRewardDataOne dayData = data.premiumServiceReward[nID];
				if ( dayData != null ) {
					dayData.nPremiumType = rootScript.nPremiumType;
					bool bShow = !_displayedDays.Contains(dayData.nLoginDay);
					if ( bShow ) {
						_displayedDays.Add(dayData.nLoginDay);
					}
					return	( new PremiumLoginSelectData ( dayData, bShow, rootScript.bReserveDetail, rootScript.bReserved ) );
				}
			}
			return ( null );
		}

		// 通常のプレミアム情報を参照します
		int nNow                                         = 0;
		List<int> listDays								 = new List<int> ();

		List<ConstPremiumServiceLoginBonusData> listBonus  = ConstPremiumServiceLoginBonusData.GetListByType(rootScript.nPremiumType) ;
		// The constant list is walked up to nID while earlier days are remembered, so isFirst
		// means no earlier entry shares the day. With days 1, 1, 2, index 1 is not first and index
		// 2 is.
		foreach ( ConstPremiumServiceLoginBonusData data in listBonus )
		{
			int  nLoginDay = data.nLoginDay;
			bool isFirst   = !listDays.Contains(nLoginDay);

			if ( nNow == nID )
			{
				return ( new PremiumLoginSelectData ( data, isFirst, rootScript.bReserveDetail, rootScript.bReserved ) );
			}

			if ( isFirst ) {
				listDays.Add( nLoginDay );
			}

			++ nNow;
		}

		return ( null );
    }

    protected override int    GetItemSortResult       ( PremiumLoginSelectData data1, PremiumLoginSelectData data2 )
    {
        // The result is positive when data2 has the later login day; days 3 and 5 give 2.
        return ( data2.GetLoginDay () - data1.GetLoginDay () );
    }
	#endregion
	
	#region private function
	private	int	GetSaleID ()
	{
		// The sale ID is read from rootScript once and cached, so a later change on rootScript is
		// not seen by this list.
		if ( _bInitSaleID ) {
			return ( _nSaleID );
		}

		_nSaleID      = rootScript.nSaleID;
		_bInitSaleID  = true;
		
		return ( _nSaleID );
	}
	#endregion
}
