/*
 * Holds one enemy group used by dungeon levels: the per-line enemy limits, the boss count and one
 * array of enemy entries per line. Text data lists up to MAX_ENEMY entries in a single sequence.
 * RW distributes them into the Front, Middle and Back arrays by each entry's line and tags the
 * first bossNum entries as bosses with bit 16, which the assault race ranking reads. Binary data
 * stores the three arrays directly.
 */
using UnityEngine;

public class ConstDungeonEnemyList : ConstBaseData
{
	public const int MAX_ENEMY = 30;				// 編成可能敵最大数
	
	/// <summary>
	/// 出現ランク毎の最大敵数
	///	eLINE_TYPE順
	/// </summary>
	public int[] lineMax { get; set; }
	
	/// <summary>
	/// ボス出現数
	/// </summary>
	public int bossNum { get; set; }
	
	
	/// <summary>
	/// 詳細データ
	/// </summary>
	public ConstStructArray<ConstDungeonEnemyDetail>[] detail { get; set; }

	public ConstDungeonEnemyList()
	{
		lineMax	= new int[(int)EnemyLine.Num];
		
		detail	= new ConstStructArray<ConstDungeonEnemyDetail>[ (int)EnemyLine.Num ];
		for( int i = 0; i < (int)EnemyLine.Num; i++ )
		{
			detail[i] = new ConstStructArray<ConstDungeonEnemyDetail>();
		}
	}
	
	protected override bool RW( DataRW data )
	{
		
		id = (int)data.RW_MS( (uint)id );			// ID
		
		lineMax[ (int)EnemyLine.Front	] = data.RW_MS( (ushort)lineMax[ (int)EnemyLine.Front	] );		// Line1の登載可能数
		lineMax[ (int)EnemyLine.Middle	] = data.RW_MS( (ushort)lineMax[ (int)EnemyLine.Middle	] );		// Line2の登載可能数
		lineMax[ (int)EnemyLine.Back	] = data.RW_MS( (ushort)lineMax[ (int)EnemyLine.Back	] );		// Line3の登載可能数
		bossNum = (int)data.RW_MS( (uint)bossNum );		// ボス敵出現数

		if( data.isString == true )
		{
			ConstStructArray<ConstDungeonEnemyDetail> temp = new ConstStructArray<ConstDungeonEnemyDetail>();
			temp.RW( data, MAX_ENEMY );

			for( int i = 0; i < (int)EnemyLine.Num; i++ )
			{
				// Every line gets MAX_ENEMY slots. Unused slots keep default entries with enemyID
				// 0, which isValid treats as empty.
				this.detail[ i ].Alloc( MAX_ENEMY );
			}

			int[] lineCount = new int[(int)EnemyLine.Num];
			lineCount.Fill( 0, 0 );
			
			// lineが値が入っているものは分けてしまう
			for( int i = 0; i < temp.Length; i++ )
			{
				EnemyLine line = (EnemyLine)temp[i].line;
				if( line != EnemyLine.Invalid )
				{
					if( line != EnemyLine.Front 
						&& line != EnemyLine.Middle 
						&& line != EnemyLine.Back )
					{
						Debug.LogError( "Invalid EnemyLine ID=" + this.id.ToString() + ", Line=" + ((int)line).ToString() );
						return false;
					}
					else
					{
						// i is the position in the whole source list, skipped rows included, so
						// bossNum counts rows from the top. The flag is set on the copy after line
						// was taken, so it does not change which array the entry goes into.
						if( i < bossNum )
						{
							ConstDungeonEnemyDetail data2 = temp[i];
							data2.line |= 16;
							temp[i] = data2;
						}
						
						this.detail[ (int)line ][ lineCount[(int)line] ] = temp[ i ];
						lineCount[ (int)line ]++;
					}
				}
			}
		}
		else
		{
			for( int i = 0; i < (int)EnemyLine.Num; i++ )
			{
				this.detail[ i ].RW( data, MAX_ENEMY );
			}
		}		

		return true;
	}
}

/// <summary>
/// 敵の詳細なデータ
/// </summary>
public struct ConstDungeonEnemyDetail : ConstStructInterface
{
	public ushort enemyID;		// 敵ID
	public ushort level;			// レベル	
	public short line;	// 登載列
	public ushort horizon;		// 初期横位置(LeftからRigthへ)
	public ushort rate;		// 出現率

	public bool RW( DataRW data )
	{
		enemyID = data.RW_MS( enemyID );		// 敵のID
		level = data.RW_MS( level );		// レベル
		// The stored value counts lines from 1. Reading subtracts 1, so a stored 1 becomes 0 and a
		// stored 0 becomes -1.
		line = (short)( data.RW_MS( (short)(line+1) ) - 1 );		// ラインは内部では-1なので +1 -1する
		horizon = data.RW_MS( horizon );	// 初期位置
		rate = data.RW_MS( rate );		// 出現率
		
		return true;
	}
	
	public bool isValid()
	{
		return (enemyID!=0)?true:false;
	}
};
