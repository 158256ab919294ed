/*
 * Reply data for a promote progress query: both constructors set gd to null and prg to -1, a value
 * that stands apart from any percentage such as 99.
 */
using UnityEngine;

/*
 * 昇華進捗受信データ
 */
public class NetworkReceiveData_PlayerPromoteGetProgress : NetworkRecieveData
{
	public GameData.NetworkData	gd;		// SetData実行後における機能ゲームデータ
	public int					prg;	// 進捗状況(99%=99で返す)
	
	//--------------------//
	public				NetworkReceiveData_PlayerPromoteGetProgress()
	{
		gd = null;
		prg = -1;
	}
	public				NetworkReceiveData_PlayerPromoteGetProgress(NetworkRecieveData recieveBase)
			: base(recieveBase)
	{
		gd = null;
		prg = -1;
	}
}
