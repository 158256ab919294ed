/*
 * Describes one enemy type: name, image and colour IDs, scale, rank, base HP, attack and speed,
 * passive skill IDs, behaviour data and reading. Stats at a given level come from one integer
 * growth formula, and passive lookups resolve IDs through ConstData.Instance.passiveSkill. In text
 * data each enemy names its parent, and SetupCsv then inverts these links over the whole array so
 * each parent holds its children's indices. CreateDummy builds a placeholder with 100 for scale
 * and every base stat.
 */
using System.Collections;

public class ConstEnemyData : ConstBaseData
{
	public const int MAX_PASSIVE = 8;
	public const int MAX_HIDDEN_PASSIVE = 4;

	/// <summary>
	/// 名前
	/// </summary>
	public string name { get; set; }

	/// <summary>
	/// 立ち絵参照番号
	/// </summary>
	public int nImageID { get; set; }

	/// <summary>
	/// 色変え番号
	/// </summary>
	public int nColorID { get; set; }

	private int nScale;
	/// <summary>
	/// 大きさ
	/// </summary>
	public float	fScale
	{
		// nScale is stored in hundredths, so 100 gives 1.0.
		get { return (float)nScale * 0.01f; }
	}
	
	/// <summary>
	/// 登場時エフェクト
	/// </summary>
	public int nAppearEffect { get; set; }

	/// <summary>
	/// ランク
	/// </summary>
	public int nRank { get; set; }

	/// <summary>
	/// 基礎HP
	/// </summary>
	public int nBaseHP { get; set; }
	
	/// <summary>
	/// 基礎攻撃力
	/// </summary>
	public int nBaseAttack { get; set; }

	/// <summary>
	/// 基礎素早さ
	/// </summary>
	public int nBaseSpeed { get; set; }
	
	/// <summary>
	/// 子へのリンク
	/// </summary>
	public int[] nChildList { get; set; }
	
	/// <summary>
	/// 親へのリンク
	/// </summary>
	private int nParent
	{
		// The parent link lives in nChildList: the setter replaces it with a one-element array and
		// the getter reads element 0. It means the parent only until SetupCsv rewrites the list.
		get { return ( nChildList == null ) ? 0 : nChildList[ 0 ]; }
		set
		{
			nChildList = new int[1];
			nChildList[0] = value;
		}
	}

	/// <summary>
	/// 性格
	/// </summary>
	public EnemyAlgo algo
	{
		get { return __algo; }
		set { __algo = value; }
	}

	private EnemyAlgo __algo = new EnemyAlgo();
	
	public int nHPBarOffset
	{
		get
		{
			// Looked up in the still table on every call, keyed by nImageID.
			return ConstData.Instance.enemyStill[ this.nImageID ].nHPBarOffset;
		}
	}

	public ConstPassiveSkill passive( int nIndex )
	{
		// An out-of-range index or an ID of 0 gives null instead of a skill.
		if( nIndex >= 0 && nIndex < MAX_PASSIVE && passiveID[nIndex] > 0 )
		{
			return ConstData.Instance.passiveSkill[ passiveID[nIndex] ];
		}
		else
		{
			return null;
		}
	}
	
