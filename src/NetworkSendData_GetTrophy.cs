//----------------------------------------------------------------------------------
//! @file       NetworkSendData_GetTrophy.cs
//! @brief      トロフィー獲得ステータス問い合わせ
//! @date       2012/03/15
//----------------------------------------------------------------------------------

//------------------------------------------------------
//送信クラス
//
public class NetworkSendData_CheckTorophy : NetworkSendData
{
	/// <summary>
	/// The request sends no fields; the protocol value alone identifies it.
	/// </summary>
	public NetworkSendData_CheckTorophy()
	{
		//送信情報を構築
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_CHECK_TOROPHY;
	}
};


//------------------------------------------------------
//受信クラス
//
public class NetworkRecieveData_CheckTorophy : NetworkRecieveData
{
	public	GameData.NetworkData	gd	= null;	// ゲームデータ
	/// <summary>
	/// Both gd and trp start as null from their initializers, and neither constructor touches them.
	/// </summary>
	public	TorophyData.NetworkData[]	trp	= null;	// Trophy Get

	// ----------------------------------------------------------------
	//! @brief      init
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkRecieveData_CheckTorophy() : base()
	{
	}
	
	//    受信基底情報からコンストラクト
	//    @param NetworkRecieveData recieveBase : 受信基底情報
	public NetworkRecieveData_CheckTorophy( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
	}
};
