/*
 * Describes an enemy special skill as a target rule, a target count, an effect and one effect
 * parameter, and picks the actors it applies to. GetTarget first filters a player, enemy or
 * condition list by living state through GetSelectTarget. It then draws targetNum actors at
 * random, keeps the targetNum best by HP or level, or gathers every enemy outside self's group.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ConstEnemySpecialSkill : ConstBaseData
{
	public enum Target
	{
		None,
		Self,
		SameCondition,
		EnemyRandom,
		PlayerRandom,
		EnemyHPGreater,
		EnemyHPLess,
		EnemyLevelGreater,
		EnemyLevelLess,
		PlayerHPGreater,
		PlayerHPLess,
		PlayerLevelGreater,
		PlayerLevelLess,
		LineFront2,
		LineFront1,
		LineSame,
		LineBack1,
		LineBack2,
		AllOtherEnemy,
		User,
		NotDefined001,
		NotDefined002,
		NotDefined003,
		NotDefined004,
		NotDefined005,
		NotDefined006,
		NotDefined007,
		NotDefined008,
		NotDefined009,
		NotDefined010,
		NotDefined011,
		NotDefined012,
		NotDefined013,
		NotDefined014,
		NotDefined015,
		NotDefined016,
	}

	public enum TargetSelect
	{
		All,
		LivingOnly,
		DeadOnly,
	}

	public enum Effect
	{
		None,
		NotMove,
		Heal,
		Resurrect,
		Summon,
		Charge,
		Change,
		AttackEnemy,
		SummonPlayer,
		Schizogenesis,

		NotDefined001,
		NotDefined002,
		NotDefined003,
		NotDefined004,
		NotDefined005,
		NotDefined006,
		NotDefined007,
		NotDefined008,
		NotDefined009,
		NotDefined010,
		NotDefined011,
		NotDefined012,
		NotDefined013,
		NotDefined014,
		NotDefined015,
		NotDefined016,
	}

	public Target target
	{
		get;
		set;
	}

	/// <summary>
	/// targetNum caps how many actors GetRandom or GetOrder return.
	/// </summary>
	public int targetNum
	{
		get;
		set;
	}

	public Effect effect
	{
		get;
		set;
	}

	public int effectParam
	{
		get;
		set;
	}

	public ConstEnemySpecialSkill()
	{
		this.target = Target.None;
		this.targetNum = 0;
		this.effect = Effect.None;
		this.effectParam = 0;
	}

	protected override bool RW( DataRW data )
	{
		this.id				= (int)data.RW_MS( (uint)this.id );
		this.target			= (Target)(int)data.RW_MS( (uint)this.target );
		this.targetNum		= (int)data.RW_MS( (uint)this.targetNum );
		this.effect			= (Effect)(int)data.RW_MS( (uint)this.effect );
		// String data carries two parameter columns, and both are consumed for every effect so the
		// reader moves past them. Summon keeps the first; Resurrect, Change, SummonPlayer and
		// Schizogenesis keep the second; other effects leave effectParam unchanged.
		if( data.isRead && data.isString ){
			int iParam1 = (int)data.RW_MS( 0u );
			int iParam2 = data.RW_MS( 0 );
			switch( this.effect ){
				case Effect.NotMove:
					break;
				case Effect.Heal:
					break;
				case Effect.Resurrect:
					this.effectParam = iParam2;
					break;
				case Effect.Summon:
					this.effectParam = iParam1;
					break;
				case Effect.Charge:
					break;
				case Effect.Change:
					this.effectParam = iParam2;
					break;
				case Effect.AttackEnemy:
					break;
				case Effect.SummonPlayer:
					this.effectParam = iParam2;
					break;
				case Effect.Schizogenesis:
					this.effectParam = iParam2;
					break;
				default:
					break;
			}
		}else{
			this.effectParam	= (int)data.RW_MS((uint)this.effectParam);
		}

		return true;
	}

	private bool IsSelectTarget( BattleActorData actor, TargetSelect select )
	{
		// Null or invalid actors never match, and an unknown select value also fails.
		if( actor == null || !actor.isValid() ) return false;

		switch( select ){
			case TargetSelect.All:
				return true;
			case TargetSelect.LivingOnly:
				return actor.isLiving;
			case TargetSelect.DeadOnly:
				return actor.isDead;
			default:
				break;
		}

		return false;
	}

	private BattleActorData[] GetSelectTarget( BattleActorData[] actorList, TargetSelect select )
	{
		if( actorList == null ) return null;
		
		int i;
		int iResultCount = 0;
		for( i = 0; i < actorList.Length; i++ ){
			if( actorList[i] != null && actorList[i].isValid() && this.IsSelectTarget( actorList[i], select ) ){
				iResultCount++;
			}
		}
		// When every actor passes, the caller gets the input array itself, not a copy. When none
		// pass it gets null, which GetRandom and GetOrder pass straight through.
		if( iResultCount == actorList.Length ) return actorList;
		if( iResultCount == 0 ) return null;
		
		BattleActorData[] result = new BattleActorData[iResultCount];
		iResultCount = 0;
		for( i = 0; i < actorList.Length; i++ ){
			if( actorList[i] != null && actorList[i].isValid() && this.IsSelectTarget( actorList[i], select ) ){
				result[iResultCount] = actorList[i];
				iResultCount++;
			}
		}
		return result;
	}

	public BattleActorData[] GetTarget( BattlePlayerData[] playerData, BattleEnemyData[] enemyData, BattleEnemyData self, BattleEnemyData parent, BattleActorData[] conditionActor, TargetSelect select )
	{
		// Target values without a case here, such as the Line values and User, yield null.
		switch( this.target ){
			case Target.Self:
				return self.GetParentOrSelf().ToArray1<BattleActorData>();
			case Target.SameCondition:
				return this.GetRandom( this.GetSelectTarget( conditionActor, select ), this.targetNum );
			case Target.EnemyRandom:
				return this.GetRandom( this.GetSelectTarget( enemyData, select ), this.targetNum );
			case Target.PlayerRandom:
				return this.GetRandom( this.GetSelectTarget( playerData, select ), this.targetNum );
			case Target.EnemyHPGreater:
			case Target.EnemyHPLess:
			case Target.EnemyLevelGreater:
			case Target.EnemyLevelLess:
				return this.GetOrder( this.GetSelectTarget( enemyData, select ), this.targetNum );
			case Target.PlayerHPGreater:
			case Target.PlayerHPLess:
			case Target.PlayerLevelGreater:
			case Target.PlayerLevelLess:
				return this.GetOrder( this.GetSelectTarget( playerData, select ), this.targetNum );
			case Target.AllOtherEnemy:
				List<BattleEnemyData> result = new List<BattleEnemyData>();
				BattleActorData[] candidates = this.GetSelectTarget( enemyData, select );
				// parent must be non-null here, since its actorID is read. An enemy is dropped if
				// it is self, the parent, or shares self's parent-or-self, so self's whole group
				// is skipped.
				if( candidates != null ){
					foreach( BattleActorData a in candidates ){
						BattleEnemyData e = (BattleEnemyData)a;
						if( e != null ){
							if( e.actorID != self.actorID && e.actorID != parent.actorID && e.GetParentOrSelf().actorID != self.GetParentOrSelf().actorID ){
								result.Add( e );
							}
						}
					}
				}
				// Unlike the other cases, this returns an empty array rather than null when
				// nothing qualifies.
				return result.ToArray();
			default:
				break;
		}

		return null;
	}

	/// <summary>
	/// Less-type targets negate the score so that one descending sort serves both directions.
	/// </summary>
	private int GetOrderScore( BattleActorData actor )
	{
		switch( this.target ){
			case Target.EnemyHPGreater:
			case Target.PlayerHPGreater:
				return actor.GetHP();
			case Target.EnemyHPLess:
			case Target.PlayerHPLess:
				return -actor.GetHP();
			case Target.EnemyLevelGreater:
			case Target.PlayerLevelGreater:
				return actor.GetLevel();
			case Target.EnemyLevelLess:
			case Target.PlayerLevelLess:
				return -actor.GetLevel();
			default:
				break;
		}

		return 0;
	}

	private class TargetOrder:IComparable
	{
		public BattleActorData actor;
		public int				score;

		public TargetOrder( BattleActorData a, int s )
		{
			this.actor = a;
			this.score = s;
		}

		public int CompareTo( object obj )
		{
			// Higher scores sort first. Subtraction compares correctly only while the scores stay
			// far from int range limits; HP and level values are well inside it.
			return ((TargetOrder)obj).score - this.score;
		}
	}

	/// <summary>
	/// Keeps the nNum highest scores, which means lowest HP/level for Less targets and highest for
	/// Greater targets. ArrayList.Sort is unstable, so ties may come back in any order.
	/// </summary>
	private BattleActorData[] GetOrder( BattleActorData[] actorList, int nNum )
	{
		if( actorList == null ) return null;
		// With no more actors than nNum, all are returned unsorted.
		if( actorList.Length <= nNum ) return actorList;

		ArrayList result = new ArrayList();
		int i;
		TargetOrder order;
		for( i = 0; i < actorList.Length; i++ ){
			order	= new TargetOrder( actorList[i], this.GetOrderScore( actorList[i] ) );
			result.Add( order );
		}

		// E.g. PlayerHPLess with HPs 30, 10, 50 gives scores -30, -10, -50. Sorted descending that
		// is -10, -30, -50, so nNum 2 keeps the actors with 10 and 30 HP.
		result.Sort();
		BattleActorData[] finalResult = new BattleActorData[nNum];
		for( i = 0; i < nNum; i++ ){
			finalResult[i] = ((TargetOrder)result[i]).actor;
		}
		return finalResult;
	}

	private BattleActorData[] GetRandom( BattleActorData[] candidate, int nNum )
	{
		BattleActorData[] result = null;
		if( candidate == null ) return null;

		// With no more candidates than nNum, the whole list is returned in its original order.
		if( candidate.Length <= nNum ) return candidate;

		result = new BattleActorData[nNum];
		int i;
		int[] idx = new int[candidate.Length];
		for( i = 0; i < idx.Length; i++ ){
			idx[i] = i;
		}

		int r;
		for( i = 0; i < nNum; i++ )
		{
			// Partial shuffle: r picks among the Length - i indices still unused, and the last
			// unused index moves into slot r so it stays available. E.g. with 4 candidates and
			// nNum 2, the first draw is from 4 and the second from 3, so no actor repeats.
			r = GameMath.btlRand( candidate.Length - i );
			result[i] = candidate[idx[r]];
			idx[r] = idx[candidate.Length - i - 1];
		}

		return result;
	}
}
