//----------------------------------------------------------------------------------
//! @file       NetworkSendData_GetTrophyList.cs
//! @brief      トロフィーリスト情報取得要求
//! @date       2012/03/15
//----------------------------------------------------------------------------------
using System.Collections.Generic;

//------------------------------------------------------
//送信クラス
//
public class NetworkSendData_GetTorophyList : NetworkSendData
{
	/// <summary>
	/// The request sends no fields, so the protocol value alone asks for the list.
	/// </summary>
	public NetworkSendData_GetTorophyList()
	{
		//送信情報を構築
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_TOROPHY_LIST;
	}
};


//------------------------------------------------------
//受信クラス
//
public class NetworkRecieveData_GetTorophyList : NetworkRecieveData
{
	/// <summary>
	/// Starts as null and is not set by either constructor. An empty or missing list is therefore
	/// indistinguishable here until the response fills it.
	/// </summary>
	public	TorophyData.NetworkData[]	trp		= null;	// Trophy List

	// ----------------------------------------------------------------
	//! @brief      init
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkRecieveData_GetTorophyList() : base()
	{
	}
	
	//    受信基底情報からコンストラクト
	//    @param NetworkRecieveData recieveBase : 受信基底情報
	public NetworkRecieveData_GetTorophyList( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
	}
};
