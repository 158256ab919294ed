/*
 * Serializes one combined attack-and-defence support turn result as an array of entries, each with
 * the acting actor, attack support value, defence support value and weapon gauge increase. The
 * targets are the entries' actors in array order. With a null array the count is zero and the
 * enumeration yields nothing, whatever target is passed.
 */
using System.Collections;

namespace BattleTurnResultAction
{
	//	アタック・ディフェンスサポート.
	public class ActionBothSupport : Action
	{
		public ActionBothSupport()
		{
			this.bothSupport = null;
		}
		
		/** アタック・ディフェンスサポートデータ. */
		public BothSupport[] bothSupport{ get;set; }
		
		protected override SavedBaseData RWInside(DataRW data, object param)
		{
			//	アタック・ディフェンスサポート.
			this.bothSupport = data.RW_S<BothSupport>( this.bothSupport );	
			return this;
		}
		protected override ActionType GetActionTypeID(){ return ActionType.BothSupport; }
		public override ActionCategory GetActionCategory(){ return ActionCategory.Support; }

		public override int GetTargetActorNum()
		{
			if (null != this.bothSupport) {
				return this.bothSupport.Length;
			}
			return 0;
		}
		public override IEnumerable GetTargetActor(EffectSequenceOne.TargetType_Sub target)
		{
			if (null != this.bothSupport) {
				for (int i=0; i<this.bothSupport.Length; i++) {
					yield return this.bothSupport[i].actor;
				}
			}
		}

		/** アタック・ディフェンスサポートデータ. */
		public struct BothSupport : SavedBaseStructInterface
		{
			public ActorID actor;			//	行動者.
			public int nAttackSupport;		//	攻撃サポート実行値.
			public int nDeffenceSupport;	//	ディフェンスサポート実行値.
			public int weaponWaitAdd;		//	武器ゲージ上昇値.
			public void Clear()
			{
				this.actor.Invalid();
				this.nAttackSupport = 0;
				this.nDeffenceSupport = 0;
				this.weaponWaitAdd = 0;
			}
			public bool RWInside(DataRW data)
			{
				// Stored layout is the actor as a ushort, then the attack value, defence value and
				// gauge increase. The same order serves both reading and writing, so inserting a
				// field changes the format.
				this.actor = (ActorID)data.RW_MS( (ushort)this.actor );
				// Applies only while reading data below version 15, and only to valid actors,
				// whose isWarGod flag is cleared.
				if (BattleData.Instance.nVersion < 15
					&& data.isRead
					&& this.actor.isValid()
				) {
					//	魔界天使には対応していなかった仕様.
					this.actor.isWarGod = false;
				}
				this.nAttackSupport = data.RW_MS( this.nAttackSupport );
				this.nDeffenceSupport = data.RW_MS( this.nDeffenceSupport );
				this.weaponWaitAdd = data.RW_MS( this.weaponWaitAdd );
				return true;
			}
		}
	}
}
