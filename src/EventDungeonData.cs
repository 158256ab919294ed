#if BUILD_TYPE_DEBUG
using UnityPrintLog;
#endif

public class EventDungeonData : SavedBaseData
{
	public const int MAX_EVENT_DUNGEON = 32;

	public class NetworkData : NetworkData_Base
	{
		public EventDungeonDataOne.NetworkData[] ds;
	}

	public EventDungeonData() : base(){
		this.dungeons = new EventDungeonDataOne[MAX_EVENT_DUNGEON];
	}

	public EventDungeonDataOne[] dungeons { get; set; }

	protected override SavedBaseData RWInside(DataRW data, object param){
		this.dungeons = this.dungeons.RW(data, param, -1, true, true);
		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data){
		var data = _data as NetworkData;
		this.dungeons = this.dungeons.RecieveData(data.ds);
		return this;
	}

	public override NetworkData_Base CreateSendData(){
		var data = new NetworkData();
		data.ds = this.dungeons.CreateSendData<EventDungeonDataOne, EventDungeonDataOne.NetworkData>();
		return data;
	}

	public EventDungeonDataOne GetData(int nID){
		for(int i = 0;i < this.dungeons.Length;i++){
			if(this.dungeons[i] != null){
				if(this.dungeons[i].nEventID == nID){
					return this.dungeons[i];
				}
			}
		}
		return null;
	}
}
