/*
 * Debug network messages: a send message for the "SetGameDataAll" command carrying the current
 * GameData, and a receive container holding game data and user IDs that default to "0".
 */
using UnityEngine;

//DEBUG

//データ送信
public class NetworkSendData_SetDebugData_SetGameDataAll : NetworkSendData_SetDebugData
{
	public NetworkSendData_SetDebugData_SetGameDataAll()
	{
		command = "SetGameDataAll";
		gd = new GameData.NetworkData();
		// gd takes CreateSendData's result through an as cast, so it is null if that result is
		// another type.
		gd = GameData.Instance.CreateSendData() as GameData.NetworkData;
	}
}

//-----------------------------------------------------------//

//データ受け取り用
public class NetworkRecieveData_SetDebugData : NetworkRecieveData
{
	public GameData.NetworkData gd;
	public string user_id;
	public string inquiry_user_id;

	public NetworkRecieveData_SetDebugData()
	{
		this.gd = null;
		this.user_id = "0";
		this.inquiry_user_id = "0";
	}
	public NetworkRecieveData_SetDebugData(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		this.gd = null;
		this.user_id = "0";
		this.inquiry_user_id = "0";
	}
}
