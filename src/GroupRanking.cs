/*
 * Requests and holds group ranking results. The send type carries a ranking id and a self-only
 * flag for the group ranking protocol, and the receive type exposes two NetworkData payloads.
 * GroupRankingManager.RecieveData copies one payload into its score, its group id and a dictionary
 * of groups keyed by position. GetGroup and GetGroupOwn then search that dictionary by group id.
 */
using System.Collections.Generic;

public class NetworkReceiveData_GetGroupRanking : NetworkRecieveData
{
    public GroupRankingManager.NetworkData rd;
    public GroupRankingManager.NetworkData drd;

    public NetworkReceiveData_GetGroupRanking()
        : base()
    {
    }

    public NetworkReceiveData_GetGroupRanking(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
    }
}

public class NetworkSendData_GetGroupRanking : NetworkSendData
{
    public int rid;
    public bool nso;

    public NetworkSendData_GetGroupRanking(int ranking_id, bool need_self_only)
        : base()
    {
        rid = ranking_id;
        nso = need_self_only;
    }
    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_GET_GROUP_RANKING;
    }
}

/// <summary>
/// グループランキングマネージャー
/// </summary>
public class GroupRankingManager : SavedBaseData
{
    /// <summary>
    /// 自分のスコア
    /// </summary>
    public long player_score;

    /// <summary>
    /// 自分のグループID
    /// </summary>
    public int player_group_id;

    /// <summary>
    /// ランキング対象のid
    /// </summary>
    public int ranking_id;

    /// <summary>
    /// ランキング情報
    /// </summary>
    public Dictionary<int, GroupRankingDataOne> ranking_list { get; set; }

    /**
     * コンストラクタ
     */
    public GroupRankingManager()
        : base()
    {
        //ランキング設定
        ranking_id = -1;
        // With ranking_id at -1, isValid rejects the manager until a reply arrives.
        player_score = 0;
        // At -1, GetGroupOwn finds nothing unless some received group actually has id -1.
        player_group_id = -1;

        //リスト情報
        ranking_list = new Dictionary<int, GroupRankingDataOne>();
    }

    //--------------------------------------------------------------------------------------------

    /// <summary>
    /// 有効なデータが存在するかを返します。
    /// </summary>
    public override bool isValid()
    {
        if (this == null) return false;
        // Valid only once a reply has set a ranking id and delivered at least one group, so an
        // empty reply still leaves the manager invalid.
        if (ranking_id == -1) return false;
        if (0 >= ranking_list.Count) return false;
        return true;
    }

    //--------------------------------------------------------------------------------------------
    // SavedManagerBaseClassで利用する固定公開関数

    //内部
    protected override SavedBaseData RWInside(DataRW data, object param)
    {
        // Reads and writes nothing and returns the instance as it is.
        return this;
    }

    //--------------------------------------------------------------------------------------------
    // NetworkData=>SavedData

    //mgrBase=>data
    public override SavedBaseData RecieveData(NetworkData_Base _data)
    {
        // Any other payload type makes param null, and the assignments below then throw.
        NetworkData param = _data as NetworkData;

        ranking_id = param.rid;
        player_score = param.psc;
        player_group_id = param.pgid;

        // Entries are keyed by their position in the reply. The list is cleared first, so no
        // entries from an earlier reply remain. A null rl throws.
        ranking_list.Clear();
        for (int i = 0; i < param.rl.Length; i++)
        {
            GroupRankingDataOne data_one = new GroupRankingDataOne();
            data_one.RecieveData(param.rl[i]);

            ranking_list[i] = data_one;
        }

        return this;
    }

    public GroupRankingDataOne GetGroupOwn()
    {
        return GetGroup(player_group_id);
    }

    /// <summary>
    /// Scans the dictionary values in a linear pass and returns the first group whose id matches,
    /// or null if none does. Keys are positions, not group ids, so a direct key lookup would not
    /// work.
    /// </summary>
    public GroupRankingDataOne GetGroup(int group_id)
    {
        foreach (KeyValuePair<int, GroupRankingDataOne> pair in ranking_list)
        {
            if (pair.Value.id == group_id)
                return pair.Value;
        }

        return null;
    }

    public class NetworkData : SavedBaseData.NetworkData_Base
    {
        /// <summary>
        /// Wire names as mapped in RecieveData: rid is the ranking id, psc the player score, pgid
        /// the player group id, and rl the group list.
        /// </summary>
        public int rid;
        public long psc;
        public int pgid;
        public GroupRankingDataOne.NetworkData[] rl;
    }
}
