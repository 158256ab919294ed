/// <summary>
/// Shop item with pack data: purchase limits and counts, a first-purchase price, contained items,
/// and a bit flag whose lowest bit drives bIsNew (nFlag 3 gives true, nFlag 2 gives false).
/// SetNetworkDateTime loads the start and end times from network data and copies their display
/// forms into the inherited sell-date fields, so it must run before those fields are shown.
/// </summary>
public class ShopItemPackData : ConstShopItemData
{
	private const int FLAG_NEW = 0x01;

	public int nPackID { get; set; }

	public int nInitalPrice { get; set; }

	public int nBuyLimit { get; set; }

	public int nBuyCount { get; set; }

	public int nRankLimit { get; set; }

	public int nIconID { get; set; }

	public int nFlag { get; set; }

	public bool bIsNew { get { return (nFlag & FLAG_NEW) > 0; } private set { } }

	public int nItemDataCount { get; set; }

	public NetworkDateTime dStartDate { get; private set; }

	public NetworkDateTime dEndDate { get; private set; }

	public ItemPackItemData[] ItemData;

	public ShopItemPackData()
	{
		dStartDate = new NetworkDateTime();
		dEndDate = new NetworkDateTime();
	}

	public void SetNetworkDateTime(NetworkDateTime.NetworkData date_start, NetworkDateTime.NetworkData date_end) {
		dStartDate.RecieveData(date_start);
		dEndDate.RecieveData(date_end);

		dateSellStart = dStartDate.Display;
		dateSellEnd = dEndDate.Display;
	}
}
