/*
 * Holds one excursion campaign record, filled either from a server NetworkData object through
 * RecieveData or from the local save stream through RWInside. Both paths set the same eight
 * values, turning the two date strings into DateTime values, and isValid treats a record whose ID
 * is still 0 as empty.
 */
using System;
using UnityEngine;

public class ExcursionCampaignData : SavedBaseData
{
	public class NetworkData : NetworkData_Base
	{
		public uint ID;							// キャンペーンID
		public string Name;						// キャンペーン名
		public uint TitleID;					// タイトルID
		public uint PlatformID;					// プラットフォームID
		public uint CampaignType;				// キャンペーンタイプ
		public uint BannerID;					// バナーID
		public string StartDate;				// 開始日
		public string EndDate;					// 終了日
	}

	public ExcursionCampaignData() : base() {
	}

	public uint ID { get; set; }											// キャンペーンID
	public string Name { get; set; }										// キャンペーン名
	public uint TitleID { get; set; }										// タイトルID
	public uint PlatformID { get; set; }									// プラットフォームID
	public uint CampaignType { get; set; }									// キャンペーンタイプ
	public uint BannerID { get; set; }										// バナーID
	public DateTime StartDate { get; set; }						// 開始日
	public DateTime EndDate { get; set; }							// 終了日

	public override bool isValid()
	{
		Debug.Log("ExcursionCampaignData isValid");
		if(this == null || ID == 0)
		{
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Fields pass through the stream in a fixed order that differs from the declaration order,
	/// with CampaignType last after both dates, so moving a line changes the stored layout.
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		Debug.Log("ExcursionCampaignData RWInside");
		this.ID = data.RW_MS(this.ID);
		this.Name = data.RW(this.Name);
		this.TitleID = data.RW_MS(this.TitleID);
		this.PlatformID = data.RW_MS(this.PlatformID);
		this.BannerID = data.RW_MS(this.BannerID);
		// Dates are kept as ToString text and read back with Convert.ToDateTime, so both sides
		// depend on the current culture's date format.
		this.StartDate = Convert.ToDateTime(data.RW(this.StartDate.ToString()));
		this.EndDate = Convert.ToDateTime(data.RW(this.EndDate.ToString()));
		this.CampaignType = data.RW_MS(this.CampaignType);
		return this;
	}
	
	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		Debug.Log("ExcursionCampaignData RecieveData");
		var data = _data as NetworkData;
		
		this.ID = data.ID;
		this.Name = data.Name;
		this.TitleID = data.TitleID;
		this.PlatformID = data.PlatformID;
		this.CampaignType = data.CampaignType;
		this.BannerID = data.BannerID;

		this.StartDate = GameFuncs.DateTimeParse(data.StartDate);
		this.EndDate = GameFuncs.DateTimeParse(data.EndDate);
		return this;
	}
}
