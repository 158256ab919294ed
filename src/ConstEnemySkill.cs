//エネミー技データ
public class ConstEnemySkill : ConstBaseData
{
	/// <summary>
	/// The static specialEffectsNone array is built only by the first construction and then shared
	/// by every skill, so its entries must not be edited through any one instance.
	/// </summary>
	public ConstEnemySkill()
	{
		//全体適用効果を初期化
		if ( specialEffectsNone == null ) {	//初回のコンストラクタコールのみ
			specialEffectsNone = new ConstSpecialEffect[NUM_SPECIAL_EFFECT];
			for ( int i = 0; i < NUM_SPECIAL_EFFECT; ++ i ) {
				specialEffectsNone[i] = new ConstSpecialEffect();
			}
		}
		this.type = EnemySkillType.Invalid;
		this.coolTurn = 0;
		this.actionType = ActorActionType.None;
		this.specialSkillID = new int[NUM_SPECIAL_SKILL];
		this.targetNum = 0;
		this.rate = new int[3];
		this.rate.Fill( 0 );
		this.horizonRandom = 0;
		this._power = 0;

		this.specialEffectsAll = new ConstSpecialEffect[NUM_SPECIAL_EFFECT];
		this.specialEffectTarget = new SpecialEffectTarget[NUM_SPECIAL_EFFECT];
		for ( int i = 0; i < NUM_SPECIAL_EFFECT; ++ i ) {
			this.specialEffectsAll[i] = ConstSpecialEffect.NULL;
			this.specialEffectTarget[i] = SpecialEffectTarget.All;	//全体への発動
		}
		// Until RW reads data, the normal list and every special list alias specialEffectsAll, so
		// all effect slots apply everywhere.
		this.specialEffects = this.specialEffectsAll;
		this.specialEffectsSpecial = new ConstSpecialEffect[NUM_SPECIAL_SKILL][];
		this._powerSpecial = new int[NUM_SPECIAL_SKILL];
		for ( int i = 0; i < NUM_SPECIAL_SKILL; ++ i ) {
			this.specialEffectsSpecial[i] = this.specialEffectsAll;
			// 9998 makes PowerSpecialIndexer fall back to _power for that special slot.
			this._powerSpecial[i] = 9998;
		}
		this.__effect.Clear();
	}

	#region Access

	//	種類
	public EnemySkillType type
	{
		get; set;
	}
	//	インターバルターン数(-1で一回のみ)
	public int coolTurn
	{
		get; set;
	}
	//	行動種別
	public ActorActionType actionType
	{
		get; set;
	}
	//スペシャルスキル
	public int[] specialSkillID				{ get; set; }
	/// <summary>
	/// Each access wraps the current specialSkillID array, so element changes show through an
	/// indexer taken earlier.
	/// </summary>
	public EnemySpecialSkillIndexer specialSkill
	{
		get {
			return new EnemySpecialSkillIndexer(specialSkillID);
		}
	}
	//スペシャルが一つでもあるかどうか
	public bool hasSpecialSkill
	{
		get {
			// IDs of 0 or below are skipped; a positive ID counts only if the enemySpecialSkill
			// table returns an entry for it.
			foreach(var skillID in specialSkillID) {
				if (skillID > 0) {
					if (ConstData.Instance.enemySpecialSkill[skillID] != null) {
						return true;
					}
				}
			}
			return false;
		}
	}

	//	対象データインデックス
	private int targetNum
	{
		get; set;
	}
	private int __targetNum_bak = 0;
	private ConstEnemySkillTarget __target_bak = null;
	public ConstEnemySkillTarget target
	{
		get {
			// The lookup is redone only when targetNum changes; with the starting cache of 0 and
			// null, a targetNum of 0 yields null without touching the table.
			if ( targetNum != __targetNum_bak ) {
				__targetNum_bak = targetNum;
				__target_bak = ( targetNum <= 0 ) ? null :
							   ConstData.Instance.enemySkillTarget[targetNum];
			}
			return __target_bak;
		}
	}
	//	演出データ
	private EffectDispData __effect;
	public EffectDispData effect
	{
		get { return __effect; }
		set {
			__effect = value;
		}
	}
	//	行動確率	0:前衛 1:中衛 2:後衛
	public int[] rate		{ get; set; }
	//	縦位置確率
	public int horizonRandom
	{
		get; set;
	}

