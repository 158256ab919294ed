//----------------------------------------------------------------------------------
//! @file       NetworkSendData_GetPointRewardData.cs
//! @brief      累積報酬の取得処理のネットワーク送受信クラス
//! @date		2014/04/18
//----------------------------------------------------------------------------------

public class NetworkSendData_GetPointRewardData : NetworkSendData
{
	/// <summary>
	/// The members have no explicit values, so they are 0, 1 and 2 in declaration order. Inserting
	/// a member before the end would renumber the ones after it.
	/// </summary>
	public enum ePointRewardType
	{
		ePointRewardType_Normal,			// 通常ランキング
		ePointRewardType_RankMatch,			// ランクマッチ
		ePointRewardType_CoopEvent,			// 協力イベント
	};

	public int		type;				// どの累積報酬か
	public int		rid;			// ランキングID（ランクマッチと協力イベント用）

	/// <summary>
	/// nRankingID defaults to 0 for the normal type. For example, (ePointRewardType_RankMatch, 7)
	/// sends type 1 and rid 7.
	/// </summary>
	public NetworkSendData_GetPointRewardData(ePointRewardType ePointRewardType, int nRankingID = 0)
	{
		type = (int)ePointRewardType;
		rid	= nRankingID;
	}
	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_POINT_REWARD;
	}
};

public class NetworkReceiveData_GetPointRewardData : NetworkRecieveData
{
	public GameData.NetworkData	gd	= null;	// ゲームデータ
	/// <summary>
	/// Both constructors reset this to 0, so it reads 0 until the response fills it.
	/// </summary>
	public int nNowTotalPoint = 0;	// 累積ポイント

	public NetworkReceiveData_GetPointRewardData() : base()
	{
		gd	= null;
		nNowTotalPoint = 0;
	}
	
	public NetworkReceiveData_GetPointRewardData( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		gd	= null;
		nNowTotalPoint = 0;
	}
};
