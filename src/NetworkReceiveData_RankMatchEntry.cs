/*
 * Reply data for a rank match entry; neither constructor assigns rmd, so it keeps its null default
 * until set.
 */
using UnityEngine;

/*
 * ランクマッチエントリー受信データ
 */
public class NetworkReceiveData_RankMatchEntry : NetworkRecieveData
{
	public RankMatchData.NetworkData	rmd;			// ランクマッチデータ
	
	//--------------------//
	public				NetworkReceiveData_RankMatchEntry() : base()
	{
	}
	public				NetworkReceiveData_RankMatchEntry(NetworkRecieveData recieveBase)
			: base(recieveBase)
	{
	}
}
