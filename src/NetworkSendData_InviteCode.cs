//----------------------------------------------------------------------------------
//! @file       NetworkSendData_InviteCode.cs
//! @brief      ネットワーク受信時に生成されるデータを定義します
//! @date       2014/10/09
//----------------------------------------------------------------------------------

// 招待コード入力要求
public class NetworkSendData_InviteCode : NetworkSendData
{
	public string	iv;

	public NetworkSendData_InviteCode( string code )
	{
		//送信情報を構築
		iv	= code;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_INVITE_CODE;
	}
};

public class NetworkReceiveData_InviteCode : NetworkRecieveData
{
	public GameData.NetworkData	gd;				// ゲームデータ

	public NetworkReceiveData_InviteCode() : base()
	{
		// gd is null until the response fills it; the other constructor resets it the same way.
		gd	= null;
	}
	
	// 受信基底情報からコンストラクト
	public NetworkReceiveData_InviteCode( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		gd	= null;
	}
};
