/*
 * Holds one battle result: clear flags, dropped players and items in parallel arrays, experience
 * and credit gains, war-god ticket grants, shizuku totals and an optional ranking result.
 * RecieveData fills it from the server's short-named NetworkData. RWInside saves and loads it in a
 * fixed field order. CreateSendData copies it back into a NetworkData. The count and index helpers
 * treat the drop arrays as runs of entries grouped by drop type in a fixed order, so a caller can
 * turn "the n-th drop of type X" into an array position.
 */
using UnityEngine;

/// <summary>
/// Arrays that share an index describe the same drop. RWInside, Clear and both copy methods loop
/// over the unique-ID array's length and index the companion arrays with it, so each companion
/// array must be at least that long.
/// </summary>
public class BattleReportData : SavedBaseData
{
    /// <summary>
    /// Values are stored as plain ints in anPlayerDropType and anItemDropType. The order
    /// GetPlayerIndex and GetItemIndex use for the grouped runs differs from the declaration order
    /// here.
    /// </summary>
    public enum DropType
    {
        None = 0,   //NULL

        /* Drop */
        Drop,

        /* エクスチェンジ */
        OneShot,

        /* 宝箱 */
        Treasure,

        /* エクスチェンジ(イベント) */
        OneShot_Event,

        /* ユーザーが初めて(S)クリア */
        FirstSClear,

        /* S以上ボーナス（全クリアとは違う） */
        ForceAllSClear,

        Trophy,     // トロフィーによる得点

        WarGod,     //! 軍神

        Clear,      //!< カジュアルクリア報酬

        Assault,    //! 強襲！戦場の現想喪戯画！
    };

    // ランキング結果
    public RankingResult rankingResult;

    /// <summary>
    /// The constructor allocates eight flags. CreateSendData and Clear always touch exactly indices
    /// 0 to 7.
    /// </summary>
    public bool[] aisClear
    {
        get;
        set;
    }

    //! プレイヤー
    public uint[] aunPlayerUniqueID
    {
        get;
        set;
    }

    public bool[] aisPlayerNew
    {
        get;
        set;
    }

    /// <summary>
    /// Holds one DropType cast to int per player slot. Slots left by the constructor or Clear hold
    /// 0, which is None.
    /// </summary>
    public int[] anPlayerDropType
    {
        get;
        set;
    }

    //! 装備
    public uint[] aunItemUniqueID
    {
        get;
        set;
    }

    public int[] anItemType
    {
        get;
        set;
    }

    public int[] anItemNum
    {
        get;
        set;
    }
    public bool[] aisItemNew
    {
        get;
        set;
    }

    /// <summary>
    /// Same encoding as anPlayerDropType, for the item slots.
    /// </summary>
    public int[] anItemDropType
    {
        get;
        set;
    }
    public bool[] aisItemLimit
    {
        get;
        set;
    }

    public int nAddSelfExp
    {
        get;
        set;
    }
    public bool bForceEventAllS
    {
        get;
        set;
    }

    public int nWarGodID
    {
        get;
        set;
    }

    public int nAddedSelfExp
    {
        get;
        set;
    }

    public int nAddedPlayerExp
    {
        get;
        set;
    }

    public int nAddedCredit
    {
        get;
        set;
    }

    public int nOldDiscoveryRate
    {
        get;
        set;
    }

    public int nWarGodTicket
    {
        get;
        set;
    }

    //新たに追加した軍神チケットの軍神リスト
    public int[] anWarGodID
    {
        get;
        set;
    }

    //新たに追加した軍神チケットのリスト
    public int[] anWarGodTicket
    {
        get;
        set;
    }

    // 獲得シズク
    public int nShizukuDrop
    {
        get;
        set;
    }
    public int nShizukuReward
    {
        get;
        set;
    }
    public int nShizukuOrder1
    {
        get;
        set;
    }
    public int nShizukuOrder2
    {
        get;
        set;
    }
    /// <summary>
    /// Computed on each read and never stored or serialized. For example, drop 10, reward 5, order1
    /// 0 and order2 3 give 18.
    /// </summary>
    public int nShizuku
    {
        get
        {
            return nShizukuDrop + nShizukuReward + nShizukuOrder1 + nShizukuOrder2;
        }
    }

