/*
 * Reply data for selling weapons, carrying only gd, which both constructors set to null; the
 * second also forwards the base reply.
 */
using UnityEngine;
/**
 * 武器売却受信データ
 */
public class NetworkRecieveData_SellWeapon : NetworkRecieveData
{
	public GameData.NetworkData	gd;				// SetData実行後における機能ゲームデータ
	
	//--------------------//
	public			NetworkRecieveData_SellWeapon()
	{
		gd = null;
	}
	public			NetworkRecieveData_SellWeapon(NetworkRecieveData recieveBase)
			: base(recieveBase)
	{
		gd = null;
	}
}
