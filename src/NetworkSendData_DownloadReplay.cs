/*
 * Replay download request built either from a numeric id, which sets sd to true and gid to empty,
 * or from a string gid, which sets id to 0 and sd to false.
 */
using UnityEngine;

//----------
// リプレイダウンロードのネットワーク送信
//----------
public class NetworkSendData_DownloadReplay : NetworkSendData
{
	public ulong id;
	public string gid;
	public bool sd;

	public NetworkSendData_DownloadReplay(ulong _id)
	{
		id = _id;
		gid = string.Empty;
		sd = true;
	}

	public NetworkSendData_DownloadReplay(string _gid)
	{
		id = 0;
		gid = _gid;
		sd = false;
	}
	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_DOWNLOAD_REPLAY;
	}
}
