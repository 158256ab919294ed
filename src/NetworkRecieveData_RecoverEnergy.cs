/*
 * Reply data for energy recovery, carrying only gd, which both constructors set to null; the
 * second also forwards the base reply.
 */
using UnityEngine;
/**
 * エネルギー回復受信データ
 */
public class NetworkRecieveData_RecoverEnergy : NetworkRecieveData
{
	public GameData.NetworkData gd;			// SetData実行後における機能ゲームデータ
	
	//--------------------//
	public NetworkRecieveData_RecoverEnergy()
	{
		gd = null;
	}
	public NetworkRecieveData_RecoverEnergy(NetworkRecieveData recieveBase)
			: base(recieveBase)
	{
		gd = null;
	}
}
