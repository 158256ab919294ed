/*
 * A turn-result action that lists actors whose attack and defence are both weakened, with each
 * entry holding an actor and two amounts. RWInside serializes only the entry array, and the target
 * count and enumeration are taken from it in order.
 */
using System;
using System.Collections;

namespace BattleTurnResultAction
{
	public class ActionBothWeakening : Action
	{
		public struct BothWeakening : SavedBaseStructInterface
		{
			public ActorID	actor;
			public int		nAttackWeakening;
			public int		nDeffenceWeakening;

			public void	Clear()
			{
				actor.Invalid();
				nAttackWeakening	= 0;
				nDeffenceWeakening	= 0;
			}

			public bool	RWInside(DataRW data)
			{
				actor = (ActorID)data.RW_MS((ushort)actor);
				// When data from a format version below 15 is read, isWarGod is cleared on a valid
				// actor.
				if (BattleData.Instance.nVersion < 15 && data.isRead && actor.isValid())
				actor.isWarGod = false;
				// The attack amount comes before the defence amount. Reading and writing share
				// this order, so swapping the two lines would misread stored data.
				nAttackWeakening = data.RW_MS(nAttackWeakening);
				nDeffenceWeakening = data.RW_MS(nDeffenceWeakening);
				return true;
			}
		}
		public ActionBothWeakening()
		{
			m_bothWeakening		= null;
		}

		public BothWeakening[]	bothWeakening	{ get { return( m_bothWeakening ); } set { m_bothWeakening = value; } }

		protected override SavedBaseData	RWInside(DataRW data, object param)
		{
			m_bothWeakening = data.RW_S(m_bothWeakening);
			return( this );
		}

		protected override ActionType	GetActionTypeID()
		{
			return( ActionType.BothWeakening );
		}

		public override int				GetTargetActorNum()
		{
			if(m_bothWeakening != null)										return( m_bothWeakening.Length );
			return( 0 );
		}

		/// <summary>
		/// The target argument is ignored, and a null array yields nothing.
		/// </summary>
		public override IEnumerable	GetTargetActor(EffectSequenceOne.TargetType_Sub target)
		{
			if(m_bothWeakening != null)
			{
				for(int i = 0; i < m_bothWeakening.Length; i++)					yield return m_bothWeakening[i].actor;
			}
		}

		private BothWeakening[]	m_bothWeakening;
	}
}
