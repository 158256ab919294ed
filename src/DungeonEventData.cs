// ダンジョンイベントデータクラス
public class DungeonEventData : SavedBaseData
{
	//
	// メンバ変数
	//
	public LimitEventData	limitEventData { get; private set; }		// 対象ダンジョンのデータ
	public NetworkDateTime	dtStartDate { get; private set; }		// データの始まり
	public NetworkDateTime	dtEndDate { get; private set; }			// データの終わり

	//
	// メソッド
	//

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public DungeonEventData()
	{
		// All three members are created up front so RecieveData can hand its parts straight to
		// them without null checks.
		limitEventData = new LimitEventData();
		dtStartDate = new NetworkDateTime();
		dtEndDate = new NetworkDateTime();
	}

	/// <summary>
	/// isValidをオーバーライド
	/// </summary>
	public override bool isValid()
	{
		return (this != null && limitEventData != null);
	}

	/// <summary>
	/// ReadWrite
	/// </summary>
	/// <param name="data"></param>
	/// <param name="param"></param>
	/// <returns>自身のクラスを返却</returns>
	protected override SavedBaseData RWInside(DataRW data, System.Object param)
	{
		// Nothing is saved or loaded here; an instance gets its contents only through RecieveData.
		return this;
	}

	/// <summary>
	/// 受け取ったデータをメンバにコピー
	/// </summary>
	/// <param name="data">受け取ったデータ</param>
	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		// _data must be a DungeonEventData.NetworkData, or the cast gives null and the next line
		// throws.
		NetworkData data = _data as NetworkData;
		limitEventData.RecieveData(data.ded);
		dtStartDate.RecieveData(data.sd);
		dtEndDate.RecieveData(data.ed);
		
		return this;
	}

	/// <summary>
	/// キャンペーンの残り時間取得
	/// </summary>
	/// <returns>残り時間</returns>
	public double GetRemainTime()
	{
		return dtEndDate.GetRemainTime();
	}

	/// <summary>
	/// 経験値増加率の確率を取得
	/// </summary>
	public static DungeonEventData GetLimitCampaign_Levelup()
	{
		return GetLimitCampaign(LimitEventData.E_KIND_TYPE.TRAINING);
	}

	/// <summary>
	/// 成長率増加確率を取得
	/// </summary>
	public static DungeonEventData GetLimitCampaign_Successionup()
	{
		return GetLimitCampaign(LimitEventData.E_KIND_TYPE.SUCCESSION);
	}

	/// <summary>
	/// 悟り割引確率を取得
	/// </summary>
	public static DungeonEventData GetLimitCampaign_EnlightenDiscount()
	{
		return GetLimitCampaign(LimitEventData.E_KIND_TYPE.ENLIGHTEN);
	}

	/// <summary>
	/// Returns the first entry in GameData.Instance.dungeonEventData whose kind matches, that has
	/// started and not ended, and whose percent passes LimitEventData.IsPercentCheck; null when
	/// none does. For TRAINING, an entry at 100 percent is skipped because the check needs more
	/// than 100.
	/// </summary>
	public static DungeonEventData GetLimitCampaign(LimitEventData.E_KIND_TYPE type)
	{
		foreach(var data in GameData.Instance.dungeonEventData)
		{
			if (data == null) { continue; }
			if (data.limitEventData == null) { continue; }
			if (data.limitEventData.nKind != (int)type) { continue; }

			// Skips entries that have ended or have not yet started.
			if (data.dtEndDate.IsEnd()) { continue; }
			if (!data.dtStartDate.IsStart()) { continue; }
			
			if (!LimitEventData.IsPercentCheck(type, data.limitEventData.nPercent)) { continue; }

			return data;

		}

		return null;
	}

	/// <summary>
	/// Falls back to iDefaultPercent when no entry was found, so
	/// GetPercent(GetLimitCampaign_Levelup(), 100) yields 100 when that lookup returns null.
	/// </summary>
	public static int GetPercent(DungeonEventData dungeonEventData, int iDefaultPercent)
	{
		if (dungeonEventData == null) { return iDefaultPercent; }
		if (dungeonEventData.limitEventData == null) { return iDefaultPercent; }
		return dungeonEventData.limitEventData.nPercent;
	}
	/// <summary>
	/// Returns null, not an empty date, when there is no entry, so callers must check before
	/// reading it.
	/// </summary>
	public static NetworkDateTime GetEndDate(DungeonEventData dungeonEventData)
	{
		if (dungeonEventData == null) { return null; }
		if (dungeonEventData.limitEventData == null) { return null; }
		return dungeonEventData.dtEndDate;
	}

	//
	// 公開クラス
	//

	/// <summary>
	/// データ送受信用のクラス
	/// </summary>
	public new class NetworkData : NetworkData_Base
	{
		/// <summary>
		/// RecieveData passes ded, sd and ed on to limitEventData, dtStartDate and dtEndDate.
		/// </summary>
		public LimitEventData.NetworkData		ded;	// 表示期間用のデータ
		public NetworkDateTime.NetworkData		sd;		// 表示開始日時
		public NetworkDateTime.NetworkData		ed;		// 表示終了日時

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NetworkData() : base()
		{}
	}
}
