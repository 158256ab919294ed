/*
 * A turn-result action that lists paralysed actors, with each entry holding only an actor.
 * RWInside serializes the entry array, and the target count and enumeration both come from it.
 */
using System;
using System.Collections;

namespace BattleTurnResultAction
{
	public class ActionParalysis : Action
	{
		public struct Paralysis : SavedBaseStructInterface
		{
			public ActorID	actor;

			public void	Clear()
			{
				actor.Invalid();
			}

			public bool	RWInside(DataRW data)
			{
				// The actor is stored as a 16-bit value.
				actor = (ActorID)data.RW_MS((ushort)actor);
				// When data from a format version below 15 is read, a valid actor has isWarGod
				// cleared.
				if (BattleData.Instance.nVersion < 15 && data.isRead && actor.isValid())
				actor.isWarGod = false;
				return true;
			}
		}
		public ActionParalysis()
		{
			m_paralysis		= null;
		}

		public Paralysis[]	paralysis		{ get { return( m_paralysis ); } set { m_paralysis = value; } }

		protected override SavedBaseData	RWInside(DataRW data, object param)
		{
			m_paralysis = data.RW_S(m_paralysis);
			return( this );
		}

		protected override ActionType		GetActionTypeID()
		{
			return( ActionType.Paralysis );
		}

		public override int					GetTargetActorNum()
		{
			if(m_paralysis != null)										return( m_paralysis.Length );
			return( 0 );
		}

		/// <summary>
		/// The target argument is ignored, and a null array yields nothing.
		/// </summary>
		public override IEnumerable	GetTargetActor(EffectSequenceOne.TargetType_Sub target)
		{
			if(m_paralysis != null)
			{
				for(int i = 0; i < m_paralysis.Length; i++)					yield return m_paralysis[i].actor;
			}
		}

		private Paralysis[]	m_paralysis;
	}
}
