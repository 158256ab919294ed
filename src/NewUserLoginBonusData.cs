/// <summary>
/// 新規ユーザー用ログインボーナスデータ
/// </summary>
public class NewUserLoginBonusData : SavedBaseData
{
    /**
     * 日付
     */
    public int nDay;
    /**
     * ギフトタイプ
     */
    public int nGiftType;
    /**
     * ギフトID
     */
    public int nGiftID;
    /**
     * ギフト数
     */
    public int nGiftNum;

    /**
     * コンストラクタ
     */
    public NewUserLoginBonusData()
        : base()
    {
        nDay = 0;
        nGiftType = 0;
        nGiftID = 0;
        nGiftNum = 0;
    }

    /// <summary>
    /// 有効なデータかどうかを返す
    /// </summary>
    public override bool isValid()
    {
        //不正なデータ
        if (this == null) return false;
        // A new instance has day 0 and stays invalid until RecieveData stores a positive day.
        if (nDay <= 0) return false;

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
        // Any other payload type makes param null, and the copies below then throw.
        NetworkData param = _data as NetworkData;

        // Copies the four wire fields across unchecked: da is the day, gft the gift type, gfd the
        // gift ID and gfn the gift count.
        nDay            = param.da;
        nGiftType       = param.gft;
        nGiftID         = param.gfd;
        nGiftNum        = param.gfn;

        return this;
    }

    public class NetworkData : NetworkData_Base
    {
        public int da;
        public int gft;
        public int gfd;
        public int gfn;
    }
}