	//威力
	private int _power
	{
		get; set;
	}
	public float power
	{
		get {
			// _power is stored in hundredths: 150 gives 1.5.
			return _power * 0.01f ;
		}
	}
	public int powerParam	//装着時計算用
	{
		get {
			return _power ;
		}
	}
	//スペシャル威力
	private int[] _powerSpecial
	{
		get; set;
	}
	//_powerと_powerSpecialをキャッシュごとまとめて管理
	public PowerSpecialIndexer powerSpecial
	{
		get {
			// _power is copied by value here while _powerSpecial is shared, so the indexer sees
			// later array changes but not a later _power.
			return new PowerSpecialIndexer(this._power, this._powerSpecial);
		}
	}
	#endregion Access

	#region Function
	//	行動列を決める
	public PlayerLine GetLine()
	{
		// Weighted draw over rate: with {50,30,20} the sum is 100, and a roll of 60 leaves 10
		// after the front weight and -20 after the middle weight, so Middle is returned.
		int pos = 0;
		for ( int i = 0; i < this.rate.Length; ++ i ) {
			pos += this.rate[i];
		}
		// An all-zero rate table skips the draw and falls through to Front.
		if ( pos > 0 ) {
			pos = GameMath.btlRand( (uint)pos );
			for ( int i = 0; i < this.rate.Length; ++ i ) {
				pos -= this.rate[i];
				if ( pos < 0 ) {
				  switch(i) {
				   case (int)PlayerLine.Front:		return PlayerLine.Front;	//前列
				   case (int)PlayerLine.Middle:		return PlayerLine.Middle;	//中列
				   case (int)PlayerLine.Back:		return PlayerLine.Back;		//後列
				  }
				}
			}
		}
		return PlayerLine.Front;	//前列
	}
	//	縦位置を決める
	public PlayerColumn GetColumn(float horizon)
	{
		float rnd = GameMath.btlRandF();
		// horizonRandom is a percent clamped to 0..1 that blends a random value into the given
		// horizon: at 25 with rnd 0.8 and horizon 0.2, 0.8*0.25 + 0.2*0.75 = 0.35, which lands in
		// the middle third.
		float rate = GameMath.MinMax( ((float)this.horizonRandom * 0.01f), 0.0f, 1.0f );
		// At 0 the caller's horizon is used as is; at 100 only the random value counts.
		horizon = rnd * rate + horizon * ( 1.0f - rate );
		if (horizon < (1.0f / 3.0f)) {
			return PlayerColumn.Left;	//左
		} else if (horizon < (2.0f / 3.0f)) {
			return PlayerColumn.Middle;	//中
		} else {
			return PlayerColumn.Right;	//右
		}
	}
	public bool isDispPos()
	{
		// True for StrongAttack and SpecialSkill; EnemyAlgo uses it to gate which skills may be
		// chosen.
		return this.type.isDispPos();
	}
	//	通常のスペシャルスキルかどうか
	public bool isSpecialEffect()
	{
		return this.type.isSpecialEffect();
	}
	#endregion Function

