/*
 * Reply data for a message send request, carrying only gd, which both constructors set to null.
 */
using UnityEngine;

/*
 * メッセージ送信受信データ
 */
public class NetworkReceiveData_SendMessage : NetworkRecieveData
{
	public GameData.NetworkData	gd;				// SetData実行後における機能ゲームデータ
	
	//--------------------//
	public				NetworkReceiveData_SendMessage()
	{
		gd = null;
	}
	public				NetworkReceiveData_SendMessage(NetworkRecieveData recieveBase)
			: base(recieveBase)
	{
		gd = null;
	}
}
