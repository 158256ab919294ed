/// <summary>
/// Base for data that saves and loads itself through DataRW. RW opens a sub-block and, depending on
/// data.isWrite, routes to RWInsideWrite or RWInsideRead, both of which default to RWInside, which
/// subclasses override to handle their fields in one shared order. A read that gets no sub-block
/// returns null. The network hooks return this or null unless overridden.
/// </summary>
public abstract class SavedBaseData : GameDataBase
{
	protected	SavedBaseData	()	{ }

	public virtual bool isValid()
	{
		return (this == null) ? false : true;
	}

	public SavedBaseData RW(DataRW data, object param = null)
	{
		SavedBaseData ret = this;
		if(data.isWrite)
		{
			DataRW subData = data.CreateSub();
			if(this != null) RWInsideWrite(subData, param);
			subData.FinishSub();
		}
		else
		{
			DataRW subData = data.CreateSub();
			if(subData != null) ret = RWInsideRead(subData, param);
			else ret = null;
		}
		return ret;
	}
	protected virtual SavedBaseData RWInsideWrite(DataRW data, object param)
	{
		return RWInside(data, param);
	}
	protected virtual SavedBaseData RWInsideRead(DataRW data, object param)
	{
		return RWInside(data, param);
	}
	protected virtual SavedBaseData RWInside(DataRW data, object param)
	{
		//base
		return this;
	}
	
	public virtual SavedBaseData RecieveData(NetworkData_Base data)
	{
		return this;
	}
	public virtual NetworkData_Base CreateSendData()
	{
		return null;
	}
	
	public class NetworkData_Base
	{
	}
}
