/*
 * Reply data for a replay upload, carrying rp and gd; unlike most replies here the constructors
 * assign neither, though both still start null.
 */
using UnityEngine;

//----------
// リプレイアップロードのネットワーク受信
//----------
public class NetworkRecieveData_UploadReplay : NetworkRecieveData
{
	public BattleReplayManager.NetworkData rp;	// リプレイ一覧
	public GameData.NetworkData gd;

	public NetworkRecieveData_UploadReplay()
	{
	}
	public NetworkRecieveData_UploadReplay(NetworkRecieveData recieveBase) : base(recieveBase)
	{
	}
}
