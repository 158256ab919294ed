// 決まったグループでグループランキング初期化
public class NetworkSendData_GroupRanking_DecideGroup : NetworkSendData
{
	public int						id;

	public NetworkSendData_GroupRanking_DecideGroup( int target_group_id )
	{
		// The group ID is sent unchanged.
		id = target_group_id;
	}
	
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GROUP_RAKNING_DECIDE_GROUP;
	}
};

public class NetworkReceiveData_GroupRanking_DecideGroup : NetworkRecieveData
{
	/// <summary>
	/// Neither constructor assigns this field, so it stays null until the response supplies it.
	/// </summary>
	public GroupRankingManager.NetworkData rd;			// グループランキング情報

	public NetworkReceiveData_GroupRanking_DecideGroup() : base()
	{
	}
	
	public NetworkReceiveData_GroupRanking_DecideGroup( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
	}
};
