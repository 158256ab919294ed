//----------------------------------------------------------------------------------
//! @file       NetworkSendData_Interactive.cs
//! @brief      ネットワーク受信時に生成されるデータを定義します
//! @date       2014/05/09
//----------------------------------------------------------------------------------

// 双方向制御コマンド
public class NetworkSendData_Interactive : NetworkSendData
{
	public string						cmd			= string.Empty;
	public InteractiveWorkData.NetworkData	wd			= null;

	//制御コマンドデータから構築
	public NetworkSendData_Interactive( string command, InteractiveWorkData workData )
	{
		//送信情報を構築
		cmd			= command;
		// Calls workData.CreateSendData, so a null workData throws here. The as-cast yields null
		// if CreateSendData returns some other NetworkData type.
		wd			= workData.CreateSendData() as InteractiveWorkData.NetworkData;
	}
	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_INTERACTIVE;
	}
};

public class NetworkRecieveData_Interactive : NetworkRecieveData
{
	/// <summary>
	/// The response carries cmd and wd in the same form as the request. Both constructors reset all
	/// four fields after the base constructor runs.
	/// </summary>
	public string						cmd			= string.Empty;
	public GameData.NetworkData			gd			= null;		// ゲームデータ
	public InteractiveWorkData.NetworkData	wd			= null;		// 受信データ
	/// <summary>
	/// false until the response sets it, so by default no refund message is shown.
	/// </summary>
	public bool							ag			= false;	// 払い戻し要求（trueなら払い戻しメッセージ表示）
	
	public NetworkRecieveData_Interactive() : base()
	{
		cmd		= string.Empty;
		gd		= null;
		wd		= null;
		ag		= false;
	}
	
	public NetworkRecieveData_Interactive( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		cmd		= string.Empty;
		gd		= null;
		wd		= null;
		ag		= false;
	}
};
