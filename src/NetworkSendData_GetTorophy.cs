//----------------------------------------------------------------------------------
//! @file       NetworkSendData_GetTorophy.cs
//! @brief      ネットワーク受信データを定義します
//! @date       2012/03/03
//----------------------------------------------------------------------------------

public class NetworkSendData_GetTorophy : NetworkSendData
{
	public int		id;

	public NetworkSendData_GetTorophy(int _id) 
	{
		// Copies the ID unchanged; this request sends no other field.
		id = _id;
	}
	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_TOROPHY;
	}
};

public class NetworkRecieveData_GetTorophy : NetworkRecieveData
{
	/// <summary>
	/// Neither constructor resets this field, so it relies only on its null initializer.
	/// </summary>
	public TorophyData.NetworkData	trp	= null;		// トロフィー情報

	public NetworkRecieveData_GetTorophy() : base()
	{
	}
	
	// 受信基底情報からコンストラクト
	public NetworkRecieveData_GetTorophy( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
	}
};
