/*
 * Request and response pair for the ranking protocol. The send object carries a start offset, a
 * count, a finished flag and the rank-match event selection, and it is tagged with
 * E_PROTOCOL_GET_RANKING. The receive object holds the returned ranking payload in rd.
 */
using UnityEngine;

public class NetworkReceiveData_GetRanking : NetworkRecieveData
{
	public RankingData.NetworkData rd;

	public NetworkReceiveData_GetRanking(){}

	public NetworkReceiveData_GetRanking(NetworkRecieveData recieveBase)
		: base(recieveBase){}
}

public class NetworkSendData_GetRanking : NetworkSendData
{
	public bool		fn;// is finish .
	public int		st;
	public int		nm;

	// ランクマッチイベント関連
	public bool		rme;// is Rank Match Event
	/// <summary>
	/// Defaults to 0 when the caller does not pass one.
	/// </summary>
	public int		rid;// ランクマッチ専用ランキング時必要

	/// <summary>
	/// This overload always starts at 0, so (10) asks for 10 entries from the start.
	/// </summary>
	public NetworkSendData_GetRanking(int nNum, bool isFinished=false, bool isRankMatchEvent=false, int nRankingID = 0)
	{
		fn	= isFinished;
		st	= 0;
		nm	= nNum;
		rme = isRankMatchEvent;
		rid = nRankingID;
	}
	public NetworkSendData_GetRanking(int nStart, int nNum, bool isFinished=false, bool isRankMatchEvent=false, int nRankingID = 0)
	{
		fn	= isFinished;
		st	= nStart;
		nm	= nNum;
		rme = isRankMatchEvent;
		rid = nRankingID;
	}
	public override E_PROTOCOL GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_RANKING;
	}
}
