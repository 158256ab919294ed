/*
 * One rank-match session as sent by the server: ID, start time, entered flag and reward-pending
 * flag. nDisplayID renumbers the ID relative to the event's starting session. Status works out the
 * phase on every read from the current clock and the event's minute windows.
 */
using UnityEngine;
using System;

public class RankMatchSessionData : SavedBaseData
{
	public class NetworkData : SavedBaseData.NetworkData_Base
	{
		public int id;
		public NetworkDateTime.NetworkData st;
		public bool en;
		public bool rp;
	}

	public enum SessionStatus
	{
		Pending = 0,
		Entry = 1,
		Matching = 2,
		Battle = 3,
		Finish = 4,
	}

	// サーバーから振られているセッションの通しID (DB的には0から始まる)
	public int nSessionID { get; private set; }

	// サーバーから振られているセッションの通しIDから任意の条件で変換した表示用のセッションID
	// どのサーバーから取得したデータであってもこのIDに直して処理を組む
	public int nDisplayID
	{
		get
		{
			// With a starting ID of 101, session 105 shows as 5; when the starting ID is not
			// positive, the raw ID is used.
			if (GameWorkData.Instance.rankMatchEvent.nStartingSessionID > 0)
			{
				return this.nSessionID - GameWorkData.Instance.rankMatchEvent.nStartingSessionID + 1;
			}

			return this.nSessionID;
		}
	}

	// このセッションの開始時刻
	public NetworkDateTime dStartTime { get; private set; }

	// エントリー期間に入っているかどうか
	public bool bEntered { get; private set; }

	// 報酬発生対象データかどうか
	public bool bRewardPending { get; private set; }

	// このセッションの現在の状態
	public SessionStatus Status
	{
		get
		{
			// Before the start, the order is Matching if fewer than nMatchingTime minutes remain,
			// then Entry if fewer than nEntryTime remain, else Pending. With 5 and 60, 30 minutes
			// out gives Entry and 3 minutes out gives Matching. After the start it is Battle for
			// nBattleTime minutes, then Finish.
			if (this.dStartTime.Actual > System.DateTime.Now)
			{
				if ((this.dStartTime.Actual - DateTime.Now).TotalMinutes < GameWorkData.Instance.rankMatchEvent.nMatchingTime)
				{
					return SessionStatus.Matching;
				}

				if ((this.dStartTime.Actual - DateTime.Now).TotalMinutes < GameWorkData.Instance.rankMatchEvent.nEntryTime)
				{
					return SessionStatus.Entry;
				}

				return SessionStatus.Pending;
			}
			else
			{
				if ((System.DateTime.Now - this.dStartTime.Actual).TotalMinutes < GameWorkData.Instance.rankMatchEvent.nBattleTime)
				{
					return SessionStatus.Battle;
				}

				return SessionStatus.Finish;
			}
		}
	}


	public RankMatchSessionData()
	{
		this.nSessionID = 0;
		this.dStartTime = new NetworkDateTime();
		this.bEntered = false;
		this.bRewardPending = false;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		NetworkData netData = _data as NetworkData;
		this.nSessionID = netData.id;

		this.dStartTime.RecieveData(netData.st);
		this.bEntered = netData.en;
		this.bRewardPending = netData.rp;

		return this;
	}
}
