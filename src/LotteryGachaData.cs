using System;
using UnityEngine;

/// <summary>
/// Holds one lottery gacha event as received from the server, and can turn it into an
/// EventDungeonDataOne for the event list. The event counts as valid only after data has been
/// received and while the local time is within its run. RecieveHaveItemNum updates only the owned
/// item count, leaving the rest of the data unchanged.
/// </summary>
public class LotteryGachaData : SavedBaseData 
{
	// 通信用データクラス
	public class NetworkData : NetworkData_Base
	{
		public int				id;		//!< ダンジョンID
		public string			gn;		//!< ダンジョン名
		public NetworkDateTime.NetworkData	sd;		//!< 開催開始日
		public NetworkDateTime.NetworkData	ed;		//!< 開催終了日
		public int				bid;
		public int				sid;
		public int				kid;	//!< リソース種類 
		public int				rid;	//!< リソース ID
		public int				nin;	//!< 必要素材アイテムの個数 
		public int				hin;	//!< 所持素材アイテムの個数 
		public NetworkData() : base() {}
	};

	public int nID { get; private set; }
	public string sGachaName { get; private set; }
	public NetworkDateTime dStartDate { get; private set; }
	public NetworkDateTime dEndDate { get; private set; }

	private int __nBannerID;
	public int nBannerID { get { return this.__nBannerID; } }
	private int __nSortID;
	public int nSortID { get { return this.__nSortID; } }

	public int nResourceKind { get; private set; }
	public int nResourceID { get; private set; }
	public int nNeedItemNum { get; private set; }
	public int nHaveItemNum { get; private set; }

	/// <summary>
	/// Stays false until RecieveData runs, so a default-built instance is never valid.
	/// </summary>
	private bool bReceived;
	
	// Use this for initialization
	public LotteryGachaData() : base()
	{
	// string型にnullを入れるのは御法度なので、空文字で初期化する。一応初期化しない場合はnullチェックも必要になる
	// DateTimeは構造体なので、初期化しないといけない
		sGachaName = string.Empty;
		// The date objects are created here so that RecieveData can fill them in place.
		dStartDate = new NetworkDateTime();
		dEndDate = new NetworkDateTime();
	}
	
	// 表示条件を満たしているかどうか
	public override bool isValid()
	{
		// The start time is inclusive and the end time is exclusive.
		return bReceived && dStartDate.Actual <= DateTime.Now && DateTime.Now < dEndDate.Actual;
	}
	
	// サーバからの受信データを保存
	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		LotteryGachaData.NetworkData data = _data as LotteryGachaData.NetworkData;
		nID = data.id;
		sGachaName = data.gn;
		dStartDate.RecieveData(data.sd);
		dEndDate.RecieveData(data.ed);
		__nBannerID = data.bid;
		__nSortID = data.sid;
		nResourceKind = data.kid;
		nResourceID = data.rid;
		nNeedItemNum = data.nin;
		nHaveItemNum = data.hin;
		bReceived = true;
		return this;
	}

	/// <summary>
	/// 所持アイテム数を更新する
	/// </summary>
	public void RecieveHaveItemNum(int nHaveItem)
	{
		nHaveItemNum = nHaveItem;
	}

	public EventDungeonDataOne CreateEventDungeonDataOne()
	{
		// 条件が満たされているかを確認
		if(!this.isValid()) {
			// Outside its run, or before any data is received, no list entry is made.
			return null;
		}

		EventDungeonDataOne dungeon = new EventDungeonDataOne();
		dungeon.name = this.sGachaName;
		dungeon.nEventID = this.nID;
		dungeon.dungeonType = EventDungeonDataOne.DungeonType.LotteryGachaData;
		dungeon.nNormalDungeon = 0;
		dungeon.bannerID = this.nBannerID;
		dungeon.nSortID = this.nSortID;
		
		// Remaining seconds until the end, truncated toward zero; 3599.8 seconds left gives 3599.
		dungeon.SetRemainTime((int)(this.dEndDate.Actual - DateTime.Now).TotalSeconds);

		return dungeon;
	}
}
