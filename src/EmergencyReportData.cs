using System;

#if BUILD_TYPE_DEBUG
using UnityPrintLog;
#endif

public class EmergencyReportData : SavedBaseData
{
	public class NetworkData : NetworkData_Base
	{
		public int id;
		public int ty;
		public int df;
		public string sd;
		public int st;
		public int se;
		public int tc;
		public int rf;
	}
	
	public EmergencyReportData() : base() {
        ID = 0;
        Type = 0;
        DiscoveryUserFlag = 0;
        StartDate = new DateTime();
        Started = 0;
        Second = 0;
        TotalClearCount = 0;
        ReceiveFlag = 0;
	}
    public int ID { get; set; }																	// 緊急指令ID
    public int Type { get; set; }																// 緊急指令制御用ID
    public int DiscoveryUserFlag { get; set; }												// 発見ユーザーフラグ
    public DateTime StartDate { get; set; }												// 発令日時
    public int Started { get; set; }														// 発令開始フラグ 0：発令前 1：発動中 2：発動終了
    public int Second { get; set; }														// 発動中の秒数
    public int TotalClearCount { get; set; }												// 緊急指令クリア達成数
    public int ReceiveFlag { get; set; }													// 受取済みフラグ

	protected override SavedBaseData RWInside(DataRW data, object param) {
		this.ID = (int)data.RW_MS((uint)this.ID);
        this.Type = (int)data.RW_MS((uint)this.Type);
        this.DiscoveryUserFlag = (int)data.RW_MS((uint)this.DiscoveryUserFlag);
        this.StartDate = Convert.ToDateTime(data.RW(this.StartDate.ToString()));
        this.Started = (int)data.RW_MS((uint)this.Started);
        this.Second = (int)data.RW_MS((uint)this.Second);
        this.TotalClearCount = (int)data.RW_MS((uint)this.TotalClearCount);
        this.ReceiveFlag = (int)data.RW_MS((uint)this.ReceiveFlag);
        return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data){
		var data = _data as NetworkData;
		
        this.ID = data.id;
        this.Type = data.ty;
        this.DiscoveryUserFlag = data.df;
        this.StartDate = Convert.ToDateTime(data.sd);
        this.Started = data.st;
        this.Second = data.se;
        this.TotalClearCount = data.tc;
        this.ReceiveFlag = data.rf;

        GameWorkData.Instance.nEmergencyReportClientCountStarted = (int)UnityEngine.Time.time;
		return this;
	}

	public override NetworkData_Base CreateSendData(){
		var data = new NetworkData();
		data.id = this.ID;
        data.ty = this.Type;
        data.df = this.DiscoveryUserFlag;
        data.sd = this.StartDate.ToString();
        data.st = this.Started;
        data.se = this.Second;
        data.tc = this.TotalClearCount;
        data.rf = this.ReceiveFlag;
        return data;
	}
    public void Clear() {
        this.ID = 0;
        this.Type = 0;
        this.DiscoveryUserFlag = 0;
        this.StartDate = new DateTime();
        this.Started = 0;
        this.Second = 0;
        this.TotalClearCount = 0;
        this.ReceiveFlag = 0;
    }
}
