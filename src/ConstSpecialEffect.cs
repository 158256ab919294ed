/*
 * Holds one special effect definition: a type, four integer parameters and an optional battle
 * condition id. RW moves these fields after the id, and the condition property looks up and caches
 * the condition from ConstData. Calc produces a per-use ConstSpecialEffectSub with the Poison
 * damage value resolved.
 */
using UnityEngine;

public class ConstSpecialEffect : ConstBaseData
{
	public static ConstSpecialEffect NULL = new ConstSpecialEffect();

	public SpecialEffectType	effect;
	public int					param1;
	public int					param2;
	public int					param3;
	public int					param4;
	public int					conditionID;

	private int						__conditionID_bak = 0;
	private ConstBattleCondition	__condition_bak = null;

	public ConstBattleCondition condition {
		get{
			// The lookup reruns only when conditionID changes. An id of 0 or less yields null
			// without touching ConstData.
			if( this.__conditionID_bak != this.conditionID ){
				this.__conditionID_bak = this.conditionID;
				this.__condition_bak = (this.conditionID <= 0 )?(null):(ConstData.Instance.battleCondition[this.conditionID]);
			}
			return this.__condition_bak;
		}
	}

	public ConstSpecialEffect()
	{
	}

	public ConstSpecialEffect( ConstSpecialEffect src )
	{
		// The id and the cached condition are not copied, so the copy looks its condition up again
		// on first use.
		this.effect		= src.effect;
		this.param1		= src.param1;
		this.param2		= src.param2;
		this.param3		= src.param3;
		this.param4		= src.param4;
		this.conditionID= src.conditionID;
	}

	public override bool isValid()
	{
		return this.effect != SpecialEffectType.None;
	}

	protected override bool RW( DataRW data )
	{
		this.id = data.RW_MSU( this.id );

		this.effect		= (SpecialEffectType)(int)data.RW_MS( (uint)this.effect );
		this.param1		= data.RW_MSU( this.param1 );
		this.param2		= data.RW_MSU( this.param2 );
		this.param3		= data.RW_MSU( this.param3 );
		this.param4		= data.RW_MSU( this.param4 );
		this.conditionID= data.RW_MSU( this.conditionID );

		return true;
	}

	public ConstSpecialEffectSub Calc( BattleActorData actor, bool isWeapon = false, int nBaseDamage = 0 )
	{
		ConstSpecialEffectSub result = new ConstSpecialEffectSub( this );
		switch( this.effect ){
			case SpecialEffectType.Poison:
			{
				int damage = 0;
				if( actor != null ){
					damage = actor.GetAttack( isWeapon );
				}else{
					damage = nBaseDamage;
				}
				// Poison treats param2 as a percent of the actor's attack, or of nBaseDamage when
				// no actor is given; e.g. param2 30 with attack 200 gives 60.
				result.param2 = Mathf.RoundToInt( result.param2 * 0.01f * damage );
				break;
			}
			default:
				break;
		}
		return result;
	}

	public override bool CompareData( ConstBaseData data )
	{
		ConstSpecialEffect check = data as ConstSpecialEffect;
		if( check != null ){
			// The id is not part of the comparison, so two entries with different ids but equal
			// contents match.
			return
				this.effect == check.effect &&
				this.param1 == check.param1 &&
				this.param2 == check.param2 &&
				this.param3 == check.param3 &&
				this.param4 == check.param4 &&
				this.conditionID == check.conditionID;
		}
		return false;
	}
}
