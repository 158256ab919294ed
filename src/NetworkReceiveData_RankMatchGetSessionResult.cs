/*
 * Reply data for a rank match session result, grouping gd, grp and rmd; the constructors set none
 * of them, so all three stay null until assigned.
 */
using UnityEngine;

/*
 * ランクマッチセッション結果受信データ
 */
public class NetworkReceiveData_RankMatchGetSessionResult : NetworkRecieveData
{
	public GameData.NetworkData				gd;				// SetData実行後における機能ゲームデータ
	public RankMatchGroupData.NetworkData	grp;			// ランクマッチグループデータ
	public RankMatchData.NetworkData		rmd;			// ランクマッチデータ
	
	//--------------------//
	public				NetworkReceiveData_RankMatchGetSessionResult() : base()
	{
	}
	public				NetworkReceiveData_RankMatchGetSessionResult(NetworkRecieveData recieveBase)
			: base(recieveBase)
	{
	}
}
