/*
 * Request to delete one replay, identified by the ulong id passed to the constructor and sent
 * under E_PROTOCOL_DELETE_REPLAY.
 */
using UnityEngine;

//----------
// リプレイ削除のネットワーク送信
//----------
public class NetworkSendData_DeleteReplay : NetworkSendData
{
	public ulong id;
	
	public NetworkSendData_DeleteReplay(ulong _id)
	{
		id = _id;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_DELETE_REPLAY;
	}
}
