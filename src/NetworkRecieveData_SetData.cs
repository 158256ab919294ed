/*
 * Reply data for a SetData request, carrying only gd, which both constructors set to null; the
 * second also forwards the base reply.
 */
using UnityEngine;

/*
 * SetData受信データ
 */
public class NetworkRecieveData_SetData : NetworkRecieveData
{
	public GameData.NetworkData	gd;				// SetData実行後における機能ゲームデータ
	
	//--------------------//
	public			NetworkRecieveData_SetData()
	{
		gd = null;
	}
	public			NetworkRecieveData_SetData(NetworkRecieveData recieveBase)
			: base(recieveBase)
	{
		gd = null;
	}
}
