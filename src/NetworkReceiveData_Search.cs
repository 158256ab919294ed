/*
 * Reply data for an area gacha draw, holding gd plus arrays of CReceiveData_SearchPlayer and
 * CReceiveData_SearchEffect; both constructors set all three to null, so an unfilled reply has
 * null arrays, not empty ones.
 */
using UnityEngine;
/**
 * エリアガチャ受信データ
 */
public class NetworkReceiveData_Search : NetworkRecieveData
{
	public GameData.NetworkData	gd;			// SetData実行後における機能ゲームデータ
	public CReceiveData_SearchPlayer[] player;
	public CReceiveData_SearchEffect[] effect;
	
	//--------------------//
	public				NetworkReceiveData_Search()
	{
		gd = null;
		player = null;
		effect = null;
	}
	public				NetworkReceiveData_Search(NetworkRecieveData recieveBase)
			: base(recieveBase)
	{
		gd = null;
		player = null;
		effect = null;
	}
}
