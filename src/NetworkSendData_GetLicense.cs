//----------------------------------------------------------------------------------
//! @file       NetworkSendData_GetLicense.cs
//! @brief      ネットワーク受信時に生成されるデータを定義します
//! @date       2012/11/02
//----------------------------------------------------------------------------------

public class NetworkSendData_GetLicense : NetworkSendData
{
	public NetworkSendData_GetLicense()
	{
		// 送信情報を構築
		
	}
	
	public override E_PROTOCOL GetProtocol()
	{
		// The request has no fields, so the server is told only which protocol is being used.
		return E_PROTOCOL.E_PROTOCOL_GET_LICENSE;
	}
};

public class NetworkRecieveData_GetLicense : NetworkRecieveData
{
	/// <summary>
	/// Starts as an empty string rather than null, so if the response does not set it, readers get
	/// "" and no null check is needed.
	/// </summary>
	public string	text	= string.Empty;

	public NetworkRecieveData_GetLicense() : base()
	{
	}
	
	// 受信基底情報からコンストラクト
	public NetworkRecieveData_GetLicense( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
	}
};
