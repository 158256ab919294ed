/*
 * Serializes one attack-support turn result as an array of entries, each holding the acting actor,
 * its support value and its weapon gauge increase. GetTargetActorNum and GetTargetActor both walk
 * that array, give zero actors when it is null, and never consult the target parameter.
 */
using System.Collections;

namespace BattleTurnResultAction
{
	//	アタックサポート.
	public class ActionAttackSupport : Action
	{
		public ActionAttackSupport()
		{
			this.attackSupport = null;
		}

		/** アタックサポートデータ. */
		public AttackSupport[] attackSupport{ get;set; }
		
		protected override SavedBaseData RWInside(DataRW data, object param)
		{
			//	アタックサポート.
			this.attackSupport = data.RW_S<AttackSupport>( this.attackSupport );	
			return this;
		}
		protected override ActionType GetActionTypeID(){ return ActionType.AttackSupport; }
		public override ActionCategory GetActionCategory(){ return ActionCategory.Support; }

		public override int GetTargetActorNum()
		{
			if (null != this.attackSupport) {
				return this.attackSupport.Length;
			}
			return 0;
		}
		public override IEnumerable GetTargetActor(EffectSequenceOne.TargetType_Sub target)
		{
			if (null != this.attackSupport) {
				for (int i=0; i<this.attackSupport.Length; i++) {
					yield return this.attackSupport[i].actor;
				}
			}
		}

		/** アタックサポートデータ. */
		public struct AttackSupport : SavedBaseStructInterface
		{
			public ActorID actor;			//	行動者.
			public int nAttackSupport;		//	攻撃サポート実行値.
			public int weaponWaitAdd;		//	武器ゲージ上昇値.
			public void Clear()
			{
				this.actor.Invalid();
				this.nAttackSupport = 0;
				this.weaponWaitAdd = 0;
			}
			public bool RWInside(DataRW data)
			{
				// Field order here is the stored layout: the actor as a ushort, then the support
				// value, then the gauge increase. Reading and writing share this one sequence.
				this.actor = (ActorID)data.RW_MS( (ushort)this.actor );
				// Only on read of data older than version 15 is a valid actor's isWarGod flag
				// forced false.
				if (BattleData.Instance.nVersion < 15
					&& data.isRead
					&& this.actor.isValid()
				) {
					//	魔界天使には対応していなかった仕様.
					this.actor.isWarGod = false;
				}
				this.nAttackSupport = data.RW_MS( this.nAttackSupport );
				this.weaponWaitAdd = data.RW_MS( this.weaponWaitAdd );
				return true;
			}
		}
	}
}
