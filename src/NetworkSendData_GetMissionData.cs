/// <summary>
/// Request for E_PROTOCOL_GET_MISSION_DATA that, when constructed, takes ClientUserData's execFlag
/// send data into ef.
/// </summary>
public class NetworkSendData_GetMissionData : NetworkSendData
{
	public NetworkSendData_GetMissionData() : base()
	{
		ef = ClientUserData.Instance.execFlag.CreateSendData() as GameFlags.NetworkData;
	}
	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_MISSION_DATA;
	}
	
	public GameFlags.NetworkData ef;
}
