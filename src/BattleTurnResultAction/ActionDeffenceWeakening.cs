/*
 * A turn-result action that lists actors whose defence is weakened, with each entry pairing an
 * actor with an amount. RWInside serializes only the entry array. The target count and enumeration
 * both come from that array, and a null array gives zero targets.
 */
using System;
using System.Collections;

namespace BattleTurnResultAction
{
	public class ActionDeffenceWeakening : Action
	{
		public struct DeffenceWeakening : SavedBaseStructInterface
		{
			public ActorID	actor;
			public int		nDeffenceWeakening;
			
			public void	Clear()
			{
				actor.Invalid();
				nDeffenceWeakening = 0;
			}
			
			public bool	RWInside(DataRW data)
			{
				// The actor is written and read as a 16-bit value.
				actor = (ActorID)data.RW_MS((ushort)actor);
				// When data from a format version below 15 is read, a valid actor's isWarGod flag
				// is forced off.
				if (BattleData.Instance.nVersion < 15 && data.isRead && actor.isValid())
				actor.isWarGod = false;
				nDeffenceWeakening = data.RW_MS(nDeffenceWeakening);
				return true;
			}
		}
		public ActionDeffenceWeakening()
		{
			m_deffenceWeakening		= null;
		}

		public DeffenceWeakening[]	deffenceWeakening	{ get { return( m_deffenceWeakening ); } set { m_deffenceWeakening = value; } }

		protected override SavedBaseData	RWInside(DataRW data, object param)
		{
			m_deffenceWeakening = data.RW_S(m_deffenceWeakening);
			return( this );
		}

		protected override ActionType		GetActionTypeID()
		{
			return( ActionType.DeffenceWeakening );
		}

		public override int					GetTargetActorNum()
		{
			if(m_deffenceWeakening != null)										return( m_deffenceWeakening.Length );
			return( 0 );
		}
		/// <summary>
		/// Every entry's actor is yielded in array order, and the target argument is not used.
		/// </summary>
		public override IEnumerable	GetTargetActor(EffectSequenceOne.TargetType_Sub target)
		{
			if(m_deffenceWeakening != null)
			{
				for(int i = 0; i < m_deffenceWeakening.Length; i++)					yield return m_deffenceWeakening[i].actor;
			}
		}

		private DeffenceWeakening[]	m_deffenceWeakening;
	}
}
