/*
 * Reply data for a promote request: both constructors reset gd to null and bPromoteBig to false,
 * and the second also hands the received base data to the parent.
 */
using UnityEngine;

/*
 * 昇華受信データ
 */
public class NetworkReceiveData_PlayerPromoteExec : NetworkRecieveData
{
	public GameData.NetworkData	gd;				// SetData実行後における機能ゲームデータ
	public bool					bPromoteBig;	// 大昇華か否か
	
	//--------------------//
	public				NetworkReceiveData_PlayerPromoteExec()
	{
		gd = null;
		bPromoteBig = false;
	}
	public				NetworkReceiveData_PlayerPromoteExec(NetworkRecieveData recieveBase)
			: base(recieveBase)
	{
		gd = null;
		bPromoteBig = false;
	}
}
