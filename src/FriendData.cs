// フレンドデータ関連

public class FriendData : SavedBaseData
{
    #region フィールド

    /// <summary>
    /// Unfiltered backing store for the name. RWInside and nameWith read it directly, so the saved
    /// name is kept even while the name getter hides it.
    /// </summary>
    private string __name = string.Empty;

    /// <summary>
    /// Creating leader here lets RWInside and RecieveData call into it without a null check. isNew
    /// is not set, so it stays false.
    /// </summary>
    public FriendData()
    {
        nLevel = 1;
        name = string.Empty;
        user_id = 1;
        eStatus = E_FRIEND_STATUS.INVALID;
        nLastLogin = 0;
        leader = new PlayerData();
        nBattleCount = 0;
        nDisplayBattleCount = 0;
        lastUpdateTime = System.DateTime.Now;
        psn_id = string.Empty;
        bIsHide = false;
    }

    #endregion フィールド

    #region プロパティ

    /// <summary> 名前 </summary>
    public string name
    {
        get
        {
            // Under chat restriction, every entry except the two NPC statuses reads as an empty
            // string. For example, a FRIEND entry named "Ab" returns "", while a SUPPORT_NPC entry
            // still returns "Ab".
            if (GameController.Instance.m_isChatRestriction &&
                eStatus != E_FRIEND_STATUS.DEFAULT_NPC &&
                eStatus != E_FRIEND_STATUS.SUPPORT_NPC)
            {
                return string.Empty;
            }
            return __name;
        }

        set
        {
            __name = value;
        }
    }

    /// <summary>
    /// 接尾辞付きの名前
    /// </summary>
    public string nameWith(string with)
    {
        // Applies the same restriction as the name getter and drops the suffix as well. With
        // __name "Ab" and suffix "!", it returns "Ab!" normally, but "" rather than "!" for a
        // restricted non-NPC entry.
        if (GameController.Instance.m_isChatRestriction &&
            eStatus != E_FRIEND_STATUS.DEFAULT_NPC &&
            eStatus != E_FRIEND_STATUS.SUPPORT_NPC)
        {
            return string.Empty;
        }
        return __name + with;
    }

    /// <summary> レベル </summary>
    public int nLevel { get; set; }

    /// <summary> ユーザID </summary>
    public ulong user_id { get; set; }

    /// <summary> 状態 </summary>
    public E_FRIEND_STATUS eStatus { get; set; }

    /// <summary> 最終ログイン時間 </summary>
    public int nLastLogin { get; set; }

    /// <summary> 新規かどうか </summary>
    public bool isNew { get; set; }

    /// <summary> リーダーキャラのデータ </summary>
    public PlayerData leader { get; set; }

    /// <summary> 戦闘回数(相手の最強キャラのTOP3) </summary>
    public int nBattleCount { get; set; }

    /// <summary> 戦闘回数(相手の最強キャラのTOP2 - 装備表示用 </summary>
    public int nDisplayBattleCount { get; set; }

    /// <summary> 最終更新時間 </summary>
    public System.DateTime lastUpdateTime { get; set; }

    /// <summary> PSN ID </summary>
    public string psn_id { get; set; }

    /// <summary> スポンサー情報非表示設定 </summary>
    public bool bIsHide { get; set; }

    #endregion プロパティ

    #region メソッド

    /// <summary> フレンドチェック </summary>
    public bool isFriend()
    {
        // Only FRIEND counts; PENDING, REQUEST and both NPC statuses return false.
        return eStatus == E_FRIEND_STATUS.FRIEND;
    }

    // 内部読み込み都度オーバーライド
    protected override SavedBaseData RWInside(DataRW data, object param)
    {
        // The same method serves both reading and writing, so this field order is the stored
        // format. Reordering or inserting fields would misread data that is already saved.
        nLevel = (int)data.RW_MS((uint)nLevel);
        __name = data.RW(__name);
        user_id = data.RW(user_id);
        eStatus = (E_FRIEND_STATUS)data.RW_MS((uint)eStatus);
        nLastLogin = (int)data.RW_MS((uint)nLastLogin);
        // leader is serialized inline between the scalar fields, so its own layout is part of this
        // record's format.
        leader.RW(data, param);
        nBattleCount = (int)data.RW_MS((uint)nBattleCount);
        nDisplayBattleCount = (int)data.RW_MS((uint)nDisplayBattleCount);
        // The time is stored as its ToString text and turned back into a DateTime by
        // GameFuncs.DateTimeParse, so the text must be in a form that parser accepts.
        lastUpdateTime = GameFuncs.DateTimeParse(data.RW(lastUpdateTime.ToString()));
        psn_id = data.RW(psn_id);
        bIsHide = data.RW(bIsHide);
        return this;
    }


