/*
 * One member of a rank-match group: profile, session score, result, self flag, placing and entry
 * rank, all filled from the network shape. CreateGroupItemData turns it into a RankingDataOne
 * wrapped in a group list row.
 */
using UnityEngine;

public class RankMatchOpponentData : SavedBaseData
{
	public class NetworkData : SavedBaseData.NetworkData_Base
	{
		public OpponentData.NetworkData od;
		public int sc;
		public int re;
		public bool sd;
		public int pl;
		public int er;
	}

	// 参加試合の結果
	public enum eSessionResult
	{
		None,	// 未定
		RankUp,	// 上のランクになる
		RankDown,	// 下のランクになる
	}

	// 対戦相手プロファィールデータ
	public OpponentData rOpponentData { get; private set; }

	// セッションでの獲得ポイント
	public int nScore { get; private set; }

	// 参加セッションの結果
	public eSessionResult eResult { get; private set; }

	// 自分自身が入っているかどうか
	public bool bIsSelf { get; private set; }

	// セッションでの順位 (0が入ってくることもあるが無視してよい)
	public int nPlacing { get; private set; }

	// グループ割り当て時時点でのエントリー順位 (0が入ってくることもあるが無視してよい)
	public int nEntryRank { get; private set; }


	public RankMatchOpponentData()
	{
		this.rOpponentData = new OpponentData();
		this.nScore = 0;
		this.eResult = eSessionResult.None;
		this.bIsSelf = false;
		this.nPlacing = 0;
		this.nEntryRank = 0;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		NetworkData netData = _data as NetworkData;
		// Fills the profile object created in the constructor instead of replacing it.
		this.rOpponentData.RecieveData(netData.od);
		this.nScore = netData.sc;
		// 0 maps to None, 1 to RankUp and 2 to RankDown; any other value is kept but has no name.
		this.eResult = (eSessionResult)netData.re;
		this.bIsSelf = netData.sd;
		this.nPlacing = netData.pl;
		this.nEntryRank = netData.er;

		return this;
	}

	// ネットワークからロードした内容を表示しやすいように加工する
	public RankMatchGroupItemData CreateGroupItemData()
	{
		// The row's rank comes from the session placing and the score is widened to ulong; the
		// name goes through RankingDataOne's setter.
		RankingDataOne rankData = new RankingDataOne();
		rankData.name = this.rOpponentData.name;

		rankData.score = (ulong)this.nScore;
		rankData.rank = this.nPlacing;
		rankData.level = this.rOpponentData.nLevel;
		rankData.isSelf = this.bIsSelf;
		rankData.leaderID = this.rOpponentData.leaderID;
		rankData.leaderLevel = this.rOpponentData.leaderLevel;
		rankData.psnID = this.rOpponentData.psn_id;
		return new RankMatchGroupItemData(rankData, this.eResult);
	}
}
