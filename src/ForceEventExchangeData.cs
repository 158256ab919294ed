/*
 * Describes one prize in an exchange shop: its type, detail ID, quantity, point cost, how many
 * times it may be exchanged and an optional availability window. RecieveData fills every field
 * including the dates, while RWInside and CreateSendData carry only the integer fields.
 * ToGiftListData turns the entry into a list row and decides whether it can be taken, by comparing
 * the player's holdings and the event points in GameData against the prize's limits. IsAdd decides
 * whether the entry should appear at all, based on its date window.
 */
using UnityEngine;

/*
 * @brief	ぐんしゅく制圧交換データ
 */
public class ForceEventExchangeData : SavedBaseData
{
	/*
	 * @brief	制限のタイプ
	 */
	public enum LimitType {
		None,										//!< 無制限
		Daily,										//!< 日単位の制限
		Weekly,										//!< 週単位の制限
		Monthly,									//!< 月単位の制限
	}

	public int nExchangeID = 0;						//!< 交換データID
	public int nTypeID = 0;							//!< 景品タイプ
	public int nDetailID = 0;						//!< 景品詳細ID
	public int nNum = 0;							//!< 景品数
	public int nCost = 0;							//!< 消費枚数
	public int nSortID = 0;							//!< ソートID
	public int nExchangeCount = 0;					//!< 交換済み回数
	public int nExchangeLimit = 0;					//!< 最大交換回数
	/// <summary>
	/// Private and read only through eLimitType, which casts the stored int to LimitType without
	/// range checking.
	/// </summary>
	private int nLimitType = 0;						//!< 交換制限のタイプ
	public NetworkDateTime dStartDate = new NetworkDateTime();	//!< 開始日
	public NetworkDateTime dEndDate = new NetworkDateTime();		//!< 終了日


    public LimitType eLimitType
	{
		get { return (LimitType)nLimitType; }
	}

	// Use this for initialization
	public ForceEventExchangeData()
	{
		this.nExchangeID = 0;
		this.nTypeID = 0;
		this.nDetailID = 0;
		this.nNum = 0;
		this.nCost = 0;
		this.nSortID = 0;
		this.nExchangeCount = 0;
		this.nExchangeLimit = 0;
		this.nLimitType = 0;
		this.dStartDate = new NetworkDateTime();
		this.dEndDate = new NetworkDateTime();
	}
	
	/*
	 * @brief	データの読み書き
	 */
    override protected SavedBaseData RWInside(DataRW data, object param)
    {
		// Nine fields in a fixed order form the saved layout. The start and end dates are not
		// saved.
		this.nExchangeID = data.RW_MSU(this.nExchangeID);
		this.nTypeID = data.RW_MSU(this.nTypeID);
		this.nDetailID = data.RW_MSU(this.nDetailID);
		this.nNum = data.RW_MSU(this.nNum);
		this.nCost = data.RW_MSU(this.nCost);
		this.nSortID = data.RW_MSU(this.nSortID);
		this.nExchangeCount = data.RW_MSU(this.nExchangeCount);
		this.nExchangeLimit = data.RW_MSU(this.nExchangeLimit);
		this.nLimitType = data.RW_MSU(this.nLimitType);

        return this;
    }
	
	/*
	 * @brief	サーバーからデータを受け取る
	 */
    public override SavedBaseData RecieveData(NetworkData_Base _data)
    {
        NetworkData data = _data as NetworkData;

		this.nExchangeID = data.eid;
		this.nTypeID = data.tid;
		this.nDetailID = data.did;
		this.nNum = data.num;
		this.nCost = data.cost;
		this.nSortID = data.sort;
		this.nExchangeCount = data.ec;
		this.nExchangeLimit = data.el;
		this.nLimitType = data.lt;
		// The dates are the only fields that arrive here but are not sent back by CreateSendData.
		this.dStartDate.RecieveData( data.sd );
		this.dEndDate.RecieveData( data.ed );
        return this;
    }
	
	/*
	 * @brief	サーバーに送るデータ作成
	 */
    override public NetworkData_Base CreateSendData()
    {
        NetworkData work = new NetworkData();

		work.eid = this.nExchangeID;
		work.tid = this.nTypeID;
		work.did = this.nDetailID;
		work.num = this.nNum;
		work.cost = this.nCost;
		work.sort = this.nSortID;
		work.ec = this.nExchangeCount;
		work.el = this.nExchangeLimit;
		work.lt = this.nLimitType;

        return work;
    }

