/// <summary>
/// Rank assignment and sorting helpers for RankingDataOne arrays. Sort can insert the player's own
/// entry and orders the array by descending score with nulls last. SetRankingFromTop and
/// SetRankingFromSelf then number the ranks so that equal scores share one.
/// </summary>
public static class RankingDataExtension
{
	//自分のランクをセットする
	public static void SetSelfRank(this RankingDataOne[] ranking, int nRank)
	{	
		// Only the first entry flagged as self is updated.
		for(int i=0;i<ranking.Length;i++)
		{
			if(ranking[i] != null && ranking[i].isSelf )
			{
				ranking[i].rank = nRank;
				return;
			}
		}
	}
	public static void SetRankingFromSelf(this RankingDataOne[] ranking, int nRank)
	{
		int i,j;
		
		int nSelfIndex = -1;		
		// 自分を検出
		i = 0;
		for(i=0;i<ranking.Length;i++)
		{
			if(ranking[i] != null && ranking[i].isSelf)
			{
				nSelfIndex = i;
				break;
			}
		}
		// 自分が見つからなかったら上から
		if(nSelfIndex < 0) {
			SetRankingFromTop(ranking, nRank);
			return;
		}
				
		// 自分より上の人の最後の人を検出
		int nFoundIndex = -1;
		// Finds the nearest entry above self with a strictly higher score; entries from the start
		// up to self must be non-null.
		i = nSelfIndex - 1;
		while(i >= 0)
		{
			if(ranking[i].score > ranking[nSelfIndex].score) {
				nFoundIndex = i;
				break;
			}
			i--;
		}
		
		// 下から
		i = nFoundIndex;
		while(i >= 0)
		{
			// Entries at or above that index are numbered backward from nRank-1. For scores
			// [900,800,800(self)] and nRank 5, the 900 gets 4 and the pass from the next index
			// gives both 800s 5.
			ranking[i].rank = nRank + i - nFoundIndex - 1;
			if( ranking[i].score == ranking[i+1].score )
			{
				// Spreads a tie forward, giving every following entry with an equal or higher
				// score the same rank.
				for(j = i+1; j<ranking.Length; j++)
				{
					if(ranking[j].score < ranking[i].score ) {
						break;
					}
					ranking[j].rank = ranking[i].rank;
				}
			}
			i--;
		}
		
		// 上から
		SetRankingFromTop(ranking, nRank, nFoundIndex+1);
	}
	public static void SetRankingFromTop(this RankingDataOne[] ranking, int nRank, int nOffset=0)
	{
		// An offset past the end assigns nothing, and numbering stops at the first null.
		if(nOffset < ranking.Length)
		{
			if(ranking[nOffset] == null) return;
			ranking[nOffset].rank = nRank;
		}
		
		int i, nCounting = nRank;
		for(i=nOffset+1; i < ranking.Length; i++)
		{
			if(ranking[i] == null) return;
			if(ranking[i].score < ranking[i-1].score ) {
				// A score drop sets the rank to the position counted from the offset, so ties
				// share: scores [500,500,300] from rank 1 get 1, 1, 3.
				nCounting = nRank-nOffset+i;
			}
			ranking[i].rank = nCounting;
		}
	}
	
	// このグローバル関数を呼んだら並び替わる
	/// <summary>
	/// ranking「ランキングリスト」をnSelfScore「基準得点」で並び替えを行う。isSelfがtrueならrankingに無い場合は追加して並び替える
	/// </summary>
	/// <param name="ranking">ランキングリスト</param>
	/// <param name="nSelfScore">基準値</param>
	/// <param name="isSelf">本人の値かどうか</param>
	/// <param name="isOutOfRank">ランク外フラグ</param>
	public static RankingDataOne[] Sort(this RankingDataOne[] ranking, ulong nSelfScore, bool isSelf = false, bool isOutOfRank = false)
	{
		int i, j;
		
		bool isFoundSelf = false;
		for(i=0;i<ranking.Length;i++)
		{
			if( ranking[i] != null && ranking[i].isSelf )
			{
				isFoundSelf = true;
				break;
			}
		}
		
		// ランキングに自身が無い。かつフラグが立っていたら
		if(!isFoundSelf && isSelf)
		{
			// 長さを探す
			int nFoundLen = -1;
			// The first null slot is used if one comes up. Otherwise the slot is the
			// lowest-scoring entry found from the first one at or below the own score, so
			// [900,700,500] with 600 replaces the 500.
			for(i=0;i<ranking.Length;i++)
			{
				// 見つかったらストップ
				if(ranking[i] == null)
				{
					ranking[i] = new RankingDataOne();
					nFoundLen = i;
					break;
				}
				// ランキング買いの低いやつを探す
				if(nFoundLen >= 0)
				{
					if(ranking[i].score < ranking[nFoundLen].score)
						nFoundLen = i;
				}
				else
				{
					if(ranking[i].score <= nSelfScore)
						nFoundLen = i;
				}
			}
			
			// 見つからなかったら配列を大きくする
			if(nFoundLen < 0)
			{
				// When every entry scores above self and there is no free slot, the array grows by
				// one, so callers must keep the returned array.
				RankingDataOne[] newRanking = new RankingDataOne[ranking.Length + 1];
				for(i=0;i<ranking.Length;i++)
				{
					newRanking[i] = ranking[i];
				}
				newRanking[ranking.Length] = new RankingDataOne();
				nFoundLen = ranking.Length;
				
				ranking = newRanking;
			}
			
			ranking[nFoundLen].isSelf = true;
			ranking[nFoundLen].name 	= GameData.Instance.selfData.name;
			ranking[nFoundLen].level 		= GameData.Instance.selfData.nLevel;
			ranking[nFoundLen].score		= nSelfScore;
			
			PlayerData leaderData = GameData.Instance.selfData.GetLeader();
			if(leaderData != null)
			{
				ranking[nFoundLen].leaderID		= leaderData.id;
				ranking[nFoundLen].leaderLevel	= leaderData.nLevel;
			}
		}
		
		// 大きかったら
		for(i=0;i < ranking.Length-1; i++)
		{
			for(j=i+1;j < ranking.Length;j++)
			{
				bool isChanged = false;
				// Exchange sort by descending score. Nulls sink to the end, and on equal scores
				// the self entry moves ahead.
				if(ranking[i] == null)
				{
					isChanged = true;
				}
				else if(ranking[j] == null)
				{}
				else
				{
					if( ranking[i].score < ranking[j].score )
						isChanged = true;
					else if(ranking[i].score == ranking[j].score && ranking[j].isSelf)
						isChanged = true;
				}
				
				if(isChanged)
				{
					RankingDataOne sData 	= ranking[i];
					ranking[i] 				= ranking[j];
					ranking[j] 				= sData;
				}
			}
		}
		
		return ranking;
	}
}
