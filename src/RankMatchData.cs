/*
 * Holds one rank match event received from the network and works out from the local clock which of
 * its sessions is running, next, awaiting rewards or last. RecieveData copies the short-named
 * network fields into properties. It also clears the four session caches and the starting session
 * ID so they are recomputed from the new session array. Each session getter rescans the array when
 * its cached value no longer fits its time rule. The banner, sort and remaining-time values for
 * the dungeon tab switch once no session is running or upcoming.
 */
using System.Collections;

/// <summary>
/// ランクマッチ情報
/// </summary>
public class RankMatchData : SavedBaseData
{
    /// <summary>
    /// NWにとるデータ
    /// </summary>
    public class NetworkData : NetworkData_Base
    {
        public string en;
        public int rnk;
        public int trnk;
        public int re;
        public int sc;
        public int plc;
        public int lplc;
        public int et;
        public int mt;
        public int bt;
        public NetworkDateTime.NetworkData sd;
        public NetworkDateTime.NetworkData ed;
        public int bid;
        public int sid;
        public int ebid;
        public int esid;
        public RankMatchSessionData.NetworkData[] ssd;
        public global::RankMatchGroupData.NetworkData grp;
        public int de;
        public int ide;
        public int nd;
        public int[] dd;
        public bool rr;
    }

    // イベント名称
    public string sEventName { get; private set; }

    // ランク
    public int nUserRank;
    public int nUserTopRank;
    public int nUserEntries;

    // ポイント
    public int nScore;

    // 順位
    public int nRanking;

    // バナーID
    private int __nBannerID;
    private int __nSortID;
    private int __nEndBannerID;
    private int __nEndSortID;

    // 受け取り済み
    private bool bReceived;

    // 最終日順位情報
    public int nLastRanking { get; private set; }

    // エントリーできる時間（分）
    public int nEntryTime { get; private set; }

    // マッチング時間（分）
    public int nMatchingTime { get; private set; }

    // バトル時間（分）
    public int nBattleTime { get; private set; }

    // 開始日時
    public NetworkDateTime dStartDate { get; private set; }

    // 終了日時
    public NetworkDateTime dEndDate { get; private set; }

    // バナーID
    public int nBannerID
    {
        get
        {
            // With no running and no upcoming session, the end-of-event banner is used. Reading
            // this calls both session getters and may refresh their caches.
            if (rCurrentSession == null && rNextSession == null)
            {
                return __nEndBannerID;
            }
            return __nBannerID;
        }
    }

    public int nSortID
    {
        get
        {
            // Follows the same switch as nBannerID, using the end-of-event sort ID.
            if (rCurrentSession == null && rNextSession == null)
            {
                return __nEndSortID;
            }
            return __nSortID;
        }
    }

    // セッションデータ
    public RankMatchSessionData[] arSessionData { get; private set; }

    // グループデータ
    public RankMatchGroupData rGroupData { get; set; }

    // ランクマッチの外部クエストID
    public int nDungeonEventID { get; private set; }

    // ランクマッチの内部クエストID
    public int nInnerDungeonEventID { get; private set; }

    // 通常クエストID
    public int nNormalDungeon { get; private set; }

    // ダイヤル演出用ダンジョン一覧
    public int[] anDungeonDetail { get; private set; }

    public RankMatchGroupData rDisplayGroupData { get; private set; }

    // 報酬受け取り済み
    public bool bRewardReceived = false;


    // コンストラクタ
    public RankMatchData()
    {
        // Defaults until data arrives: last ranking 5000, entry 30 minutes, matching 5 minutes,
        // battle 45 minutes, an 8-slot dungeon list and no sessions.
        sEventName = string.Empty;
        nUserRank = 0;
        nUserTopRank = 0;
        nUserEntries = 0;
        nScore = 0;
        nRanking = 0;
        nLastRanking = 5000;
        nEntryTime = 30;
        nMatchingTime = 5;
        nBattleTime = 45;
        dStartDate = new NetworkDateTime();
        dEndDate = new NetworkDateTime();
        arSessionData = new RankMatchSessionData[0];
        rGroupData = null;
        nDungeonEventID = 0;
        nInnerDungeonEventID = 0;
        anDungeonDetail = new int[8];
        rDisplayGroupData = new RankMatchGroupData();
        bRewardReceived = false;
    }

    // 有効判定
    public override bool isValid()
    {
        // Valid only after a receipt and while the local time is in [start, end): the start is
        // included and the end excluded.
        return bReceived
            && dStartDate.Actual <= System.DateTime.Now
            && System.DateTime.Now < dEndDate.Actual;
    }

