//----------------------------------------------------------------------------------
//! @file       NetworkSendData_GetRankingReward.cs
//! @brief      ランキングの受賞の取得処理のネットワーク送受信クラス
//! @date		2014/02/18
//----------------------------------------------------------------------------------

public class NetworkSendData_GetRankingReward : NetworkSendData
{
	public int	rid;		// ランキングＩＤ

	public NetworkSendData_GetRankingReward(int nRankingID)
	{
		// Copies the ID unchanged into rid; this request sends no other field.
		rid	= nRankingID;
	}

	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_RANKING_REWARD;
	}
};

public class NetworkReceiveData_GetRankingReward : NetworkRecieveData
{
	public GameData.NetworkData			gd	= null;	// ゲームデータ
	/// <summary>
	/// Both constructors reset gd and ri to null, so each stays null until the response provides
	/// it.
	/// </summary>
	public RankingRewardData.NetworkData[]	ri	= null;	// ランキング報酬情報

	public NetworkReceiveData_GetRankingReward() : base()
	{
		gd	= null;
		ri	= null;
	}

	public NetworkReceiveData_GetRankingReward( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		gd	= null;
		ri	= null;
	}
};
