/*
 * Serializes a defence-support turn result as an array of entries, each with the acting actor, its
 * defence support value and its weapon gauge increase. GetTargetActorNum returns the array length,
 * or zero when null, and GetTargetActor yields the same actors in order without looking at the
 * target parameter.
 */
using System.Collections;

namespace BattleTurnResultAction
{
	//	ディフェンスサポート.
	public class ActionDeffenceSupport : Action
	{
		public ActionDeffenceSupport()
		{
			this.deffenceSupport = null;
		}
		
		/** ディフェンスサポートデータ. */
		public DeffenceSupport[] deffenceSupport{ get;set; }
		
		/// <summary>
		/// The same property is written out or replaced by what is read, so one method serves both
		/// directions.
		/// </summary>
		protected override SavedBaseData RWInside(DataRW data, object param)
		{
			//	ディフェンスサポート.
			this.deffenceSupport = data.RW_S<DeffenceSupport>( this.deffenceSupport );	
			return this;
		}
		protected override ActionType GetActionTypeID(){ return ActionType.DeffenceSupport; }
		public override ActionCategory GetActionCategory(){ return ActionCategory.Support; }

		public override int GetTargetActorNum()
		{
			if (null != this.deffenceSupport) {
				return this.deffenceSupport.Length;
			}
			return 0;
		}
		public override IEnumerable GetTargetActor(EffectSequenceOne.TargetType_Sub target)
		{
			if (null != this.deffenceSupport) {
				for (int i=0; i<this.deffenceSupport.Length; i++) {
					yield return this.deffenceSupport[i].actor;
				}
			}
		}
		/** ディフェンスサポートデータ. */
		public struct DeffenceSupport : SavedBaseStructInterface
		{
			public ActorID actor;			//	行動者.
			public int nDeffenceSupport;	//	ディフェンスサポート実行値.
			public int weaponWaitAdd;		//	武器ゲージ上昇値.
			public void Clear()
			{
				this.actor.Invalid();
				this.nDeffenceSupport = 0;
				this.weaponWaitAdd = 0;
			}
			public bool RWInside(DataRW data)
			{
				// Layout is the actor as a ushort, then the defence value, then the gauge
				// increase; both directions must keep this order.
				this.actor = (ActorID)data.RW_MS( (ushort)this.actor );
				// Only for reads of data below version 15, a valid actor's isWarGod flag is
				// cleared.
				if (BattleData.Instance.nVersion < 15
					&& data.isRead
					&& this.actor.isValid()
				) {
					//	魔界天使には対応していなかった仕様.
					this.actor.isWarGod = false;
				}
				this.nDeffenceSupport = data.RW_MS( this.nDeffenceSupport );
				this.weaponWaitAdd = data.RW_MS( this.weaponWaitAdd );
				return true;
			}
		}
	}
}
