/// <summary>
/// Decodes each dungeon's best clear rank from GameFlags bits in one of three layouts. A positive
/// m_nBitLength selects packed values of that width per dungeon ID. Otherwise the first four bits
/// name the layout: 0 uses eight bits per dungeon, where the first set bit i gives rank i + 1; 1
/// uses a four-bit value. Any rank other than None counts as cleared.
/// </summary>
public class DungeonClearFlag : GameFlags
{
	public DungeonClearFlag( int nMax = 0 ) : base( nMax ) {}

	private int     GetVersion()
	{
		if( 0 < m_nBitLength ) return 2;	/// ダンジョン最大クリアランク領域追加によるパック方式追加
		return GetValue( 0, 4 );
	}

	public bool		IsDungeonClear( int nDungeonID )
	{
		return ( GetDungeonClearRank( nDungeonID ) != BattleRank.None );
	}

	public BattleRank	GetDungeonClearRank( int nDungeonID )
	{
		BattleRank rank = BattleRank.None;

		int version = GetVersion();

		switch( version )
		{
		case 0:
			for( int i = 0; i < 8; i++ )
			{
				if( isSet( nDungeonID * 8 + i ) )
				{
					rank = (BattleRank)(i + 1);
					break;
				}
			}
			break;

		case 1:
			rank = (BattleRank)GetValue( nDungeonID, 4 );
			break;

		case 2:
			rank = (BattleRank)GetValue( nDungeonID, m_nBitLength );
			break;
		}

		return rank;
	}
}
