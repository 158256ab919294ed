/*
 * A turn-result action that lists actors whose attack is weakened, with each entry pairing an
 * actor with an amount. RWInside serializes only the entry array. The target count and enumeration
 * come from that array in order, and a null array counts as zero targets.
 */
using System;
using System.Collections;

namespace BattleTurnResultAction
{
	public class ActionAttackWeakening : Action
	{
		public struct AttackWeakening : SavedBaseStructInterface
		{
			public ActorID	actor;
			public int		nAttackWeakening;

			public void	Clear()
			{
				actor.Invalid();
				nAttackWeakening = 0;
			}

			public bool	RWInside(DataRW data)
			{
				// The actor is stored as a 16-bit value.
				actor = (ActorID)data.RW_MS((ushort)actor);
				// When data from a format version below 15 is read, a valid actor has its isWarGod
				// flag cleared.
				if (BattleData.Instance.nVersion < 15 && data.isRead && actor.isValid())
				actor.isWarGod = false;
				nAttackWeakening = data.RW_MS(nAttackWeakening);
				return true;
			}
		}
		public ActionAttackWeakening()
		{
			m_attackWeakening	= null;
		}

		public AttackWeakening[]	attackWeakening		{ get { return( m_attackWeakening ); } set { m_attackWeakening = value; } }

		protected override SavedBaseData	RWInside(DataRW data, object param)
		{
			m_attackWeakening = data.RW_S(m_attackWeakening);
			return( this );
		}

		protected override ActionType		GetActionTypeID()
		{
			return( ActionType.AttackWeakening );
		}

		public override int					GetTargetActorNum()
		{
			if(m_attackWeakening != null)return( m_attackWeakening.Length );
			return( 0 );
		}

		/// <summary>
		/// The target argument is ignored, so every entry's actor is yielded whatever kind of
		/// target is asked for.
		/// </summary>
		public override IEnumerable	GetTargetActor(EffectSequenceOne.TargetType_Sub target)
		{
			if(m_attackWeakening != null)
			{
				for(int i = 0; i < m_attackWeakening.Length; i++)
				{
					yield return m_attackWeakening[i].actor;
				}
			}
		}

		private AttackWeakening[]	m_attackWeakening;
	}
}
