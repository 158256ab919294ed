/*
 * Defines get_data messages: a request that asks for self data and emergency report data when
 * returning from pause, and a reply container whose gd and ase fields start as null.
 */
using UnityEngine;


// ポーズから復帰する時の get_data 送信データ
public class NetworkSendData_GetData_RecoverFromPause : NetworkSendData_GetData 
{
	// コンストラクタ
	public NetworkSendData_GetData_RecoverFromPause():base()
	{
		// The request list is set in the constructor, so every instance asks for both items.
		SetGetList(
			NetworkSendData_GetData_SelfData.getCommand,
			NetworkSendData_GetData_EmergencyReportData.getCommand
			);
	}
}

// get_data受信データ
public class NetworkRecieveData_GetData : NetworkRecieveData
{
	// コンストラクタ
	public NetworkRecieveData_GetData():base()
	{
		// Both constructors leave these null, so sections the server did not send can be detected.
		gd = null;
		ase = null;
	}
	public NetworkRecieveData_GetData(NetworkRecieveData recieveBase) : base (recieveBase)
	{
		gd = null;
		ase = null;
	}

	// グローバルデータ。読み込んでいない場合は要素を作成しない
	public GameData.NetworkData gd;

	// アサルト抽選用データ
	public AssaultUserData.NetworkData ase;
}
