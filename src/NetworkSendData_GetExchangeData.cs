//----------------------------------------------------------------------------------
//! @file       NetworkSendData_GetExchangeData.cs
//! @brief      ネットワーク受信時に生成されるデータを定義します
//! @date       2014/05/06
//----------------------------------------------------------------------------------

public class NetworkSendData_GetExchangeData : NetworkSendData
{
	/// <summary>
	/// Set only from the constructor argument nConsumableID; nothing else is sent with this
	/// request.
	/// </summary>
	public int id;	// 交換アイテムＩＤ

	public NetworkSendData_GetExchangeData(int nConsumableID)
	{
		id = nConsumableID;
		// 送信情報を構築
	}
	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_EXCHANGE_DATA;
	}
};

public class NetworkRecieveData_GetExchangeData : NetworkRecieveData
{
	/// <summary>
	/// Both constructors reset this to null after the base constructor runs, so it is null until
	/// the response fills it.
	/// </summary>
	public ExchangeData[] ed = null;	// 交換所データ
	
	public NetworkRecieveData_GetExchangeData() : base()
	{
		ed = null;
	}
	
	// 受信基底情報からコンストラクト
	public NetworkRecieveData_GetExchangeData( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		ed = null;
	}
	
	// サーバーから送られて来る交換所データ
	// データベースのそのままの情報を渡すので変数名が可愛くない
	public class ExchangeData
	{
		/// <summary>
		/// Each of the three values defaults to 0, so an entry the response does not fill reads as
		/// zero.
		/// </summary>
		public int nType = 0;			// 交換対象になるアイテムの種類
		public int nID	= 0;			// 交換対象になるアイテムのＩＤ
		public int nNum = 0;			// 交換対象になるアイテムの数
	}
};
