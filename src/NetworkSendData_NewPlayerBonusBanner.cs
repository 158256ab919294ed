//----------------------------------------------------------------------------------
//! @file       NetworkSendData_NewPlayerBonusBanner.cs
//! @brief      ネットワーク受信時に生成されるデータを定義します
//! @date       2014/10/16
//----------------------------------------------------------------------------------

public class NetworkSendData_NewPlayerBonusBanner : NetworkSendData
{
	public NetworkSendData_NewPlayerBonusBanner()
	{
	}
	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_NEW_PLAYER_BONUS_BANNER;
	}
};

/// <summary>
/// A plain holder. The two dates are kept as strings and start out empty.
/// </summary>
public class NewPlayerBonusBannerData
{
    public int ID;
    public int BannerID;
	public string	DateStart			= string.Empty;
	public string	DateEnd				= string.Empty;
};

public class NetworkReceiveData_NewPlayerBonusBanner : NetworkRecieveData
{
    public NewPlayerBonusBannerData[] bb = null;

	/// <summary>
	/// Unlike most receive classes here, this one declares only a parameterless constructor.
	/// </summary>
	public NetworkReceiveData_NewPlayerBonusBanner() : base()
	{
        bb = null;
	}
};
