/*
 * Reply data for selling consumables, carrying only gd, which both constructors set to null; the
 * second also forwards the base reply.
 */
using UnityEngine;
/**
 * 消耗品売却受信データ
 */
public class NetworkRecieveData_SellConsumable : NetworkRecieveData
{
	public GameData.NetworkData	gd;				// SetData実行後における機能ゲームデータ
	
	//--------------------//
	public			NetworkRecieveData_SellConsumable()
	{
		gd = null;
	}
	public			NetworkRecieveData_SellConsumable(NetworkRecieveData recieveBase)
			: base(recieveBase)
	{
		gd = null;
	}
}