    /// <summary>
    /// ネットワークから送られてきたデータを解析する
    /// </summary>
    public override SavedBaseData RecieveData(NetworkData_Base _data)
    {
        // The cast yields null for any other NetworkData_Base subtype, and the field reads below
        // assume it succeeded.
        NetworkData data = _data as NetworkData;

        nLevel = data.lv;
        name = data.nm;
        user_id = data.uid;
        // 自分のステータスは(相手目線で)更新しない
        eStatus = (E_FRIEND_STATUS)data.st;
        nLastLogin = data.ll;
        leader.RecieveData(data.ld);
        nBattleCount = data.bc;
        nDisplayBattleCount = data.dbc;
        // A missing psn value becomes an empty string, so psn_id stays non-null, matching the
        // constructor default.
        psn_id = data.psn == null ? string.Empty : data.psn;
        bIsHide = data.hd;

        // フレンドデータにある場合は、状態を上書き
        if ((GameData.Instance != null) && (GameData.Instance.friendData != null))
        {
            // A locally held entry with the same user_id overrides the server status. If several
            // entries match, the last one in the list wins.
            foreach (FriendData fd in GameData.Instance.friendData)
            {
                if ((fd != null) && (fd.user_id == this.user_id))
                {
                    this.eStatus = fd.eStatus;
                }
            }
        }

        // ログイン日記の処理
        if (data.lu != null) lastUpdateTime = GameFuncs.DateTimeParse(data.lu);

        // This check sees the status after the local override above, so a local entry can switch
        // weapon creation on or off.
        if ((eStatus == E_FRIEND_STATUS.SUPPORT_NPC) ||
            (eStatus == E_FRIEND_STATUS.DEFAULT_NPC))
        {
            // 支援NPCの場合、武器を作る
            int nWeaponID = (int)data.ld.wp;
            // Only a positive ID creates an item. A zero or negative ID leaves whatever leader
            // already held in that slot.
            if (nWeaponID > 0)
            {
                EquipItemData.Weapon ew = new EquipItemData.Weapon();
                ew.uniqueID = ulong.MaxValue;
                leader.equipedWeapon = ew;
                leader.equipedWeapon.nWeaponID = nWeaponID;
            }
            int nSWeaponID1 = (int)data.ld.swp[0];
            if (nSWeaponID1 > 0)
            {
                EquipItemData.SengokuEquip ses = new EquipItemData.SengokuEquip();
                ses.uniqueID = ulong.MaxValue;
                leader.equipedSWeapon1 = ses;
                leader.equipedSWeapon1.nSengokuEquipID = nSWeaponID1;
            }
            int nSWeaponID2 = (int)data.ld.swp[1];
            if (nSWeaponID2 > 0)
            {
                EquipItemData.SengokuEquip ses = new EquipItemData.SengokuEquip();
                ses.uniqueID = ulong.MaxValue;
                leader.equipedSWeapon2 = ses;
                leader.equipedSWeapon2.nSengokuEquipID = nSWeaponID2;
            }
        }

        // Returns itself so callers can use the filled object directly.
        return this;

    }

    /// <summary>
    /// サーバーに送信するデータを作成する
    /// </summary>
    /// <returns></returns>
    public override NetworkData_Base CreateSendData()
    {
        // Only level, name, user ID, status, both battle counts, psn_id and the hide flag are
        // sent; ll, ld and lu keep their defaults.
        NetworkData data = new NetworkData();
        data.lv = nLevel;
        // Uses the filtered name getter, so a restricted non-NPC entry sends an empty name.
        data.nm = name;
        data.uid = user_id;
        data.st = (int)eStatus;
        data.bc = nBattleCount;
        data.dbc = nDisplayBattleCount;
        data.psn = psn_id;
        data.hd = bIsHide;
        return data;
    }

    /// <summary> ネットワークデータ転送用のクラス </summary>
    public class NetworkData : NetworkData_Base
    {
        /// <summary> 名前 </summary>
        public string nm;
        /// <summary> レベル </summary>
        public int lv;
        /// <summary> ユーザID </summary>
        public ulong uid;
        /// <summary> 状態 </summary>
        public int st;
        /// <summary> 最終ログイン日時 </summary>
        public int ll;
        /// <summary> リーダーキャラのデータ </summary>
        public PlayerData.NetworkData ld;
        /// <summary> 戦闘回数(相手の最強キャラのTOP3) </summary>
        public int bc;
        /// <summary> 戦闘回数(相手の最強キャラのTOP2 - 装備表示用 </summary>
        public int dbc;
        /// <summary> ログイン日時 </summary>
        public string lu;
        /// <summary> PSN ID </summary>
        public string psn;
        /// <summary> スポンサー情報非表示設定 </summary>
        public bool hd;
    }
    #endregion メソッド
}
