/*
 * Reply data for a reset request, carrying only gd, which both constructors set to null; the
 * second also passes the base reply to the parent.
 */
using UnityEngine;

/*
 * リセット受信データ
 */
public class NetworkReceiveData_PlayerReset : NetworkRecieveData
{
	public GameData.NetworkData	gd;				// SetData実行後における機能ゲームデータ
	
	//--------------------//
	public				NetworkReceiveData_PlayerReset()
	{
		gd = null;
	}
	public				NetworkReceiveData_PlayerReset(NetworkRecieveData recieveBase)
			: base(recieveBase)
	{
		gd = null;
	}
}
