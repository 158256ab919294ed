/*
 * A turn-result action that lists actors given a forced heal, with each entry holding an actor, an
 * amount and an isDamage flag. RWInside serializes the entry array, and the target count and
 * enumeration come from it in order.
 */
using System;
using System.Collections;

namespace BattleTurnResultAction
{
	public class ActionForceHeal : Action
	{
		public struct ForceHeal : SavedBaseStructInterface
		{
			public ActorID	actor;
			public int		nHeal;
			public bool		bIsDamage;

			public void	Clear()
			{
				actor.Invalid();
				nHeal		= 0;
				bIsDamage	= false;
			}

			public bool	RWInside(DataRW data)
			{
				actor = (ActorID)data.RW_MS((ushort)actor);
				// When data from a format version below 15 is read, isWarGod is cleared on a valid
				// actor.
				if (BattleData.Instance.nVersion < 15 && data.isRead && actor.isValid())
				actor.isWarGod = false;
				nHeal = data.RW_MS(nHeal);
				// The flag is in the stream only from format version 11. With older data it is
				// neither read nor written, so it keeps the value the struct already held.
				if (BattleData.Instance.nVersion >= 11)
				{
					bIsDamage = data.RW_MS(bIsDamage);
				}
				return true;
			}
		}
		public ActionForceHeal()
		{
			m_forceHeal		= null;
		}

		public ForceHeal[]	forceHeal		{ get { return( m_forceHeal ); } set { m_forceHeal = value; } }

		protected override SavedBaseData	RWInside(DataRW data, object param)
		{
			m_forceHeal = data.RW_S(m_forceHeal);
			return( this );
		}

		protected override ActionType		GetActionTypeID()
		{
			return( ActionType.ForceHeal );
		}

		public override int					GetTargetActorNum()
		{
			if(m_forceHeal != null)											return( m_forceHeal.Length );
			return( 0 );
		}
		
		/// <summary>
		/// The target argument is ignored, and every entry's actor is yielded.
		/// </summary>
		public override IEnumerable	GetTargetActor(EffectSequenceOne.TargetType_Sub target)
		{
			if(m_forceHeal != null)
			{
				for(int i = 0; i < m_forceHeal.Length; i++)					yield return m_forceHeal[i].actor;
			}
		}

		private ForceHeal[]	m_forceHeal;
	}
}
