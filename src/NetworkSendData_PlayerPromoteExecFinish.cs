//----------------------------------------------------------------------------------
//! @file       NetworkSendData_PlayerPromoteExecFinish.cs
//! @brief      プレイヤープロモート演出終了処理を定義します
//! @date       2015/01/29
//----------------------------------------------------------------------------------

public class NetworkSendData_PlayerPromoteExecFinish : NetworkSendData
{
	public int							id;

	public NetworkSendData_PlayerPromoteExecFinish( int nPromoteID )
	{
		//送信情報を構築
		id = nPromoteID;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_PLAYER_PROMOTE_EXEC;
	}
};

public class NetworkReceiveData_PlayerPromoteExecFinish : NetworkRecieveData
{
	public GameData.NetworkData		gd;					// ゲームデータ
	/// <summary>
	/// Both constructors reset this to false, so it reads false until the response sets it.
	/// </summary>
	public bool						bPromoteBig;		// 大きいプレイヤープロモートをしたか？

	public NetworkReceiveData_PlayerPromoteExecFinish() : base()
	{
		gd	= null;
		bPromoteBig	= false;
	}
	
	public NetworkReceiveData_PlayerPromoteExecFinish( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		gd	= null;
		bPromoteBig	= false;
	}
};
