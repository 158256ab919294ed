//----------------------------------------------------------------------------------
//! @file       NetworkSendData_GetSaleItemPack.cs
//! @brief      ネットワーク受信時に生成されるデータを定義します
//! @date       2014/12/16
//----------------------------------------------------------------------------------

// セールアイテムパック情報
public class NetworkSendData_GetSaleItemPack : NetworkSendData
{
	public NetworkSendData_GetSaleItemPack()
	{
	}
	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_SALE_ITEMPACK;
	}
};

/// <summary>
/// A plain holder with public fields. The two date properties have private setters, so code outside
/// this class can only read them.
/// </summary>
public class ItemPackSaleData
{
	public int						nID													;
	public string					strSaleName											;
	public string					textExplanation										;
	public int 						nPackID												;
	public int 						nPrice												;
	public int 						nInitialPrice											;
	public int 						nBuyLimit											;
	public int 						nBuyCount											;
	public int 						nRankLimit											;
	public int 						nIconID												;
	public bool						bPaidStoneOnly										;
	public int						nFlag												;
	public NetworkDateTime.NetworkData						dateStartDate{ get; private set; }
	public NetworkDateTime.NetworkData						dateEndDate{ get; private set; }
};

/// <summary>
/// Describes one item entry, identified by ID and PackID, with a type, an item ID and a quantity.
/// </summary>
public class ItemPackItemData
{
	public int					ID				;
	public int					PackID			;
	public int					TypeID			;
	public int					ItemID			;
	public int					Num				;
};

public class NetworkReceiveData_GetSaleItemPack : NetworkRecieveData
{
	/// <summary>
	/// Both constructors set all three counts and result to 0 and both arrays to null. A response
	/// that fills none of them reads as zero counts with null arrays.
	/// </summary>
	public int							result;
	public int							DataCount				;
	public ItemPackSaleData[]			ItemPack;
	public int							ItemDataCount			;
	public ItemPackItemData[]			ItemData;
	public int							GiftCount;

	/// <summary>
	/// The constructor body is repeated in the base-copying constructor below, so a new field needs
	/// to be reset in both.
	/// </summary>
	public NetworkReceiveData_GetSaleItemPack() : base()
	{
		this.result = 0;
		this.DataCount				= 0;
		this.ItemPack = null;
		ItemDataCount			= 0;
		ItemData = null;
		GiftCount = 0;
	}
	
	// 受信基底情報からコンストラクト
	public NetworkReceiveData_GetSaleItemPack( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		this.result = 0;
		this.DataCount				= 0;
		this.ItemPack = null;
		ItemDataCount			= 0;
		ItemData = null;
		GiftCount = 0;
	}
};
