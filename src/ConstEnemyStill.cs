/// <summary>
/// Display data for one enemy image: race, hit size, HP bar offset, scales, station effect with its
/// type and offsets, face IDs, and display and destroy types. Several ints are stored in hundredths
/// and exposed as floats, so 150 gives 1.5; nStationEffectScale starts at 100 until read. race and
/// stationEffect look up their ConstData.Instance table only when the ID differs from the one
/// cached with the last result, and an ID of 0 or below gives null. RW reads fields in a fixed
/// order, and a nStillID of 0 falls back to the record's own id.
/// </summary>
public class ConstEnemyStill : ConstBaseData
{
	public enum StationEffectType
	{
		Normal = 0,
		Front,
		Back,
		Aura,
	}

	public enum DestroyType
	{
		Normal = 0,
		Effect,
	}
	
	public enum DispType
	{
		Normal = 0,
		InsideBG,
	}

	private int nRace;
	
	//====================================
	private int __nRace_bak;
	private ConstEnemyRace __race_bak;
	
	public ConstEnemyRace race	{
		get
		{
			if( this.nRace != this.__nRace_bak )
			{
				this.__nRace_bak = this.nRace;
				this.__race_bak = this.nRace <= 0 ? null : ConstData.Instance.enemyRace[ this.nRace ];
			}
			return this.__race_bak;
		}
	}
	//====================================

	/// <summary>
	/// 当たり判定
	/// </summary>
	public EnemySize nSize	{ get; set; }
	
	/// <summary>
	/// HPバー位置
	/// </summary>
	public int nHPBarOffset;
	
	private int nEffectScale;

	/// <summary>
	/// スケール
	/// </summary>
	public float		fEffectScale
	{
		get  { return (float)nEffectScale * 0.01f; }
	}
	
	
	private int nScale;

	/// <summary>
	/// スケール
	/// </summary>
	public float		fScale
	{
		get  { return (float)nScale * 0.01f; }
	}

	/// <summary>
	/// 使用する立ち絵のID
	/// </summary>
	public int nStillID;

	private int nStationEffectID;
	
	//========================================
	private int __nStationEffectID_bak;
	private ConstEffectResource __stationEffect_bak;
	
	public ConstEffectResource stationEffect {
		get
		{
			if( this.nStationEffectID != this.__nStationEffectID_bak )
			{
				this.__nStationEffectID_bak = this.nStationEffectID;
				this.__stationEffect_bak = this.nStationEffectID > 0 ?　ConstData.Instance.effectResource[this.nStationEffectID]　: null ;
			}
			return this.__stationEffect_bak;
		}
	}
	//========================================
	
	/// <summary>
	/// 型(0:通常　1:前面 2:後面　3：オーラ)
	/// </summary>
	public int nStationEffectType;
	
	private int nStationEffectOffsetX;

	/// <summary>
	/// 立ち絵のエフェクト表示位置のオフセット
	/// </summary>
	public float		fStationEffectOffsetX
	{
		get  { return (float)nStationEffectOffsetX * 0.01f; }
	}

	private int nStationEffectOffsetY;

	/// <summary>
	/// 立ち絵のエフェクト表示位置のオフセット
	/// </summary>
	public float		fStationEffectOffsetY
	{
		get  { return (float)nStationEffectOffsetY * 0.01f; }
	}

	private int nStationEffectScale = 100;
	
	/// <summary>
	/// 立ち絵のエフェクトの大きさ
	/// </summary>
	public float		fStationEffectScale
	{
		get  { return (float)nStationEffectScale * 0.01f; }
	}
	
	public int[] nFaceID = new int[ 8 ];
	
	/// <summary>
	/// 立ち絵消滅タイプ
	/// </summary>
	public int nDispType;
	public int nDestroyType;
	public int nDestroyTypeParam;

	protected override bool RW( DataRW data )
	{
		this.id = data.RW_MSU( this.id );
		this.nRace = data.RW_MSU( this.nRace );
		this.nSize = (EnemySize)data.RW_MS( (uint)this.nSize );
		this.nHPBarOffset = data.RW_MS( this.nHPBarOffset );
		this.nEffectScale = data.RW_MSU( this.nEffectScale );
		this.nScale = data.RW_MSU( this.nScale );
		
		this.nStillID = data.RW_MSU( this.nStillID );
		if( this.nStillID == 0 )
		{
			this.nStillID = this.id;
		}
		
		this.nStationEffectID = data.RW_MSU( this.nStationEffectID );
		this.nStationEffectType = data.RW_MSU( this.nStationEffectType );
		this.nStationEffectOffsetX = data.RW_MS( this.nStationEffectOffsetX );
		this.nStationEffectOffsetY = data.RW_MS( this.nStationEffectOffsetY );
		this.nStationEffectScale = data.RW_MSU( this.nStationEffectScale );
		
		for( int i = 0; i < this.nFaceID.Length; i++ )
		{
			this.nFaceID[i] = data.RW_MSU( this.nFaceID[i] );
		}
		
		this.nDispType = data.RW_MSU( this.nDispType );
		this.nDestroyType = data.RW_MSU( this.nDestroyType );
		this.nDestroyTypeParam = data.RW_MSU( this.nDestroyTypeParam );

		return true;
	}
}
