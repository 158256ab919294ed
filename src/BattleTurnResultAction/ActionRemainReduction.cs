/*
 * A turn-result action that carries a single reduction amount, serialized alone, and reports zero
 * target actors.
 */
using System;

namespace BattleTurnResultAction
{
	public class ActionRemainReduction : Action
	{
		public int	nReduction;

		public ActionRemainReduction()
		{
		}
		
		protected override SavedBaseData	RWInside(DataRW data, object param)
		{
			nReduction	= data.RW_MSU(nReduction);
			return( this );
		}

		protected override ActionType		GetActionTypeID()
		{
			return( ActionType.RemainReduction );
		}

		public override int					GetTargetActorNum()
		{
			return( 0 );
		}
	}
}
