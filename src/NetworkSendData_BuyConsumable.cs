/// <summary>
/// Request for the consumable purchase protocol: the consumable item id and the number to buy.
/// </summary>
public class NetworkSendData_BuyConsumable : NetworkSendData {
	public int nm;							// 購入数
	public int id;							// 消費アイテムＩＤ
	
	public NetworkSendData_BuyConsumable( int id , int num ) : base() {
		this.id = id;
		this.nm = num;
	}
    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_BUY_CONSUMABLE;
    }
}
