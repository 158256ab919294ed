/*
 * Reply data for a replay list request; its single field rp is set by neither constructor and
 * starts null.
 */
using UnityEngine;

//----------
// リプレイリスト取得のネットワーク受信
//----------
public class NetworkRecieveData_GetReplayList : NetworkRecieveData
{
	public BattleReplayManager.NetworkData rp;	// リプレイ一覧

	public NetworkRecieveData_GetReplayList()
	{
	}
	public NetworkRecieveData_GetReplayList(NetworkRecieveData recieveBase) : base(recieveBase)
	{
	}
}
