//----------------------------------------------------------------------------------
//! @file       NetworkSendData_JewelExchange.cs
//! @brief      宝石交換通信データ(public)
//! @date       2014/08/05
//----------------------------------------------------------------------------------


public class NetworkSendData_JewelExchange : NetworkSendData
{
	public int id;				// アイテムＩＤ
	public int count;			// 個数

	public NetworkSendData_JewelExchange(int id,int count) : base()
	{
		// this. is needed because the parameters have the same names as the fields.
		this.id = id;
		this.count = count;
	}
	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_JEWEL_EXCHANGE;
	}
};

public class NetworkReceiveData_JewelExchange : NetworkRecieveData
{
	/// <summary>
	/// Both constructors reset gd to null, so it stays null unless the response sets it.
	/// </summary>
	public GameData.NetworkData	gd		= null;		// ゲームデータ
	
	public NetworkReceiveData_JewelExchange() : base()
	{
		gd	= null;
	}
	
	// 受信基底情報からコンストラクト
	public NetworkReceiveData_JewelExchange( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		gd	= null;
	}
};
