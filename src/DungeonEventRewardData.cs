using System;

#if BUILD_TYPE_DEBUG
using UnityPrintLog;
#endif

public class DungeonEventRewardData : SavedBaseData
{
	public enum ConnectType
	{
		None = 0,
		DungeonMap,
		EventDungeonDetail,
	}

	public const int MAX_DUNGEON_EVENT_REWARD = 100;

	public class NetworkData : NetworkData_Base
	{
		public DungeonEventRewardDataOne.NetworkData[] rs;
	}

	public DungeonEventRewardData() : base(){
		this.rewards = new DungeonEventRewardDataOne[MAX_DUNGEON_EVENT_REWARD];
	}

	public DungeonEventRewardDataOne[] rewards { get; set; }

	protected override SavedBaseData RWInside(DataRW data, object param){
		this.rewards = this.rewards.RW(data, param, -1, true, true);
		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data){
		var data = _data as NetworkData;
		this.rewards = this.rewards.RecieveData(data.rs);
		return this;
	}

	public override NetworkData_Base CreateSendData(){
		var data = new NetworkData();
		data.rs = this.rewards.CreateSendData<DungeonEventRewardDataOne, DungeonEventRewardDataOne.NetworkData>();
		return data;
	}

	public bool IsExistValidID(){
		foreach(DungeonEventRewardDataOne one in this.rewards){
			if(one != null && one.isValid()){
				return true;
			}
		}
		return false;
	}

	public bool TypeIDExists(ConnectType type, int id){
		return System.Array.Exists<DungeonEventRewardDataOne>(this.rewards, x => x != null && x.nConnectType == (int)type && x.nConnectParam == id);
	}

	public bool IsCount(int nDungeonID, int nCount){
		foreach(DungeonEventRewardDataOne one in this.rewards){
			if(one != null && one.isValid()){
				if(one.nDungeonID == nDungeonID){
					if (one.nCurNum >= nCount) {
						return true;
					} else {
						return false;
					}
				}
			}
		}
		return false;
	}

	public DungeonEventRewardDataOne GetOne(int nID)
	{
		foreach( DungeonEventRewardDataOne one in this.rewards )
		{
			if( one != null && one.isValid() )
			{
				if( one.ID == nID )
				{
					return one;
				}
			}
		}
		return null;
	}
}
