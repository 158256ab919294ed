//----------------------------------------------------------------------------------
//! @file       NetworkSendData_GetDataEventDungeon.cs
//! @brief      ネットワーク受信時に生成されるデータを定義します
//! @date       2014/05/06
//----------------------------------------------------------------------------------

// 全て取得で取得しない各情報
public class NetworkSendData_GetEventDungeon : NetworkSendData
{
	/// <summary>
	/// The request has no fields of its own, so the protocol returned by GetProtocol is all that
	/// sets it apart.
	/// </summary>
	public NetworkSendData_GetEventDungeon()
	{
		// 送信情報を構築
	}
	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_EVENT_DUNGEON;
	}
};

public class NetworkReceiveData_GetEventDungeon : NetworkRecieveData
{
	/// <summary>
	/// All eight fields start as null and neither constructor sets them, so any field the response
	/// leaves unset stays null; readers must check each one before using it.
	/// </summary>
	public EventDungeonData.NetworkData dd = null;					// イベントダンジョン情報
	public DungeonEventRewardData.NetworkData der = null; 			// ランクマッチ報酬情報
	public RankMatchData.NetworkData rmd = null;					// ランクマッチ情報
	public CoopEventData.NetworkData ced = null;					// 協力イベント情報
	public LotteryGachaParentData.NetworkData lgd = null;			// 福引情報
	/// <summary>
	/// rkil and ded are arrays, while the other six fields each hold a single object.
	/// </summary>
	public RankingInfo.NetworkData[] rkil = null;					// ランナーイベント情報
	public AssaultEventData.NetworkData aed = null;					// 強襲情報
	public DungeonEventData.NetworkData[] ded = null;				// 統合ダンジョンイベント情報

	public NetworkReceiveData_GetEventDungeon() : base()
	{
	}
	
	// 受信基底情報からコンストラクト
	public NetworkReceiveData_GetEventDungeon( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
	}
};
