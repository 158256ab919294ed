/*
 * Holds one ranking page of up to MAX_RANKING_LIST entries, along with the player's own rank,
 * score and flags. GetRanking is a coroutine: it sends a ranking request, waits for it, and passes
 * the reply's rd payload through RecieveData. It then reorders and fixes the entries with
 * RankingDataExtension helpers, and on failure it returns the game to the title with the error
 * code. GetRankString turns a rank into display text.
 */
using System.Collections;

public class RankingData : SavedBaseData
{
	public const int MAX_RANKING_LIST = 20;
	
	public RankingDataOne[] ranking { get; set; }
	
	public int nSelfRank;
	
	public int nSelfRank_ID;
	
	public ulong nSelfScore;
	
	public bool isFinish;
	
	public bool isSelf;

    public bool isOutOfRank;

    public bool isCollectedRankingReward;
	
	public RankingData() : base()
	{
		nSelfRank = 0;
		nSelfRank_ID = 0;
		nSelfScore = 0;
		isFinish = false;
        isSelf = true;
        isOutOfRank = false;
		// Starts as 20 null slots, and RecieveData replaces the array from the reply's list.
		ranking = new RankingDataOne[MAX_RANKING_LIST];
        isCollectedRankingReward = false;
	}

    protected override SavedBaseData RWInside(DataRW data, object param)
    {
        return this;
    }

    public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
    {
        RankingData.NetworkData param = _data as RankingData.NetworkData;
        // Self rank, rank ID and score are overwritten only by positive values, so a reply
        // carrying 0 keeps the earlier values.
        if (param.sr > 0)
        {
            nSelfRank = param.sr;
        }
        if (param.srid > 0)
        {
            nSelfRank_ID = param.srid;
        }
        if (param.sc > 0)
        {
            nSelfScore = param.sc;
        }
         // Unlike the counters above, these flags are copied exactly as sent.
         isSelf = param.sa;
         isOutOfRank = param.oor;
        isCollectedRankingReward = param.crr;
        ranking = SavedBaseDataExtension.RecieveData<RankingDataOne, RankingDataOne.NetworkData>(ranking, param.rl);

        return this;
    }
	
	/// <summary>
	/// ランキングを取得する。
	/// </summary>
	/// <param name="_isFinish">Is finish.</param>
	/// <param name="nStart">N start.</param>
	public IEnumerator GetRanking(bool isSelf, int nStart, bool _isFinish, bool rankMatch = false, int nRankingID = 0)
    {
		isFinish = _isFinish;
		
        AsyncProcess ap;

        // The self request passes no start index. The other form asks for MAX_RANKING_LIST entries
        // starting at nStart.
        if (isSelf)
        {
            ap = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetRanking, NetworkReceiveData_GetRanking>(new NetworkSendData_GetRanking(MAX_RANKING_LIST, isFinish, rankMatch, nRankingID)));
        }
        else
        {
            ap = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetRanking, NetworkReceiveData_GetRanking>(new NetworkSendData_GetRanking(nStart, MAX_RANKING_LIST, isFinish, rankMatch, nRankingID)));
        }
		
		yield return ap.WaitEnd();

        if (ap.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkReceiveData_GetRanking> res_data = ap.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetRanking>;
    
            RecieveData(res_data.recieveData.rd);
            // Here isSelf is the parameter, not the field of the same name. The self position
            // reaches Sort only when it was asked for and the reply's self rank is positive.
            ranking = RankingDataExtension.Sort(ranking, nSelfScore, (isSelf) && res_data.recieveData.rd.sr > 0, isOutOfRank);

            // Applies only to unfinished rankings or to rank matches. When tr is above 0, the
            // top-based helper and SetSelfRank run. Otherwise a true sa selects the self-based
            // helper, and if neither holds the order from Sort stands.
            if ((!isFinish) || rankMatch)
            {
                if (res_data.recieveData.rd.tr > 0)
                {
                    RankingDataExtension.SetRankingFromTop(ranking, res_data.recieveData.rd.tr, 0);
                    RankingDataExtension.SetSelfRank(ranking, nSelfRank);
                }
                else if (res_data.recieveData.rd.sa == true)
                {
                    RankingDataExtension.SetRankingFromSelf(ranking, nSelfRank);
                }

                if (rankMatch)
                {
                    // Rank matches also publish the self rank to the shared rank match event data.
                    GameWorkData.Instance.rankMatchEvent.nRanking = nSelfRank;
                }
            }
        }
        else
        {
            // Any failed request leads back to the title, passing along the process error code.
            GameController.Instance.SceneReply_Error_GotoTitle(ap.m_nErrorCode, true);
        }
	}

    /// <summary>
    /// ランキング順位文字列を返す。
    /// </summary>
    /// <param name="nRank">表示する順位</param>
    /// <param name="nRankMax">最大ランキング数</param>
    /// <param name="isRankTitle">タイトルの場合はtrueを指定。</param>
    public static string GetRankString(int nRank, int nRankMax, bool isRankTitle)
    {
        // isCorrect is thrown away, and this overload always shows the rank.
        bool isCorrect = false;
        return GetRankString(nRank, nRankMax, isRankTitle, out isCorrect, true);
    }

    /// <summary>
    /// ランキング順位文字列を返す。
    /// </summary>
    /// <param name="nRank">表示する順位</param>
    /// <param name="nRankMax">最大ランキング数</param>
    /// <param name="isRankTitle">タイトルの場合はtrueを指定。</param>
    /// <param name="isRank">圏内であればtrueが入る。タイトルの場合は確定した順位の場合のみ、trueになる。</param>
    /// <param name="isShowRank">圏内表示するかどうか。</param>
    public static string GetRankString(int nRank, int nRankMax, bool isRankTitle, out bool isRank, bool isShowRank = true)
    {
        // The hidden state is checked before the range. Example: nRank 25 with nRankMax 20 returns
        // the out-of-rank text with isRank false, while nRank 3 as a title returns 3位.
        if (!isShowRank)
        {
            isRank = false;
            return "集計中".Localize();
        }
        if (0 >= nRank || nRank > nRankMax)
        {
            isRank = false;
            return "圏外".Localize();
        }
        isRank = true;
        if (isRankTitle)
        {
            return string.Format("{0}位", nRank.ToString());
        }
        return nRank.ToString();
    }

    public class NetworkData : NetworkData_Base
    {
        /// <summary>
        /// Wire names as used in this class: sr is the self rank, srid the self rank ID, sc the
        /// self score, sa the self flag, oor the out-of-rank flag, crr the reward-collected flag,
        /// rl the entry list and tr the top rank. grp is not read here.
        /// </summary>
        public int srid;
        public int sr;
        public ulong sc;
        public bool sa;
        public int tr;
        public bool oor;
        public int grp;
        public RankingDataOne.NetworkData[] rl;
        public bool crr;
    }
}