    //! 取得数を数える
    public int GetPlayerCount(DropType type)
    {
        // Passes the enum's integer value to CountHit over the player drop-type array.
        // GetPlayerIndex relies on this count to find where each type's run starts.
        return anPlayerDropType.CountHit((int)type);
    }
    public int GetItemCount(DropType type)
    {
        return anItemDropType.CountHit((int)type);
    }
    /// <summary>
    /// Counts the entries of anWarGodID greater than zero. The type argument is not read in the
    /// body.
    /// </summary>
    public int GetWarGodCount(DropType type)
    {
        int iCount = 0;

        for (int i = 0; i < anWarGodID.Length; i++)
        {
            if (anWarGodID[i] > 0)
            {
                iCount++;
            }
        }

        return iCount;
    }
    /// <summary>
    /// WarGod is answered from the war-god ID array alone. Every other type sums its matching
    /// player slots and item slots.
    /// </summary>
    public int GetTotalCount(DropType type)
    {
        if (type == DropType.WarGod)
        {
            return GetWarGodCount(type);
        }
        else
        {
            return GetPlayerCount(type) + GetItemCount(type);
        }
    }

    //! 指定のタイプの何番めか
    public int GetPlayerIndex(DropType type, int index)
    {
        // Adds the counts of every type that comes before the requested type in the order Drop,
        // FirstSClear, ForceAllSClear, OneShot, Treasure, OneShot_Event, Trophy, Clear. Example:
        // with 2 Drop and 1 FirstSClear players, GetPlayerIndex(ForceAllSClear, 0) returns 0 + 2 +
        // 1 = 3.
        switch (type)
        {
            case DropType.None: return index;
            case DropType.Drop: return index;
        }
        index += GetPlayerCount(DropType.Drop);

        if (type == DropType.FirstSClear) return index;
        index += GetPlayerCount(DropType.FirstSClear);

        if (type == DropType.ForceAllSClear) return index;
        index += GetPlayerCount(DropType.ForceAllSClear);

        if (type == DropType.OneShot) return index;
        index += GetPlayerCount(DropType.OneShot);

        if (type == DropType.Treasure) return index;
        index += GetPlayerCount(DropType.Treasure);

        if (type == DropType.OneShot_Event) return index;
        index += GetPlayerCount(DropType.OneShot_Event);

        if (type == DropType.Trophy) return index;
        index += GetPlayerCount(DropType.Trophy);

        if (type == DropType.Clear) return index;
        index += GetPlayerCount(DropType.Clear);

        // WarGod, Assault and any other unlisted type reach this line and get the index offset by
        // the counts of all eight listed types.
        return index;
    }
    /// <summary>
    /// Same grouping order and arithmetic as GetPlayerIndex, but counting item drop types.
    /// </summary>
    public int GetItemIndex(DropType type, int index)
    {
        switch (type)
        {
            case DropType.None: return index;
            case DropType.Drop: return index;
        }
        index += GetItemCount(DropType.Drop);

        if (type == DropType.FirstSClear) return index;
        index += GetItemCount(DropType.FirstSClear);

        if (type == DropType.ForceAllSClear) return index;
        index += GetItemCount(DropType.ForceAllSClear);

        if (type == DropType.OneShot) return index;
        index += GetItemCount(DropType.OneShot);

        if (type == DropType.Treasure) return index;
        index += GetItemCount(DropType.Treasure);

        if (type == DropType.OneShot_Event) return index;
        index += GetItemCount(DropType.OneShot_Event);

        if (type == DropType.Trophy) return index;
        index += GetItemCount(DropType.Trophy);

        if (type == DropType.Clear) return index;
        index += GetItemCount(DropType.Clear);

        return index;
    }

