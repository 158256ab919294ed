/*
 * Describes one event quest entry: its name, banner, sort order, event id, type and up to eight
 * dungeon ids, plus version and limit settings. RecieveData fills it from the short-keyed
 * NetworkData and starts a countdown against Unity's Time.time. CreateSendData builds the reverse
 * record, and RWInside writes only a subset to binary. Callers use isEnable, isVersionOK and
 * GetDetailList to decide whether to show the entry and what to show.
 */
using System;
using System.Collections;

[System.Serializable]
public class EventDungeonDataOne : SavedBaseData{
	public const int ID_LOCAL_DEBUG_BATTLE = 1000000;

	public class NetworkData : NetworkData_Base
	{
		public string nm;
		public int bn;
		public int rt;
		public int st;
		public int ev;
		public int nd;
		public int tp;
		public int cv;
		public int[] dg;
		public string pm;
		public int lk;	// デイリークエストランキング表示種類情報
		public int lv;
		public string de;

        public NetworkData() {}
	}

	public const int LIMIT_KIND_RANK_MAX = 1;
	public const int LIMIT_KIND_RANK_MIN = 2;
	public const int MAX_DUNGEON = 8;

	public string	name			;
	public int		bannerID		;
	public int 		__remainTime	;

	public int		nSortID			;	//並び順
	public int		nEventID		;	//イベントID
	public int		nNormalDungeon	;
	public DungeonType dungeonType	;	//ダンジョンタイプ
	public int[]	dungeonList		;

	public int		nClientVersion	;
	public string	param			;

	/// <summary>
	/// Absolute Time.time at which the entry expires. RWInside does not serialize it, so only
	/// RecieveData, SetRemainTime or SetPermament set it.
	/// </summary>
	float	timeEnd;

	public int nLimitKind;			// 期間限定クエストランキング
	public int nLimitValue;			// 適正Lvか上級者Lv

	public bool bSkillUpgrade		;   // スキルアップ対象フラグ

    public DateTime dateEnd;	// 期間が決まってない場合は DateTime.MinValue

	public EventDungeonDataOne()
	{
		name = string.Empty;
		bannerID = 0;
		__remainTime = 0;
		nSortID = 0;
		nEventID = 0;
		nNormalDungeon = 0;
		dungeonType = DungeonType.None;
		// Preallocated to MAX_DUNGEON entries so RecieveData has a destination for CopyArray.
		dungeonList = new int[MAX_DUNGEON];
		timeEnd = 0;
		nClientVersion = 0;
		param = string.Empty;
		nLimitKind = 0;
		nLimitValue = 0;
		bSkillUpgrade	= false;
		this.dateEnd = default(DateTime);
	}

	public float remainTime{ get{ return timeEnd - UnityEngine.Time.time;} }
	public bool isVersionOK{ get { return nClientVersion <= NetConf.Instance.VERSION; } }

	/// <summary>
	/// Example: with timeEnd 100 and Time.time 95, remainTime is 5, which is not above 10, so the
	/// entry is disabled.
	/// </summary>
	public bool isEnable{ get{ return remainTime > 10f;} }

	public enum DungeonType : int{
		None				= 0,	//通常クエスト(一般ユーザー用)
		Normal				= 1,	//通常クエスト
		Daily				= 2,	//デイリークエスト
		RankingResult		= 3,	//ランキングの結果
		Always				= 4,	//クエスト一覧に常時追加
		Ranking				= 5,	//ランキングのクエスト
		Web					= 6,	//Webイベント
		RankMatchEvent		= 7,	//ランクマッチ
		RakutenReward		= 8,	//楽天報酬
		CoopEvent			= 9,	//CO-OP
		LotteryGachaData	= 10,	//くじ引きガチャ用
		LotteryGachaData1	= 11,	//くじ引きガチャ用-1等
		LotteryGachaData2	= 12,	//くじ引きガチャ用-2等
		LotteryGachaData3	= 13,	//くじ引きガチャ用-3等
		CollaboMission		= 14,	//コラボミッション
		Debug				= 15,	//デバッグ
		AssaultEvent		= 16,	// アサルトイベント
        SkillUpgrade        = 17,   // スキルアップ
	}

	public override bool isValid ()
	{
		return (this != null && nEventID != 0);
	}

	/// <summary>
	/// Only name, the remaining time, sort order, event id, the dungeon list and the skill-upgrade
	/// flag go through binary. Banner, type, version, param and limit fields keep whatever they
	/// already held.
	/// </summary>
	protected override SavedBaseData RWInside( DataRW data, object param )
	{
		name = data.RW (name);
		__remainTime = data.RW_MS(__remainTime);	//[ms]

		nSortID = data.RW_MSU(nSortID);
		nEventID = data.RW_MSU(nEventID);

		dungeonList = data.RWArray_MSU2(dungeonList);

		bSkillUpgrade	= data.RW_MS(bSkillUpgrade);

		return this;
	}

    public override SavedBaseData RecieveData(NetworkData_Base _data)
    {
        NetworkData data = _data as NetworkData;

        name = data.nm;

        bannerID = data.bn;
        __remainTime = data.rt;
        nSortID = data.st;//並び順

        nEventID = data.ev;
        nNormalDungeon = data.nd;
        dungeonType = (DungeonType)data.tp;

        OtherExtension.CopyArray(dungeonList, data.dg);

        // The countdown is anchored to the moment of receipt, so remainTime shrinks from here as
        // Time.time advances.
        timeEnd = UnityEngine.Time.time + __remainTime;

        nClientVersion = data.cv;
        param = data.pm;

        nLimitKind = data.lk;
        nLimitValue = data.lv;
        // Convert.ToDateTime returns DateTime.MinValue for a null string and throws
        // FormatException for text it cannot parse.
        dateEnd = System.Convert.ToDateTime(data.de);

        return this;
    }

    public override NetworkData_Base CreateSendData()
    {
        NetworkData retVal = new NetworkData();
        retVal.nm = name;
        retVal.bn = bannerID;
        retVal.rt = __remainTime;
        retVal.st = nSortID;

        retVal.ev = nEventID;
        retVal.nd = nNormalDungeon;
        retVal.tp = (int)dungeonType;

        // A new array keeps the outgoing record from sharing storage with dungeonList.
        retVal.dg = new int[MAX_DUNGEON];
        OtherExtension.CopyArray(retVal.dg, dungeonList);

        retVal.cv = nClientVersion;
        retVal.pm = param;

        retVal.lk = nLimitKind;
        retVal.lv = nLimitValue;

        return retVal;
    }

	public IEnumerable GetDetailList(){
		if (dungeonList != null)
		{
			for (int i = 0;i < dungeonList.Length; ++i){
				// Zero ids are skipped before the lookup, and only details playable under
				// WorldType.Auto are yielded, in list order.
				if (dungeonList[i] > 0 && ConstData.Instance.dungeonDetail[dungeonList[i]].isPlayable(WorldType.Auto))
					yield return ConstData.Instance.dungeonDetail[dungeonList[i]];
			}
		}
	}

	public void SetRemainTime(int remainTime){
		__remainTime = remainTime;
		timeEnd = UnityEngine.Time.time + __remainTime;
	}

	public void SetPermament(){
		// With float.MaxValue, isEnable stays true until SetRemainTime or RecieveData sets a
		// finite end.
		timeEnd = float.MaxValue;
	}
}
