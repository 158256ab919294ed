/*
 * A turn-result action that lists player positions that were missed and reports itself in the
 * attack category.
 */
using System;
using System.Collections;

namespace BattleTurnResultAction
{
	public class ActionMiss : Action
	{
		public PlayerPosID[] pos;

		public ActionMiss()
		{
		}
		
		protected override SavedBaseData RWInside(DataRW data, object param)
		{
			pos = data.RW_S<PlayerPosID>(pos);
			return( this );
		}

		protected override ActionType GetActionTypeID()
		{
			return( ActionType.Miss );
		}

		public override int GetTargetActorNum()
		{
			return (pos != null) ? pos.Length : 0;
		}

		/// <summary>
		/// Positions are turned into actor IDs and yielded only when the target is a player. For
		/// any other target nothing is yielded, but GetTargetActorNum still counts every position.
		/// </summary>
		public override IEnumerable GetTargetActor(EffectSequenceOne.TargetType_Sub target)
		{
			if (pos != null && target.isPlayer())
			{
				for (int i = 0; i < pos.Length; ++i)
				{
					yield return (ActorID)pos[i];
				}
			}
		}

		public override ActionCategory GetActionCategory()
		{
			return ActionCategory.Attack;
		}
	}
}
