/*
 * A turn-result action that holds a base position, a move direction and a move count, serialized
 * in that order, and it reports no target actors.
 */
using System;

namespace BattleTurnResultAction
{
	public class ActionForceMove : Action
	{
		public PlayerPosID	posBase;
		public int			nMoveDir;
		public int			nMoveNum;

		public ActionForceMove()
		{
		}
		
		protected override SavedBaseData	RWInside(DataRW data, object param)
		{
			// The position goes through the stream as a single byte.
			posBase = (PlayerPosID)data.RW((byte)posBase);
			nMoveDir = data.RW_MSU(nMoveDir);
			nMoveNum = data.RW_MSU(nMoveNum);

			return( this );
		}

		protected override ActionType		GetActionTypeID()
		{
			return( ActionType.ForceMove );
		}

		public override int					GetTargetActorNum()
		{
			return( 0 );
		}
	}
}
