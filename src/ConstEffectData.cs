/*
 * Loads effect tables through DataRW and links them by id into ConstData.Instance tables: a
 * conversion entry points to an effect; an effect points to a resource, a sound and an optional
 * custom motion; a sequence is a list of effect steps. Each RW call passes its fields through data
 * in a fixed order. ConstEffectData and ConstEffectSequence finish RW by calling their Setup, so
 * the float tables built from the stored integers are ready as soon as a record is loaded. Stored
 * times, pivots and scales are integers in hundredths, so 150 becomes 1.5.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Maps its own id to an effect data id; the resource id and sound are looked up through that
/// effect each time they are read.
/// </summary>
public class ConstEffectConversionTable : ConstBaseData
{
	public ConstEffectConversionTable()
	{
		nEffectDataID = 0;
	}
	
	public int nEffectDataID {
		get;
		set;
	}
	public int nEffectResourceID {
		get {
			// A missing or non-positive effect id, or an empty table slot, gives resource id 0.
			if ( nEffectDataID > 0 ) {
				ConstEffectData cdata = ConstData.Instance.effectData[nEffectDataID];
				if ( cdata != null ) {
					return cdata.nEffectID;
				}
			}
			
			return 0;
		}
	}
	public ConstSEResource nEffectSE {
		get {
			// Returns null in the same cases. Otherwise it returns the effect's sound, which a
			// custom effect can override.
			if ( nEffectDataID > 0 ) {
				ConstEffectData cdata = ConstData.Instance.effectData[nEffectDataID];
				if ( cdata != null ) {
					return cdata.se;
				}
			}
			
			return null;
		}
	}

	protected override bool RW (DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		nEffectDataID = (int)data.RW_MS((uint)nEffectDataID);
		
		return true;
	}
}

public class ConstEffectData : ConstBaseData
{
	public enum DispMethod
	{
		None = 0,	// nuLL
		Normal,		// １地点に出して終了する
		Target,		// １地点に出して、アニメーション終了で次に移動する
		Self,		// 子どもになり、INa要素の場所に出力する
		Rotation,	// 回転させる（倍率x:通常１）
		Center,		// MapCenter
		Rotation2,	// Rotationを横にしただけ
		Custom,		// 独自処理
	};
	
	public enum DispType
	{
		None = 0,	// nuLL

		//------
		Global,		// 全画面
		Local,
	};

	public ConstEffectData()
	{
		dispTimeSetupData = new DispTimeSetupData[nMaxDispTime];
	}

	public int nEffectID {
		get;
		set;
	}
	public DispMethod eDispMethod {
		get;
		set;
	}
	public DispType eDispType {
		get;
		set;
	}
	
	/// <summary>
	/// Raw stored values in hundredths; RW turns them into pivot, so a stored 50 becomes 0.5.
	/// </summary>
	short pivotX;
	short pivotY;
	public Vector2 pivot {
		get;
		set;
	}
	
	public enum ClipType
	{
		Local = 0,
		Global,
	};
	public ClipType clipType {
		get;
		set;
	}

	/// <summary>
	/// Raw stored values in hundredths; RW turns them into scale, so a stored 100 becomes 1.0.
	/// </summary>
	ushort scaleX;
	ushort scaleY;
	public Vector2 scale {
		get;
		set;
	}

	public int nRotation {
		get;
		set;
	}
	
	//エフェクトのキー時間、部分的にキー時間に対しての割合を指定して再生させたい時用マルチ再生

	public const int nMaxDispTime = 10;

	/// <summary>
	/// Raw timing entry as stored: dispTime is in hundredths and dispRate is a relative weight.
	/// Setup turns these into DispTimeData.
	/// </summary>
	[System.Serializable]
	public struct DispTimeSetupData
	{
		public int dispTime;
		public int dispRate;
	};
	
	/// <summary>
	/// Always nMaxDispTime entries long, because RW reads every slot.
	/// </summary>
	public DispTimeSetupData[] dispTimeSetupData;
	
	public struct DispTimeData
	{
		public float dispTime;
		public float dispRate;
	};

	/// <summary>
	/// Null until Setup first runs. After that it holds only the counted entries, with times scaled
	/// by 0.01 and rates summing to 1.
	/// </summary>
	public DispTimeData[] dispTimeData = null;

	/// <summary>
	/// Entry 0 is always counted. Further entries are counted while dispTime strictly increases.
	/// For times {0, 50, 120, 0, …} with rates {1, 1, 2}, three entries are used: times 0, 0.5 and
	/// 1.2 with shares 0.25, 0.25 and 0.5.
	/// </summary>
	public void Setup()
	{
		// 設定の数を数える
		int nSetupNum = 1;
		for(;nSetupNum<nMaxDispTime;++nSetupNum) {
			// A trailing zero slot stops the count, because it is not larger than the entry before
			// it.
			if ( dispTimeSetupData[nSetupNum].dispTime <= dispTimeSetupData[nSetupNum-1].dispTime ) {
				break;
			}
		}

		// 作るべきデータ数が変化している場合には作りなおす
		if ( dispTimeData==null || dispTimeData.Length != nSetupNum ) {
			// The array is rebuilt only when the count changes; otherwise the existing one is
			// overwritten in place.
			dispTimeData = new DispTimeData[nSetupNum];
		}
		
		// 率をすべて足してみる
		int nSetupTotalRate = 0;
		for(int i=0;i<dispTimeData.Length;++i) {
			nSetupTotalRate += dispTimeSetupData[i].dispRate;
		}
		// 実際の値に反映させてみる
		for(int i=0;i<dispTimeData.Length;++i) {
			dispTimeData[i].dispTime = dispTimeSetupData[i].dispTime * 0.01f;

			if ( nSetupTotalRate > 0 ) {
				dispTimeData[i].dispRate = (float)dispTimeSetupData[i].dispRate / (float)nSetupTotalRate;
			} else {
				// When every weight is zero, the counted entries share equally: three entries get
				// one third each.
				dispTimeData[i].dispRate = 1.0f / dispTimeData.Length;
			}
		}
	}
	
	
	public bool isMultiDisp {
		get;
		set;
	}

	// エフェクト数
	public int nMultiDisp_NumMin {
		get;
		set;
	}
	public int nMultiDisp_NumMax {
		get;
		set;
	}
	// 再生全体時間
	public int nMultiDisp_TotalTime {
		get;
		set;
	}
	/// <summary>
	/// Float view of the stored hundredths. The setter rounds half up for non-negative input: 1.236
	/// gives 124 and 1.234 gives 123.
	/// </summary>
	public float fMultiDisp_TotalTime {
		get {
			return (float)nMultiDisp_TotalTime * 0.01f;
		}
		set {
			nMultiDisp_TotalTime = (int)(value * 100.0f + 0.5f);
		}
	}

	// 開始オフセット時間
	public int nMultiDisp_StartOffset {
		get;
		set;
	}
	public float fMultiDisp_StartOffset {
		get {
			return (float)nMultiDisp_StartOffset * 0.01f;
		}
		set {
			nMultiDisp_StartOffset = (int)(value * 100.0f + 0.5f);
		}
	}
	
	// エフェクトリソース取得
	public ConstEffectResource resource {
		get {
			if ( nEffectID != __nEffectID_bak ) {
				__nEffectID_bak = nEffectID;
				__resource_bak = nEffectID<=0 ? null : ConstData.Instance.effectResource[nEffectID];
			}
			return __resource_bak;
		}
	}
	
	// SEリソース取得
	public ConstSEResource se {
		get {
			// A custom effect's own sound takes precedence, but only when the display method is
			// Custom. Otherwise the resource's sound id is used, and null is returned when there
			// is none.
			if ( eDispMethod == DispMethod.Custom && customEffect != null && customEffect.se != null ) {
				return customEffect.se;
			}

			if ( resource != null && resource.nSeID>0 ) {
				return ConstData.Instance.seResource[resource.nSeID];
			}
			
			return null;
		}
	}

	int __nEffectID_bak;
	ConstEffectResource __resource_bak;

	//---------------------------------------------------------
	// カスタムエフェクトID管理
	//---------------------------------------------------------
	
	// カスタムエフェクトＩＤ
	int nCustomEffectID;
	/// <summary>
	/// Cached the same way as resource: the table is consulted only when nCustomEffectID has
	/// changed, and ids at or below 0 give null.
	/// </summary>
	public ConstEffectCustom customEffect {
		get {
			if ( nCustomEffectID != __nCustomEffectID_bak ) {
				__nCustomEffectID_bak = nCustomEffectID;
				__customEffect_bak = (nCustomEffectID<=0) ? null : ConstData.Instance.effectCustom[nCustomEffectID];
			}
			return __customEffect_bak;
		}
	}

	int __nCustomEffectID_bak = 0;
	ConstEffectCustom __customEffect_bak = null;
	
	
	
	
	
	
	
	
	protected override bool RW (DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		nEffectID = (int)data.RW_MS((uint)nEffectID);
		// Enum values go through data as unsigned integers, in this fixed order.
		eDispMethod = (DispMethod)(int)data.RW_MS((uint)eDispMethod);
		eDispType = (DispType)(int)data.RW_MS((uint)eDispType);
		
		pivotX = data.RW_MS(pivotX);
		pivotY = data.RW_MS(pivotY);
		// The vectors are rebuilt from the raw hundredths each time RW runs, so pivot and scale
		// always match pivotX/pivotY and scaleX/scaleY.
		pivot = new Vector2((float)pivotX * 0.01f, (float)pivotY * 0.01f);

		clipType = (ClipType)(int)data.RW_MS((uint)clipType);
		scaleX = data.RW_MS(scaleX);
		scaleY = data.RW_MS(scaleY);
		scale = new Vector2((float)scaleX * 0.01f, (float)scaleY * 0.01f);
		
		nRotation = data.RW_MS(nRotation);
		
		// -- dispTime
		for(int i=0;i<nMaxDispTime;++i) {
			dispTimeSetupData[i].dispTime = (int)data.RW_MS((uint)dispTimeSetupData[i].dispTime);
			dispTimeSetupData[i].dispRate = (int)data.RW_MS((uint)dispTimeSetupData[i].dispRate);
		}
		
		// -- 複数再生
		isMultiDisp = data.RW_MS(isMultiDisp);
		nMultiDisp_NumMin = (int)data.RW_MS((uint)nMultiDisp_NumMin);
		nMultiDisp_NumMax = (int)data.RW_MS((uint)nMultiDisp_NumMax);
		nMultiDisp_TotalTime = (int)data.RW_MS((uint)nMultiDisp_TotalTime);
		nMultiDisp_StartOffset = (int)data.RW_MS((uint)nMultiDisp_StartOffset);
		
		
		// -- サブエフェクト関連
		nCustomEffectID = data.RW_MSU(nCustomEffectID);
		
		
		// Must come after the dispTime loop, so dispTimeData is derived from the values just read.
		Setup();
		
		return true;
	}
}



public class ConstSEResource : ConstBaseData
{
	public ConstSEResource()
	{
	}

	public string filename {
		get;
		set;
	}

	protected override bool RW (DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		filename = data.RW(filename);

		return true;
	}
}

/// <summary>
/// A scripted effect with its own motion type, sound id, NUM_TIME period lengths in hundredths and
/// NUM_PARAM integer parameters.
/// </summary>
public class ConstEffectCustom : ConstBaseData
{
	public enum CustomType {
		None,
		FlyTo,
		FlyFrom,
	};

	public CustomType type;
	
	public int seID;
	int __seID_bak;
	ConstSEResource __se_bak;
	
	public const int NUM_TIME = 4;
	public const int NUM_PARAM = 8;
	public int[] nTime = new int[NUM_TIME];
	public int[] nParam = new int[NUM_PARAM];

	public ConstEffectCustom()
	{
	}


	public ConstSEResource se {
		get {
			if ( seID != __seID_bak ) {
				__seID_bak = seID;
				// Same change-detection cache as in ConstEffectData: the sound table is consulted
				// only when seID changes.
				__se_bak = (seID<=0) ? null : ConstData.Instance.seResource[seID];
			}
			return __se_bak;
		}
	}
	
	protected override bool RW (DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		type = (CustomType)(int)data.RW_MS((uint)type);
		
		seID = data.RW_MSU(seID);
		
		for ( int i=0; i<NUM_TIME; i++ ) {
			nTime[i] = data.RW_MSU(nTime[i]);
		}
		
		for ( int i=0; i<NUM_PARAM; i++ ) {
			nParam[i] = data.RW_MSU(nParam[i]);
		}

		return true;
	}
	
	/// <summary>
	/// Walks the periods in order, subtracting each finished one. nPeriod is the current period,
	/// and the return value is the fraction of it elapsed. For nTime {50, 100, 0, 0} and fTime 0.8,
	/// the result is period 1 and 0.3. Past the total, it gives NUM_TIME and 1.0.
	/// </summary>
	public float GetTimeRate( float fTime, out int nPeriod )
	{
		
		for ( int i=0; i<NUM_TIME; i++ ) {
			if ( fTime < (nTime[i]*0.01f) ) {
				nPeriod = i;
				return fTime / (nTime[i]*0.01f);
			}
			fTime -= (nTime[i]*0.01f);
		}
		
		nPeriod = NUM_TIME;
		return 1.0f;
	}
};


[StructLayout(LayoutKind.Sequential)]
public struct EffectDispData : ConstStructInterface
{
	public EffectDispData( int nType, int nTarget )
	{
		// Assigning this first gives every backing field its default, so the property setters can
		// be used inside the struct constructor.
		this = new EffectDispData();
		
		type = nType;
		target = nTarget;
		
		sequence = 0;
	}
	
	public int type{ get; set; }
	int target{
		get;
		set;
	}
	public ConstEffectData targetEffect
	{
		get
		{
			// Looked up on every read with no caching; a target of 0 or below gives null.
			return target <= 0 ? null : ConstData.Instance.effectData[target];
		}
	}
	
	
	int sequence{
		get;
		set;}
	public ConstEffectSequence sequenceEffect
	{
		get
		{
			return sequence <= 0 ? null : ConstData.Instance.effectSequence[sequence];
		}
	}
	
	/// <summary>
	/// Wraps the target effect as a single immediate step with no delay that applies to all
	/// targets.
	/// </summary>
	public static explicit operator EffectSequenceOne( EffectDispData p )
	{
		EffectSequenceOne work = new EffectSequenceOne();
		work.type = EffectSequenceOne.Type.Immidiate;
		work.delay = 0;
		work.effectID = p.target;
		work.targetType = EffectSequenceOne.TargetType.All;
	
		return work;
	}
	
	//-------
	static public EffectDispData Invalid
	{
		get
		{
			// All three ids are zero, so isValid reports false.
			EffectDispData work = new EffectDispData();
			work.Clear();
			
			return work;
		}
	}
	
	public void Clear()
	{
		type = 0;
		target = 0;
		sequence = 0;
	}
	

	public bool RW(DataRW data)
	{
		// Order is type, target, then sequence; it must stay the same when data is read and
		// written.
		type = (int)data.RW_MS((UInt32)type);
		target = (int)data.RW_MS((UInt32)target);
		sequence = (int)data.RW_MS((UInt32)sequence);

		return true;
	}

	public bool isValid()
	{
		return type > 0;
	}

};

/// <summary>
/// Holds exactly MAX_SEQUENCE steps; unused steps have type None and are skipped by isValid checks.
/// </summary>
public class ConstEffectSequence : ConstBaseData
{
	public const int MAX_SEQUENCE = 8;
	
	public EffectSequenceOne[] sequence;
	
	public ConstEffectSequence()
	{
		sequence = new EffectSequenceOne[MAX_SEQUENCE];
	}

	protected override bool RW (DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		
		for ( int i=0; i<MAX_SEQUENCE; i++ ) {
			// Calls RW on the array element itself, so the values are stored in the array; copying
			// the struct to a local first would lose them.
			sequence[i].RW(data);
		}
		// Runs after all steps are read, because each share depends on the weights of every step
		// with the same target type.
		EffectSequenceOne.Setup(sequence);
		
		return true;
	}
};

[StructLayout(LayoutKind.Sequential)]
public struct EffectSequenceOne : ConstStructInterface
{
	public enum TargetType
	{
		None = 0,
		Attack,			// 攻撃全部にくっつける
		Heal,				// 回復に反応して発動
		Support,		// 補助に反応して発動
		Attack_Enemy,	// 敵の攻撃を受けた場合のみ
		Attack_Player,	// Playerの攻撃を受けた場合のみ
		Heal_Enemy,		// 敵から回復を受けた場合のみ
		Heal_Player,		// 味方から回復を受けた場合のみ
		Attack1,			// 左からＮ番目へ
		Attack2,
		Attack3,
		Attack4,
		Heal1,
		Heal2,
		Heal3,
		Heal4,
		All,			// 攻撃でも回復でも
		Num,
	};
	
	public enum TargetType_Main
	{
		None = 0,
		Attack,	// 攻撃
		Heal,	// 回復
		Support,	// 補助
		All,	// 全体
	};

	public enum TargetType_Sub
	{
		All = 0,	// 全てのターゲット
		Enemy,	// 相手のみ
		Player,	// Playerのみ
		Index0,	// 左
		Index1,	// 左から１番目
		Index2,	// 左から２番目
		Index3,	// 左から３番目
	};

	public enum Type
	{
		None = 0,	// 表示しない
		Immidiate,	// 特に条件設定しない（一般）	//今回はこれだけ使う
		After1,		// １ヒット後
		After2,		// ２ヒット後
		After3,		// ３ヒット後
		After4,		// ４ヒット後
		After5,		// ５ヒット後
		After6,		// ６ヒット後
		After7,		// ７ヒット後
		After8,		// ８ヒット後
	};
	
	//--------
	
	[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never )]
	Type ats;
	[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never )]
	Int32 att;
	[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never )]
	Int32 atu;
	/// <summary>
	/// Raw weight from data. dispRate is not stored in data; Setup derives it from this weight.
	/// </summary>
	Int32 __dispRate;
	[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never )]
	float atw;
	[System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never )]
	TargetType atv;	// 添付対象

 
	public Type type
	{
		get {return ats;}
		set {ats = value;}
	}
	public Int32 delay
	{
		get {return att;}
		set {att = value;}
	}
	public Int32 effectID
	{
		get {return atu;}
		set {atu = value;}
	}
	public ConstEffectData effect
	{
		get
		{
			return effectID <= 0 ? null : ConstData.Instance.effectData[effectID];
		}
	}

	public TargetType targetType
	{
		get {return atv;}
		set {atv = value;}
	}

	public float dispRate
	{
		get {return atw;}
		set {atw = value;}
	}

	/// <summary>
	/// After1 to After8 map to indices 0 to 7; every other type gives -1.
	/// </summary>
	public int nWaitEffectIndex
	{
		get
		{
			switch ( type ) {
			case Type.After1:
				return 0;
			case Type.After2:
				return 1;
			case Type.After3:
				return 2;
			case Type.After4:
				return 3;
			case Type.After5:
				return 4;
			case Type.After6:
				return 5;
			case Type.After7:
				return 6;
			case Type.After8:
				return 7;
			default:
				break;
			}
			return -1;
		}
	}
	
	public bool RW(DataRW data)
	{
		type = (Type)(int)data.RW_MS((UInt32)type);
		delay = (Int32)data.RW_MS((UInt32)delay);
		effectID = (Int32)data.RW_MS((UInt32)effectID);
		
		targetType = (TargetType)(int)data.RW_MS((UInt32)targetType);
		__dispRate = (Int32)data.RW_MS((UInt32)__dispRate);

		return true;
	}

	public bool isValid()
	{
		return (int)type != 0;
	}
	
	//-------
	
	public static TargetType_Main GetTargetTypeMain( TargetType type )
	{
		switch ( type ) {
		case TargetType.None:
			return TargetType_Main.None;

		case TargetType.Attack:
		case TargetType.Attack_Enemy:
		case TargetType.Attack_Player:
		case TargetType.Attack1:
		case TargetType.Attack2:
		case TargetType.Attack3:
		case TargetType.Attack4:
			return TargetType_Main.Attack;

		case TargetType.Heal:
		case TargetType.Heal_Enemy:
		case TargetType.Heal_Player:
		case TargetType.Heal1:
		case TargetType.Heal2:
		case TargetType.Heal3:
		case TargetType.Heal4:
			return TargetType_Main.Heal;

		case TargetType.Support:
			return TargetType_Main.Support;
		}

		// All, Num and any unlisted value fall back to All.
		return TargetType_Main.All;
	}

	public static TargetType_Sub GetTargetTypeSub( TargetType type )
	{
		switch ( type ) {
		case TargetType.Attack_Enemy:
		case TargetType.Heal_Enemy:
			return TargetType_Sub.Enemy;

		case TargetType.Attack_Player:
		case TargetType.Heal_Player:
			return TargetType_Sub.Player;

		case TargetType.Attack1:
		case TargetType.Heal1:
			return TargetType_Sub.Index0;

		case TargetType.Attack2:
		case TargetType.Heal2:
			return TargetType_Sub.Index1;

		case TargetType.Attack3:
		case TargetType.Heal3:
			return TargetType_Sub.Index2;

		case TargetType.Attack4:
		case TargetType.Heal4:
			return TargetType_Sub.Index3;
		}

		// Attack, Heal, Support, All and None have no side or position filter, so they map to All.
		return TargetType_Sub.All;
	}
	

	/// <summary>
	/// Shared scratch totals indexed by target type, so every targetType must be below Num.
	/// </summary>
	static int[] nSetup_Total = new int[(int)TargetType.Num];
	static int[] nSetup_Data = new int[(int)TargetType.Num];

	// 正規化させる
	public static void Setup( EffectSequenceOne[] data )
	{
		nSetup_Total.Fill(0, 0);
		nSetup_Data.Fill(0, 0);

		for ( int i=0; i<data.Length; i++ ) {
			if ( data[i].isValid() == false ) {
				continue;
			}

			nSetup_Total[(int)data[i].targetType] += data[i].__dispRate;
			nSetup_Data[(int)data[i].targetType]++;
		}

		for ( int i=0; i<data.Length; i++ ) {
			if ( data[i].isValid() == false ) {
				continue;
			}

			if ( nSetup_Total[(int)data[i].targetType] > 0 ) {
				data[i].dispRate = (float)data[i].__dispRate / (float)nSetup_Total[(int)data[i].targetType];
			} else {
				data[i].dispRate = 1.0f / (float)nSetup_Data[(int)data[i].targetType];
			}
		}
	}
};



/// <summary>
/// An effect resource, with a sound id and two replacement ids; Clone makes a shallow copy through
/// MemberwiseClone.
/// </summary>
public class ConstEffectResource : ConstBaseData, ICloneable
{
	public ConstEffectResource()
	{
	}

	public bool isSpriteStudio;
	public Int32 nEffectID;	// SpriteStudio用
	public Int32 nSeID;
	public Int32 effectReplace1;
	public Int32 effectReplace2;
	
	protected override bool RW (DataRW data)
	{
		id = data.RW_MSU(id);
		isSpriteStudio = data.RW(isSpriteStudio);
		nEffectID = data.RW_MSU(nEffectID);
		nSeID = data.RW_MSU(nSeID);
		effectReplace1 = (int)data.RW_MSU(effectReplace1);
		effectReplace2 = (int)data.RW_MSU(effectReplace2);
		
		return true;
	}

	public object Clone()
	{
		return this.MemberwiseClone();
	}


}



static public class EffectSequenceOne_Extension
{
	public static bool isEnemy( this EffectSequenceOne.TargetType_Sub target )
	{
		// Everything except Player counts as enemy side, so All and the Index values match both
		// sides.
		return (target != EffectSequenceOne.TargetType_Sub.Player);
	}
	
	public static bool isPlayer( this EffectSequenceOne.TargetType_Sub target )
	{
		return (target != EffectSequenceOne.TargetType_Sub.Enemy);
	}

	// target==Index0 の時、nIndex = 0 と等しくなっているか
	public static bool isEqualActionIndex( this EffectSequenceOne.TargetType_Sub target, int nIndex )
	{
		// Only the Index values restrict the action position; any other filter accepts every
		// index.
		switch ( target ) {
		case EffectSequenceOne.TargetType_Sub.Index0:
			return nIndex == 0;
		case EffectSequenceOne.TargetType_Sub.Index1:
			return nIndex == 1;
		case EffectSequenceOne.TargetType_Sub.Index2:
			return nIndex == 2;
		case EffectSequenceOne.TargetType_Sub.Index3:
			return nIndex == 3;
		}
		
		return true;
	}
};
