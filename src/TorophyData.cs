/// <summary>
/// 戦跡・トロフィーデータ
/// </summary>
public class TorophyData : SavedBaseData
{
    /**
     * ID
     */
    public int id;

    /**
     * 武将数
     */
    public const int NUM_GENERAL = 6;
    /**
     * 敵数
     */
    public const int NUM_ENEMY = 4;

    /**
     * 固定：今非ログイン時には利用されない。
     */
    private int __id_bak;
	/// <summary>
	/// A cache pair for the torophy property: the looked-up entry, and the id it was looked up for.
	/// </summary>
	private ConstRewardOneShotTorophy __torophy_bak;
	
	/**
	 * ID：今非ログイン時には利用されない。
	 */
    public ConstRewardOneShotTorophy torophy
	{
		get
		{
			// The lookup runs only when id has changed since the last read. __id_bak starts at 0,
			// so the first read with id 0 returns the null cache without any lookup. Any id of 0
			// or below gives null.
			if (id != __id_bak)
			{
				__id_bak = id;
				__torophy_bak = (id <= 0) ? null : ConstData.Instance.rewardOneShotTorophy[id];
			}
			return __torophy_bak;
		}
	}
	
	/**
	 * スチル画像ID
	 */
    public int nStillID;
    /**
     * テロップID
     */
    public int nTelopID;
    /**
     * 日付
     */
    public string szDate;
    /**
     * 画像ID：6武将＋4敵
     */
    public int[] nImageID;
    /**
     * 報酬
     */
    public BattleReportData rewards;

    //--------------------------------------------------------------------------------------------

    /**
     * 画像IDオフセット：敵
     */
    private const int nImageID_EnemyOffset = 1000000;

    /**
     * コンストラクタ
     */
    public TorophyData()
        : base()
    {
        id = 0;
        nStillID = 0;
        nTelopID = 0;
        szDate = string.Empty;
        nImageID = null;
        rewards  = new BattleReportData();
    }

    /// <summary>
    /// 有効なデータかどうかを返す
    /// </summary>
    public override bool isValid()
    {
        //不正なデータ
        if (this == null) return false;
        // A new instance has id 0 and stays invalid until RecieveData stores a positive id.
        if (id <= 0) return false;

        return true;
    }

    //--------------------------------------------------------------------------------------------
    // SavedManagerBaseClassで利用する固定公開関数

    //内部
    protected override SavedBaseData RWInside(DataRW data, object param)
    {
        return this;
    }

    //--------------------------------------------------------------------------------------------
    // NetworkData=>SavedData

    //mgrBase=>data
    public override SavedBaseData RecieveData(NetworkData_Base _data)
    {
        NetworkData param = _data as NetworkData;

        id       = param.id;
        nStillID = param.st;
        nTelopID = param.tl;
        szDate   = param.tm;
        // Stores the reply's array reference, which may be null; GetNewsMsg handles that case.
        nImageID = param.im;

        // When the reply has no rw payload, rewards keep their previous values.
        if (param.rw != null)
        {
            rewards.RecieveData(param.rw);
        }

        return this;
    }

    /// <summary>
    /// ニュースのメッセージを取得する
    /// </summary>
    /// <returns></returns>
    public string GetNewsMsg()
    {
        // Needs a positive id so that torophy is not null, and nTelopID must be a valid index into
        // that entry's telop list.
        string msg = this.torophy.telop[this.nTelopID];

        if (this.nImageID != null)
        {
            // Each slot with a positive image ID fills its [NAME_ii] placeholder, where ii is the
            // slot index in two digits; slot 4, for example, fills [NAME_04]. Slots of 0 or below
            // leave their placeholder in the text.
            for (int i = 0; i < this.nImageID.Length; ++i)
            {
                if (this.nImageID[i] > 0)
                {
                    string replace = string.Format("[NAME_{0:D2}]", i);
                    msg = msg.Replace(replace, GetImageName(i));
                }
            }

            // [PLAYER] is replaced only when an image array is present.
            msg = msg.Replace("[PLAYER]", GameData.Instance.selfData.name);
        }

        return msg;
    }

    /// <summary>
    /// 画像名を取得する（武将 or 敵）
    /// </summary>
    /// <param name="nIndex">画像IDのインデックス</param>
    /// <returns>名称</returns>
    private string GetImageName(int nIndex)
    {
        int nImgID = this.nImageID[nIndex];

        // IDs at or above 1000000 are enemies and are looked up after the offset is removed; for
        // example, 1000042 reads enemy entry 42. Lower IDs index playerData directly.
        if (nImgID >= nImageID_EnemyOffset)
        {
            nImgID -= nImageID_EnemyOffset;
            return ConstData.Instance.enemyStaticData[nImgID].name;
        }

        return ConstData.Instance.playerData[nImgID].name;
    }

    public class NetworkData : NetworkData_Base
    {
        public int id;
        public int st;
        public int tl;
        public string tm;
        public int[] im;
        public BattleReportData.NetworkData rw;
    }
}
