/*
 * Holds the battle state common to every kind of combatant: HP changes that report damage and heal
 * as shares of max HP, per-turn flags, a life-state snapshot used while an action is calculated,
 * and up to 32 stored special-effect slots. Effects arrive through IsHitSpecialEffect, which rolls
 * the chance, and AddSpecialEffect, which corrects strength and duration with passive skills and
 * then merges into a matching slot or takes a free one. Turn counts them down and
 * RemoveSpecialEffect takes them away. Every query walks GetSpecialEffectList, which also yields
 * effects granted permanently by passive skills, and answers from GetParent's actor when there is
 * one. RWInside saves and loads the slots according to BattleData.Instance.nVersion.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//------------------------------------------------------------------------------
//! @brief  戦闘アクター
//------------------------------------------------------------------------------
public abstract class BattleActorData : SavedBaseData, ICloneable
{
    //------------------------------------------------------------------------------
    //! @brief  エクステンション用引数
    //------------------------------------------------------------------------------
	public struct ExtensionParam
	{
		/// <summary>
		/// Pairs an actor with a float weight; Create sets the weight to 1.0 unless one is given,
		/// and Marge averages the weights of entries for the same actor.
		/// </summary>
		public BattleActorData	actor;		
		public float			paramF;
        //------------------------------------------------------------------------------
        //! @brief  クリア
        //------------------------------------------------------------------------------
        public void Clear( BattleActorData _actor = null )
		{
			// Clear sets paramF to 1.0 rather than 0, so an entry made by Create(actor) carries
			// 1.0 until it is overwritten.
			actor = _actor;
			paramF = 1.0f;
		}
        //------------------------------------------------------------------------------
        //! @brief  生成
        //! @param actor
        //! @return
        //------------------------------------------------------------------------------
        static public ExtensionParam Create( BattleActorData actor )
		{
			ExtensionParam p = new ExtensionParam();
			p.Clear( actor );
			return p;
		}
        //------------------------------------------------------------------------------
        //! @brief  生成
        //! @param actor
        //! @param paramF
        //! @return
        //------------------------------------------------------------------------------
        static public ExtensionParam Create( BattleActorData actor, float paramF )
		{
			// Clears first to set the actor, then replaces the default 1.0 with the given weight.
			ExtensionParam p = new ExtensionParam();
			p.Clear( actor );
			p.paramF = paramF;
			return p;
		}
        //------------------------------------------------------------------------------
        //! @brief  マージ
        //! @param p
        //! @return
        //------------------------------------------------------------------------------
        public bool Marge( ExtensionParam p )
		{
			// Only entries for the same actor merge, and the new weight is the plain mean. For
			// example, 1.0 and 0.5 give 0.75, and merging a third entry of 0.25 then gives 0.5, so
			// earlier entries lose weight with every merge.
			if( actor == p.actor ) {
				this.paramF = ( this.paramF + p.paramF ) * 0.5f;
				return true;
			}
			return false;
		}
        //------------------------------------------------------------------------------
        //! @brief  戦闘アクター抽出演算子
        //! @param p
        //! @return
        //------------------------------------------------------------------------------
        public static explicit operator BattleActorData( ExtensionParam p)
		{
			// Drops paramF; only the actor reference comes out.
			return p.actor;
		}
        //------------------------------------------------------------------------------
        //! @brief  アクターのマージ
        //! @param actors1
        //! @param actors2
        //! @return
        //------------------------------------------------------------------------------
        public static ExtensionParam[] MargeActor(ExtensionParam[] actors1, ExtensionParam[] actors2)
		{
			// When either array is null the other is returned as the same array object, not a
			// copy, so a caller that changes the result also changes that input.
			if (actors1 == null) {
				if (actors2 == null) {
					return null;
				} else {
					return actors2;
				}
			}

			if (actors2 == null) {
				return actors1;
			}

			// actors1配列をリストに変換後、actors2の値をチェックしながらマージ
			int nCount;			
			// Copies actors1 as it stands; duplicates already inside actors1 are kept and are not
			// merged with each other.
			var actorLst = new List<ExtensionParam>();
			for (nCount=0; nCount < actors1.Length; nCount++) {				
				 actorLst.Add(actors1[nCount]);
			}

			for (nCount=0; nCount < actors2.Length; nCount++) {
				bool bAdd = true;
				// num is reread on every pass over actors2, so an entry added earlier from actors2
				// can absorb a later actors2 entry for the same actor.
				var num = actorLst.Count;
				for(var a=0;a<num;a++){						
					// ExtensionParam is a struct, so Marge changes only this local copy. Writing
					// it back into actorLst afterwards is what stores the merged weight in the
					// list.
					var wkAct = actorLst[a];
					if(wkAct.actor == actors2[nCount].actor)
					{
						wkAct.Marge(actors2[nCount]);
						actorLst[a] = wkAct;

						bAdd = false;
						break;
					}
				}
				
				//リストに追加する場合
				if(bAdd)
					actorLst.Add(actors2[nCount]);
			}

			// Result order is the actors1 entries first, then the actors2 entries whose actor was
			// not present yet, in their original order.
			var newActs = actorLst.ToArray();
						
			return newActs;
		}
    }
    //------------------------------------------------------------------------------
    //! @brief  ターンフラグ
    //------------------------------------------------------------------------------
    public enum TurnFlag : uint
    {
        /// <summary>
        /// Bit flags kept in turnFlag: ClearTurnFlag resets them to None, Damage sets Damaged, and
        /// isTurnFlag tests them.
        /// </summary>
        None,
        Damaged     = 1 <<  0,  //!< ダメージを受けた
    }

    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクトデータ
    //------------------------------------------------------------------------------
    public struct SpecialEffectData
    {
        /// <summary>
        /// Any turnRemain at or above this value counts as unlimited. Turn, RemoveSpecialEffect
        /// with a positive count and CorrectSpecialEffectTurn leave such a value unchanged, and
        /// passive-granted effects are given exactly this value.
        /// </summary>
        public const int TURN_NO_LIMIT = 100;

        /// <summary>
        /// None marks the slot as free; isValid and every search test only this field.
        /// </summary>
        public SpecialEffect effect;

        /// <summary>
        /// Holds the strength. For AttackBuff, SpeedBuff and DiffenceBuff it is a percentage that
        /// compounds when entries stack (see OverrideSpecialEffect).
        /// </summary>
        public int param1;
        /// <summary>
        /// Acts as a sub-key for the effects listed in CheckParam2, so two entries of such an
        /// effect with different param2 sit in separate slots.
        /// </summary>
        public int param2;
        /// <summary>
        /// Lowered once per Turn; reaching 0 frees the slot.
        /// </summary>
        public int turnRemain;
        //------------------------------------------------------------------------------
        //! @brief  クリア
        //------------------------------------------------------------------------------
        public void Clear()
        {
            effect = SpecialEffect.None;
            param1 = 0;
            param2 = 0;
            turnRemain = 0;
        }
        //------------------------------------------------------------------------------
        //! @brief  ターン経過
        //------------------------------------------------------------------------------
        public void Turn()
        {
            // For example, turnRemain 1 becomes 0 and the effect is cleared in the same call. A
            // value of 100 or more stays, and the effect is kept. An entry already at 0 is cleared
            // without being lowered.
            if( turnRemain > 0 && turnRemain < TURN_NO_LIMIT ) {
                turnRemain--;
            }
            if( turnRemain <= 0 ) {
                effect = SpecialEffect.None;
            }
        }
        //------------------------------------------------------------------------------
        //! @brief  無効なデータ
        //------------------------------------------------------------------------------
        public static SpecialEffectData INVALID
        {
            get {
                // Built fresh on every read, so each caller gets its own cleared copy with effect
                // None.
                SpecialEffectData p = new SpecialEffectData();
                p.Clear();
                return p;
            }
        }
        //------------------------------------------------------------------------------
        //! @brief  有効性
        //------------------------------------------------------------------------------
        public bool isValid()
        {
            return (effect != SpecialEffect.None);
        }
        //------------------------------------------------------------------------------
        //! @brief  読込み/書き出し
        //! @param data
        //! @param param
        //------------------------------------------------------------------------------
        public void RW(DataRW data, object param)
        {
            // The effect is always transferred first. The other fields are read or written only
            // when it is not None, so a free slot costs one value in the stream, and on reading it
            // leaves those fields as they were before RW.
            effect = (SpecialEffect)data.RW_MS((uint)effect);
            if (effect != SpecialEffect.None)
            {
                param1 = data.RW_MS(param1);
                param2 = data.RW_MS(param2);
                turnRemain = data.RW_MSU(turnRemain);
            }
        }
        //------------------------------------------------------------------------------
        //! @brief  比較
        //! @param comp
        //! @return
        //------------------------------------------------------------------------------
        public bool CompareEffect(SpecialEffectData comp)
        {
            // Decides whether a new entry replaces an existing slot in AddSpecialEffect. The
            // effect must match; then param2 must also match for the CheckParam2 group, turnRemain
            // must match for the CheckTurn group, and nothing else is compared for the rest. So
            // two AttackBuffs with different remaining turns occupy separate slots, while a second
            // Poison always lands in the first Poison slot.
            if (effect != comp.effect)
            {
                return false;
            }

            if (CheckParam2(effect))
            {
                return param2 == comp.param2;
            }
            else if (CheckTurn(effect))
            {
                return turnRemain == comp.turnRemain;
            }

            return true;
        }

        //------------------------------------------------------------------------------
        //! @brief  パラメータ2のチェック
        //! @param effect
        //! @return
        //------------------------------------------------------------------------------
        public static bool CheckParam2(SpecialEffect effect)
        {
            // Effects whose param2 selects a target group or a passive skill, kept apart per
            // param2 value.
            switch (effect)
            {
                case SpecialEffect.IncreaseRaceDamage:
                case SpecialEffect.DecreaseRaceDamage:
                case SpecialEffect.IncreaseRaceDiffence:
                case SpecialEffect.DecreaseRaceDiffence:
                case SpecialEffect.IncreasePassiveDamage:
                case SpecialEffect.AddPassive:
                    return true;
            }
            return false;
        }
        //------------------------------------------------------------------------------
        //! @brief  ターンのチェック
        //! @param effect
        //! @return
        //------------------------------------------------------------------------------
        public static bool CheckTurn(SpecialEffect effect)
        {
            // Buff types that may stack in several slots; GetSpecialEffectParam1 compounds them
            // and GetSpecialEffectRemainTurn takes the longest.
            switch (effect)
            {
                case SpecialEffect.AttackBuff:
                case SpecialEffect.DiffenceBuff:
                case SpecialEffect.SpeedBuff:
                    return true;
            }
            return false;
        }
    }
    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクト
    //------------------------------------------------------------------------------
    public enum SpecialEffect
    {
        /// <summary>
        /// Every value before Num is below 32, so each has its own bit in the mask built by
        /// GetExistSpecialEffectFlag.
        /// </summary>
        None,
        Paralyse,           //!< 麻痺
        Poison,             //!< 毒

        AttackBuff,         //!< 攻撃UP
        AttackDeBuff,       //!< 攻撃DOWN
        DiffenceBuff,       //!< 防御UP
        DiffenceDeBuff,     //!< 防御DOWN
        SpeedBuff,          //!< 速度UP
        SpeedDeBuff,        //!< 速度DOWN

        SkillCantUse,       //!< スキル使用不能
        WeaponCantUse,      //!< アイテム使用不能
        CantMove,           //!< 行動不能

        AddEffectRegist,    //!< 敵のスペシャルエフェクト効果6%上昇
        AddEffectRegistDown,//!< 身内のスペシャルエフェクト効果17%下降

        IncreaseRaceDamage,     //!< 特定種族に対して自分が与えるダメージを10%UP
        DecreaseRaceDamage,     //!< 特定種族に対して自分が与えるダメージを10%DOWN
        IncreaseRaceDiffence,   //!< 特定種族からの被ダメージを20%DOWN
        DecreaseRaceDiffence,   //!< 特定種族からの被ダメージを20%UP

        ChargeBuff,             //!< 溜め攻撃、溜め守備UP

        HealOnAttack,           //!< 武器攻撃の時、与えたダメージの15%ＨＰ回復
        PhysicalDamageHeal,     //!< 物理攻撃を受けた時、相手からの与ダメージ50%ＨＰ回復
        MagicDamageHeal,        //!< 魔法攻撃を受けた時、相手からの与ダメージ50%ＨＰ回復

        AbsoluteDeffence,       //!< 絶対防御状態
        IncreaseWeaponGauge,    //!< 武器ゲージ強制増加

        Zombie,                 //!< ゾンビ化

        IncreasePassiveDamage,  //!< 自分にパッシブを持ってる相手へのダメージ増加
        CantHeal,               //!< 回復不能

        AddPassive,             //!< パッシブスキル付加

        //-----------------------------
        AbnormalCondition,  //!< 異常状態
        Num,

        // Named by the icon display and the damage calculation but given by no SpecialEffectType,
        // so never set; they sit after Num to leave the stored values and the flag bits as they are.
        DoubleActionNext,
        DoubleActionNow,
        DoubleAction,
        DoubleLand,
        NoCharge,
        Recharge,
        Gattonbashi,
        Regust,
        Dokumanpei,
        RedsBlaze,
        RedsSong,
        RedsConcert,
        RedsWing,
        RedsWingMax,
        MagicDiffence,
        PhysicalDiffence,
    }
    public enum ActorType
    {
        /// <summary>
        /// Returned by the virtual actorType, which is Normal unless a subclass overrides it;
        /// isNormalActor and isSpy test it.
        /// </summary>
        Normal,     //!< 普通
        Spy,        //!< スパイ
        Summon,     //!< 召喚体
    }
    /// <summary>
    /// When set, GetPlayerList and GetEnemyList return these arrays instead of the lists held by
    /// BattleData.Instance.
    /// </summary>
    public static BattlePlayerData[]   calcPlayerData;
    public static BattleEnemyData[]    calcEnemyData;

    /// <summary>
    /// Slot count held by data older than nVersion 14; RWInside transfers only this many slots for
    /// such data.
    /// </summary>
    private const int OLD_NUM_SPECIAL_EFFECT = 8;
    /// <summary>
    /// Size of specialEffect and the number of slots RWInside transfers from nVersion 14 on;
    /// AddSpecialEffect fails once every slot is in use.
    /// </summary>
    private const int NUM_SPECIAL_EFFECT = 32;

    public ActorID      actorID;
    private TurnFlag    turnFlag;
    /// <summary>
    /// Damage added up since ClearTurnFlag, counted before SetHP clamps HP; a hit blocked by
    /// AbsoluteDeffence adds 0.
    /// </summary>
    private int         nTurnDamage;

    private SpecialEffectData[]   specialEffect;
    /// <summary>
    /// Static, so one counter is shared by every actor. GetSpecialEffectList raises it on entry and
    /// lowers it only after a full run, so callers that return from inside their foreach lower it
    /// themselves, because the iterator's tail then never runs.
    /// </summary>
    private static int            nStackList = 0;   //!< 再帰呼び出しカウンタ

    /// <summary>
    /// Snapshot of isLivingNow taken by StartCalcActorAction and cleared by FinishCalcActorAction;
    /// while it is true, isLiving stays true even after HP falls to 0.
    /// </summary>
    private bool        isLivingOverride;
    public bool[]       useActionFlag;  //!< 使用命令フラグ
    public bool         isCritical;     //!< クリチカルを受けた
    public bool         isDeadTurnStart;    //!< ターン開始時に死亡しているか
    /// <summary>
    /// Backing field for willDieThisTurn; it is saved and loaded only for nVersion 14 and later.
    /// </summary>
    bool __willDieThisTurn;
    public bool         killedEnemyThisTurn;    //!< ターン中に敵を倒したか(支援状況などにアイコンを出す為に使用している)
    //------------------------------------------------------------------------------
    //! @brief  コンストラクタ
    //------------------------------------------------------------------------------
    public BattleActorData()
    {
        // actorID.Invalid() runs first. Then 32 slots are allocated and cleared, so every slot
        // starts with effect None and zero fields.
        actorID.Invalid();
        specialEffect = new SpecialEffectData[NUM_SPECIAL_EFFECT];
        ClearSpecialEffect();
    }
    //------------------------------------------------------------------------------
    //! @brief  親または自身を取得
    //------------------------------------------------------------------------------
    public BattleActorData GetParentOrSelf()
    {
        // An actor with no parent answers for itself; the special-effect queries below use the
        // parent in the same way.
        return GetParent() ?? this;
    }
    //------------------------------------------------------------------------------
    //! @brief  親を取得
    //------------------------------------------------------------------------------
    public virtual BattleActorData GetParent()
    {
        // Base actors have no parent. An override that returns an actor redirects every
        // special-effect query and GetTurnDamage to that actor.
        return null;
    }
    //------------------------------------------------------------------------------
    //! @brief  抽出演算子
    //------------------------------------------------------------------------------
	public static explicit operator BattleActorData.ExtensionParam( BattleActorData p)
	{
		// Wraps the actor with paramF 1.0.
		return BattleActorData.ExtensionParam.Create( p );
	}
    //------------------------------------------------------------------------------
    //! @brief  名前を取得
    //------------------------------------------------------------------------------
    public abstract string GetName();
    //------------------------------------------------------------------------------
    //! @brief  レベルを取得
    //------------------------------------------------------------------------------
    public abstract int GetLevel();
    //------------------------------------------------------------------------------
    //! @brief  最大ＨＰを取得
    //------------------------------------------------------------------------------
    public abstract int GetMaxHP();
    //------------------------------------------------------------------------------
    //! @brief  攻撃力取得
    //------------------------------------------------------------------------------
    public abstract int GetAttack(bool isWeapon = false);
    //------------------------------------------------------------------------------
    //! @brief  速度取得
    //------------------------------------------------------------------------------
    public abstract int GetSpeed();
    //------------------------------------------------------------------------------
    //! @brief  パッシブスキルリストを取得
    //------------------------------------------------------------------------------
    public abstract IEnumerable GetPassiveSkillList(bool bSpecialEffect = true);
    //------------------------------------------------------------------------------
    //! @brief  パッシブ効果リストを取得
    //------------------------------------------------------------------------------
    public abstract IEnumerable GetPassiveEffectList(PassiveSkillEffectID effectID, BattleActorData targetActor = null, bool bSpecialEffect = true);
    //------------------------------------------------------------------------------
    //! @brief  種族IDを取得
    //------------------------------------------------------------------------------
    public abstract int GetRaceID();

    //------------------------------------------------------------------------------
    //! @brief  読込み/書き出し
    //------------------------------------------------------------------------------
    protected override SavedBaseData RWInside(DataRW data, System.Object param)
    {
        // actorID travels through the stream as a ushort, using explicit conversions in both
        // directions.
        actorID = (ActorID)data.RW_MS((ushort)actorID);

        // v0.15 Summon Destroyed Flag追加
        if( BattleData.Instance.nVersion < 15 && data.isRead && actorID.isValid() ) {
            // When data written before nVersion 15 is loaded with a valid ID, isWarGod is forced
            // to false.
            actorID.isWarGod = false;
        }

        if (BattleData.Instance.nVersion >= 14)
        {
            // From nVersion 14 all 32 slots are transferred in array order, followed by the
            // will-die flag, so slot count and order must stay in step between save and load.
            for (int i = 0; i < NUM_SPECIAL_EFFECT; i++)
            {
                specialEffect[i].RW(data, param);
            }
            __willDieThisTurn = data.RW(__willDieThisTurn);
        }
        else
        {
            // Older data holds only 8 slots. Slots 8 to 31 are not touched and __willDieThisTurn
            // is not transferred; willDieThisTurn reports true for such versions regardless of the
            // field.
            for( int i = 0; i < OLD_NUM_SPECIAL_EFFECT; i++ ) {
                specialEffect[i].RW( data, param );
            }
        }

		return this;
    }

    //------------------------------------------------------------------------------
    //! @brief  ターンフラグクリア
    //------------------------------------------------------------------------------
    public void ClearTurnFlag()
    {
        // Resets the per-turn state. isDeadTurnStart records whether the actor counts as dead at
        // the moment of the call, which goes through isDead and so also respects isLivingOverride.
        this.turnFlag = TurnFlag.None;
        this.nTurnDamage = 0;
        this.isDeadTurnStart = isValid() && this.isDead;
        this.killedEnemyThisTurn = false;
        if (this.useActionFlag != null)
        {
            // useActionFlag may be null, in which case there are no action flags to reset.
            this.useActionFlag.Fill(false);
        }
    }

    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクトクリア
    //------------------------------------------------------------------------------
    public void ClearSpecialEffect()
    {
        // Frees all 32 slots. Passive-granted effects from GetSpecialEffectList are never stored,
        // so they remain.
        for( int i = 0; i < NUM_SPECIAL_EFFECT; i++ ) {
            specialEffect[i].Clear();
        }
    }

    //------------------------------------------------------------------------------
    //! @brief  ターン処理
    //------------------------------------------------------------------------------
    public void Turn()
    {
        // Ticks every slot once, free ones included; Turn on a free slot just keeps effect None.
        for( int i = 0; i < NUM_SPECIAL_EFFECT; i++ ) {
            specialEffect[i].Turn();
        }
    }

    //------------------------------------------------------------------------------
    //! @brief  行動不能
    //------------------------------------------------------------------------------
    public bool IsCantMove()
    {
        // These checks go through isExistSpecialEffect, so they also see passive-granted effects
        // and the parent's effects.
        return isExistSpecialEffect( SpecialEffect.CantMove );
    }

    //------------------------------------------------------------------------------
    //! @brief  麻痺
    //------------------------------------------------------------------------------
    public bool IsParalysis()
    {
        return isExistSpecialEffect( SpecialEffect.Paralyse );
    }

    //------------------------------------------------------------------------------
    //! @brief  スキルが使用できない
    //------------------------------------------------------------------------------
    public bool IsSkillCantUse()
    {
        return isExistSpecialEffect(SpecialEffect.SkillCantUse);
    }

    //------------------------------------------------------------------------------
    //! @brief  麻痺セット
    //------------------------------------------------------------------------------
    public void SetParalysis()
	{
		// A one-turn paralysis. Through SetSpecialEffect, param3 1 becomes turnRemain, param2 0
		// becomes param1 and param4 0 becomes param2. No turn result is passed, so passives do not
		// correct the duration.
		ConstSpecialEffectSub swk = new ConstSpecialEffectSub();
		swk.effect	= SpecialEffectType.Paralyse;
		swk.param1	= 100;
		swk.param2	= 0;
		swk.param3	= 1;
		swk.param4	= 0;
        AddSpecialEffect(ref swk, null);
    }

    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクト補正率
    //! @param e
    //! @param eCheck
    //------------------------------------------------------------------------------
    int GetSpecialEffectCorrectRate(SpecialEffect e, SpecialEffect eCheck)
    {
        // Reads this actor's eCheck entry. Its param2 holds a SpecialEffectType filter: None
        // matches every effect, AbnormalCondition matches abnormal effects, and any other type
        // must convert to e. Its param1 is the percentage returned. For example, an
        // AddEffectRegist entry with param1 6 and filter None yields 6 for any e; the result is 0
        // if eCheck is absent or the filter misses.
        if( isExistSpecialEffect(eCheck) ) {
            var effectType = (SpecialEffectType)GetSpecialEffectParam2(eCheck);
            bool isValid = false;
            if( effectType == SpecialEffectType.None ) {
                isValid = true;
            } else if( effectType == SpecialEffectType.AbnormalCondition ) {
                if( e.IsAbnormalCondition() ) {
                    isValid = true;
                }
            } else {
                isValid = effectType.Conv() == e;
            }

            if( isValid ) {
                return GetSpecialEffectParam1(eCheck);
            }
        }

        return 0;
    }
    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクト補正率
    //! @param e
    //! @param passiveEffect
    //! @param isReduce
    //------------------------------------------------------------------------------
    int GetSpecialEffectCorrectRateFromPassive(SpecialEffect e, ConstPassiveSkill.Effect passiveEffect, bool isReduce)
    {
        // nParam packs a SpecialEffectType code in its last two decimal digits and a percentage in
        // the digits above, with the sign applied to the percentage. For example, -1507 gives code
        // 7 and returns -15 when code 7 matches e and the isReduce test passes, while 1507 returns
        // 15.
        int param = passiveEffect.nParam;
        bool isInv = false;
        if( param < 0 ) {
            param = -param;
            isInv = true;
        }
        var effectType = (SpecialEffectType)(param % 100);
        bool isValid = false;
        if( effectType == SpecialEffectType.None ) {
            isValid = true;
        } else if( effectType == SpecialEffectType.AbnormalCondition ) {
            if( e.IsAbnormalCondition() ) {
                isValid = true;
            }
        } else {
            isValid = effectType.Conv() == e;
        }

        if( isValid ) {
            // Plus effects count only when isReduce is false, and all other effects only when it
            // is true. Each caller in this class passes true, so these corrections reach non-plus
            // effects only.
            if ( e.IsPlusEffect() ) {
                if( isReduce ) {
                    return 0;
                }
            } else {
                if( !isReduce ) {
                    return 0;
                }
            }

            return isInv ? -(param / 100) : (param / 100);
        }

        return 0;
    }
    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクト補正率
    //! @param e
    //! @param passiveEffect
    //! @param isReduce
    //------------------------------------------------------------------------------
    int GetSpecialEffectCorrectRateFromPassive_All(SpecialEffect e, ConstPassiveSkill.Effect passiveEffect, bool isReduce)
    {
        // There is no type filter here: the whole nParam is the percentage. A negative nParam
        // flips isReduce, so with isReduce true a negative value counts only for plus effects and
        // a positive one only for the rest; for example, -20 on a plus effect returns -20.
        if( passiveEffect.nParam < 0 ){
            isReduce = isReduce ? false : true;
        }
        if ( e.IsPlusEffect() ) {
            if( isReduce ) {
                return 0;
            }
        } else {
            if( !isReduce ) {
                return 0;
            }
        }

        return passiveEffect.nParam;
    }
    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクトヒット
    //! @param e
    //------------------------------------------------------------------------------
    public bool IsHitSpecialEffect(ConstSpecialEffect effect, BattleTurnResult turnResult, BattleActorData attacker)
	{
		// Plus effects always hit. For the rest, the chance starts at param1 percent and
		// resistance points are added up, then the chance is multiplied by max(1 - total/100, 0).
		// For example, param1 60 with a total of 25 gives 0.6 × 0.75 = 0.45, and a total of 100 or
		// more brings it to 0. Attacker passives then scale it by 1 + their total/100 before the
		// random roll.
		SpecialEffect e = effect.effect.Conv();
		if( e != SpecialEffect.None ) {
            // 回復系は100%
            if( e.IsPlusEffect() ) {
                return true;
            }

            // param1 is read from the ConstSpecialEffect itself, as a percentage.
            float fRate = (float)effect.param1 * 0.01f;

            // 補正値計算
            int nRateCorrectTotal = 0;// スペシャルエフェクト補正

            // This actor's AddEffectRegist entries raise resistance and its AddEffectRegistDown
            // entries lower it, each filtered through GetSpecialEffectCorrectRate.
            nRateCorrectTotal += GetSpecialEffectCorrectRate(e, SpecialEffect.AddEffectRegist);
            nRateCorrectTotal -= GetSpecialEffectCorrectRate(e, SpecialEffect.AddEffectRegistDown);

            // パッシブスキル補正(自分＆対象)
            foreach (ConstPassiveSkill.Effect passiveEffect in GetPassiveEffectList(PassiveSkillEffectID.SpecialEffect_Regist, attacker))
			{
                // Passives of this actor, looked up with the attacker as target, add resistance
                // through the packed type filter.
                nRateCorrectTotal += GetSpecialEffectCorrectRateFromPassive(e, passiveEffect, true);
			}

            // パッシブスキル補正(所属)
            foreach (ConstPassiveSkill.Effect passiveEffect in turnResult.GetFriendActors(this).GetPassiveEffectList(PassiveSkillEffectID.SpecialEffect_RegistAll, attacker))
            {
                // turnResult.GetFriendActors(this) supplies the friends whose RegistAll passives
                // count, so turnResult is dereferenced here.
                nRateCorrectTotal += GetSpecialEffectCorrectRateFromPassive(e, passiveEffect, true);
            }

            // Only players get the consumable bonus. The item recorded in
            // GameData.Instance.battleResultData.nConsumable adds its nEffectValue to resistance
            // when its kind covers this effect. The all-status kind covers every listed effect,
            // while CantMove, Zombie and CantHeal have no dedicated kind.
            if ( actorID.isValid() && actorID.isPlayer ) {
                E_CONSUMABLES_TYPE eConsumable = (E_CONSUMABLES_TYPE)ConstData.Instance.consumablesData[GameData.Instance.battleResultData.nConsumable].nEffectKind;  //!< 使用したアイテム
                if ( e == SpecialEffect.Poison && (eConsumable==E_CONSUMABLES_TYPE.STATUS_POISON_PER_DOWN || eConsumable==E_CONSUMABLES_TYPE.STATUS_ALL_PER_DOWN)
                || e == SpecialEffect.Paralyse && (eConsumable==E_CONSUMABLES_TYPE.STATUS_PARALYSE_PER_DOWN || eConsumable==E_CONSUMABLES_TYPE.STATUS_ALL_PER_DOWN)
                || e == SpecialEffect.WeaponCantUse && (eConsumable==E_CONSUMABLES_TYPE.STATUS_WEAPON_CANT_USE_PER_DOWN || eConsumable==E_CONSUMABLES_TYPE.STATUS_ALL_PER_DOWN)
                || e == SpecialEffect.SkillCantUse && (eConsumable==E_CONSUMABLES_TYPE.STATUS_SKILL_CANT_USE_PER_DOWN || eConsumable==E_CONSUMABLES_TYPE.STATUS_ALL_PER_DOWN)
                || e == SpecialEffect.CantMove && (eConsumable==E_CONSUMABLES_TYPE.STATUS_ALL_PER_DOWN)
                || e == SpecialEffect.Zombie && (eConsumable==E_CONSUMABLES_TYPE.STATUS_ALL_PER_DOWN)
                || e == SpecialEffect.CantHeal && (eConsumable==E_CONSUMABLES_TYPE.STATUS_ALL_PER_DOWN)
                ){
                    nRateCorrectTotal += ConstData.Instance.consumablesData[GameData.Instance.battleResultData.nConsumable].nEffectValue;
                }

                // 武器使用不能をかけようとした敵がいない場合は、必ず効果なし
                if (e == SpecialEffect.WeaponCantUse)
                {
                    // The cast treats an actor with a valid player ID as a BattlePlayerData. A
                    // player with no weapon never receives WeaponCantUse, whatever the chance.
                    if (((BattlePlayerData)this).weapon == null)
                    {
                        return false;
                    }
                }
            }

            // Skipped when the total is 0, which leaves fRate exactly as it was.
            if( nRateCorrectTotal != 0 ) { 
			    fRate *= Mathf.Max( 1f - (float)nRateCorrectTotal * 0.01f, 0f);
            }

            // 攻撃側バフ系
            int nPowRateCorrect = 0;    // ダメージ補正
			// The attacker's SpecialEffectHitRateUp passives, filtered through the packed type
			// code, raise the chance; a null attacker adds nothing.
			if( attacker != null) {
                foreach (ConstPassiveSkill.Effect passiveEffect in attacker.GetPassiveEffectList(PassiveSkillEffectID.SpecialEffectHitRateUp, this))
				{
                    nPowRateCorrect += GetSpecialEffectCorrectRateFromPassive(e, passiveEffect, true);
				}
			}

            if( nPowRateCorrect != 0 ) { 
			    // For example, 0.45 with an attacker total of 20 becomes 0.54, and a total of -100
			    // or below gives 0.
			    fRate *= Mathf.Max( 1f + (float)nPowRateCorrect * 0.01f, 0f);
            }

            // The effect lands when the scaled chance is greater than the value GameMath.btlRandF
            // returns.
            if ( fRate > GameMath.btlRandF() ) {				
				return true;
			}
		}

		// Also reached for e None, so an unconvertible effect never hits.
		return false;
	}

    /// <summary>
    /// Scales a duration by the target's passive turn reductions. The _All kinds add their whole
    /// nParam; the others use the packed type filter. The result is round(nTurn × (1 - total/100))
    /// clamped to 1..99, so a reduction never removes the effect and never makes it unlimited. For
    /// example, nTurn 3 with a total of 40 gives round(1.8) = 2, and a total of 100 gives 0, which
    /// is raised to 1.
    /// </summary>
    int CorrectSpecialEffectTurn(SpecialEffect e, int nTurn, BattleTurnResult turnResult, BattleActorData attacker)
    {
        // ターン数がない場合は補正しない
        if (nTurn >= SpecialEffectData.TURN_NO_LIMIT) {
            // Unlimited durations (100 or more) pass through with no correction and no clamp.
            return nTurn;
        }

        // 補正値計算
        int nRateCorrectTotal = 0;

        // パッシブスキル補正(自分＆対象)
        foreach (ConstPassiveSkill.Effect passiveEffect in GetPassiveEffectList(PassiveSkillEffectID.SpecialEffect_ReduceTurn, attacker))
        {
            nRateCorrectTotal += GetSpecialEffectCorrectRateFromPassive_All(e, passiveEffect, true);
        }

        // パッシブスキル補正(所属)
        foreach (ConstPassiveSkill.Effect passiveEffect in turnResult.GetFriendActors(this).GetPassiveEffectList(PassiveSkillEffectID.SpecialEffect_ReduceTurnAll, attacker))
        {
            nRateCorrectTotal += GetSpecialEffectCorrectRateFromPassive_All(e, passiveEffect, true);
        }

        // パッシブスキル補正(自分＆対象)
        foreach (ConstPassiveSkill.Effect passiveEffect in GetPassiveEffectList(PassiveSkillEffectID.SpecialEffect_ReduceTurn1, attacker))
        {
            nRateCorrectTotal += GetSpecialEffectCorrectRateFromPassive(e, passiveEffect, true);
        }

        // パッシブスキル補正(所属)
        foreach (ConstPassiveSkill.Effect passiveEffect in turnResult.GetFriendActors(this).GetPassiveEffectList(PassiveSkillEffectID.SpecialEffect_ReduceTurn1All, attacker))
        {
            nRateCorrectTotal += GetSpecialEffectCorrectRateFromPassive(e, passiveEffect, true);
        }

        nTurn = Mathf.RoundToInt(nTurn * (1f - ((float)nRateCorrectTotal * 0.01f)));

        return GameMath.MinMax(nTurn, 1, SpecialEffectData.TURN_NO_LIMIT-1);
    }

    /// <summary>
    /// The target's reduction passives add to the total and the attacker's SpecialEffectPowerUp
    /// passives subtract from it. The total is capped at 100, so a positive strength cannot turn
    /// negative. For example, nEffect 30 with a total of 20 gives 24, and with a total of -50 it
    /// gives 45.
    /// </summary>
    int CorrectSpecialEffectPower(SpecialEffect e, int nEffect, BattleTurnResult turnResult, BattleActorData attacker)
    {
        // 補正値計算
        int nRateCorrectTotal = 0;

        // パッシブスキル補正(自分＆対象)
        foreach (ConstPassiveSkill.Effect passiveEffect in GetPassiveEffectList(PassiveSkillEffectID.SpecialEffect_ReduceEffect, attacker))
        {
            nRateCorrectTotal += GetSpecialEffectCorrectRateFromPassive(e, passiveEffect, true);
        }

        // パッシブスキル補正(所属)
        foreach (ConstPassiveSkill.Effect passiveEffect in turnResult.GetFriendActors(this).GetPassiveEffectList(PassiveSkillEffectID.SpecialEffect_ReduceEffectAll, attacker))
        {
            nRateCorrectTotal += GetSpecialEffectCorrectRateFromPassive(e, passiveEffect, true);
        }

        // 攻撃側バフ系
        if( attacker != null) {
            foreach (ConstPassiveSkill.Effect passiveEffect in attacker.GetPassiveEffectList(PassiveSkillEffectID.SpecialEffectPowerUp, this))
            {
                nRateCorrectTotal -= GetSpecialEffectCorrectRateFromPassive(e, passiveEffect, true);
            }
        }

        nRateCorrectTotal = Mathf.Min(nRateCorrectTotal, 100);

        nEffect = Mathf.RoundToInt(nEffect * (1f - ((float)nRateCorrectTotal * 0.01f)));

        return nEffect;
    }

    private void SetSpecialEffect(ref SpecialEffectData effectData, ref ConstSpecialEffectSub effect, SpecialEffect e, BattleActorData attacker, BattleTurnResult turnResult = null)
    {
        // Maps ConstSpecialEffectSub onto a slot: param2 becomes param1 (strength), param4 becomes
        // param2 and param3 becomes turnRemain. effect is passed by ref, so the caller's struct
        // also receives the corrected strength and turns, which the later SpecialEffectCharge call
        // in AddSpecialEffect reads.
        effectData.effect = e;

        // 効果量補正
        if (turnResult != null)
        {
            // Corrections run only when a turn result is given; without one the values are copied
            // unchanged.
            effect.param2 = CorrectSpecialEffectPower(e, effect.param2, turnResult, attacker);
        }
        effectData.param1 = effect.param2;
        effectData.param2 = effect.param4;

        // 効果ターン補正
        if (turnResult != null)
        {
            effect.param3 = CorrectSpecialEffectTurn(e, effect.param3, turnResult, attacker);
        }
        effectData.turnRemain = effect.param3;
    }

    private void OverrideSpecialEffect(ref SpecialEffectData dst, SpecialEffectData src)
    {
        // Called for a slot that CompareEffect matched. For AttackBuff and SpeedBuff the
        // percentages compound: 20 then 30 give 120 × 130 / 100 - 100 = 56. For DiffenceBuff the
        // remaining shares multiply: 20 then 30 give 100 - 80 × 70 / 100 = 44. These three need no
        // turn update because CompareEffect already required equal turnRemain; every other effect
        // is simply overwritten.
        switch (dst.effect)
        {
            case SpecialEffect.AttackBuff:
            case SpecialEffect.SpeedBuff:
                dst.param1 = (dst.param1 + 100) * (100 + src.param1) / 100 - 100;
                break;
            case SpecialEffect.DiffenceBuff:
                dst.param1 = 100 - (100 - dst.param1) * (100 - src.param1) / 100;
                break;
            default:
                dst.param1 = src.param1;
                dst.param2 = src.param2;
                dst.turnRemain = src.turnRemain;
                break;
        }
    }

    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクトの溜め補正
    //------------------------------------------------------------------------------
    public void SpecialEffectCharge(ConstSpecialEffectSub effect)
    {
        // A ChargeBuff sets the charge directly to its strength through SetCharge; any other
        // effect does nothing.
        SpecialEffect e = effect.effect.Conv();
        if (e == SpecialEffect.ChargeBuff)
        {
            SetCharge(effect.param2);
        }
    }

    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクトの溜め補正
    //------------------------------------------------------------------------------
    public void SpecialEffectCharge(SpecialEffectData effect)
    {
        // Same as the other overload but reads param1, which holds the strength once
        // SetSpecialEffect has converted the entry.
        if (effect.effect == SpecialEffect.ChargeBuff)
        {
            SetCharge(effect.param1);
        }
    }

    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクト登録
    //! @param effect
    //------------------------------------------------------------------------------
    public bool AddSpecialEffect(SpecialEffectData effect)
    {
        // Stores an already-built entry with no passive correction. Returns true when the entry is
        // stored, replaces a slot or is used up at once; returns false for None, for a duplicate
        // passive, or when all 32 slots are taken.
        if (effect.effect != SpecialEffect.None)
        {
            // IncreaseWeaponGauge is never stored. A positive param1 is applied at once as a
            // percentage, negated when param2 is nonzero; a param1 of 0 or below does nothing but
            // still returns true.
            if (effect.effect == SpecialEffect.IncreaseWeaponGauge)
            {
                if (effect.param1 > 0)
                {
                    AddWeaponWait_Percentage(effect.param2 != 0 ? -effect.param1 : effect.param1);
                }
                return true;
            }

            // AddPassive is refused when the same passive ID (param2) is already granted by an
            // effect or already appears in the parent's or this actor's passive list. For an enemy
            // with a nonzero param1, the ID goes to nDungeonPassiveID instead of a slot.
            if (effect.effect == SpecialEffect.AddPassive)
            {
                if (isExistSpecialEffect(effect.effect, effect.param2))
                {
                    return false;
                }

                if( GetParent() != null ) {
                    foreach (ConstPassiveSkill script in GetParent().GetPassiveSkillList(true))
                    {
                        if (script != null && script.id == effect.param2)
                        {
                            return false;
                        }
                    }
                }

                foreach (ConstPassiveSkill script in GetPassiveSkillList(true))
                {
                    if (script != null && script.id == effect.param2)
                    {
                        return false;
                    }
                }

                if (effect.param1 != 0 && this is BattleEnemyData)
                {
                    ((BattleEnemyData)this).nDungeonPassiveID = effect.param2;
                    return true;
                }
            }

            // 同じ効果が設定されていたら上書き
            for (int i = 0; i < NUM_SPECIAL_EFFECT; i++)
            {
                // A matching slot is replaced whole here; the ConstSpecialEffectSub overload
                // compounds buffs through OverrideSpecialEffect instead.
                if (specialEffect[i].CompareEffect(effect))
                {
                    specialEffect[i] = effect;
                    SpecialEffectCharge(effect);
                    return true;
                }
            }
            // 設定されていない場合は設定
            for (int i = 0; i < NUM_SPECIAL_EFFECT; i++)
            {
                // Otherwise the first free slot is used, so freed slots are reused from the front.
                if (specialEffect[i].isValid() == false)
                {
                    specialEffect[i] = effect;
                    SpecialEffectCharge(effect);
                    return true;
                }
            }
        }
        return false;
    }

    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクト登録
    //! @param effect
    //! @param attacker
    //------------------------------------------------------------------------------
    public bool AddSpecialEffect( ref ConstSpecialEffectSub effect, BattleActorData attacker, BattleTurnResult turnResult = null )
	{
		// Builds a slot from a constant effect definition and applies passive corrections to
		// strength and duration when turnResult is given; effect is modified through ref.
		SpecialEffect e = effect.effect.Conv();
		if( e != SpecialEffect.None ) {
            if( e == SpecialEffect.IncreaseWeaponGauge ) {
                if( effect.param1 > 0 ) {
                    AddWeaponWait_Percentage( effect.param2 != 0 ? -effect.param1 : effect.param1 );
                }
                return true;
            }

            // For an enemy, an AddPassive with a nonzero param2 stores param4 as nDungeonPassiveID
            // instead of taking a slot; no duplicate check is made on this path.
            if ( e == SpecialEffect.AddPassive && effect.param2 != 0 && this is BattleEnemyData ) {
                    ((BattleEnemyData)this).nDungeonPassiveID = effect.param4;
                    return true;
            }

            // エフェクトを作る
            SpecialEffectData eff = new SpecialEffectData();
            // Built before the duplicate search because CompareEffect needs the corrected
            // turnRemain and the param2 taken from param4.
            SetSpecialEffect(ref eff, ref effect, e, attacker, turnResult);

            // 同じ効果が設定されていたら上書き
            for (int i = 0; i < NUM_SPECIAL_EFFECT; i++)
            {
                if (specialEffect[i].CompareEffect(eff))
                {
                    // Buffs compound into the existing slot; other effects overwrite its values.
                    OverrideSpecialEffect(ref specialEffect[i], eff);
                    // Passes the const struct, whose param2 already holds the corrected strength
                    // after SetSpecialEffect.
                    SpecialEffectCharge(effect);
                    return true;
                }
            }
            // 設定されていない場合は設定
            for (int i = 0; i < NUM_SPECIAL_EFFECT; i++)
            {
                if (specialEffect[i].isValid() == false)
                {
                    specialEffect[i] = eff;
                    SpecialEffectCharge(effect);
                    return true;
                }
            }
        }
        return false;
	}
    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクト削除
    //! @param effect
    //! @param nTurn
    //------------------------------------------------------------------------------
    public bool RemoveSpecialEffect( SpecialEffectType effect, int nTurn )
	{
		// Converts the type with Conv and removes through the SpecialEffect overload.
		return RemoveSpecialEffect( effect.Conv(), nTurn );
	}
    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクト削除
    //! @param e
    //! @param nTurn
    //------------------------------------------------------------------------------
    public bool RemoveSpecialEffect( SpecialEffect e, int nTurn )
	{
		// Acts only on the first stored slot holding e; passive-granted effects are out of reach.
		// A positive nTurn shortens the effect: turnRemain 3 minus 2 leaves 1 and keeps it, while
		// 3 minus 5 reaches -2 and clears it. An nTurn of 0 or below clears it outright. Unlimited
		// effects ignore a positive nTurn, but true is still returned once a slot matched.
		if( e != SpecialEffect.None ) {
			for( int a=0; a<NUM_SPECIAL_EFFECT; a++ ) {
				if( specialEffect[a].effect == e ) {

                    if( nTurn > 0 ) {
                        if( specialEffect[a].turnRemain < SpecialEffectData.TURN_NO_LIMIT ) {
                            specialEffect[a].turnRemain -= nTurn;
                        }
                    } else {
                        specialEffect[a].turnRemain = 0;
                    }
						
					if( specialEffect[a].turnRemain <= 0 ) {
						specialEffect[a].Clear();
					}
					return true;
				}
			}
		}
		return false;
	}
    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクトリスト取得
    //! @param isPassive
    //------------------------------------------------------------------------------
    public IEnumerable GetSpecialEffectList(bool isPassive = true)
    {
        // A lazy iterator: stored valid slots come first in slot order, then effects granted by
        // AlwaysSpecialEffect passives when isPassive is true and the call is not nested. Because
        // it is lazy, nStackList only rises once the caller starts iterating.
        nStackList ++;

        for (int i=0;i<NUM_SPECIAL_EFFECT;i++)
        {
            if( specialEffect[i].isValid() == true ) {
                yield return specialEffect[i];
            }
        }

        // nStackList is 1 in the outermost walk. A nested walk, reached through
        // GetPassiveEffectList or effect.Calc, sees 2 or more and yields only stored slots, which
        // keeps it from entering this passive part again.
        if( isPassive && nStackList < 2 ) {
            foreach (ConstPassiveSkill.Effect passiveEffect in GetPassiveEffectList(PassiveSkillEffectID.AlwaysSpecialEffect, this, false))
            {
                // nParam indexes ConstData.Instance.specialEffect; 0, negative and out-of-range
                // values are skipped.
                int nID = passiveEffect.nParam;
                if (nID > 0 && nID < ConstData.Instance.specialEffect.Length)
                {
                    var effect = ConstData.Instance.specialEffect[nID];
                    if (effect != null)
                    {
                        // Calc is run with this actor on every walk. The entry is built on the fly
                        // with turnRemain 100, the unlimited value, and never stored, so Turn,
                        // ClearSpecialEffect and RemoveSpecialEffect do not affect it.
                        ConstSpecialEffectSub e2 = effect.Calc(this, false);
                        SpecialEffect e = e2.effect.Conv();
                        if (e != SpecialEffect.None)
                        {
                            SpecialEffectData effectData = new SpecialEffectData();
                            effectData.effect = e;
                            effectData.param1 = e2.param2;
                            effectData.param2 = e2.param4;
                            effectData.turnRemain = 100;
                            yield return effectData;
                        }
                    }
                }
            }
        }

        // Runs only when the caller walks to the end. Callers that return from inside their
        // foreach lower the counter themselves, and the > 0 guard keeps it from going negative.
        if (nStackList > 0)
        {
            nStackList--;
        }
    }

    //------------------------------------------------------------------------------
    //! @brief  特殊状態が存在するか
    //------------------------------------------------------------------------------
    public bool isExistSpecialEffectAny()
    {
        // Delegates to the parent when there is one, and this actor's own slots are then ignored.
        if( GetParent() != null ) {
            return GetParent().isExistSpecialEffectAny();
        }
        foreach (SpecialEffectData effectData in GetSpecialEffectList(true))
        {
            if (effectData.isValid())
            {
                // The early return leaves the iterator unfinished, so its own decrement never runs
                // and this one takes its place. Every early return in the queries below follows
                // the same rule, and a new query that returns from inside the loop needs it too.
                if (nStackList > 0)
                {
                    nStackList--;
                }
                return true;
            }
        }

        return false;
    }

    //------------------------------------------------------------------------------
    //! @brief  特殊状態の+エフェクトが存在するか
    //------------------------------------------------------------------------------
    public bool isExistSpecialEffectPlusAny()
    {
        if( GetParent() != null ) {
            return GetParent().isExistSpecialEffectPlusAny();
        }

        foreach (SpecialEffectData effectData in GetSpecialEffectList(true))
        {
            // Plus is decided by IsPlusEffect; the minus check below is its exact opposite.
            if (effectData.effect.IsPlusEffect() )
            {
                if (nStackList > 0)
                {
                    nStackList--;
                }
                return true;
            }
        }

        return false;
    }
    //------------------------------------------------------------------------------
    //! @brief  特殊状態の-エフェクトが存在するか
    //------------------------------------------------------------------------------
    public bool isExistSpecialEffectMinusAny()
    {
        if( GetParent() != null ) {
            return GetParent().isExistSpecialEffectMinusAny();
        }

        foreach (SpecialEffectData effectData in GetSpecialEffectList(true))
        {
            if ( ! effectData.effect.IsPlusEffect() )
            {
                if (nStackList > 0)
                {
                    nStackList--;
                }
                return true;
            }
        }

        return false;
    }
    //------------------------------------------------------------------------------
    //! @brief  特殊状態が指定されているか
    //! @param e
    //------------------------------------------------------------------------------
    public bool isExistSpecialEffect(SpecialEffect e)
	{
        if( GetParent() != null ) {
            return GetParent().isExistSpecialEffect(e);
        }
        foreach (SpecialEffectData effectData in GetSpecialEffectList(true))
        {
            // The first entry of e in list order decides; stored slots are seen before passive
            // ones.
            if (effectData.effect == e)
            {
                if (nStackList > 0)
                {
                    nStackList--;
                }
                return true;
            }
            // 異常状態
            if (e == SpecialEffect.AbnormalCondition && effectData.effect.IsAbnormalCondition())
            {
                // Asking for AbnormalCondition also matches any entry for which
                // IsAbnormalCondition is true.
                if (nStackList > 0)
                {
                    nStackList--;
                }
                return true;
            }
        }

        return false;
	}
    //------------------------------------------------------------------------------
    //! @brief  特殊状態が指定されているか(複数)
    //! @param e
    //------------------------------------------------------------------------------
    public bool isExistSpecialEffectList(params SpecialEffect[] e)
    {
        if (GetParent() != null)
        {
            return GetParent().isExistSpecialEffectList(e);
        }

        foreach (SpecialEffectData effectData in GetSpecialEffectList(true))
        {
            // True when any listed effect is present; an empty list is never matched and gives
            // false after a full walk.
            for (int a=0;a<e.Length;a++) {
                if (effectData.effect == e[a])
                {
                    if (nStackList > 0)
                    {
                        nStackList--;
                    }
                    return true;
                }
            }
        }

        return false;
    }
    //------------------------------------------------------------------------------
    //! @brief  特殊状態が指定されているか
    //! @param e
    //------------------------------------------------------------------------------
    public bool isExistSpecialEffect(SpecialEffect e, int param2 )
    {
        if (GetParent() != null)
        {
            return GetParent().isExistSpecialEffect(e, param2);
        }
        foreach (SpecialEffectData effectData in GetSpecialEffectList(true))
        {
            if (effectData.effect == e)
            {
                // param2 is compared only for the CheckParam2 effects; for any other effect the
                // first entry of e matches whatever param2 is passed.
                if (!SpecialEffectData.CheckParam2(effectData.effect) || effectData.param2 == param2)
                {
                    if (nStackList > 0)
                    {
                        nStackList--;
                    }
                    return true;
                }
            }
        }

        return false;
    }
    //------------------------------------------------------------------------------
    //! @brief  特殊状態が存在するか
    //! @detail IsExistSpecialEffectAnyでは、エフェクトのパラメータを参照できないため、この関数を使用
    //------------------------------------------------------------------------------
    public uint GetExistSpecialEffectFlag()
    {
        if (GetParent() != null)
        {
            return GetParent().GetExistSpecialEffectFlag();
        }
        uint flags = 0;
        foreach (SpecialEffectData effectData in GetSpecialEffectList(true))
        {
            // Each effect sets the bit of its own value; for example, Poison (2) sets 4. The loop
            // always finishes, so the iterator restores nStackList itself.
            flags |= 1U << (int)effectData.effect;
        }

        return flags;
    }

    //------------------------------------------------------------------------------
    //! @brief  特殊状態が指定されているか
    //! @param e
    //------------------------------------------------------------------------------
    public SpecialEffectData GetSpecialEffect(SpecialEffect e)
    {
        if (GetParent() != null)
        {
            return GetParent().GetSpecialEffect(e);
        }
        foreach (SpecialEffectData effectData in GetSpecialEffectList(true))
        {
            // Returns the first entry of e, or INVALID (effect None) when there is none.
            if (effectData.effect == e)
            {
                if (nStackList > 0)
                {
                    nStackList--;
                }
                return effectData;
            }
        }

        return SpecialEffectData.INVALID;
    }
    //------------------------------------------------------------------------------
    //! @brief  特殊状態が指定されているか
    //! @param e
    //------------------------------------------------------------------------------
    public SpecialEffectData GetSpecialEffect(SpecialEffect e, int param2 )
    {
        if (GetParent() != null)
        {
            return GetParent().GetSpecialEffect(e, param2);
        }

        foreach (SpecialEffectData effectData in GetSpecialEffectList(true))
        {
            if (effectData.effect == e)
            {
                if (!SpecialEffectData.CheckParam2(effectData.effect) || effectData.param2 == param2)
                {
                    if (nStackList > 0)
                    {
                        nStackList--;
                    }
                    return effectData;
                }
            }
        }

        return SpecialEffectData.INVALID;
    }
    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクトのパラメータ1を取得
    //! @param e
    //------------------------------------------------------------------------------
    public int GetSpecialEffectParam1(SpecialEffect e)
    {
        if (GetParent() != null)
        {
            return GetParent().GetSpecialEffectParam1(e);
        }
        // For the stackable buffs every entry is folded in, starting from 0, with the same
        // formulas as OverrideSpecialEffect: AttackBuff entries of 20 and 30 give 56, and
        // DiffenceBuff entries of 20 and 30 give 44. Any other effect returns the first entry's
        // param1 at once, and an absent e gives 0.
        int nVal = 0;
        foreach (SpecialEffectData effectData in GetSpecialEffectList(true))
        {
            if (effectData.effect == e)
            {
                switch (effectData.effect)
                {
                    case SpecialEffect.AttackBuff:
                    case SpecialEffect.SpeedBuff:
                        nVal = (nVal + 100) * (100 + effectData.param1) / 100 - 100;
                        break;
                    case SpecialEffect.DiffenceBuff:
                        nVal = 100 - (100 - nVal) * (100 - effectData.param1) / 100;
                        break;
                    default:
                        if (nStackList > 0)
                        {
                            nStackList--;
                        }
                        return effectData.param1;
                }
            }
        }


        // Reached only after a full walk, so nStackList is already restored.
        return nVal;
    }
    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクトのパラメータ1を取得
    //! @param e
    //------------------------------------------------------------------------------
    public int GetSpecialEffectParam1(SpecialEffect e, int param2)
    {
        if (GetParent() != null)
        {
            return GetParent().GetSpecialEffectParam1(e, param2);
        }
        foreach (SpecialEffectData effectData in GetSpecialEffectList(true))
        {
            if (effectData.effect == e)
            {
                // Same param2 rule as isExistSpecialEffect(e, param2); stacked buffs are not
                // folded here, so only the first matching entry counts.
                if (!SpecialEffectData.CheckParam2(effectData.effect) || effectData.param2 == param2)
                {
                    if (nStackList > 0)
                    {
                        nStackList--;
                    }
                    return effectData.param1;
                }
            }
        }

        return 0;
    }

    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクトのパラメータ2を取得
    //! @param e
    //------------------------------------------------------------------------------
    public int GetSpecialEffectParam2(SpecialEffect e)
    {
        if (GetParent() != null)
        {
            return GetParent().GetSpecialEffectParam2(e);
        }

        foreach (SpecialEffectData effectData in GetSpecialEffectList(true))
        {
            if (effectData.effect == e)
            {
                if (nStackList > 0)
                {
                    nStackList--;
                }
                // Returns the first entry's param2, for example the type filter read by
                // GetSpecialEffectCorrectRate; 0 when e is absent.
                return effectData.param2;
            }
        }

        return 0;
    }

    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクトのパラメータ2を取得
    //! @param e
    //------------------------------------------------------------------------------
    public IEnumerable<int> GetSpecialEffectParam2All(SpecialEffect e)
    {
        // Lazily yields the param2 of every entry of e, taken from the parent when there is one;
        // when walked to the end, the inner iterator restores nStackList itself.
        if (GetParent() != null)
        {
            foreach (int id in GetParent().GetSpecialEffectParam2All(e))
            {
                yield return id;
            }
            yield break;
        }

        foreach (SpecialEffectData effectData in GetSpecialEffectList(true))
        {
            if (effectData.effect == e)
            {
                yield return effectData.param2;
            }
        }
        yield break;
    }

    //------------------------------------------------------------------------------
    //! @brief  スペシャルエフェクトの行動不能の残りターンを取得
    //! @param e
    //------------------------------------------------------------------------------
    public int GetSpecialEffectRemainTurn(SpecialEffect e)
    {
        if (GetParent() != null)
        {
            return GetParent().GetSpecialEffectRemainTurn(e);
        }

        // For AttackBuff, DiffenceBuff and SpeedBuff the longest turnRemain among all entries is
        // returned; for other effects it is the first entry's turnRemain, at least 1.
        // Passive-granted entries report 100, and an absent e gives 0.
        int nTurn = 0;

        foreach (SpecialEffectData effectData in GetSpecialEffectList(true))
        {
            if (effectData.effect == e)
            {
                if (SpecialEffectData.CheckTurn(effectData.effect))
                {
                    nTurn = Mathf.Max(nTurn, effectData.turnRemain);
                }
                else
                {
                    if (nStackList > 0)
                    {
                        nStackList--;
                    }
                    return Mathf.Max(effectData.turnRemain, 1);
                }
            }
        }

        return nTurn;
    }
    //------------------------------------------------------------------------------
    //! @brief  ターンフラグを取得
    //! @param flag
    //------------------------------------------------------------------------------
    public bool isTurnFlag( TurnFlag flag )
    {
        // Tests this actor's own flags; unlike GetTurnDamage it does not ask the parent.
        return ( (this.turnFlag & flag) != 0 );
    }
    //------------------------------------------------------------------------------
    //! @brief  ターンで受けたダメージを取得
    //------------------------------------------------------------------------------
    public int GetTurnDamage()
    {
        if( GetParent() != null ) {
            return GetParent().GetTurnDamage();
        }
        return this.nTurnDamage;
    }

    //------------------------------------------------------------------------------
    //! @brief  ＨＰ設定
    //! @param n
    //------------------------------------------------------------------------------
    public void SetHP(int n)
    {
        // Clamps n to GetMinHP(), which is 0 unless overridden, at the low end and to GetMaxHP()
        // at the high end before SetHPDirect stores it.
        if (n < GetMinHP())
        {
            n = GetMinHP();
        }
        else if (n > GetMaxHP())
        {
            n = GetMaxHP();
        }
        SetHPDirect(n);
    }
    /// <summary>
    /// SetHP is the clamped path; SetHPDirect stores the value as given.
    /// </summary>
    public abstract int GetHP();

    public abstract void SetHPDirect(int n);

    public virtual int GetMinHP()
    {
        return 0;
    }
    //------------------------------------------------------------------------------
    //! @brief  チャージ設定
    //------------------------------------------------------------------------------
    public abstract int GetCharge();

    /// <summary>
    /// SpecialEffectCharge calls this with the effect's strength when a ChargeBuff lands.
    /// </summary>
    public abstract void SetCharge(int n);

    public abstract int GetAttackSupport();
    
    public abstract void SetAttackSupport(int n);
    public abstract int GetDeffenceSupport();
    public abstract void SetDeffenceSupport(int n);
    public abstract int GetCover();
    public abstract void SetCover(int n);
    public abstract int GetAttackWeakening();
    public abstract void SetAttackWeakening(int n);
    public abstract int GetDeffenceWeakening();
    public abstract void SetDeffenceWeakening(int n);

	public abstract bool IsUseWeapon();
	public abstract void SetUseWeapon(bool b);
	/// <summary>
	/// These defaults do nothing; AddWeaponWait_Percentage is the one that IncreaseWeaponGauge
	/// calls.
	/// </summary>
	public virtual void AddWeaponWait(int nAdd){
	}
	public virtual void AddWeaponWait_Percentage(int nPercentage){
	}
	public virtual void ResetWeaponWait(){
	}

	//------------------------------------------------------------------------------
    //! @brief  ダメージを受ける
    //! @param nDamage
    //! @return
    //------------------------------------------------------------------------------
    public float Damage(int nDamage, bool isLimitRate=false )
	{
        // AbsoluteDeffence turns the hit into 0, but the Damaged flag is still set and 0 is added
        // to the turn total. The check goes through the parent, while the flag and total are kept
        // on this actor.
        if( isExistSpecialEffect( SpecialEffect.AbsoluteDeffence ) ) {
            nDamage = 0;
        }

        this.turnFlag |= TurnFlag.Damaged;
        this.nTurnDamage += nDamage;

        float fDamage;
        // The return value is the hit as a share of max HP. With max HP 200, HP 50 and damage 80,
        // isLimitRate caps it at the remaining HP, giving 50 / 200 = 0.25; otherwise it is 80 /
        // 200 = 0.4, capped at 1. HP drops to 0 through the SetHP clamp either way.
        if ( isLimitRate ) {
            int rwk = nDamage;
            if( rwk > GetHP() ) {
                rwk = GetHP();
            }
            fDamage = (float)rwk / (float)GetMaxHP();
        } else {
            fDamage = (float)nDamage / (float)GetMaxHP();

            if( fDamage > 1f ) {
                fDamage = 1f;
            }
        }

        SetHP(GetHP() - nDamage);

        return fDamage;
    }

    //------------------------------------------------------------------------------
    //! @brief  回復する
    //! @param nHeal
    //------------------------------------------------------------------------------
    public float Heal(int nHeal, bool isLimitRate=false )
    {
        float fHeal;
        // With max HP 200, HP 150 and heal 80, isLimitRate counts only the missing HP, giving 50 /
        // 200 = 0.25; otherwise it is 80 / 200 = 0.4, capped at 1. HP ends at 200 either way.
        if ( isLimitRate ) {
            int rwk = nHeal;
            if( rwk > (GetMaxHP() - GetHP()) ) {
                rwk = (GetMaxHP() - GetHP());
            }
            fHeal = (float)rwk / (float)GetMaxHP();
        } else {
            fHeal = (float)nHeal / (float)GetMaxHP();

            if( fHeal > 1f ) {
                fHeal = 1f;
            }
        }

        SetHP(GetHP() + nHeal);

        // The absolute value is returned, so the share is never negative.
        return Mathf.Abs(fHeal);
    }

    //------------------------------------------------------------------------------
    //! @brief  蘇生
    //! @param nHP
    //------------------------------------------------------------------------------
    public void Resurrect(int nHP)
    {
        // Acts only on an actor for which isDead is true, which is false while isLivingOverride is
        // set; an actor that reaches 0 HP during an action calculation is not revived until
        // FinishCalcActorAction runs. HP below 1 is raised to 1.
        if (this.isDead)
        {
            if (nHP < 1)
            {
                nHP = 1;
            }
            SetHP(nHP);
        }
    }

    //------------------------------------------------------------------------------
    //! @brief  チャージ設定
    //! @param nCharge
    //------------------------------------------------------------------------------
    public void Charge(int nCharge)
    {
        // These wrappers hand the value straight to the subclass setter.
        SetCharge(nCharge);
    }

    //------------------------------------------------------------------------------
    //! @brief  攻撃支援値
    //! @param nAttackSupport
    //------------------------------------------------------------------------------
    public void AttackSupport(int nAttackSupport)
    {
        SetAttackSupport(nAttackSupport);
    }

    //------------------------------------------------------------------------------
    //! @brief  守備支援値
    //! @param nDeffenceSupport
    //------------------------------------------------------------------------------
    public void DeffenceSupport(int nDeffenceSupport)
    {
        SetDeffenceSupport(nDeffenceSupport);
    }

    //------------------------------------------------------------------------------
    //! @brief  かばう値設定
    //! @param nCover
    //------------------------------------------------------------------------------
    public void Cover(int nCover)
    {
        SetCover(nCover);
    }

    //------------------------------------------------------------------------------
    //! @brief  攻撃弱体化値
    //! @param nAttackWeakening
    //------------------------------------------------------------------------------
    public void AttackWeakening(int nAttackWeakening)
    {
        SetAttackWeakening(nAttackWeakening);
    }

    //------------------------------------------------------------------------------
    //! @brief  守備弱体化値
    //! @param nDeffenceWeakening
    //------------------------------------------------------------------------------
    public void DeffenceWeakening(int nDeffenceWeakening)
    {
        SetDeffenceWeakening(nDeffenceWeakening);
    }

    //------------------------------------------------------------------------------
    //! @brief  アクター処理後に呼び出す
    //------------------------------------------------------------------------------
    public void FinishCalcActorAction()
    {
        // Closes the calculation window: isLiving again follows the current HP, and the critical
        // mark is reset.
        this.isLivingOverride = false;
        this.isCritical = false;
    }

    //------------------------------------------------------------------------------
    //! @brief  計算開始時に呼び出す
    //------------------------------------------------------------------------------
    public void StartCalcActorAction()
    {
        // Opens the window: an actor alive at this call stays isLiving until
        // FinishCalcActorAction, even if its HP reaches 0 in between, and isDeadJustNow then
        // reports the drop.
        this.isLivingOverride = isLivingNow;
        this.isCritical = false;
    }

    bool isLivingNow
    {
        // Alive means isValid() and HP above 0.
        get { return ( isValid() && GetHP() > 0 ) ? true : false; }
    }

    //------------------------------------------------------------------------------
    //! @brief  生存
    //------------------------------------------------------------------------------
    public bool isLiving
    {
        get { return this.isLivingOverride || isLivingNow; }
    }

    //------------------------------------------------------------------------------
    //! @brief  死亡
    //------------------------------------------------------------------------------
    public bool isDead
    {
        get { return ! this.isLiving; }
    }

    //------------------------------------------------------------------------------
    //! @brief  死亡したばかり
    //------------------------------------------------------------------------------
    public bool isDeadJustNow
    {
        // True only inside the window, for an actor that was alive at StartCalcActorAction and is
        // no longer alive now.
        get { return (! isLivingNow) && this.isLivingOverride; }
    }

    public bool willDieThisTurn
    {
        get
        {
            // Data older than nVersion 14 carries no stored flag, so for it every actor reports
            // true.
            return BattleData.Instance.nVersion < 14 || __willDieThisTurn;
        }
        set
        {
            __willDieThisTurn = value;
        }
    }
    //------------------------------------------------------------------------------
    //! @brief  アクター種別を取得
    //------------------------------------------------------------------------------
    public virtual ActorType actorType
    {
        // Subclasses override this to report Spy or Summon.
        get { return ActorType.Normal; }
    }
    //------------------------------------------------------------------------------
    //! @brief  普通のアクターか
    //------------------------------------------------------------------------------
    public bool isNormalActor
    {
        get { return actorType == ActorType.Normal; }
    }
    //------------------------------------------------------------------------------
    //! @brief  スパイか
    //------------------------------------------------------------------------------
    public bool isSpy
    {
        get { return actorType == ActorType.Spy; }
    }

    //------------------------------------------------------------------------------
    //! @brief  コピーを取得
    //------------------------------------------------------------------------------
    public System.Object Clone()
    {
        // CloneInside makes the subclass copy. The special-effect array is then replaced by a new
        // one filled element by element, and because the structs are copied by value, the clone's
        // slots are separate from this actor's. Other array fields such as useActionFlag stay as
        // CloneInside left them.
        var p = this.CloneInside();
        var comp = p as BattleActorData;
        // Arrayをコピー.
        comp.specialEffect = new SpecialEffectData[this.specialEffect.Length];
        for( int i = 0; i < this.specialEffect.Length; i++ ) {
            comp.specialEffect[i] = this.specialEffect[i];
        }

        return p;
    }
    protected abstract System.Object CloneInside();

    //------------------------------------------------------------------------------
    //! @brief  プレイヤーリストを取得
    //------------------------------------------------------------------------------
    public static BattlePlayerData[] GetPlayerList()
    {
        // A non-null calcPlayerData takes precedence over BattleData.Instance.playerData; the
        // result is null when neither is available.
        if (calcPlayerData != null)
        {
            return calcPlayerData;
        }
        if (BattleData.Instance != null)
        {
            return BattleData.Instance.playerData;
        }
        return null;
    }
    //------------------------------------------------------------------------------
    //! @brief  敵リストを取得
    //------------------------------------------------------------------------------
    public static BattleEnemyData[] GetEnemyList()
    {
        // Same order as GetPlayerList: calcEnemyData comes first.
        if (calcEnemyData != null)
        {
            return calcEnemyData;
        }
        if (BattleData.Instance != null)
        {
            return BattleData.Instance.enemyData;
        }
        return null;
    }
    //------------------------------------------------------------------------------
    //! @brief  マージ
    //! @param actors1
    //! @param actors2
    //------------------------------------------------------------------------------
    public static BattleActorData[] MargeActor(BattleActorData[] actors1, BattleActorData[] actors2)
    {
        // When one input is null, the other array itself is returned, not a copy.
        if (actors1 == null)
        {
            if (actors2 == null)
            {
                return null;
            }
            else
            {
                return actors2;
            }
        }

        if (actors2 == null)
        {
            return actors1;
        }

        // An order-preserving union: actors1 as given, duplicates kept, followed by each actors2
        // actor that List.Contains does not find yet. For example, [A, B] and [B, C] give [A, B,
        // C].
        List<BattleActorData> remainActors = new List<BattleActorData>();
        for( int i = 0; i < actors1.Length; i++ ) {
            remainActors.Add( actors1[i] );
        }

        for (int i = 0; i < actors2.Length; i++)
        {
            if( ! remainActors.Contains(actors2[i])){
                remainActors.Add(actors2[i]);
            }
        }

        return remainActors.ToArray();
    }
    //------------------------------------------------------------------------------
    //! @brief  削除
    //! @param actors1
    //! @param actors2
    //------------------------------------------------------------------------------
    public static BattleActorData[] RemoveActor(BattleActorData[] actors1, BattleActorData[] actors2)
    {
        // A null actors1 gives null, and a null actors2 returns actors1 itself.
        if (actors1 == null)
        {
            return null;
        }

        if (actors2 == null)
        {
            return actors1;
        }

        List<BattleActorData> remainActors = new List<BattleActorData>();
        for( int i = 0; i < actors1.Length; i++ ) {
            remainActors.Add( actors1[i] );
        }

        for (int i = 0; i < actors2.Length; i++)
        {
            // List.Remove drops only the first occurrence, so [A, B, A] minus [A] gives [B, A].
            if( remainActors.Contains(actors2[i])){
                remainActors.Remove(actors2[i]);
            }
        }

        return remainActors.ToArray();
	}
}
