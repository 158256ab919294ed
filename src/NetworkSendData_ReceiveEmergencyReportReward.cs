/*
 * Emergency report reward request carrying the report ID as nEmergencyReport, sent under
 * E_PROTOCOL_RECEIVE_EMERGENCY_REPORT_REWARD.
 */
using UnityEngine;

public class NetworkSendData_ReceiveEmergencyReportReward : NetworkSendData
{
	public int nEmergencyReport;
	
	//--------------------//
	public NetworkSendData_ReceiveEmergencyReportReward(int nEmergencyReportID) : base()
	{
		nEmergencyReport = nEmergencyReportID;
	}

	//--------------------//
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_RECEIVE_EMERGENCY_REPORT_REWARD;
	}
}
