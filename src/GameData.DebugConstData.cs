/// <summary>
/// Loads the debug effect resource name table when built and keeps it until Release; after Release
/// the property returns null.
/// </summary>
public class DebugConstData
{
	private const int nMaxDebugEffectResourceName = 2048;
	private	ConstBaseDataArray<ConstDebugEffectResourceName>		__debugEffectResourceName		= null;

	//---------------------------------------------------------------

	//!外部から書き換えられるとまずい
	public ConstBaseDataArray<ConstDebugEffectResourceName>		debugEffectResourceName
	{
		get
		{
			return __debugEffectResourceName;
		}
	}

	public	DebugConstData()
	{
		Read();
	}

	private	void Read()
	{
		// Reads the table named _DebugEffectResourceName, passing 2048 as its entry maximum.
		__debugEffectResourceName	 = ConstBaseData.ReadNormal<ConstDebugEffectResourceName>(
					"_DebugEffectResourceName",
					nMaxDebugEffectResourceName,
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
			// Taking the field by ref lets the field itself be nulled, so a second Release does
			// nothing.
			dataArray = null;
		}
	}


	//データの開放
	public	void Release()
	{
		ReleaseOne( ref __debugEffectResourceName		);
	}
}
