//----------------------------------------------------------------------------------
//! @file       NetworkSendData_GetReplay.cs
//! @brief      ネットワーク受信時に生成されるデータを定義します
//! @date       2014/05/06
//----------------------------------------------------------------------------------

public class NetworkSendData_GetReplay : NetworkSendData
{
	public int		page;		//リプレイをページングする際に指定するページ数
	public int		uid;

	/// <summary>
	/// Sets the defaults page 1 and uid 0. The subclass constructors run this first and then
	/// overwrite one field. For example, GetList(3) sends page 3 with uid 0, and GetContent(42)
	/// sends page 1 with uid 42.
	/// </summary>
	public NetworkSendData_GetReplay()
	{
		page = 1;
		uid = 0;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_REPLAY;
	}
};


/// <summary>
/// Both subclasses keep the base protocol E_PROTOCOL_GET_REPLAY, so page and uid are the only
/// differences on the wire.
/// </summary>
public class NetworkSendData_GetReplay_GetList : NetworkSendData_GetReplay
{
	public NetworkSendData_GetReplay_GetList( int nPage )
	{
		page = nPage;
	}
}

public class NetworkSendData_GetReplay_GetContent : NetworkSendData_GetReplay
{
	public NetworkSendData_GetReplay_GetContent( int nUID )
	{
		uid = nUID;
	}
}

// リプレイ一覧の受信データ
public class NetworkReceiveData_GetReplay_GetList : NetworkRecieveData
{
	/// <summary>
	/// Both constructors reset this to null, so it stays null unless the response fills it.
	/// </summary>
	public int[] UID;			// UID
	
	public NetworkReceiveData_GetReplay_GetList() : base()
	{
		UID = null;
	}
	
	// 受信基底情報からコンストラクト
	public NetworkReceiveData_GetReplay_GetList( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		UID = null;
	}
};

// リプレイ内容の受信データ
public class NetworkReceiveData_GetReplay_GetContent : NetworkRecieveData
{
	public string	replay;			// リプレイする際には、このstringをSerializeから復元して使用してください。
	
	public NetworkReceiveData_GetReplay_GetContent() : base()
	{
		replay = null;
	}
	
	// 受信基底情報からコンストラクト
	public NetworkReceiveData_GetReplay_GetContent( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		replay = null;
	}
};
