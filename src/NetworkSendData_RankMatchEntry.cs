/*
 * Rank match entry request for a session ID; isCancel defaults to false, so a caller passes true
 * only to send a cancellation.
 */
using UnityEngine;

public class NetworkSendData_RankMatchEntry : NetworkSendData
{
	public int				nSessionID;
	public bool				bIsCancel;
	
	//--------------------//
	public					NetworkSendData_RankMatchEntry(int nEntrySessionID, bool isCancel = false) : base()
	{
		nSessionID = nEntrySessionID;
		bIsCancel = isCancel;
	}
	
	//--------------------//
	public override E_PROTOCOL		GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_RANKMATCH_ENTRY;
	}
}
