/*
 * Reply data for a bulk sale, carrying only gd, which both constructors set to null; the second
 * also forwards the base reply.
 */
using UnityEngine;
/**
 * 一括売却受信データ
 */
public class NetworkRecieveData_SellMulti : NetworkRecieveData
{
	public GameData.NetworkData	gd;				// SetData実行後における機能ゲームデータ
	
	//--------------------//
	public			NetworkRecieveData_SellMulti()
	{
		gd = null;
	}
	public			NetworkRecieveData_SellMulti(NetworkRecieveData recieveBase)
			: base(recieveBase)
	{
		gd = null;
	}
}