    /// <summary>
    /// The call order below is the saved byte layout, so reordering or inserting calls makes older
    /// saves unreadable. Each loop uses the current array lengths, so arrays must have the
    /// constructor's sizes before loading. rankingResult is not written.
    /// </summary>
    protected override SavedBaseData RWInside(DataRW data, object param)
    {
        for (int i = 0; i < aisClear.Length; i++)
        {
            aisClear[i] = data.RW_MS(aisClear[i]);
        }


        // One loop writes the three player arrays interleaved per slot, not as three separate
        // blocks.
        for (int i = 0; i < aunPlayerUniqueID.Length; i++)
        {
            aunPlayerUniqueID[i] = data.RW_MS(aunPlayerUniqueID[i]);
            aisPlayerNew[i] = data.RW_MS(aisPlayerNew[i]);
            anPlayerDropType[i] = data.RW_MS(anPlayerDropType[i]);
        }

        for (int i = 0; i < aunItemUniqueID.Length; i++)
        {
            aunItemUniqueID[i] = data.RW_MS(aunItemUniqueID[i]);
            // Item type and count go through RW_MS as uint and are cast back to int on return.
            anItemType[i] = (int)data.RW_MS((uint)anItemType[i]);
            anItemNum[i] = (int)data.RW_MS((uint)anItemNum[i]);
            aisItemNew[i] = data.RW_MS(aisItemNew[i]);
            anItemDropType[i] = data.RW_MS(anItemDropType[i]);
            aisItemLimit[i] = data.RW_MS(aisItemLimit[i]);
        }

        nAddSelfExp = data.RW_MS(nAddSelfExp);
        bForceEventAllS = data.RW_MS(bForceEventAllS);
        nWarGodID = data.RW_MS(nWarGodID);

        nAddedSelfExp = data.RW_MS(nAddedSelfExp);
        nAddedPlayerExp = data.RW_MS(nAddedPlayerExp);
        nAddedCredit = data.RW_MS(nAddedCredit);
        nOldDiscoveryRate = data.RW_MS(nOldDiscoveryRate);

        //軍神チケット用のデータ
        nWarGodTicket = data.RW_MS(nWarGodTicket);
        // War-god ID and ticket count are interleaved per slot, after the single nWarGodTicket
        // value.
        for (int i = 0; i < anWarGodID.Length; i++)
        {
            anWarGodID[i] = data.RW_MS(anWarGodID[i]);
            anWarGodTicket[i] = data.RW_MS(anWarGodTicket[i]);
        }

        // シズク
        nShizukuDrop = data.RW_MS(nShizukuDrop);
        nShizukuReward = data.RW_MS(nShizukuReward);
        nShizukuOrder1 = data.RW_MS(nShizukuOrder1);
        nShizukuOrder2 = data.RW_MS(nShizukuOrder2);

        return this;
    }

