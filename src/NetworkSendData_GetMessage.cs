/// <summary>
/// Sends a request that carries a single integer type and receives one text string, which starts
/// out as the empty string.
/// </summary>
public class NetworkSendData_GetMessage : NetworkSendData {
	public int type;
	public NetworkSendData_GetMessage( int type ) : base() {
		this.type = type;
	}
	
	public override E_PROTOCOL GetProtocol() {
		return E_PROTOCOL.E_PROTOCOL_GET_MESSAGE;
	}
};

public class NetworkReceiveData_GetMessage : NetworkRecieveData {
	public string	text = string.Empty;
	
	public NetworkReceiveData_GetMessage() : base() {
	}
	
	// 受信基底情報からコンストラクト
	public NetworkReceiveData_GetMessage( NetworkRecieveData recieveBase ) : base( recieveBase ) {
	}
};
