/*
 * Wraps one saved mission progress record (id, count, reward-claimed flag) and exposes its display
 * and reward details by dispatching on eType to one of three sources: the normal or weekly tables
 * in ConstData, or a LimitedMissionDataOne fetched from GameData by id. Only id, num and
 * isGetReward pass through save data and network data. RWInside and RecieveData never write eType
 * or endTimeWeekly, so both must be set on the object before the dispatching properties return
 * anything but defaults. isComplete and isShow combine progress with prerequisite chains walked
 * through GameWorkData's mission arrays, and LimitedMissionDataOne round-trips a limited mission
 * definition through its own NetworkData.
 */
using System;
using UnityEngine;

public class MissionDataOne : SavedBaseData
{
	public MissionDataOne()
	{
		id = 0;
		num = 0;
		isGetReward = false;
	}

	public int id;
	public int num;
	public bool isGetReward;
	public MissionData.Type eType;
	public NetworkDateTime endTimeWeekly;	// 週間ミッションの終了時刻

	/// <summary>
	/// Index 0 is treated as empty, so only ids 1 through Length-1 resolve; any other id, or
	/// another eType, yields null.
	/// </summary>
	private ConstRewardOneShotMission mission {
		get {
			if (eType != MissionData.Type.Normal) {
				return null;
			}
			if (id <= 0 || id >= ConstData.Instance.rewardOneShotMission.Length) {
				return null;
			}
			return ConstData.Instance.rewardOneShotMission[id];
		}
	}

	private ConstRewardOneShotWeekly weekly {
		get {
			if (eType != MissionData.Type.Weekly) {
				return null;
			}
			if (id <= 0 || id >= ConstData.Instance.rewardOneShotWeekly.Length) {
				return null;
			}
			return ConstData.Instance.rewardOneShotWeekly[id];
		}
	}

	/// <summary>
	/// Limited ids from 0 to 1027 are looked up; when the lookup finds nothing,
	/// SceneReply_Error_GotoTitle(61, true) is called and null is still returned.
	/// </summary>
	private LimitedMissionDataOne limited {
		get {
			if (eType != MissionData.Type.Limited) {
				return null;
			}
			if (id < 0 || 1028 <= id) {
				return null;
			}
			LimitedMissionDataOne data = GameData.Instance.limitedMissionData.GetOne(id);
			if (data == null) {
				GameController.Instance.SceneReply_Error_GotoTitle (61, true);
			}
			return data;
		}
	}

	/// <summary>
	/// Only Limited missions have a start, so callers must null-check before reading Actual.
	/// </summary>
	public NetworkDateTime startTime {
		get {
			switch (eType) {
			case MissionData.Type.Normal:
				return null;			// 通常ミッションはなし
			case MissionData.Type.Weekly:
				return null;			// 週間ミッションはなし
			case MissionData.Type.Limited:
				return limited.start_date;
			}
			return null;
		}
	}
	public NetworkDateTime endTime {
		get {
			switch (eType) {
			case MissionData.Type.Normal:
				return null;			// 通常ミッションはなし
			case MissionData.Type.Weekly:
				return endTimeWeekly;
			case MissionData.Type.Limited:
				return limited.end_date;
			}
			return null;
		}
	}
	public string name {
		get {
			switch (eType) {
			case MissionData.Type.Normal:
				return mission.name;
			case MissionData.Type.Weekly:
				return weekly.name;
			case MissionData.Type.Limited:
				return limited.name;
			}
			return String.Empty;
		}
	}
	public string explain {
		get {
			switch (eType) {
			case MissionData.Type.Normal:
				return mission.explain;
			case MissionData.Type.Weekly:
				return weekly.explain;
			case MissionData.Type.Limited:
				return limited.explanation;
			}
			return String.Empty;
		}
	}
	public int sortID {
		get {
			switch (eType) {
			case MissionData.Type.Normal:
				return mission.sortID;
			case MissionData.Type.Weekly:
				return weekly.sortID;
			case MissionData.Type.Limited:
				return limited.sort_id;
			}
			return 0;
		}
	}
	/// <summary>
	/// For Limited the condition is the fixed code 12 rather than a table value, and conditionParam
	/// supplies param2 as the target count.
	/// </summary>
	public int condition {
		get {
			switch (eType) {
			case MissionData.Type.Normal:
				return mission.condition;
			case MissionData.Type.Weekly:
				return weekly.condition;
			case MissionData.Type.Limited:
				return 12;
			}
			return 0;
		}
	}
	public int conditionParam {
		get {
			switch (eType) {
			case MissionData.Type.Normal:
				return mission.conditionParam;
			case MissionData.Type.Weekly:
				return weekly.conditionParam;
			case MissionData.Type.Limited:
				return limited.param2;
			}
			return 0;
		}
	}
	public int conditionParamStart {
		get {
			switch (eType) {
			case MissionData.Type.Normal:
				return mission.conditionParamStart;
			case MissionData.Type.Weekly:
				return weekly.conditionParamStart;
			case MissionData.Type.Limited:
				return 0;		// 開始値はない
			}
			return 0;
		}
	}
	public RewardOneShotType rewardType {
		get {
			switch (eType) {
			case MissionData.Type.Normal:
				return mission.rewardType;
			case MissionData.Type.Weekly:
				return weekly.rewardType;
			case MissionData.Type.Limited:
				return limited.reward_type;
			}
			return RewardOneShotType.None;
		}
	}
	public int rewardID {
		get {
			switch (eType) {
			case MissionData.Type.Normal:
				return mission.rewardID;
			case MissionData.Type.Weekly:
				return weekly.rewardID;
			case MissionData.Type.Limited:
				return limited.reward_id;
			}
			return 0;
		}
	}
	public int rewardNum {
		get {
			switch (eType) {
			case MissionData.Type.Normal:
				return mission.rewardNum;
			case MissionData.Type.Weekly:
				return weekly.rewardNum;
			case MissionData.Type.Limited:
				return limited.reward_num;
			}
			return 0;
		}
	}

