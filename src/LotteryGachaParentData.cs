/// <summary>
/// Holds the lottery gacha entries received from the network, together with the selected entry ID
/// and a lazily created result object. RecieveData fills the entries and marks the data as
/// received. isValid, CreateEventDungeonDataOne and GetSelectLotteryGachaData then act only on
/// received data with at least one valid entry.
/// </summary>
public class LotteryGachaParentData : SavedBaseData
{
    /// <summary>
    /// NWにとるデータ
    /// </summary>
    public class NetworkData : NetworkData_Base
    {
        public LotteryGachaData.NetworkData[] gda;
    }

    // 受け取り済み
    private bool bReceived;

    // 選択されたID
    public int nSelectID { get; set; }

    // ガチャデータ
    public LotteryGachaData[] cGachaData { get; private set; }

    //--------------------------------------------------------------------------

    // コンストラクタ
    public LotteryGachaParentData()
    {
        nSelectID = 0;	// NWでとる
        // Holds a single null entry until data is received. isValid skips null entries, so
        // the entry is never dereferenced.
        cGachaData = new LotteryGachaData[1];

        bReceived = false;
    }

    // 有効判定
    public override bool isValid()
    {
        if (!bReceived) return false;

        bool isAnyValid = false;
        foreach (LotteryGachaData _lotteryData in cGachaData)
        {
            if (_lotteryData != null && _lotteryData.isValid())
            {
                isAnyValid = true;
                break;
            }
        }
        return isAnyValid;
    }

    // 受け取りデータ解析
    override public SavedBaseData RecieveData(NetworkData_Base _data)
    {
        NetworkData _parentData = _data as NetworkData;

        // The selection is reset to 0 on every receipt, so a choice made before it is lost.
        nSelectID = 0;	// NW で取る
        // When the response carries no entry array, the previous entries are kept.
        if (_parentData.gda != null)
        {
            cGachaData = cGachaData.RecieveData(_parentData.gda);
        }

        bReceived = true;

        return this;
    }

    // ダンジョンタブ情報の作成
    public EventDungeonDataOne CreateEventDungeonDataOne(int nIndex)
    {
        if (!isValid()) return null;
        // An index past the end or an invalid entry gives null instead of a tab.
        if (cGachaData.Length <= nIndex || !cGachaData[nIndex].isValid()) return null;

        return cGachaData[nIndex].CreateEventDungeonDataOne();
    }

    // 選択されたガチャデータ
    public LotteryGachaData GetSelectLotteryGachaData()
    {
        if (!isValid()) return null;

        foreach (LotteryGachaData _lottery in cGachaData)
        {
            // Picks the first valid entry whose nID equals nSelectID.
            if (_lottery.isValid() && _lottery.nID == nSelectID)
            {
                return _lottery;
            }
        }

        return null;
    }

    private LotteryGachaResultData __LotteryGachaResultData;
    public LotteryGachaResultData LotteryGachaResultData
    {
        get
        {
            // Created on first read, so the getter never returns null; assigning null makes the
            // next read create a new object.
            if (__LotteryGachaResultData == null)
            {
                __LotteryGachaResultData = new LotteryGachaResultData();
            }
            return __LotteryGachaResultData;
        }
        set
        {
            __LotteryGachaResultData = value;
        }
    }
}
