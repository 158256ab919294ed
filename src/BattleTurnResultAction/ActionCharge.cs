/*
 * Serializes a charge result holding one amount, and always reports exactly one target: the acting
 * actor itself as ActorID.Self.
 */
using System.Collections;

namespace BattleTurnResultAction
{
	//	チャージ実行.
	public class ActionCharge : Action
	{
		public ActionCharge()
		{
			//	何も初期化できんな・・・.
		}
		/** チャージ量. */
		public int nCharge{ get;set; }

		protected override SavedBaseData RWInside(DataRW data, object param)
		{
			// The amount is cast to ushort for storage, so only 0 to 65535 round-trip; 70000 would
			// be stored as 4464.
			this.nCharge = data.RW_MS((ushort)this.nCharge);
			return this;
		}
		protected override ActionType GetActionTypeID(){ return ActionType.Charge; }
		public override ActionCategory GetActionCategory(){ return ActionCategory.Support; }

		public override int GetTargetActorNum()
		{
			return 1;
		}
		public override IEnumerable GetTargetActor(EffectSequenceOne.TargetType_Sub target)
		{
			yield return ActorID.Self;
		}
	}
}
