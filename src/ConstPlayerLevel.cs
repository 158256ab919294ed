/// <summary>
/// Level record: an ID and its experience value, read and written in that order.
/// </summary>
public class ConstPlayerLevel : ConstBaseData
{
	public ConstPlayerLevel()
	{
		unExp = 0;
	}

	public uint unExp
	{
		get;
		set;
	}

	protected override bool RW (DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		unExp = data.RW_MS(unExp);
		return true;
	}
}
