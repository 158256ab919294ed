/*
 * Rank match session request carrying one group session ID, stored as given and sent under
 * E_PROTOCOL_RANKMATCH_GET_SESSION.
 */
using UnityEngine;

public class NetworkSendData_RankMatchGetSession : NetworkSendData
{
	public int	nSessionID;
	
	//--------------------//
	public					NetworkSendData_RankMatchGetSession(int nGroupSessionID) : base()
	{
		nSessionID = nGroupSessionID;
	}
	
	//--------------------//
	public override E_PROTOCOL		GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_RANKMATCH_GET_SESSION;
	}
}