    // 受け取りデータ解析
    override public SavedBaseData RecieveData(NetworkData_Base _data)
    {
        NetworkData data = _data as NetworkData;

        sEventName = data.en;
        nUserRank = data.rnk;
        nUserTopRank = data.trnk;
        nUserEntries = data.re;
        nScore = data.sc;
        nRanking = data.plc;
        nLastRanking = data.lplc;
        nEntryTime = data.et;
        nMatchingTime = data.mt;
        nBattleTime = data.bt;
        dStartDate.RecieveData(data.sd);
        dEndDate.RecieveData(data.ed);
        __nBannerID = data.bid;
        __nSortID = data.sid;
        __nEndBannerID = data.ebid;
        __nEndSortID = data.esid;
        arSessionData = SavedBaseDataExtension.RecieveData(arSessionData, data.ssd);
        // A response without a group clears any previous group rather than keeping it.
        if (data.grp != null)
        {
            rGroupData = new RankMatchGroupData();
            rGroupData.RecieveData(data.grp);
        }
        else
        {
            rGroupData = null;
        }
        nDungeonEventID = data.de;
        nInnerDungeonEventID = data.ide;
        nNormalDungeon = data.nd;
        // A missing or empty dungeon list keeps the previous one.
        if (data.dd != null && data.dd.Length > 0)
        {
            anDungeonDetail.CopyArray(data.dd, 0);
        }
        bRewardReceived = data.rr;
        bReceived = true;

        // The caches point into the old session array, so they are cleared to force a rescan.
        __CurrentSession = null;
        __NextSession = null;
        __PendingSession = null;
        __FinalSession = null;
        __nStartingSessionID = 0;

        return this;
    }

    // バナー画像とリンク先の決定の使え現在のセッション
    private RankMatchSessionData __CurrentSession = null;
    public RankMatchSessionData rCurrentSession
    {
        get
        {
            // A session counts as running from its start through start plus nBattleTime minutes,
            // both ends included. For example, with 45 minutes a session starting at 20:00 is
            // current from 20:00 to 20:45.
            if (__CurrentSession != null
                && __CurrentSession.dStartTime.Actual <= System.DateTime.Now)
            {
                var _end = __CurrentSession.dStartTime.Actual;
                _end = _end.AddMinutes(nBattleTime);
                if (_end >= System.DateTime.Now)
                {
                    // 開始時間が過ぎていて、
                    // 終了時間を超えていないならカレントセッション
                    return __CurrentSession;
                }
            }

            // 最初に見つかったセッションを返す
            foreach (var _session in arSessionData)
            {
                // When the cache no longer fits, the first running session in array order is
                // taken, which is not necessarily the latest to start.
                if (_session != null
                    && _session.dStartTime.Actual <= System.DateTime.Now)
                {
                    if (_session.dStartTime.Actual.AddMinutes(nBattleTime) >= System.DateTime.Now)
                    {
                        // 開始時間が過ぎていて、
                        // 終了時間を超えていないので
                        // カレントセッション
                        __CurrentSession = _session;
                        return _session;
                    }
                }
            }

            return null;
        }
    }

    // バナー画像とリンク先の決定の使え時期のネクストセッション（次の開始予定）
    private RankMatchSessionData __NextSession;
    public RankMatchSessionData rNextSession
    {
        get
        {
            // The cached next session is kept until its start time passes.
            if (__NextSession != null
                && __NextSession.dStartTime.Actual > System.DateTime.Now)
            {
                // 開始時間が来ていないものが変わっていないなら
                // そのまま返す
                return __NextSession;
            }

            // 最初に見つかったセッションを返す
            RankMatchSessionData _nextSession = null;
            foreach (var session in arSessionData)
            {
                if (session != null
                    && session.dStartTime.Actual > System.DateTime.Now)
                {
                    // Keeps the earliest future start, and ties go to the session earlier in the
                    // array. The result is cached even when null, and a null cache is rescanned on
                    // the next read.
                    if (_nextSession == null
                        || session.dStartTime.Actual < _nextSession.dStartTime.Actual)
                    {
                        // まだ開始していないので
                        // ネクストセッション候補
                        _nextSession = session;
                    }
                }
            }
            __NextSession = _nextSession;

            return _nextSession;
        }
    }

