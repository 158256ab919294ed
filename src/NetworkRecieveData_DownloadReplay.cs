/*
 * Reply data for a replay download, with a header object hd and the replay body as a string rp,
 * both null until assigned.
 */
using UnityEngine;

//----------
// リプレイダウンロードのネットワーク受信
//----------
public class NetworkRecieveData_DownloadReplay : NetworkRecieveData
{
	public BattleReplayManager.Header.NetworkData hd;	// リプレイヘッダ
	public string rp;	// リプレイデータ

	public NetworkRecieveData_DownloadReplay()
	{
	}
	public NetworkRecieveData_DownloadReplay(NetworkRecieveData recieveBase) : base(recieveBase)
	{
	}
}
