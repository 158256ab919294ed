/*
 * Holds one mission list (normal, weekly or limited) that is filled from network data and filtered
 * by server time whenever it is read. RecieveData merges incoming missions into a fixed-size array
 * and sets or clears the list's end time. The indexer and Length hide the whole list once server
 * time passes that end time. The indexer also hides empty slots and limited missions that have not
 * started. The counting methods walk the list through the indexer.
 */
using System;

public class MissionData : SavedBaseData
{
	public class NetworkData : SavedBaseData.NetworkData_Base
	{
		public MissionDataOne.NetworkData[] ms;
		public NetworkDateTime.NetworkData et;
	}
	
	public enum Type
	{
		Normal	= 0,
		Weekly	= 1,
		Limited	= 2,
	}

	public MissionData(Type type = Type.Normal)
	{
		// Fixed capacity of 512 slots, or 1028 for Limited, and incoming missions are merged into
		// it.
		int nSize = 512;
		if(type == Type.Limited)
		{
			nSize = 1028;
		}
		missionData = new MissionDataOne[nSize];
		endTime = null;
		eType = type;
	}

	public MissionDataOne this[int index]
	{
		get
		{
			if(endTime != null)
			{
				// Past the end time the whole list reads as empty, and a null endTime means there
				// is no limit.
				if(NetworkDateTime.ServerTimeNow > endTime.Actual)
				{
					return null;
				}
			}
			
			if(missionData == null)
			{
				return null;
			}
			
			if(index >= missionData.Length)
			{
				return null;
			}
			
			MissionDataOne ret = missionData[index];
			if(ret == null)
			{
				return null;
			}
			
			// The list's type is written onto the returned mission on every read, and weekly
			// missions also get the list's endTime.
			ret.eType = eType;
			
			// 限定ミッションの場合には開始時間を確認する。
			if(eType == Type.Limited)
			{
				// A limited mission whose start time is still ahead is hidden as if absent.
				if(NetworkDateTime.ServerTimeNow < ret.startTime.Actual)
				{
					return null;
				}
			}
			if(eType == Type.Weekly && endTime != null){
				ret.endTimeWeekly = endTime;
			}
			return ret;
		}
	}

	public int Length
	{
		get
		{
			if(endTime != null)
			{
				if(NetworkDateTime.ServerTimeNow > endTime.Actual)
				{
					return 0;
				}
			}

			if(missionData == null)
			{
				return 0;
			}
			// This is the capacity, not the number of missions, so callers must expect null from
			// the indexer.
			return missionData.Length;
		}
	}

	public override bool isValid()
	{
		return !(this == null);
	}

	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		// Nothing is read or written, so this list plays no part in local save data.
		return this;
	}

	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
	{
		NetworkData data = _data as NetworkData;
		// _data must be a NetworkData or data is null and this line throws. A missing ms keeps the
		// current missions.
		if(data.ms != null)
		{
			missionData = SavedBaseDataExtension.RecieveData(missionData, data.ms);
		}


		// Unlike ms, a missing et clears the end time, which removes the expiry.
		if(data.et != null)
		{
			endTime = new NetworkDateTime();
			endTime.RecieveData(data.et);
		}
		else
		{
			endTime = null;
		}

		return this;
	}

	public int GetCompleteNum()
	{
		int i;
		int ret = 0;
		// An expired list counts 0, and hidden or empty slots are skipped.
		for(i=0; i<Length; ++i)
		{
			MissionDataOne data = this[i];
			if(data == null)
			{
				continue;
			}
			if(data.isComplete())
			{
				ret++;
			}
		}

		return ret;
	}

	public int GetRewardReceivedNum()
	{
		int i;
		int ret = 0;
		for(i=0; i<Length; ++i)
		{
			MissionDataOne data = this[i];
			if(data == null)
			{
				continue;
			}
			if(data.isGetReward)
			{
				ret++;
			}
		}
		
		return ret;
	}

	public int GetTotalMissionNumber()
	{
		int i;
		int ret = 0;
		for(i=0; i<Length; ++i)
		{
			MissionDataOne data = this[i];
			if(data == null)
			{
				continue;
			}
			ret++;
		}
		
		return ret;
	}

	private MissionDataOne[] missionData;
	public NetworkDateTime endTime;
	
	private Type eType;
}
