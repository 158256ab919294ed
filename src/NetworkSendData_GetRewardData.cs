//----------------------------------------------------------------------------------
//! @file       NetworkSendData_GetRewardData.cs
//! @brief      ネットワーク受信時に生成されるデータを定義します
//! @date       2014/03/24
//----------------------------------------------------------------------------------

public class NetworkSendData_GetRewardData : NetworkSendData
{
	public int	nDungeonCategory;		// ダンジョンカテゴリー
	public int	nDungeonList;			// ダンジョンリスト
	public int	nDifficulty;			// ダンジョン難易度
	public int	nDungeonDetail;			// ダンジョン詳細

	/// <summary>
	/// Copies the four IDs in the same order as the parameters, with no validation.
	/// </summary>
	public NetworkSendData_GetRewardData( int nDungeonCategoryID, int nDungeonListID, int nDifficultyID, int nDungeonDetailID ) : base()
	{
		nDungeonCategory	= nDungeonCategoryID;
		nDungeonList		= nDungeonListID;
		nDifficulty			= nDifficultyID;
		nDungeonDetail		= nDungeonDetailID;
		// 送信情報を構築
	}
	
	public override E_PROTOCOL GetProtocol()
	{
		// This is the only protocol constant here written without an underscore between its words.
		return E_PROTOCOL.E_PROTOCOL_GETREWARDDATA;
	}
};

public class NetworkRecieveData_GetRewardData : NetworkRecieveData
{
	/// <summary>
	/// Both constructors reset gd to null after the base constructor runs, so it remains null
	/// unless the response sets it.
	/// </summary>
	public GameData.NetworkData	gd		= null;		// ゲームデータ
	
	public NetworkRecieveData_GetRewardData() : base()
	{
		gd	= null;
	}
	
	// 受信基底情報からコンストラクト
	public NetworkRecieveData_GetRewardData( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		gd	= null;
	}
};
