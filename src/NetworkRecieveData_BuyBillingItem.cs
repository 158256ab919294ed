/*
 * Holds a billing purchase reply: game data, pack id, purchase and gift counts, and a result code,
 * all cleared by both constructors. The static using lets NetworkData name GameData's nested type.
 */
using static GameData;

public class NetworkRecieveData_BuyBillingItem : NetworkRecieveData {
	public NetworkData		gd;
	public int	pack_id;
	public int buy_count;       // 購入回数
	public int GiftCount;       // 贈答数量
    public int result;

	public NetworkRecieveData_BuyBillingItem() : base() {
		gd = null;
		pack_id = 0;	
		buy_count = 0;
		GiftCount = 0;
        result = 0;
	}
	public NetworkRecieveData_BuyBillingItem( NetworkRecieveData recieveBase ) : base( recieveBase ) {
		gd = null;
		pack_id = 0;	
		buy_count = 0;
		GiftCount = 0;
        result = 0;
	}
}
