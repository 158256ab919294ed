/*
 * Reply data for age registration, carrying only gd, which both constructors set to null.
 */
using UnityEngine;

/**
* 年齢登録受信データ
*/
public class NetworkRecieveData_SetAge : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public NetworkRecieveData_SetAge() : base()
	{
		gd = null;
	}

	public NetworkRecieveData_SetAge(NetworkRecieveData recieveBase) : base(recieveBase)
	{
		gd = null;
	}
}