    /// <summary>
    /// Copies every field from the server structure. The nested ranking result is rebuilt from its
    /// own network data.
    /// </summary>
    public override SavedBaseData RecieveData(NetworkData_Base _data)
    {
        NetworkData data = _data as NetworkData;

        // An array is reallocated only when the incoming one is longer. Otherwise it is
        // overwritten in place from index 0, and any slots past the incoming length keep their
        // previous values.
        if (this.aisClear.Length < data.cl.Length) this.aisClear = new bool[data.cl.Length];

        for (int i = 0; i < data.cl.Length; i++)
        {
            this.aisClear[i] = data.cl[i];
        }


        if (this.aunPlayerUniqueID.Length < data.pu.Length) this.aunPlayerUniqueID = new uint[data.pu.Length];
        if (this.aisPlayerNew.Length < data.pn.Length) this.aisPlayerNew = new bool[data.pn.Length];
        if (this.anPlayerDropType.Length < data.pdt.Length) this.anPlayerDropType = new int[data.pdt.Length];
        // The loop runs to pu's length and reads pn and pdt at the same index, so those server
        // arrays need at least that many elements.
        for (int i = 0; i < data.pu.Length; i++)
        {
            this.aunPlayerUniqueID[i] = data.pu[i];
            this.aisPlayerNew[i] = data.pn[i];
            this.anPlayerDropType[i] = data.pdt[i];
        }
        if (this.aunItemUniqueID.Length < data.iu.Length) this.aunItemUniqueID = new uint[data.iu.Length];
        if (this.anItemType.Length < data.it.Length) this.anItemType = new int[data.it.Length];
        if (this.anItemNum.Length < data.inum.Length) this.anItemNum = new int[data.inum.Length];
        if (this.aisItemNew.Length < data.inew.Length) this.aisItemNew = new bool[data.inew.Length];
        if (this.anItemDropType.Length < data.idt.Length) this.anItemDropType = new int[data.idt.Length];
        if (this.aisItemLimit.Length < data.il.Length) this.aisItemLimit = new bool[data.il.Length];

        // Bounded by iu's length. The other five incoming item arrays are read at the same
        // indices.
        for (int i = 0; i < data.iu.Length; i++)
        {
            this.aunItemUniqueID[i] = data.iu[i];
            this.anItemType[i] = data.it[i];
            this.anItemNum[i] = data.inum[i];
            this.aisItemNew[i] = data.inew[i];
            this.anItemDropType[i] = data.idt[i];
            this.aisItemLimit[i] = data.il[i];
        }


        // Each call replaces the ranking result with a new object, or with null when the server
        // sent none.
        if (data.rr != null)
        {
            this.rankingResult = new RankingResult();
            this.rankingResult.RecieveData(data.rr);
        }
        else
        {
            this.rankingResult = null;
        }


        this.nAddSelfExp = data.ase;
        this.bForceEventAllS = data.fas;
        this.nWarGodID = data.wgd;

        this.nAddedSelfExp = data.asexp;
        this.nAddedPlayerExp = data.apexp;
        this.nAddedCredit = data.acre;
        this.nOldDiscoveryRate = data.odr;

        this.nWarGodTicket = data.wgmt;
        // Both war-god arrays are reallocated together, but only when the ID array grows. The
        // ticket array's new size comes from wgamt.
        if (this.anWarGodID.Length < data.wgad.Length)
        {
            this.anWarGodID = new int[data.wgad.Length];
            this.anWarGodTicket = new int[data.wgamt.Length];
        }

        for (int i = 0; i < data.wgad.Length; i++)
        {
            this.anWarGodID[i] = data.wgad[i];
            this.anWarGodTicket[i] = data.wgamt[i];
        }

        nShizukuDrop = data.szkd;
        nShizukuReward = data.szkr;
        nShizukuOrder1 = data.szko1;
        nShizukuOrder2 = data.szko2;

        return this;
    }
    /// <summary>
    /// Builds a fresh NetworkData sized from the current arrays. The clear flags are the exception:
    /// they always have eight entries.
    /// </summary>
    public override NetworkData_Base CreateSendData()
    {
        NetworkData work = new NetworkData();

        work.cl = new bool[8];
        for (int i = 0; i < 8; i++)
        {
            work.cl[i] = this.aisClear[i];
        }

        work.pu = new uint[this.aunPlayerUniqueID.Length];
        work.pn = new bool[this.aisPlayerNew.Length];
        work.pdt = new int[this.anPlayerDropType.Length];

        for (int i = 0; i < this.aunPlayerUniqueID.Length; i++)
        {
            work.pu[i] = this.aunPlayerUniqueID[i];
            work.pn[i] = this.aisPlayerNew[i];
            work.pdt[i] = this.anPlayerDropType[i];
        }

        work.iu = new uint[this.aunItemUniqueID.Length];
        work.it = new int[this.anItemType.Length];
        work.inum = new int[this.anItemNum.Length];
        work.inew = new bool[this.aisItemNew.Length];
        work.idt = new int[this.anItemDropType.Length];
        work.il = new bool[this.aisItemLimit.Length];

        for (int i = 0; i < this.aunItemUniqueID.Length; i++)
        {
            work.iu[i] = this.aunItemUniqueID[i];
            work.it[i] = this.anItemType[i];
            work.inum[i] = this.anItemNum[i];
            work.inew[i] = this.aisItemNew[i];
            work.idt[i] = this.anItemDropType[i];
            work.il[i] = this.aisItemLimit[i];
        }

        // The ranking result is received from the server but never sent back.
        work.rr = null;

        work.ase = this.nAddSelfExp;
        work.fas = this.bForceEventAllS;
        work.wgd = this.nWarGodID;

        work.asexp = this.nAddedSelfExp;
        work.apexp = this.nAddedPlayerExp;
        work.acre = this.nAddedCredit;
        work.odr = this.nOldDiscoveryRate;

        work.wgmt = this.nWarGodTicket;

        work.wgad = new int[this.anWarGodID.Length];
        work.wgamt = new int[this.anWarGodTicket.Length];

        // Bounded by the ticket array's length while also reading anWarGodID, so the two arrays
        // need matching lengths.
        for (int i = 0; i < this.anWarGodTicket.Length; i++)
        {
            work.wgad[i] = this.anWarGodID[i];
            work.wgamt[i] = this.anWarGodTicket[i];
        }

        work.szkd = nShizukuDrop;
        work.szkr = nShizukuReward;
        work.szko1 = nShizukuOrder1;
        work.szko2 = nShizukuOrder2;

        return work;
    }

