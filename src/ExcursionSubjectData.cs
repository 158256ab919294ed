/*
 * Holds one excursion task record and its reward details, loaded either from a server NetworkData
 * object through RecieveData or from the local save stream through RWInside. Both paths set all
 * fourteen values. The two date strings become DateTime values, and an ID of 0 makes isValid
 * report the record as empty.
 */
using System;
using UnityEngine;

public class ExcursionSubjectData : SavedBaseData
{
	public class NetworkData : NetworkData_Base
	{
		public uint ID;							// 課題ID
		public uint CampaignID;					// キャンペーンID
		public uint SubjectID;					// 課題マスタID
		public uint ServerSubjectID;			// サーバー課題ID
		public uint RewardID;					// 報酬マスタID
		public uint ServerRewardID;				// サーバー報酬ID
		public string RewardName;				// 報酬名
		public uint RewardTypeID;				// 報酬種別（1：クリスタル報酬、2：装備品報酬、3：プレイヤーユニット報酬）
		public uint RewardItemID;				// 報酬種別がクリスタルの場合は報酬数、それ以外の場合は対応するマスタID
		public uint RewardNum;					// 報酬アイテム数
		public string StartDate;				// 開始日
		public string EndDate;					// 終了日
		public bool isComplete;					// 完了しているか
		public bool isGetReward;				// 報酬を受け取ったかどうか

	}

	public ExcursionSubjectData() : base() {
	}

	public uint ID { get; set; }							// 課題ID
	public uint CampaignID { get; set; }					// キャンペーンID
	public uint SubjectID { get; set; }						// 課題マスタID
	public uint ServerSubjectID { get; set; }				// サーバー課題ID
	public uint RewardID { get; set; }						// 報酬マスタID
	public uint ServerRewardID { get; set; }				// サーバー報酬ID
	public string RewardName { get; set; }					// 報酬名
	public uint RewardTypeID { get; set; }					// 報酬種別（1：クリスタル報酬、2：装備品報酬、3：プレイヤーユニット報酬）
	public uint RewardItemID { get; set; }					// 報酬種別がクリスタルの場合は報酬数、それ以外の場合は対応するマスタID
	public uint RewardNum { get; set; }						// 報酬アイテム数
	public DateTime StartDate { get; set; }					// 開始日
	public DateTime EndDate { get; set; }					// 終了日
	public bool isComplete { get; set; }					// 完了しているか
	public bool isGetReward { get; set; }					// 報酬を受け取ったかどうか

	/// <summary>
	/// A default-constructed record has ID 0 and is reported invalid until one of the two load
	/// paths supplies a nonzero ID.
	/// </summary>
	public override bool isValid()
	{
		Debug.Log("ExcursionSubjectData isValid");
		if(this == null || ID == 0)
		{
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Values go through the stream in declaration order, and the stored layout follows this
	/// sequence, so inserting or reordering a line shifts every later field.
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		Debug.Log("ExcursionSubjectData RWInside");
		this.ID = data.RW_MS(this.ID);
		this.CampaignID = data.RW_MS(this.CampaignID);
		this.SubjectID = data.RW_MS(this.SubjectID);
		this.ServerSubjectID = data.RW_MS(this.ServerSubjectID);
		this.RewardID = data.RW_MS(this.RewardID);
		this.ServerRewardID = data.RW_MS(this.ServerRewardID);
		this.RewardName = data.RW(this.RewardName);
		this.RewardTypeID = data.RW_MS(this.RewardTypeID);
		this.RewardItemID = data.RW_MS(this.RewardItemID);
		this.RewardNum = data.RW_MS(this.RewardNum);
		// Dates are kept as ToString text and parsed back with Convert.ToDateTime, so saving and
		// loading must use the same culture's date format.
		this.StartDate = Convert.ToDateTime(data.RW(this.StartDate.ToString()));
		this.EndDate = Convert.ToDateTime(data.RW(this.EndDate.ToString()));
		this.isComplete = data.RW(this.isComplete);
		this.isGetReward = data.RW(this.isGetReward);
		return this;
	}
	
	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		Debug.Log("ExcursionSubjectData RecieveData");
		// The cast uses as, so a NetworkData_Base of another type leaves data null and the first
		// field read throws NullReferenceException.
		var data = _data as NetworkData;
		
		this.ID = data.ID;
		this.CampaignID = data.CampaignID;
		this.SubjectID = data.SubjectID;
		this.ServerSubjectID = data.ServerSubjectID;
		this.RewardID = data.RewardID;
		this.ServerRewardID = data.ServerRewardID;
		this.RewardName = data.RewardName;
		this.RewardTypeID = data.RewardTypeID;
		this.RewardItemID = data.RewardItemID;
		this.RewardNum = data.RewardNum;
		// Server date strings go through GameFuncs.DateTimeParse, while RWInside parses its own
		// saved text with Convert.ToDateTime.
		this.StartDate = GameFuncs.DateTimeParse(data.StartDate);
		this.EndDate = GameFuncs.DateTimeParse(data.EndDate);
		this.isComplete = data.isComplete;
		this.isGetReward = data.isGetReward;
		return this;
	}
}
