/*
 * A turn-result action that lists special effects removed from actors, with each entry holding an
 * actor, an effect type and a turn count. RWInside serializes the entry array, and the target
 * count and enumeration come from it in order.
 */
using System;
using System.Collections;

namespace BattleTurnResultAction
{
	public class ActionRemoveEffect : Action
	{
		public struct SpecialEffect : SavedBaseStructInterface
		{
			public ActorID			actor;
			public SpecialEffectType	effectID;
			public int					nTurn;

			public void	Clear()
			{
				actor.Invalid();
				effectID = SpecialEffectType.None;
				nTurn = 0;
			}

			public bool RWInside (DataRW data)
			{
				actor = (ActorID)data.RW_MS((ushort)actor);
				// When data from a format version below 15 is read, isWarGod is cleared on a valid
				// actor.
				if (BattleData.Instance.nVersion < 15 && data.isRead && actor.isValid())
				actor.isWarGod = false;
				// The effect type goes through the stream as a UInt32 and is cast back on read.
				effectID = (SpecialEffectType)data.RW_MS((UInt32)effectID);
				nTurn = data.RW_MSU(nTurn);
				return true;
			}
		}

		public ActionRemoveEffect()
		{
			m_specialEffect	= null;
		}

		public SpecialEffect[]	specialEffect	{ get { return( m_specialEffect ); } set { m_specialEffect = value; } }

		protected override SavedBaseData	RWInside(DataRW data, object param)
		{
			m_specialEffect = data.RW_S(m_specialEffect);
			return( this );
		}

		protected override ActionType		GetActionTypeID()
		{
			return( ActionType.RemoveEffect );
		}

		public override int					GetTargetActorNum()
		{
			if(m_specialEffect != null)										return( m_specialEffect.Length );
			return( 0 );
		}

		/// <summary>
		/// The target argument is ignored, and every entry's actor is yielded.
		/// </summary>
		public override IEnumerable	GetTargetActor(EffectSequenceOne.TargetType_Sub target)
		{
			if(m_specialEffect != null)
			{
				for(int i = 0; i < m_specialEffect.Length; i++)					yield return m_specialEffect[i].actor;
			}
		}

		private SpecialEffect[]	m_specialEffect;
	}
}
