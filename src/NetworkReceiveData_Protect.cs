/*
 * Reply type for protect requests that adds no fields and only forwards to its parent's two
 * constructors.
 */
using UnityEngine;

/*
 * キャラクター、アイテム等 プロテクト受信データ
 */
public class NetworkReceiveData_Protect : NetworkRecieveData
{
	public			NetworkReceiveData_Protect()
	{
	}
	
	public			NetworkReceiveData_Protect(NetworkRecieveData recieveBase)
			: base(recieveBase)
	{
	}
}
