//----------------------------------------------------------------------------------
//! @file       NetworkSendData_GetExcursionCampaign.cs
//! @brief      ネットワーク受信時に生成されるデータを定義します
//! @date       2013/09/02
//----------------------------------------------------------------------------------

public class NetworkSendData_GetExcursionCampaign : NetworkSendData
{
	public int	nPlatformID;		// プラットフォーム（設定が無ければ 0、ﾃﾞﾌｫﾙﾄはPS3）

	/// <summary>
	/// Sets nPlatformID to 0, which is the value the field comment gives for "no setting".
	/// </summary>
	public NetworkSendData_GetExcursionCampaign() : base()
	{
		nPlatformID = 0;
		// 送信情報を構築
	}
	
	/// <summary>
	/// Copies nID unchanged into nPlatformID, with no range check.
	/// </summary>
	public NetworkSendData_GetExcursionCampaign( int nID ) : base()
	{
		nPlatformID = nID;
		// 送信情報を構築
	}

	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_EXCURSION_CAMPAIGN;
	}
};

public class NetworkRecieveData_GetExcursionCampaign : NetworkRecieveData
{
	/// <summary>
	/// Neither constructor assigns this field, so it stays null unless the response fills it.
	/// </summary>
	public ExcursionCampaignData.NetworkData[] arEC;	// キャンペーン情報
	
	public NetworkRecieveData_GetExcursionCampaign() : base()
	{
	}
	
	// 受信基底情報からコンストラクト
	public NetworkRecieveData_GetExcursionCampaign( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
	}
};
