/*
 * Describes one ranking received from the server: its kind, name, banner, last rank, whether to
 * show the rank, the event dungeons it covers and when its display ends. HomeMain searches these
 * entries by eventDungeonID to map a dungeon to a ranking.
 */
using UnityEngine;
using System;

public class RankingInfo : SavedBaseData
{
	public enum RankingKind
	{
		None = 0,
		Personal = 1,		// 個人ランキング
		Group = 2,			// グループランキング
	}

	public enum ConnectType
	{
		None = 0,					// なし
		DungeonMap = 1,				// ダンジョンマップ
		EventDungeonDetail = 2,		// イベントダンジョン詳細
	}

	public int rankingID;
	public RankingKind rankingKind;
	public string name = string.Empty;
	public int bannerID;
	public int lastRank;
	public bool isShowRank;
	public int[] eventDungeonID;
	public DateTime showEndTime = new DateTime();

	public override bool isValid()
	{
		// An entry counts as valid only once its dungeon list has been received, and
		// IsGroupRanking builds on this check.
		return this != null && eventDungeonID != null;
	}

	public bool IsGroupRanking()
	{
		return isValid() && rankingKind == RankingKind.Group;
	}

	protected override SavedBaseData RWInside(DataRW data, System.Object param)
	{
		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		NetworkData data = _data as NetworkData;
		rankingID = data.rid;
		name = data.nm;
		rankingKind = (RankingKind)System.Enum.ToObject( typeof(RankingKind), data.rk);
		bannerID = data.bi;
		lastRank = data.lr;
		isShowRank = data.sr;
		eventDungeonID = data.ed;
		// Convert.ToDateTime parses with the current culture and returns DateTime.MinValue when
		// set is null.
		showEndTime = Convert.ToDateTime(data.set);
		return this;
	}

	public new class NetworkData : NetworkData_Base
	{
		public int rid;
		public string nm;
		public int bi;
		public int rk;
		public int lr;
		public bool sr;
		public int[] ed;
		public string set;
	}
}