    //! 取得内容をクリアする
    public void Clear()
    {
        // Resets flags, drops, war-god data and shizuku counts in place without reallocating.
        // nAddSelfExp, the nAdded fields, nOldDiscoveryRate and rankingResult keep their values.
        int i = 0;
        for (i = 0; i < 8; i++)
        {
            this.aisClear[i] = false;
        }

        for (i = 0; i < this.aunPlayerUniqueID.Length; i++)
        {
            this.aunPlayerUniqueID[i] = 0;
            this.aisPlayerNew[i] = false;
            this.anPlayerDropType[i] = 0;
        }

        for (i = 0; i < this.aunItemUniqueID.Length; i++)
        {
            this.aunItemUniqueID[i] = 0;
            this.anItemType[i] = 0;
            this.anItemNum[i] = 0;
            this.aisItemNew[i] = false;
            this.anItemDropType[i] = 0;
            this.aisItemLimit[i] = false;
        }

        this.bForceEventAllS = false;
        this.nWarGodID = 0;

        this.nWarGodTicket = 0;

        for (i = 0; i < this.anWarGodID.Length; i++)
        {
            this.anWarGodID[i] = 0;
            this.anWarGodTicket[i] = 0;
        }

        this.nShizukuDrop = 0;
        this.nShizukuReward = 0;
        this.nShizukuOrder1 = 0;
        this.nShizukuOrder2 = 0;
    }

    /// <summary>
    /// These sizes (8 clear flags, 9 player slots, 9 item slots, 3 war-god slots) fix the array
    /// lengths that RWInside loops over when loading saved data.
    /// </summary>
    public BattleReportData()
    {
        this.aisClear = new bool[8];
        int i = 0;
        for (i = 0; i < 8; i++)
        {
            this.aisClear[i] = false;
        }

        this.aunPlayerUniqueID = new uint[9];
        this.aisPlayerNew = new bool[9];
        this.anPlayerDropType = new int[9];
        for (i = 0; i < 9; i++)
        {
            this.aunPlayerUniqueID[i] = 0;
            this.aisPlayerNew[i] = false;
            this.anPlayerDropType[i] = 0;
        }

        this.aunItemUniqueID = new uint[9];
        this.anItemType = new int[9];
        this.anItemNum = new int[9];
        this.aisItemNew = new bool[9];
        this.anItemDropType = new int[9];
        this.aisItemLimit = new bool[9];
        for (i = 0; i < 9; i++)
        {
            this.aunItemUniqueID[i] = 0;
            this.anItemType[i] = 0;
            this.anItemNum[i] = 0;
            this.aisItemNew[i] = false;
            this.anItemDropType[i] = 0;
            this.aisItemLimit[i] = false;
        }

        this.nAddSelfExp = 0;
        this.bForceEventAllS = false;
        this.nWarGodID = 0;

        this.nAddedSelfExp = 0;
        this.nAddedPlayerExp = 0;
        this.nAddedCredit = 0;
        this.nOldDiscoveryRate = 0;

        this.nWarGodTicket = 0;

        this.anWarGodID = new int[3];
        this.anWarGodTicket = new int[3];

        for (i = 0; i < 3; i++)
        {
            this.anWarGodID[i] = 0;
            this.anWarGodTicket[i] = 0;
        }

        this.nShizukuDrop = 0;
        this.nShizukuReward = 0;
        this.nShizukuOrder1 = 0;
        this.nShizukuOrder2 = 0;

    }

    /// <summary>
    /// Wire format shared by RecieveData and CreateSendData. Each short field maps one-to-one to
    /// the same-position property above.
    /// </summary>
    public class NetworkData : SavedBaseData.NetworkData_Base
    {
        // 全クリア
        public bool[] cl;

        // プレイヤー
        public uint[] pu;
        public bool[] pn;
        public int[] pdt;
        // 装備
        public uint[] iu;
        public int[] it;
        public int[] inum;
        public bool[] inew;
        public int[] idt;
        public bool[] il;

        // ランキング結果
        public RankingResult.NetworkData rr;

        // 上がる指揮官経験値
        public int ase;

        // S以上ボーナス
        public bool fas;

        // 軍神ID
        public int wgd;

        // 加算した指揮官の経験値
        public int asexp;
        // 加算した提督の経験値
        public int apexp;
        // 加算したクレジット
        public int acre;

        // 以前の遭遇確率
        public int odr;

        // 軍神チケット用
        public int wgmt;        //! ミッションで上がった軍神チケットをまとめて管理
        public int[] wgad;      //! どの軍神指揮官が1回目、2回目、3回目で上がるのか
        public int[] wgamt;     //! どれだけ軍神チケットが上がるのか

