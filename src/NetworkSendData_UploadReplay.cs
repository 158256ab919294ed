/*
 * Replay upload request: the constructor converts the header through CreateSendData and keeps the
 * replay string as given; header must not be null, and a result of another type leaves hd null.
 */
using UnityEngine;

//----------
// リプレイアップロードのネットワーク送信
//----------
public class NetworkSendData_UploadReplay : NetworkSendData
{
	public BattleReplayManager.Header.NetworkData hd;
	public string rp;
	
	public NetworkSendData_UploadReplay(BattleReplayManager.Header header, string _replayData)
	{
		hd = header.CreateSendData() as BattleReplayManager.Header.NetworkData;
		rp = _replayData;
	}
	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_UPLOAD_REPLAY;
	}
}
