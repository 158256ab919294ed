/*
 * Reply data for a rank session update holding grd, which both constructors leave at its null
 * default while running the parent constructors.
 */
using UnityEngine;

/*
 * ランク情報更新受信データ
 */
public class NetworkReceiveData_RankMatchGetSession : NetworkRecieveData
{
	public RankMatchGroupData.NetworkData	grd;			// runkマッチグループデータ
	
	//--------------------//
	public				NetworkReceiveData_RankMatchGetSession() : base()
	{
	}
	public				NetworkReceiveData_RankMatchGetSession(NetworkRecieveData recieveBase)
			: base(recieveBase)
	{
	}
}
