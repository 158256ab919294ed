/// <summary>
/// Request for cooperative event data; it adds no fields, only its protocol ID.
/// </summary>
public class NetworkSendData_CoopEventGetData : NetworkSendData
{
	public NetworkSendData_CoopEventGetData() : base()
	{
	}

	// Packetデータを取得する
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_COOPEVENT_GET_DATA;	// for sv02.0xx
	}
}