        // シズク
        public int szkd;       //!< ドロップ
        public int szkr;       //!< 報酬
        public int szko1;      //!< 歴史的大発見
        public int szko2;      //!< 特級体験
    };

    /// <summary>
    /// RWInside writes nothing, so a reward exists only in memory, filled by RecieveData inside
    /// RankingResult.
    /// </summary>
    public class BattleReward : SavedBaseData
    {
        public int kind;
        public int id;
        public int num;
        public int newFlag;

        public BattleReward()
        {
        }

        protected override SavedBaseData RWInside(DataRW data, object param)
        {
            return this;
        }

        public override SavedBaseData RecieveData(NetworkData_Base _data)
        {
            NetworkData data = _data as NetworkData;

            this.kind = data.ki;
            this.id = data.id;
            this.num = data.nm;
            this.newFlag = data.nf;

            return this;
        }

        public class NetworkData : NetworkData_Base
        {
            public int ki;
            public int id;
            public int nm;
            public int nf;
        }
    }

    /*
     * @brief	バトルレポートのランキングデータの詳細
     */
    public class RankingScoreDetail : SavedBaseData
    {
        // スコア要素の名前
        public string name;

        // スコア値
        public int score;

		// イベントボーナスが乗っているかどうか
		public bool isEventBonus;

        /// <summary>
        /// Like BattleReward, it has no saved form and is only filled from the server.
        /// </summary>
        public RankingScoreDetail()
        {
        }

        protected override SavedBaseData RWInside(DataRW data, object param)
        {
            return this;
        }

        public override SavedBaseData RecieveData(NetworkData_Base _data)
        {
            NetworkData data = _data as NetworkData;

            this.name = data.nm;
            this.score = data.sc;
			this.isEventBonus = data.ef;

            return this;
        }

        public class NetworkData : NetworkData_Base
        {
            public string nm;
            public int sc;
            public bool ef;
        }
    }

    /*
     * @brief	ランキング結果
     */
    public class RankingResult : SavedBaseData
    {
        /*
		 * @brief	ランキング結果の種類
		 */
        public enum E_RANKING_RESULT_KIND
        {
            NONE = 0,

            SOLO,

            COOP,

            GROUP,
        }

        // 順位
        public int rank;

        // 個人スコア
        public ulong score;

        // 合計スコア
        public ulong scoreTotal;

        // 残りスパン
        public ulong scoreRest;

        // ランキング種類
        public int nKind;

        /// <summary>
        /// Both arrays are allocated only when the server sends a non-empty list, so they stay null
        /// on a freshly built result that received none.
        /// </summary>
        public RankingScoreDetail[] rankingScoreDetail;
        public BattleReward[] battleReward;
        public int bonusValue;

        public RankingResult()
        {
        }

        protected override SavedBaseData RWInside(DataRW data, object param)
        {
            return this;
        }

        /// <summary>
        /// Scalars are always overwritten. Each detail and reward entry gets a new object that
        /// parses its own network data.
        /// </summary>
        public override SavedBaseData RecieveData(NetworkData_Base _data)
        {
            NetworkData data = _data as NetworkData;

            this.rank = data.rk;
            this.score = data.sc;
            this.scoreTotal = data.sct;
            this.scoreRest = data.scr;
            this.nKind = data.kd;

            int i = 0;
            if (data.rsd != null && data.rsd.Length > 0)
            {
                rankingScoreDetail = new RankingScoreDetail[data.rsd.Length];
                for (i = 0; i < data.rsd.Length; i++)
                {
                    rankingScoreDetail[i] = new RankingScoreDetail();
                    rankingScoreDetail[i].RecieveData(data.rsd[i]);
                }
            }
            if (data.brd != null && data.brd.Length > 0)
            {
                battleReward = new BattleReward[data.brd.Length];
                for (i = 0; i < data.brd.Length; i++)
                {
                    battleReward[i] = new BattleReward();
                    battleReward[i].RecieveData(data.brd[i]);
                }
            }
            // Copied whether or not any details or rewards arrived.
            this.bonusValue = data.bvt;

            return this;
        }

        public class NetworkData : NetworkData_Base
        {
            public int rk;
            public ulong sc;
            public ulong sct;
            public ulong scr;
            public int kd;

            public RankingScoreDetail.NetworkData[] rsd;
            public BattleReward.NetworkData[] brd;
            public int bvt;
        };
    }
}
