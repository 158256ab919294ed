//----------------------------------------------------------------------------------
//! @file       NetworkSendData_LotteryGacha.cs
//! @brief      ネットワーク受信時に生成されるデータを定義します
//! @date       2014/08/18
//----------------------------------------------------------------------------------

public class NetworkSendData_LotteryGacha : NetworkSendData
{
	public int			id;		// 福引きＩＤ
	public int			num;	// 福引きチケット数

	public NetworkSendData_LotteryGacha( int nID, int nNum )
	{
		// Both values are sent unchanged, with no range checks.
		id		= nID;
		num		= nNum;
		
		// 送信情報を構築
	}
	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_LOTTERYGACHA;
	}
};

public class NetworkReceiveData_LotteryGacha : NetworkRecieveData
{
	public GameData.NetworkData					gd		= null;		// ゲームデータ
	/// <summary>
	/// Only gd is reset in the constructors; rw and cp rely on their initializers, null and 0.
	/// </summary>
	public CReceiveData_LotteryGachaData[]		rw		= null;		// 福引データ
	public int									cp		= 0;		// 確定フラグ
	
	public NetworkReceiveData_LotteryGacha() : base()
	{
		gd	= null;
	}
	
	// 受信基底情報からコンストラクト
	public NetworkReceiveData_LotteryGacha( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		gd	= null;
	}
};
