/*
 * Field-free request for the replay list, set apart only by its E_PROTOCOL_GET_REPLAY_LIST value.
 */
using UnityEngine;

//----------
// リプレイリスト取得のネットワーク送信
//----------
public class NetworkSendData_GetReplayList : NetworkSendData
{
	public NetworkSendData_GetReplayList()
	{
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_REPLAY_LIST;
	}
}
