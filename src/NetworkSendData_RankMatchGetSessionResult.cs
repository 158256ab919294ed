/*
 * Rank match session result request carrying one entry session ID, sent under
 * E_PROTOCOL_RANKMATCH_GET_SESSION_RESULT.
 */
using UnityEngine;

public class NetworkSendData_RankMatchGetSessionResult : NetworkSendData
{
	public int	nSessionID;
	
	//--------------------//
	public					NetworkSendData_RankMatchGetSessionResult(int nEntrySessionID) : base()
	{
		nSessionID = nEntrySessionID;
	}
	
	//--------------------//
	public override E_PROTOCOL		GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_RANKMATCH_GET_SESSION_RESULT;
	}
}
