#if BUILD_TYPE_DEBUG
using UnityPrintLog;
#endif

public class DungeonEventRewardDataOne : SavedBaseData
{
	public int ID;					// 報酬ID
	public int nCurNum;				// 現在のカウント
	public int nDstNum;				// 目標カウント
	public string Name;				// 報酬イベント名
	public int nDungeonID;			// 挑戦に必要なダンジョンID
	public int nRewardID;			// 報酬を決定するためのID (報酬系は1-10000)
	public int nConnectType;		// データが対応する型情報(DungeonEventRewardData.ConnectType)	// イベントの追加対応
	public int nConnectParam;		// データが対応するイベントの内部情報を管理するID	// イベントの追加対応

	public class NetworkData : NetworkData_Base
	{
		public int id;
		public int cur;
		public int dst;
		public string name;
		public int dungeon_id;
		public int reward_id;
		public int ct;			// イベントの追加対応
		public int cp;			// イベントの追加対応
	}
	
	public DungeonEventRewardDataOne(){
		ID = 0;
		nCurNum = 0;
		nDstNum = 0;
		Name = string.Empty;
		nDungeonID = 0;
		nRewardID = 0;
		nConnectType = 0;
		nConnectParam = 0;
	}

	public override bool isValid(){
		if(this == null || ID == 0){
			return false;
		}

		return true;
	}

	protected override SavedBaseData RWInside(DataRW data, object param){
		this.ID = data.RW_MSU(ID);
		this.nCurNum = data.RW_MSU(nCurNum);
		this.nDstNum = data.RW_MSU(nDstNum);
		this.Name = data.RW(Name);
		this.nDungeonID = data.RW_MSU(nDungeonID);
		this.nRewardID = data.RW_MSU(nRewardID);
		this.nConnectType = data.RW_MSU(nConnectType);
		this.nConnectParam = data.RW_MSU(nConnectParam);
		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data){
		var data = _data as NetworkData;
		
		this.ID = data.id;
		this.nCurNum = data.cur;
		this.nDstNum = data.dst;
		this.Name = data.name;
		this.nDungeonID = data.dungeon_id;
		this.nRewardID = data.reward_id;
		this.nConnectType = data.ct;
		this.nConnectParam = data.cp;
		return this;
	}

	public override NetworkData_Base CreateSendData(){
		var data = new NetworkData();
		
		data.id = this.ID;
		data.cur = this.nCurNum;
		data.dst = this.nDstNum;
		data.name = this.Name;
		data.dungeon_id = this.nDungeonID;
		data.reward_id = this.nRewardID;
		data.ct = this.nConnectType;
		data.cp = this.nConnectParam;
		return data;
	}
}
