/// <summary>
/// Request for the billing purchase protocol, with an id, a value and a parameter stored as given.
/// </summary>
public class NetworkSendData_BuyBillingItem : NetworkSendData {
	public int id;							// id
	public int value;
    public int param;
	
	public NetworkSendData_BuyBillingItem( int id , int value, int param ) : base() {
		this.id = id;
		this.value = value;
        this.param = param;
	}

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_BUY_BILLING;
    }
}
