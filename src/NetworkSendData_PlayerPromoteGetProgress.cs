/*
 * Request for the promote progress of one character, sent as that character's ID under
 * E_PROTOCOL_PLAYER_PROMOTE_GET_PROGRESS.
 */
using UnityEngine;

public class NetworkSendData_PlayerPromoteGetProgress : NetworkSendData
{
	public int			id;			// 昇華用キャラクターID
	
	//--------------------//
	public					NetworkSendData_PlayerPromoteGetProgress(int nPromoteID) : base()
	{
		id = nPromoteID;
	}
	
	//--------------------//
	public override E_PROTOCOL		GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_PLAYER_PROMOTE_GET_PROGRESS;
	}
}
