/*
 * One rank-match group: session ID, member entries including the player's own, total score and
 * bonus thresholds. RecieveData rebuilds the members and then locates the self entry among them.
 * The derived properties compute the next bonus threshold and how many thresholds are cleared.
 * GetRanking places a user within the group.
 */
using UnityEngine;
using System;

public class RankMatchGroupData : SavedBaseData
{
	public class NetworkData : SavedBaseData.NetworkData_Base
	{
		public int sid;
		public RankMatchOpponentData.NetworkData[] od;
		public int ts;
		public int[] bt;
	}
	
	// このデータを特定するセッションID
	public int nSessionID { get; private set; }

	// 自身を含む、同じグループに所属しているプレイヤーのデータ群
	public RankMatchOpponentData[] arOpponentData { get; private set; }

	// arOpponentData内にいる自身の情報
	public RankMatchOpponentData rSelfData { get; private set; }

	// 獲得済みスコア
	public int nTotalScore { get; private set; }

	// ボーナス対象スコア (0が入っていることがあるが無視してよい)
	public int[] anBonusTarget { get; private set; }

	// 次に到達するととれるボーナス (0: なし)
	public int nNextTarget
	{
		get
		{
			if (this.anBonusTarget.Length > 0)
			{
				// Returns the first threshold in array order above the total score. For targets
				// {100,300,0} and a total of 150 it gives 300; for a total of 400 nothing matches
				// and Find returns 0.
				return Array.Find(this.anBonusTarget, x => (x > this.nTotalScore));
			}

			return 0;
		}
	}

	// クリアしたボーナスターゲット数
	public int nTargetsCleared
	{
		get
		{
			if (this.anBonusTarget.Length > 0)
			{
				// Zeros are excluded, so {100,300,0} with a total of 300 counts 2.
				return Array.FindAll(
					this.anBonusTarget,
					x => (x > 0 && (x <= this.nTotalScore))
					).Length;
			}

			return 0;
		}
	}


	public RankMatchGroupData()
	{
		this.nSessionID = 0;
		this.arOpponentData = new RankMatchOpponentData[0];
		this.nTotalScore = 0;
		this.anBonusTarget = new int[0];
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		NetworkData netData = _data as NetworkData;
		this.nSessionID = netData.sid;
		// Members are rebuilt first because the self lookup on the next line searches them; that
		// lookup gives null when no entry is flagged as self.
		this.arOpponentData = this.arOpponentData.RecieveData(netData.od);
		this.rSelfData = System.Array.Find(this.arOpponentData, x => (x != null && x.bIsSelf));
		this.nTotalScore = netData.ts;
		// netData.bt must be non-null.
		this.anBonusTarget = new int[netData.bt.Length];
		this.anBonusTarget.CopyArray(netData.bt, 0);

		return this;
	}


	public int GetRanking(int user_id)
	{
		// The user must be in the group. Rank is 1 plus the number of strictly higher scores, so
		// ties share a rank: with scores 50, 80, 80 and 30, the user with 30 is 4th and either 80
		// is 1st.
		int nSelfScore = System.Array.Find(this.arOpponentData, x => (x != null) && (x.rOpponentData.user_id == (ulong)user_id)).nScore;
		RankMatchOpponentData[] arRet = System.Array.FindAll(this.arOpponentData, x => (x != null) && (x.nScore > nSelfScore));
		
		return arRet.Length + 1;
	}
}
