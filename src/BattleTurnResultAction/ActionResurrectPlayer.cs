/*
 * Serializes a resurrection result: the player position and the full BattlePlayerData to use for
 * the next battle. The result is reported as a single target whose ActorID is the position cast
 * directly.
 */
using System.Collections;

namespace BattleTurnResultAction
{
	/**
	 * プレイヤーの蘇生処理.
	*/
	public class ActionResurrectPlayer : Action
	{
		public PlayerPosID posID;					//!< プレイヤー位置.
		public BattlePlayerData targetPlayer;		//!< 次戦闘に使用するプレイヤーデータ.

		public ActionResurrectPlayer()
		{
			// targetPlayer is allocated up front because RWInside calls RW on the existing
			// instance; posID starts invalid until it is read.
			targetPlayer = new BattlePlayerData();
			posID.Invalid();
		}

		protected override SavedBaseData RWInside(DataRW data, object param)
		{
			// The position is stored as one byte.
			posID = (PlayerPosID)data.RW_MS((byte)posID);
			// The result is taken with as, which gives null if RW returns an object that is not a
			// BattlePlayerData.
			targetPlayer = targetPlayer.RW(data, param) as BattlePlayerData;
			return this;
		}
		public override int GetTargetActorNum()
		{
			return 1;
		}

		public override IEnumerable GetTargetActor(EffectSequenceOne.TargetType_Sub target)
		{
			yield return (ActorID)posID;
		}
		protected override ActionType GetActionTypeID() { return ActionType.ResurrectPlayer; }
		public override ActionCategory GetActionCategory() { return ActionCategory.Heal; }
	}
}
