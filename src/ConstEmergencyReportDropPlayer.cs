//
// 緊急クエストにパーティ人数が少ないと、だめ。
//

public class ConstEmergencyReportDropPlayer : ConstBaseData
{
    public ConstEmergencyReportDropPlayer()
    {
        nDropPlayer = 0;
    }

    public int nDropPlayer { get; set; }

    /// <summary>
    /// The id comes first and then the drop count, each passed through data as an unsigned value.
    /// </summary>
    protected override bool RW(DataRW data)
    {
        id = (int)data.RW_MS((uint)id);
        nDropPlayer = (int)data.RW_MS((uint)nDropPlayer);

        return true;
    }
}
