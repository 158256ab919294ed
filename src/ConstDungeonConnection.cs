/// <summary> マスター通信データ用クラス </summary>
public class ConstDungeonConnection : ConstBaseData
{
	public ConstDungeonCategory	dungeon1
	{
		get
		{
			// Looks up the category again only when nDungeon1 has changed since the last read, and
			// otherwise returns the cached one; a value of zero or below gives null. For example,
			// setting 3 does one lookup, then repeated reads reuse it.
			if( nDungeon1 != __nDungeon1_bak )
			{
				__nDungeon1_bak	= nDungeon1;
				__dungeon1_bak	= nDungeon1 <= 0 ? null : ConstData.Instance.dungeonCategory[nDungeon1];
			}
			return( __dungeon1_bak );
		}
	}

	public ConstDungeonCategory	dungeon2
	{
		get
		{
			// Uses the same change-checked cache as dungeon1, keyed on nDungeon2.
			if( nDungeon2 != __nDungeon2_bak )
			{
				__nDungeon2_bak	= nDungeon2;
				__dungeon2_bak	= nDungeon2 <= 0 ? null : ConstData.Instance.dungeonCategory[nDungeon2];
			}
			return( __dungeon2_bak );
		}
	}

	public int nDungeon1;
	private int __nDungeon1_bak = 0;
	private ConstDungeonCategory __dungeon1_bak = null;

	public int nDungeon2;
	private int __nDungeon2_bak = 0;
	private ConstDungeonCategory __dungeon2_bak = null;

	protected override bool RW( DataRW data )
	{
		// These fields are read and written in the fixed order id, nDungeon1, nDungeon2, so this
		// order must match the data stream.
		id				= data.RW_MSU( id );
		nDungeon1		= data.RW_MSU( nDungeon1 );
		nDungeon2		= data.RW_MSU( nDungeon2 );
		return ( true );
	}
}