	/// <summary>
	/// A Limited record is invalid when its definition cannot be found, which also triggers the
	/// error reply, or when the server clock is still before its start. Normal and Weekly records
	/// pass for any id of zero or more.
	/// </summary>
	public override bool isValid()
	{
		if( this == null ) return false;
		if( id < 0 ) return false;

		if (eType == MissionData.Type.Limited) {
			if (limited == null) {
				GameController.Instance.SceneReply_Error_GotoTitle (61, true);
				return false;
			}

			// 期間限定ミッションは開始前も見えてはいけない。
			if( NetworkDateTime.ServerTimeNow < startTime.Actual ) return false;
		}

		return true;
	}

	/// <summary>
	/// One sequence serves both reading and writing, so reordering these lines changes the stored
	/// layout.
	/// </summary>
	protected override SavedBaseData RWInside( DataRW data, System.Object param )
	{
		id					= data.RW_MSU( id );
		num					= data.RW_MSU( num );
		isGetReward			= data.RW( isGetReward );

		return this;
	}

	/// <summary>
	/// _data must be a MissionDataOne.NetworkData; the as cast gives null for any other type and
	/// the field reads then throw.
	/// </summary>
	public override SavedBaseData RecieveData( NetworkData_Base _data )
	{
		NetworkData data = _data as NetworkData;

		id				= data.id;
		num				= data.nm;
		isGetReward		= data.gr;

		return this;
	}

	/// <summary>
	/// Ready to claim means reward not yet taken, target reached and mission visible; e.g.
	/// conditionParam 10 with conditionParamStart 5 needs num of at least 15. Limited missions
	/// compare num with param2 and require the start to have passed. A missing definition falls
	/// through to false.
	/// </summary>
	public bool isComplete()
	{
		switch( eType )
		{
			case MissionData.Type.Normal:
				if( mission != null )
				{
					// コンプリートしている場合。
					return (!this.isGetReward && (this.num >= mission.conditionParam + mission.conditionParamStart)) && this.isShow();
				}
				break;
			case MissionData.Type.Weekly:
				if( weekly != null )
				{
					// コンプリートしている場合。
					return (!this.isGetReward && (this.num >= weekly.conditionParam + weekly.conditionParamStart)) && this.isShowWeekly();
				}
				break;
			case MissionData.Type.Limited:
				if (limited != null) {
					return (this.isGetReward == false && limited.param2 <= num && limited.start_date.Actual <= NetworkDateTime.ServerTimeNow);
				}
				break;
		}
		return false;
	}

	/// <summary>
	/// A dispCondition_MissionID of zero or less means no prerequisite, and a self-reference or
	/// out-of-range id hides the mission. If the prerequisite is in the player's list, its claimed
	/// flag decides visibility. If not, the check recurses onto that prerequisite's own condition,
	/// so a mission can unlock from a claimed mission further up the chain.
	/// </summary>
	private static bool isDispConditionOK(ConstRewardOneShotMission m)
	{
		if (m == null || m.dispCondition_MissionID >= ConstData.Instance.rewardOneShotMission.Length ||
			m.dispCondition_MissionID == m.id) {
			return false;
		}
		
		if( m.dispCondition_MissionID <= 0 ) return true;
		
		for (int i = 0; i < GameWorkData.Instance.missionData.Length; ++i) {
			if (   GameWorkData.Instance.missionData[i] != null
			    && GameWorkData.Instance.missionData[i].id == m.dispCondition_MissionID) {
				return GameWorkData.Instance.missionData[i].isGetReward;
			}
		}
		
		return isDispConditionOK(ConstData.Instance.rewardOneShotMission[m.dispCondition_MissionID]);
	}