	/*
	 * @brief	報酬のデータクラスに変換
	 */
	public KTUIGiftSelect_Item.ListData ToGiftListData()
	{
		// The label is built from the cost plus a counter suffix. The last argument is the credit
		// icon, whatever the prize type.
		KTUIGiftSelect_Item.ListData work = new KTUIGiftSelect_Item.ListData( this.nExchangeID.ToString(), this.nCost.ToString() + "枚", nTypeID, nDetailID, nNum, SpriteCorrecter.SpriteID.Icon_Credit );

		int HaveNum = 0;
		int LimitNum = 0;
		int AdjustNum = 0;
		// Picks how many the player already holds (HaveNum) and the cap for that kind (LimitNum).
		// Types not matched, type 8 and unmatched currency IDs leave LimitNum at 0, and 0 later
		// skips the holding check.
		switch( this.nTypeID )
		{
			case 3:		// プレイヤー
				HaveNum = GameData.Instance.playerData.GetHavePlayerNum();
				LimitNum = GameData.Instance.selfData.nPlayerLimit;
				break;
			case 4:		// ちず
				{
					HaveNum = GameData.Instance.consumableData.GetConsumableCount( this.nDetailID );
					// If the player already owns some of this consumable, the check uses its own
					// stack cap. If they own none, it needs one new slot in the general item
					// inventory, so AdjustNum is 1.
					if( HaveNum > 0 )
					{
						LimitNum = (int)GameData.Instance.consumableData.GetConsumableItem( this.nDetailID ).consumable.nEnableStackNum;
					}
					else
					{
						HaveNum = GameData.Instance.selfData.GetTotalItemCount();
						LimitNum = GameData.Instance.selfData.nItemLimit;
						AdjustNum = 1;
					}
					break;
				}
			case 2:		// それ以外装備
			case 5:
				HaveNum = GameData.Instance.selfData.GetTotalItemCount();
				LimitNum = GameData.Instance.selfData.nItemLimit;
				break;
			case 1:		// 通貨
				switch( this.nDetailID )
				{
					case 1:		// クレジット
						HaveNum = GameData.Instance.selfData.nCredit;
						LimitNum = 99999999;
						break;
					case 2:		// ほうせき
						HaveNum = GameData.Instance.selfData.nStone;
						LimitNum = 9999;
						break;
					case 3:		// 友情ポイント
						HaveNum = GameData.Instance.selfData.nFriendPoint;
						LimitNum = 9999;
						break;
					case 4:		// 指揮官チケット
						HaveNum = GameData.Instance.selfData.nSearchTicket;
						LimitNum = 99;
						break;
					case 5:		// 徴用チケット
						HaveNum = GameData.Instance.selfData.nEmployTicket;
						LimitNum = 99999;
						break;
					case 6:		// ポイント
						HaveNum = GameData.Instance.selfData.nCoopPoint;
						LimitNum = 10000000;
						break;
					case 7:		// ぐんしゅく制圧ポイント
						HaveNum = GameData.Instance.selfData.nForcePoint;
						LimitNum = 9999;
						break;

				}
				break;
			case 8:		// おまけ機能
				HaveNum = 0;
				LimitNum = 0;
				break;

		}

		// Only entries with a positive exchange limit show a limit caption. A None limit type
		// keeps the generic word.
		if( this.nExchangeLimit > 0 )
		{
			string tLimitStr = "交換";
			switch( this.eLimitType )
			{
				case LimitType.Daily:		tLimitStr = "日";	break;
				case LimitType.Weekly:		tLimitStr = "週";	break;
				case LimitType.Monthly:		tLimitStr = "月";	break;
			}

			work.addInfo = string.Format( StringExtension.Localize("{0}制限:{1}/{2}"), tLimitStr, this.nExchangeCount, this.nExchangeLimit );
		}

		// The amount added to HaveNum is the prize quantity, unless the consumable branch already
		// set it to one slot. Example: holding 98 of a 99 cap with nNum 2 gives 100, which is over
		// the cap, so the row is disabled.
		if( AdjustNum == 0 ) AdjustNum = nNum;

		// The three checks run in order and each overwrites disableReason. When several fail, the
		// exchange-limit reason wins, then the holding cap, then the point shortage.
		if( this.nCost > GameData.Instance.forceEventData.nPoint )
		{
			work.disableReason = StringExtension.Localize("チケット不足");
			work.isEnable = false;
		}

		if( LimitNum != 0 && HaveNum + AdjustNum > LimitNum )
		{
			work.disableReason = StringExtension.Localize("所持上限");
			work.isEnable = false;
		}

		if( this.nExchangeLimit > 0 && this.nExchangeCount >= this.nExchangeLimit )
		{
			work.disableReason = StringExtension.Localize("交換上限");
			work.isEnable = false;
		}

		// A deadline notice appears only when both dates are valid and their displayed values
		// differ.
		if( dStartDate.isValid() && dEndDate.isValid() && dStartDate.Display != dEndDate.Display )
		{
			work.notice = dEndDate.Display.ToJPTimeString() + StringExtension.Localize("まで");
		}

		return work;
	}

	/*
	 * @brief	表示すべき交換データかどうか
	 */
	public bool IsAdd()
	{
		// Equal or invalid dates mean no window, so the entry is always shown. Otherwise it is
		// hidden before the start or after the end, measured with the local clock against each
		// date's Actual value.
		if( dStartDate.isValid() && dEndDate.isValid() && dStartDate.Display != dEndDate.Display )
		{
			if( System.DateTime.Now < this.dStartDate.Actual || System.DateTime.Now > this.dEndDate.Actual ) return false;
		}
		return true;
	}

	/*
	 * @brief	サーバーに送るデータを入れるクラス
	 */
    public class NetworkData : NetworkData_Base
    {
		/// <summary>
		/// Short wire names map one-to-one to the fields above. sd and ed hold the start and end
		/// dates.
		/// </summary>
		public int eid;
		public int tid;
		public int did;
		public int num;
		public int cost;
		public int sort;
		public int ec;
		public int el;
		public int lt;
		public NetworkDateTime.NetworkData sd;
		public NetworkDateTime.NetworkData ed;
    }
}
