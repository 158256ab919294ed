//----------------------------------------------------------------------------------
//! @file		NetworkSendData_GetIssueSerials.cs
//! @brief		ネットワーク受信時にgameWorkに渡されるデータを定義します
//! @date		2014/09/01	新規作成
//----------------------------------------------------------------------------------


//	 タイトル情報通信クラス
public class NetworkSendData_GetIssueSerials : NetworkSendData
{
	// ----------------------------------------------------------------
	//! @brief      init
	//! @param      なし
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkSendData_GetIssueSerials()
	{
		// 送信情報を構築
		//	基本情報
	}

	//	 リクエストコマンド
	public override E_PROTOCOL GetProtocol()
	{
		// The request sends no fields, so this protocol value is all it carries.
		return E_PROTOCOL.E_PROTOCOL_GET_ISSUE_SERIALS;
	}
};

//------------------------------------------------------
//受信クラス
//
public class NetworkReceiveData_GetIssueSerials : NetworkRecieveData
{
	// ----------------------------------------------------------------
	//! @brief      init
	//! @param      なし
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkReceiveData_GetIssueSerials() : base()
	{
	}
	
	// ----------------------------------------------------------------
	//! @brief      init
	//! @param      受信基底情報
	//! @return     なし
	// ----------------------------------------------------------------
	public NetworkReceiveData_GetIssueSerials( NetworkRecieveData recieveBase ) 
		: base( recieveBase )
	{
	}

	// シリアルデータ
	public IssueSerialData[] serialData
	{
		// This property has a setter but no getter. Assigning it writes straight into the
		// GameWorkData.Instance singleton and stores nothing on this object, so the value cannot
		// be read back from the response.
		set
		{
			GameWorkData.Instance.issueSerialData = value;
		}
	}
	
	// カテゴリデータ
	public IssueSerialCategoryData[] categoryData
	{
		set
		{
			// Like serialData, this replaces the singleton's array reference directly. Assigning
			// null clears the stored category data.
			GameWorkData.Instance.issueSerialCategoryData = value;
		}
	}
};
