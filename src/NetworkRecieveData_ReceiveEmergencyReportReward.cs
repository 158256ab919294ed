/*
 * Reply data for claiming an emergency report reward, carrying only gd, which both constructors
 * set to null; the second also forwards the base reply.
 */
using UnityEngine;
/**
 * 報酬受取受信データ
 */
public class NetworkRecieveData_ReceiveEmergencyReportReward : NetworkRecieveData
{
	public GameData.NetworkData	gd;				// SetData実行後における機能ゲームデータ
	
	//--------------------//
	public			NetworkRecieveData_ReceiveEmergencyReportReward()
	{
		gd = null;
	}
	public			NetworkRecieveData_ReceiveEmergencyReportReward(NetworkRecieveData recieveBase)
			: base(recieveBase)
	{
		gd = null;
	}
}