	/// <summary>
	/// Non-normal missions report visible here; normal ones also need a positive
	/// dispCondition_ScriptID to be set in scriptFlags.
	/// </summary>
	public bool isShow()
	{
		if (eType != MissionData.Type.Normal) return true;
		if (mission == null) return false;
		if (isDispConditionOK(mission) == false) return false;
		
		// スクリプトフラグチェック
		if (   mission.dispCondition_ScriptID > 0
		    && GameData.Instance.scriptFlags.isSet(mission.dispCondition_ScriptID) == false) {
			return false;
		}
		
		return true;
	}

	public bool isShowWeekly()
	{
		if (eType != MissionData.Type.Weekly) return true;
		if (weekly == null) return false;
		if (isDispConditionOKWeekly(weekly) == false) return false;

		return true;
	}

	/// <summary>
	/// Same chain walk as isDispConditionOK, over the weekly table and weeklyMissionData.
	/// </summary>
	private static bool isDispConditionOKWeekly(ConstRewardOneShotWeekly m)
	{
		if (m == null || m.dispCondition_MissionID >= ConstData.Instance.rewardOneShotWeekly.Length ||
			m.dispCondition_MissionID == m.id) {
			return false;
		}
		
		if( m.dispCondition_MissionID <= 0 ) return true;
		
		for (int i = 0; i < GameWorkData.Instance.weeklyMissionData.Length; ++i) {
			if (   GameWorkData.Instance.weeklyMissionData[i] != null
			    && GameWorkData.Instance.weeklyMissionData[i].id == m.dispCondition_MissionID) {
				return GameWorkData.Instance.weeklyMissionData[i].isGetReward;
			}
		}
		
		return isDispConditionOKWeekly(ConstData.Instance.rewardOneShotWeekly[m.dispCondition_MissionID]);
	}

	//// NetworkData ////////////////////////////////
	public class NetworkData : NetworkData_Base
	{
		public int id;
		public int nm;
		public bool gr;
	}
}

// 期間限定ミッション
public class LimitedMissionDataOne : SavedBaseData
{
	public LimitedMissionDataOne()
	{
	}

	// DB定義
	public int id = -1;
	public string name = string.Empty;
	public string explanation = string.Empty;
	public int sort_id;
	public int param1;
	public int param2;
	public NetworkDateTime start_date;
	public NetworkDateTime end_date;
	public RewardOneShotType reward_type;
	public int reward_id;
	public int reward_num;


	/// <summary>
	/// An id of -1, the field default, marks a record RecieveData has not filled.
	/// </summary>
	public override bool isValid()
	{
		return this != null && id != -1;
	}

	/// <summary>
	/// Nothing is read or written, so limited definitions are not part of save data and are filled
	/// through RecieveData.
	/// </summary>
	protected override SavedBaseData RWInside( DataRW data, System.Object param )
	{
		return this;
	}

	public override SavedBaseData RecieveData( NetworkData_Base _data )
	{
		NetworkData data = _data as NetworkData;

		this.id = data.id;
		this.name = data.nm;
		this.explanation = data.exp;
		this.sort_id = data.sid;
		this.param1 = data.prm1;
		this.param2 = data.prm2;
		this.start_date = new NetworkDateTime( data.sdt );
		this.end_date =	 new NetworkDateTime( data.edt );

		// Enum.ToObject accepts any integer, so an rtyp with no matching RewardOneShotType member
		// still yields a value.
		this.reward_type = (RewardOneShotType)Enum.ToObject( typeof( RewardOneShotType ), data.rtyp );
		this.reward_id = data.rid;
		this.reward_num = data.rnum;
		return this;
	}
	public override NetworkData_Base CreateSendData()
	{
		NetworkData data = new NetworkData();
		data.id = this.id;
		data.nm = this.name;
		data.exp = this.explanation;
		data.sid = this.sort_id;
		data.prm1 = this.param1;
		data.prm2 = this.param2;
		data.sdt = this.start_date.ToString();
		data.edt = this.end_date.ToString();

		data.rtyp = (int)this.reward_type;
		data.rid = this.reward_id;
		data.rnum = this.reward_num;
		return data;
	}

	public class NetworkData : NetworkData_Base
	{
		public int id;
		public string nm;
		public string exp;
		public int sid;
		public int prm1;
		public int prm2;
		public string sdt;
		public string edt;

		public int rtyp;
		public int rid;
		public int rnum;
	}
}