	protected override bool RW( DataRW data )
	{
		// The two strings are read into a local and dropped; nothing on the skill keeps them.
		string str = string.Empty;
		base.id			= (int)data.RW_MS( (uint)( base.id ) );
		str             = data.RW( str );
		str             = data.RW( str );

		// Field order here is the record layout: slot 0 of specialSkillID and _powerSpecial comes
		// early, and slots 1 onward come only after the effect IDs.
		this.type		= (EnemySkillType)(int)data.RW_MS( (uint)( (int)this.type ) );
		this.coolTurn	= (int)data.RW_MS( (uint)( this.coolTurn ) );
		this.actionType		= (ActorActionType)(ushort)data.RW_MS( (uint)( (ushort)this.actionType ) );
		this.__effect.RW( data );
		this.specialSkillID[0] = (int)data.RW_MS( (uint)( this.specialSkillID[0] ) );
		this.targetNum	= (int)data.RW_MS( (uint)( this.targetNum ) );
		for ( int i = 0; i < this.rate.Length; ++ i ) {
			this.rate[i]		= (int)data.RW_MS( (uint)( this.rate[i] ) );
		}
		this.horizonRandom	= (int)data.RW_MS( (uint)( this.horizonRandom ) );
		this._power			= (int)data.RW_MS( (uint)( this._power ) );
		// Return values are dropped, so on read this only steps past the inline effect fields in
		// binary data; the effects themselves come from the IDs read further down.
		if ( data.isBinary ) {
			for ( int i = 0; i < NUM_SPECIAL_EFFECT; ++ i ) {
				data.RW_MS( (uint)(int)this.specialEffectsAll[i].effect );
				data.RW_MSU( this.specialEffectsAll[i].param1 );
				data.RW_MSU( this.specialEffectsAll[i].param2 );
				data.RW_MSU( this.specialEffectsAll[i].param3 );
				data.RW_MSU( this.specialEffectsAll[i].param4 );
			}
		}
		this._powerSpecial[0] = data.RW_MS( this._powerSpecial[0] );
		for ( int i = 0; i < NUM_SPECIAL_EFFECT; ++ i ) {
			//特殊効果対象順番
			this.specialEffectTarget[i] = ( SpecialEffectTarget )(int)data.RW_MS( (uint)( (int)this.specialEffectTarget[i] ) );
		}
		//特殊効果
		for ( int i = 0; i < NUM_SPECIAL_EFFECT; ++ i ) {
			// An ID of 0 or below maps to the NULL effect rather than to a table lookup.
			int effectID = data.RW_MSU( this.specialEffectsAll[i].id );
			this.specialEffectsAll[i] = ( effectID <= 0 ) ?
							ConstSpecialEffect.NULL : ConstData.Instance.specialEffect[effectID];
		}
		for( int i = 1; i < NUM_SPECIAL_SKILL; ++i ) {
			this.specialSkillID[i] = (int)data.RW_MS( (uint)( this.specialSkillID[i] ) );
		}
		for( int i = 1; i < NUM_SPECIAL_SKILL; ++i ) {
			this._powerSpecial[i] = data.RW_MS( this._powerSpecial[i] );
		}

		// After reading, the targets of the valid effects are folded into a bit mask, one bit per
		// SpecialEffectTarget value, to decide how specialEffects and specialEffectsSpecial are
		// laid out.
		if(data.isRead) {
			int specialEffectTargetFlags = 0;
			for ( int i = 0; i < NUM_SPECIAL_EFFECT; ++ i ) {
				if ( this.specialEffectsAll[i].isValid() ) {
					// Example: valid effects aimed at NormalOnly and Special2 give 2 | 16 = 18,
					// which matches no single-bit case and takes the split path.
					specialEffectTargetFlags |= 1 << (int)this.specialEffectTarget[i];
				}
			}
			//全発動
			if (( specialEffectTargetFlags == 0 )
			||  ( specialEffectTargetFlags == (1 << (int)SpecialEffectTarget.All) ) ) {
				this.specialEffects = this.specialEffectsAll;
				for ( int i = 0; i < NUM_SPECIAL_SKILL; ++ i ) {
					this.specialEffectsSpecial[i] = this.specialEffectsAll;
				}
			//通常のみ発動
			} else if ( specialEffectTargetFlags == (1 << (int)SpecialEffectTarget.NormalOnly) ) {
				this.specialEffects = this.specialEffectsAll;
				for ( int i = 0; i < NUM_SPECIAL_SKILL; ++ i ) {
					// Lists that get no effects point at the shared specialEffectsNone rather than
					// at NULL entries.
					this.specialEffectsSpecial[i] = specialEffectsNone;
				}
			//特殊発動
			} else if ( specialEffectTargetFlags == (1 << (int)SpecialEffectTarget.AllSpecial) ) {
				this.specialEffects = specialEffectsNone;
				for ( int i = 0; i < NUM_SPECIAL_SKILL; ++ i ) {
					this.specialEffectsSpecial[i] = this.specialEffectsAll;
				}
			//全員のスペシャル１で発動
			} else if ( specialEffectTargetFlags == (1 << (int)SpecialEffectTarget.Special1) ) {
				this.specialEffects = specialEffectsNone;
				for ( int i = 0; i < NUM_SPECIAL_SKILL; ++ i ) {
					this.specialEffectsSpecial[i] = (i == 0) ? this.specialEffectsAll : specialEffectsNone;
				}
			//全員のスペシャル２で発動
			} else if ( specialEffectTargetFlags == (1 << (int)SpecialEffectTarget.Special2) ) {
				this.specialEffects = specialEffectsNone;
				for ( int i = 0; i < NUM_SPECIAL_SKILL; ++ i ) {
					this.specialEffectsSpecial[i] = (i == 1) ? this.specialEffectsAll : specialEffectsNone;
				}
			//全員のスペシャル３で発動
			} else if ( specialEffectTargetFlags == (1 << (int)SpecialEffectTarget.Special3) ) {
				this.specialEffects = specialEffectsNone;
				for ( int i = 0; i < NUM_SPECIAL_SKILL; ++ i ) {
					this.specialEffectsSpecial[i] = (i == 2) ? this.specialEffectsAll : specialEffectsNone;
				}
			//全員のスペシャル４で発動
			} else if ( specialEffectTargetFlags == (1 << (int)SpecialEffectTarget.Special4) ) {
				this.specialEffects = specialEffectsNone;
				for ( int i = 0; i < NUM_SPECIAL_SKILL; ++ i ) {
					this.specialEffectsSpecial[i] = (i == 3) ? this.specialEffectsAll : specialEffectsNone;
				}
			} else {
				//分けて設定
				this.specialEffects = new ConstSpecialEffect[NUM_SPECIAL_EFFECT];
				this.specialEffectsSpecial = new ConstSpecialEffect[NUM_SPECIAL_SKILL][];
				for ( int i = 0; i < NUM_SPECIAL_SKILL; ++ i ) {
					this.specialEffectsSpecial[i] = new ConstSpecialEffect[NUM_SPECIAL_EFFECT];
				}
				int nextEffect = 0;
				int[] nextEffectSpecial = new int[NUM_SPECIAL_SKILL];
				for ( int i = 0; i < NUM_SPECIAL_SKILL; ++ i ) {
					nextEffectSpecial[i] = 0;
				}
				// Every slot is routed, valid or not, so a NULL effect is appended to whatever
				// lists its target names.
				for ( int i = 0; i < NUM_SPECIAL_EFFECT; ++ i ) {
					switch( this.specialEffectTarget[i] ) {
					case SpecialEffectTarget.All:
						this.specialEffects[nextEffect++] = this.specialEffectsAll[i];
						for ( int j = 0; j < NUM_SPECIAL_SKILL; ++ j ) {
							this.specialEffectsSpecial[j][nextEffectSpecial[j] ++] = this.specialEffectsAll[i];
						}
						break;
					case SpecialEffectTarget.NormalOnly:
						this.specialEffects[nextEffect++] = this.specialEffectsAll[i];
						break;
					case SpecialEffectTarget.AllSpecial:
						for ( int j = 0; j < NUM_SPECIAL_SKILL; ++ j ) {
							this.specialEffectsSpecial[j][nextEffectSpecial[j] ++] = this.specialEffectsAll[i];
						}
						break;
					case SpecialEffectTarget.Special1:
						this.specialEffectsSpecial[0][nextEffectSpecial[0] ++] = this.specialEffectsAll[i];
						break;
					case SpecialEffectTarget.Special2:
						this.specialEffectsSpecial[1][nextEffectSpecial[1] ++] = this.specialEffectsAll[i];
						break;
					case SpecialEffectTarget.Special3:
						this.specialEffectsSpecial[2][nextEffectSpecial[2] ++] = this.specialEffectsAll[i];
						break;
					case SpecialEffectTarget.Special4:
						this.specialEffectsSpecial[3][nextEffectSpecial[3] ++] = this.specialEffectsAll[i];
						break;
					}
				}
				// Unused tail positions are filled with NULL so each list stays NUM_SPECIAL_EFFECT
				// long.
				for ( int i = nextEffect; i < NUM_SPECIAL_EFFECT; ++ i ) {
					this.specialEffects[i] = ConstSpecialEffect.NULL;
				}
				for ( int i = 0; i < NUM_SPECIAL_SKILL; ++ i ) {
					for ( int j = nextEffectSpecial[i]; j < NUM_SPECIAL_EFFECT; ++ j ) {
						this.specialEffectsSpecial[i][j] = ConstSpecialEffect.NULL;
					}
				}
			}
		}

		return true;
	}

