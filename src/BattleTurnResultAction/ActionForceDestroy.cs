/*
 * A turn-result action that lists actors hit by a forced destroy, with each entry pairing an actor
 * with a damage amount. RWInside serializes the entry array alone, and the target count and
 * enumeration come from it.
 */
using System;
using System.Collections;

namespace BattleTurnResultAction
{
	public class ActionForceDestroy : Action
	{
		public struct ForceDestroy : SavedBaseStructInterface
		{
			public ActorID	actor;
			public int		nDamage;

			public void	Clear()
			{
				actor.Invalid();
				nDamage = 0;
			}

			public bool	RWInside(DataRW data)
			{
				actor = (ActorID)data.RW_MS((ushort)actor);
				// When data from a format version below 15 is read, isWarGod is cleared on a valid
				// actor.
				if (BattleData.Instance.nVersion < 15 && data.isRead && actor.isValid())
				actor.isWarGod = false;
				// The damage goes after the actor in both directions.
				nDamage = data.RW_MS(nDamage);
				return true;
			}
		}
		public ActionForceDestroy()
		{
			m_forceDestroy		= null;
		}

		public ForceDestroy[]	forceDestroy	{ get { return( m_forceDestroy ); } set { m_forceDestroy = value; } }

		protected override SavedBaseData	RWInside(DataRW data, object param)
		{
			m_forceDestroy = data.RW_S(m_forceDestroy);
			return( this );
		}

		protected override ActionType		GetActionTypeID()
		{
			return( ActionType.ForceDestroy );
		}

		public override int					GetTargetActorNum()
		{
			if(m_forceDestroy != null)										return( m_forceDestroy.Length );
			return( 0 );
		}
		/// <summary>
		/// The target argument is ignored; a null array yields no actors, which matches a count of
		/// zero.
		/// </summary>
		public override IEnumerable	GetTargetActor(EffectSequenceOne.TargetType_Sub target)
		{
			if(m_forceDestroy != null)
			{
				for(int i = 0; i < m_forceDestroy.Length; i++)					yield return m_forceDestroy[i].actor;
			}
		}

		private ForceDestroy[]	m_forceDestroy;
	}
}
