/*
 * Holds one sponsor slot of the player: sponsor ID, level, experience, salary, bonus, reward
 * settings and end date. The same fields flow three ways: RWInside for local saves, RecieveData
 * from the short-keyed server payload, and CreateSendData back to it. The sponsor property
 * resolves the ID to its constant data and caches the result.
 */
using UnityEngine;

/// <summary>
/// スポンサー関係
/// </summary>
public class SponsorDataOne : SavedBaseData
{
    public class NetworkData : NetworkData_Base
	{
		public int id;
		public int lv;
		public int xp;
		public int sl;
		public int bv;
        public int rt;
        public int rp2;
        public string ed;

        public NetworkData()
		{
			
		}
    }
         

    public SponsorDataOne()
		{
        // These defaults match Clear, with level starting at 1 rather than 0, so change both
        // together.
        id = 0;
        nLevel = 1;
        nExp = 0;
        nSalary = 0;
        nBonusValue = 0;
        nRewardType = 0;
        nRewardParam2 = 0;
        szEndDate = null;
        }

    public int id = 0;
    private int __id_bak = 0;
    private ConstSponsorData __sponsor_bak = null;

    public int nLevel { get; set; }
    public int nExp { get; set; }
    public int nSalary { get; set; }
    public int nBonusValue { get; set; }
    public int nRewardType = 0;
    public int nRewardParam2 = 0;
    public string szEndDate = null;

    /// <summary>
    /// データ読み書き
    /// </summary>
    /// <param name="data"></param>
    /// <param name="param"></param>
    /// <returns></returns>
    protected override SavedBaseData RWInside(DataRW data, object param)
    {
		// Each call passes the current value and stores the result in this fixed sequence, so
		// inserting or reordering a call shifts every later field.
		id = data.RW_MSU(id);
		nLevel = data.RW_MSU(nLevel);
		nExp = data.RW_MSU(nExp);
		nSalary = data.RW_MSU(nSalary);
		nBonusValue = data.RW_MSU(nBonusValue);
        nRewardType = data.RW_MSU(nRewardType);
        nRewardParam2 = data.RW_MSU(nRewardParam2);
        szEndDate = data.RW(szEndDate);
        return this;
    }

    /// <summary>
    /// データ受信
    /// </summary>
    /// <param name="_data"></param>
    /// <returns></returns>
    public override SavedBaseData RecieveData(NetworkData_Base _data)
    {
        // Fills this instance in place and returns it.
        NetworkData data = _data as NetworkData;

        id = data.id;
        nLevel = data.lv;
        nExp = data.xp;
        nSalary = data.sl;
        nBonusValue = data.bv;
        nRewardType = data.rt;
        nRewardParam2 = data.rp2;
        szEndDate = data.ed;

        return this;
    }

    /// <summary>
    /// データ送信
    /// </summary>
    /// <returns></returns>
    public override NetworkData_Base CreateSendData()
    {
        NetworkData data = new NetworkData();

        data.id = id;
        data.lv = nLevel;
        data.xp = nExp;
        data.sl = nSalary;
        data.bv = nBonusValue;
        data.rt = nRewardType;
        data.rp2 = nRewardParam2;
        data.ed = szEndDate;

        return data;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Clear()
		{
        id = 0;
        nLevel = 1;
        nExp = 0;
        nSalary = 0;
        nBonusValue = 0;
        nRewardType = 0;
        nRewardParam2 = 0;
        szEndDate = null;
    }

    /// <summary>
    /// スポンサ－枠データ取得
    /// </summary>
    public ConstSponsorData sponsor
    {
        get
        {
            // Looks up ConstData only when id changes, and zero or less gives null. The setter
            // writes only id, so the cache refreshes on the next get.
            if (id != __id_bak)
            {
                __id_bak = id;
                __sponsor_bak = id <= 0 ? null : ConstData.Instance.sponsorData[id];
            }
            return __sponsor_bak;
        }
        set { if (value != null) id = value.id; else id = 0; }
    }
		
    /// <summary>
    /// 有効かどうか
    /// </summary>
    /// <returns></returns>
    public override bool isValid()
    {
        // A positive id is the only test of validity; the other fields are not checked.
        return (this != null) && (id > 0);
    }
}