	//特殊効果対象順番
	private enum SpecialEffectTarget : int {
		All,			//全
		NormalOnly,		//通常のみ
		AllSpecial,		//スペシャルのみ
		Special1,		//　スペシャル１
		Special2,		//　スペシャル２
		Special3,		//　スペシャル３
		Special4,		//　スペシャル４
	}
	private SpecialEffectTarget[] specialEffectTarget;

	/// <summary>
	/// An instance field, set by its initializer before the constructor body runs, so every array
	/// sized by it has four slots.
	/// </summary>
	public int NUM_SPECIAL_EFFECT = 4;
	//全体適用効果
	private static ConstSpecialEffect[] specialEffectsNone;
	public ConstSpecialEffect[] specialEffectsAll;
	//特殊バトル時適用効果
	public ConstSpecialEffect[] specialEffects;
	/// <summary>
	/// One effect list per special skill slot, indexed like specialSkillID.
	/// </summary>
	public ConstSpecialEffect[][] specialEffectsSpecial;
	public class EnemySpecialSkillIndexer
	{
		protected int[] specialSkillID;
		public EnemySpecialSkillIndexer(int[] IDs)
		{
			this.specialSkillID = IDs;
		}
		public ConstEnemySpecialSkill this[int index]
		{
			get {
				// IDs of 0 or below give null instead of a table lookup.
				return ( specialSkillID[index] <= 0 )
							? null
							: ConstData.Instance.enemySpecialSkill[specialSkillID[index]];
			}
		}
	}

	public class PowerSpecialIndexer
	{
		protected int _power;
		protected int[] _powerSpecial;
		public PowerSpecialIndexer(int power, int[] powerSpecial)
		{
			this._power = power;
			this._powerSpecial = powerSpecial;
		}
		public float this[int index]
		{
			get {
				// Example: with _power 120, an entry of 9998 gives 1.2 and an entry of 200 gives
				// 2.0.
				return (( this._powerSpecial[index] != 9998 ) ?
						( this._powerSpecial[index] * 0.01f ) : ( this._power * 0.01f ));
			}
		}
	}

	/// <summary>
	/// Static, unlike NUM_SPECIAL_EFFECT, and sizes specialSkillID, _powerSpecial and
	/// specialEffectsSpecial.
	/// </summary>
	public static int NUM_SPECIAL_SKILL = 4;
}
