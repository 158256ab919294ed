/*
 * Reply data for a replay delete, carrying rp, which neither constructor sets, so it starts null.
 */
using UnityEngine;

//----------
// リプレイ削除のネットワーク受信
//----------
public class NetworkRecieveData_DeleteReplay : NetworkRecieveData
{
	public BattleReplayManager.NetworkData rp;	// リプレイ一覧

	public NetworkRecieveData_DeleteReplay()
	{
	}
	public NetworkRecieveData_DeleteReplay(NetworkRecieveData recieveBase) : base(recieveBase)
	{
	}
}
