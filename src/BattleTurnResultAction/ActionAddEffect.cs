/*
 * A turn-result action that lists special effects added to actors, one SpecialEffect entry per
 * target, plus an isEffect flag. RWInside runs one DataRW in both directions, writing or reading
 * the entry array and then the flag, so both directions must keep the same field order. The target
 * count and the target enumeration both come from that same array.
 */
using UnityEngine;
using System;
using System.Collections;

namespace BattleTurnResultAction
{
	public class ActionAddEffect : Action
	{
		public struct SpecialEffect : SavedBaseStructInterface
		{
			public ActorID					actor;
			public ConstSpecialEffectSub	effect;

			public void	Clear()
			{
				actor.Invalid();
				effect = null;
			}

			/// <summary>
			/// data.isRead sets the direction: on read a new ConstSpecialEffectSub is made before
			/// effect.RW fills it, and on write the existing one is used, so effect must not be
			/// null when writing.
			/// </summary>
			public bool RWInside (DataRW data)
			{
				// The actor ID goes through the stream as a 16-bit value.
				actor = (ActorID)data.RW_MS((ushort)actor);
				// Data read from a format version below 15 has isWarGod turned off for every valid
				// actor.
				if (BattleData.Instance.nVersion < 15 && data.isRead && actor.isValid())
				actor.isWarGod = false;
				if (data.isRead) effect = new ConstSpecialEffectSub();
				effect.RW(data);
				return true;
			}
		}
		public ActionAddEffect()
		{
			m_specialEffect		= null;
			m_isEffect			= false;
		}

		public SpecialEffect[]	specialEffect	{ get { return( m_specialEffect ); } set { m_specialEffect = value; } }
		public bool				isEffect		{ get { return( m_isEffect ); } set { m_isEffect = value; } }

		protected override SavedBaseData	RWInside(DataRW data, object param)
		{
			m_specialEffect = data.RW_S(m_specialEffect);
			m_isEffect = data.RW(m_isEffect);

			return( this );
		}

		protected override ActionType		GetActionTypeID()
		{
			return( ActionType.AddEffect );
		}

		public override int					GetTargetActorNum()
		{
			if(m_specialEffect != null)										return( m_specialEffect.Length );
			return( 0 );
		}

		/// <summary>
		/// The target argument is not used. Each entry's actor is yielded in array order, and a
		/// null array yields nothing, which matches the count of zero.
		/// </summary>
		public override IEnumerable	GetTargetActor(EffectSequenceOne.TargetType_Sub target)
		{
			if(m_specialEffect != null)
			{
				for(int i = 0; i < m_specialEffect.Length; i++)					yield return m_specialEffect[i].actor;
			}
		}

		private SpecialEffect[]	m_specialEffect;
		private bool			m_isEffect;
	}
}
