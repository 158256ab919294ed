//----------------------------------------------------------------------------------
//! @file       NetworkSendData_GetMissionReward.cs
//! @brief      ミッション報酬受け取り送受信処理(ネットワーク送受信クラス)
//----------------------------------------------------------------------------------


public class NetworkSendData_GetMissionReward : NetworkSendData
{
	public int[]	id;	// 報酬ＩＤ
	public int		type;

	/// <summary>
	/// Because of params, callers can pass zero or more IDs; with none, id becomes an empty array
	/// rather than null.
	/// </summary>
	public NetworkSendData_GetMissionReward( MissionData.Type _type, params int[] _id ) : base()
	{
		id		= _id;
		// The enum is sent as its underlying int value.
		type	= (int)_type;
	}
	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_MISSION_REWARD;
	}
};

public class NetworkReceiveData_GetMissionReward : NetworkRecieveData
{
	public GameData.NetworkData	gd		= null;		// ゲームデータ
	public bool					ag		= false;	// 払い戻し要求（trueなら払い戻しメッセージ表示）
	
	public NetworkReceiveData_GetMissionReward() : base()
	{
		gd	= null;
		ag	= false;
	}
	
	// 受信基底情報からコンストラクト
	public NetworkReceiveData_GetMissionReward( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		gd	= null;
		ag	= false;
	}
};
