/// <summary>
/// 定数値
/// </summary>
public static class ConstValue
{
	/// <summary>
	/// ConstData.dungeonEvent のID（曜日・デイリーのイベントダンジョン）。
	/// The code holds no other trace of these numbers; they follow the order of
	/// LimitEventData.E_DUNGEON_KIND_BITFLAG, and the master data has to use the same IDs.
	/// </summary>
	public enum DungeonEventID
	{
		WeekMon		= 1,
		WeekTue		= 2,
		WeekWed		= 3,
		WeekThu		= 4,
		WeekFri		= 5,
		WeekSat		= 6,
		WeekSun		= 7,
		WeekEnd		= 8,
		Daily		= 9,
	}

	/// <summary>
	/// AsyncProcess の m_nErrorCode で見る通信エラー
	/// </summary>
	public enum SERVER_ERROR
	{
		/// <summary>
		/// A failed send leaves the error code at E_ERROR.NO_ERROR (AsyncProcess_Network reports
		/// eErrorCode as it was set before the request), so the manager's error code is 0.
		/// </summary>
		SND_FAILED	= 0,
	}
}
