//----------------------------------------------------------------------------------
//! @file       NetworkSendData_GetExcursionSubject.cs
//! @brief      ネットワーク受信時に生成されるデータを定義します
//! @date       2013/09/02
//----------------------------------------------------------------------------------

public class NetworkSendData_GetExcursionSubject : NetworkSendData
{
	public int	nCampaignID;		// キャンペーンＩＤ（設定が無ければ０）

	/// <summary>
	/// Sends 0 when no campaign ID is given, matching the field comment.
	/// </summary>
	public NetworkSendData_GetExcursionSubject() : base()
	{
		nCampaignID = 0;
		// 送信情報を構築
	}
	
	/// <summary>
	/// Copies nID into nCampaignID unchanged.
	/// </summary>
	public NetworkSendData_GetExcursionSubject( int nID ) : base()
	{
		nCampaignID = nID;
		// 送信情報を構築
	}

	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_EXCURSION_SUBJECT;
	}
};

public class NetworkRecieveData_GetExcursionSubject : NetworkRecieveData
{
	/// <summary>
	/// Not assigned by either constructor, so this stays null until the response supplies it.
	/// </summary>
	public ExcursionSubjectData.NetworkData[] arES;	// プラットフォーム配下のキャンペーン情報

	public NetworkRecieveData_GetExcursionSubject() : base()
	{
	}
	
	// 受信基底情報からコンストラクト
	public NetworkRecieveData_GetExcursionSubject( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
	}
};
