/*
 * Reply data for selling characters, carrying only gd, which both constructors set to null; the
 * second also forwards the base reply.
 */
using UnityEngine;
/**
 * キャラクター売却受信データ
 */
public class NetworkRecieveData_SellPlayer : NetworkRecieveData
{
	public GameData.NetworkData	gd;				// SetData実行後における機能ゲームデータ
	
	//--------------------//
	public			NetworkRecieveData_SellPlayer()
	{
		gd = null;
	}
	public			NetworkRecieveData_SellPlayer(NetworkRecieveData recieveBase)
			: base(recieveBase)
	{
		gd = null;
	}
}
