/*
 * Reply data for registering the agreed version, carrying only gd, which both constructors set to
 * null.
 */
using UnityEngine;

/**
* 同意バージョン登録受信データ
*/
public class NetworkRecieveData_SetAgreeVersion : NetworkRecieveData
{
	public GameData.NetworkData gd;

	public NetworkRecieveData_SetAgreeVersion() : base()
	{
		gd = null;
	}

	public NetworkRecieveData_SetAgreeVersion(NetworkRecieveData recieveBase) : base(recieveBase)
	{
		gd = null;
	}
}
