//----------------------------------------------------------------------------------
//! @file       NetworkSendData_GetExcursionReward.cs
//! @brief      ネットワーク受信時に生成されるデータを定義します
//! @date       2013/09/02
//----------------------------------------------------------------------------------

public class NetworkSendData_GetExcursionReward : NetworkSendData
{
	public int	nSubjectID;		// テーマ

	/// <summary>
	/// Leaves nSubjectID at 0 when no subject is given.
	/// </summary>
	public NetworkSendData_GetExcursionReward() : base()
	{
		nSubjectID = 0;
		// 送信情報を構築
	}
	
	/// <summary>
	/// Copies nID into nSubjectID without validation.
	/// </summary>
	public NetworkSendData_GetExcursionReward( int nID ) : base()
	{
		nSubjectID = nID;
		// 送信情報を構築
	}

	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_EXCURSION_REWARD;
	}
};

public class NetworkRecieveData_GetExcursionReward : NetworkRecieveData
{
	public GameData.NetworkData	gd		= null;		// ゲームデータ
	/// <summary>
	/// Both constructors reset gd to null and ag to false after the base constructor runs. Until
	/// the response sets them, ag is false, so no refund message is shown.
	/// </summary>
	public bool					ag		= false;	// 払い戻し要求（trueなら払い戻しメッセージ表示）
	
	public NetworkRecieveData_GetExcursionReward() : base()
	{
		gd	= null;
		ag	= false;
	}
	
	// 受信基底情報からコンストラクト
	public NetworkRecieveData_GetExcursionReward( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		gd	= null;
		ag	= false;
	}
};