	public ConstPassiveSkill passiveHidden( int nIndex )
	{
		if( nIndex >= 0 && nIndex < MAX_HIDDEN_PASSIVE && passiveHiddenID[nIndex] > 0 )
		{
			return ConstData.Instance.passiveSkill[ passiveHiddenID[nIndex] ];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// ダンジョン内専用スキルID
	/// </summary>
	public int nDungeonPassiveID { get; private set; }

	private int[] passiveID;					// 持っているスキル
	private int[] passiveHiddenID;				// 持っているスキル

	/// <summary>
	/// ゲーム中に使用するふりがな
	/// </summary>
	public string rubi { get; set; }

	//------------------------------

	public ConstEnemyData()
	{
		name = string.Empty;
		nImageID = 0;
		nColorID = 0;
		nScale = 0;
		nAppearEffect = 0;
		nRank = 0;
		nBaseHP = 0;
		nBaseAttack = 0;
		nBaseSpeed = 0;
		nChildList = null;

		passiveID = new int[MAX_PASSIVE];
		passiveID.Fill( 0, 0 );
		
		passiveHiddenID = new int[MAX_HIDDEN_PASSIVE];
		passiveHiddenID.Fill( 0, 0 );
		
		nDungeonPassiveID = 0;
		
		rubi = string.Empty;
	}

	// 基礎能力
	private int GetParamFromLevel( int nBase, int nLevel )
	{
		// Integer growth of 12% of the base per level above 1, with multiplication before
		// division. Example: base 100 at level 11 gives 100 + 100*10*3/25 = 220, and level 1 gives
		// the base.
		return nBase + ( nBase * ( nLevel - 1 ) * 3 / 25 );
	}

	/// <summary>
	/// 最大ステータスの取得
	/// </summary>
	public int GetMaxHP( int nLevel )
	{
		return GetParamFromLevel( nBaseHP, nLevel );
	}
	
	public int GetAttack( int nLevel )
	{
		return GetParamFromLevel( nBaseAttack, nLevel );
	}
	
	public int GetSpeed( int nLevel )
	{
		return GetParamFromLevel( nBaseSpeed, nLevel );
	}

	protected override bool RW( DataRW data )
	{
		id = (int)data.RW_MS( (uint)id );

		name = data.RW( name );
		nImageID = data.RW_MSU( nImageID );
		nColorID = data.RW_MSU( nColorID );
		nScale = data.RW_MSU( nScale );
		nAppearEffect = data.RW_MSU( nAppearEffect );
		nRank = data.RW_MSU( nRank );
		nBaseHP = data.RW_MSU( nBaseHP );
		nBaseAttack = data.RW_MSU( nBaseAttack );
		nBaseSpeed = data.RW_MSU( nBaseSpeed );
		
		// Only text reading takes a single parent column; binary data and writing carry the full
		// child array.
		if( data.isRead && data.isString == true )
		{
			nParent = data.RW_MSU( nParent );
		}
		else
		{
			nChildList = data.RWArray_MS2( nChildList );
		}
		
		for( int i = 0; i < MAX_PASSIVE; i++ )
		{
			passiveID[i] = data.RW_MSU( passiveID[i] );
		}
		
		algo.algo.RW( data, EnemyAlgo.ALGO_MAX );
		
		rubi = data.RW( rubi );
		
		for( int i = 0; i < MAX_HIDDEN_PASSIVE; i++ )
		{
			passiveHiddenID[i] = data.RW_MSU( passiveHiddenID[i] );
		}
		
		nDungeonPassiveID = data.RW_MSU( nDungeonPassiveID );

		return true;
	}
	
	public static ConstEnemyData CreateDummy( int _id, int _nImageID, int _nColorID = 0 )
	{
		ConstEnemyData Result = new ConstEnemyData();
		Result.id = _id;
		Result.name = string.Format( "Dummy{0}", _id );
		Result.nImageID = _nImageID;
		Result.nColorID = _nColorID;
		Result.nScale = 100;
		Result.nRank = 1;
		Result.nBaseHP = 100;
		Result.nBaseAttack = 100;
		Result.nBaseSpeed = 100;
		Result.nParent = 0;
		Result.nChildList = null;
		for( int i = 0; i < ConstEnemyData.MAX_PASSIVE; i++ )
		{
			Result.passiveID[i] = 0;
		}
		Result.rubi = string.Empty;
		for( int i = 0; i < ConstEnemyData.MAX_HIDDEN_PASSIVE; i++ )
		{
			Result.passiveHiddenID[i] = 0;
		}
		Result.nDungeonPassiveID = 0;
		return Result;
	}

	/// <summary>
	/// CSVセットアップ完了後の呼び出し
	/// </summary>
	public override bool SetupCsv( ConstBaseData[] param )
	{
		ConstEnemyData[] enemy	= param as ConstEnemyData[];
		if( enemy == null || enemy.Length <= 0 )
		{
			return false;
		}
		
		ArrayList[] childList	= new ArrayList[ enemy.Length ];
		childList.Clear();
		
		
		
		// This first pass must finish before the second, because the second overwrites nChildList,
		// which is where nParent is read from.
		for( int i = 0; i < enemy.Length; i++ )
		{
			if( enemy[i] != null && enemy[i].isValid() && enemy[i].nParent > 0 )
			{
				int p = enemy[i].nParent;
				// Parent IDs serve as indices into this array. A parent that is out of range or
				// invalid drops the link without any error.
				if( enemy[i].nParent < enemy.Length
					&& enemy[p] != null && enemy[p].isValid() == true )
				{
					if( childList[ p ] == null )
					{
						childList[ p ] = new ArrayList();
					}
					childList[ p ].Add( i );
				}
			}
		}
		
		for( int i = 0; i < enemy.Length; i++ )
		{
			if( enemy[i] != null && enemy[i].isValid() == true )
			{
				if( childList[ i ] != null && childList[ i ].Count > 0 )
				{
					enemy[i].nChildList = new int[ childList[ i ].Count ];
					for( int j = 0; j < childList[ i ].Count; j++ )
					{
						// Children appear in ascending index order because the first pass walks
						// the array upward.
						enemy[i].nChildList[j] = (int)childList[ i ][ j ];
					}
				}
				else
				{
					// An enemy with no children also loses its parent link here, leaving
					// nChildList null.
					enemy[i].nChildList = null;
				}
			}
		}
		return true;
	}
}
