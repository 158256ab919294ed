/*
 * Reply data for serial code input: field initializers start strStartDate at null and result at 0
 * before either constructor body runs, and both constructors set gd to null.
 */
using UnityEngine;

/**
* シリアル入力受信データ
*/
public class NetworkReceiveData_SerialInput : NetworkRecieveData
{
	public GameData.NetworkData gd;
	public string strStartDate = null;
	public int result = 0;

	public NetworkReceiveData_SerialInput() : base()
	{
		gd = null;
	}

	public NetworkReceiveData_SerialInput(NetworkRecieveData recieveBase) : base(recieveBase)
	{
		gd = null;
	}
}
