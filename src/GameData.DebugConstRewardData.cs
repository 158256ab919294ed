/// <summary>
/// Loads the RewardData table for debug use when built and holds it until Release nulls it.
/// </summary>
public class DebugConstRewardData
{
	private const int nMaxDebugConstRewardData = 4096;
	private	ConstBaseDataArray<ConstRewardData>		__debugConstRewardData		= null;

	//---------------------------------------------------------------

	//!外部から書き換えられるとまずい
	public ConstBaseDataArray<ConstRewardData>		debugConstRewardData
	{
		get
		{
			return __debugConstRewardData;
		}
	}

	public	DebugConstRewardData()
	{
		Read();
	}

	private	void Read()
	{
		// Same read as the effect-name table but with a 4096-entry maximum.
		__debugConstRewardData	 = ConstBaseData.ReadNormal<ConstRewardData>(
					"RewardData",
					nMaxDebugConstRewardData,
					null,
					true,
					false
					);

	}

	private	void ReleaseOne<Type>( ref ConstBaseDataArray<Type> dataArray ) where Type : ConstBaseData, new()
	{
		if ( dataArray != null )
		{
			dataArray.Release();
			// Nulling through ref clears the field, so repeated Release calls do nothing.
			dataArray = null;
		}
	}


	//データの開放
	public	void Release()
	{
		ReleaseOne( ref __debugConstRewardData	);
	}
}
