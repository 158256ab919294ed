/*
 * Reply data for the Reiso request: both constructors set gd to null and exc to an empty array, so
 * code reading exc sees length zero rather than null.
 */
using UnityEngine;

//----------
// 凍結のネットワーク受信
//----------
public class NetworkReceiveData_Reiso : NetworkRecieveData
{
	public GameData.NetworkData gd;	// SetData実行後における機能ゲームデータ

	public int[] exc;		// 実行結果

	public NetworkReceiveData_Reiso()
	{
		gd = null;
		exc = new int[0];
	}
	public NetworkReceiveData_Reiso(NetworkRecieveData recieveBase) : base(recieveBase)
	{
		gd = null;
		exc = new int[0];
	}
}