    // ランクマッチ報酬受け取り可能セッション
    private RankMatchSessionData __PendingSession = null;
    public RankMatchSessionData rPendingSession
    {
        get
        {
            // The cache is kept while its reward is still pending, without checking its end time
            // again.
            if (__PendingSession != null && __PendingSession.bRewardPending)
            {
                // 変わっていないなら返す
                return __PendingSession;
            }

            // 最初に見つかった報酬受け取り可能なセッションを探す
            foreach (var _session in arSessionData)
            {
                // A session qualifies only with an entry, a pending reward and an end time (start
                // plus nBattleTime) strictly in the past.
                if (_session != null && _session.bEntered && _session.bRewardPending)
                {
                    var _end = _session.dStartTime.Actual;
                    _end = _end.AddMinutes(nBattleTime);
                    if (_end < System.DateTime.Now)
                    {
                        // 終了していて、かつ可能なセッションがある
                        __PendingSession = _session;
                        return _session;
                    }
                }
            }

            return null;
        }
    }

    // ランクマッチ最終セッション
    private RankMatchSessionData __FinalSession;
    public RankMatchSessionData rFinalSession
    {
        get
        {
            // Once found, the final session stays cached until the next RecieveData; a null result
            // is not cached and is searched for again.
            if (__FinalSession != null)
            {
                return __FinalSession;
            }

            // 最初に見つかったセッションを返す
            RankMatchSessionData _finalSession = null;
            foreach (var session in arSessionData)
            {
                if (session != null)
                {
                    // The latest start wins, and ties keep the earlier array entry.
                    if (_finalSession == null
                        || session.dStartTime.Actual > _finalSession.dStartTime.Actual)
                    {
                        // 開始時刻が遅いはずなので
                        // 最終セッション候補
                        _finalSession = session;
                    }
                }
            }
            __FinalSession = _finalSession;

            return _finalSession;
        }
    }

    // 開始セッションID
    private int __nStartingSessionID = 0;
    public int nStartingSessionID
    {
        get
        {
            // Only a positive result is cached; 0 means no session was found and is recomputed on
            // each read.
            if (__nStartingSessionID > 0)
            {
                return __nStartingSessionID;
            }
            if (arSessionData != null)
            {
                int nAnswer = 0;
                foreach (var session in arSessionData)
                {
                    if (session != null)
                    {
                        // Takes the smallest session ID among non-null sessions, with 0 in nAnswer
                        // also meaning none found yet.
                        if (nAnswer == 0 || session.nSessionID < nAnswer)
                        {
                            nAnswer = session.nSessionID;
                        }
                    }
                }
                __nStartingSessionID = nAnswer;
                return nAnswer;
            }
            return 0;
        }
    }

    // ダンジョンタブ情報の作成
    public EventDungeonDataOne CreateEventDungeonDataOne()
    {
        if (!isValid()) return null;
        EventDungeonDataOne answer = new EventDungeonDataOne();
        answer.name = sEventName;
        answer.nEventID = nDungeonEventID;
        answer.dungeonType = EventDungeonDataOne.DungeonType.RankMatchEvent;
        // The tab gets a reference to this object's dungeon array, not a copy.
        answer.dungeonList = anDungeonDetail;
        answer.bannerID = nBannerID;
        answer.nSortID = nSortID;
        // With no running or upcoming session, the remaining time is the number of seconds until
        // the event end.
        if (rCurrentSession == null && rNextSession == null)
        {
            // セッション情報が空になっている
            // 期間外の場合はこちら
            answer.SetRemainTime((int)(dEndDate.Actual - System.DateTime.Now).TotalSeconds);
        }
        else
        {
            // 最終セッションの開始時間を基準の残り
            answer.SetRemainTime(((int)(this.rFinalSession.dStartTime.Actual - System.DateTime.Now).TotalMinutes + nBattleTime) * 60);
        }
        return answer;
    }

    /// <summary>
    /// Lazily yields the dungeon detail entries for positive IDs that ConstData reports playable
    /// for WorldType.Auto. Zero entries are skipped, and the check runs again on each enumeration.
    /// </summary>
    public IEnumerable GetDungeonDetailList()
    {
        if (anDungeonDetail != null)
        {
            for (int i = 0; i < anDungeonDetail.Length; ++i)
            {
                if (anDungeonDetail[i] > 0 && ConstData.Instance.dungeonDetail[anDungeonDetail[i]].isPlayable(WorldType.Auto))
                {
                    yield return ConstData.Instance.dungeonDetail[anDungeonDetail[i]];
                }
            }
        }
    }
}
