/*
 * Serializes a cover turn result as an array of entries, each with the acting actor, its cover
 * count and its weapon gauge increase. The targets reported are those actors in array order, or
 * none when the array is null.
 */
using System.Collections;

namespace BattleTurnResultAction
{
	//	かばう.
	public class ActionCover : Action
	{
		public ActionCover()
		{
			this.cover = null;
		}

		/** 防衛データ. */
		public Cover[] cover{ get;set; }
		
		/// <summary>
		/// The same property is the source when writing and the destination when reading, so one
		/// method serves both directions.
		/// </summary>
		protected override SavedBaseData RWInside(DataRW data, object param)
		{
			//	かばう情報.
			this.cover = data.RW_S<Cover>( this.cover );	
			return this;
		}
		protected override ActionType GetActionTypeID(){ return ActionType.Cover; }
		public override ActionCategory GetActionCategory(){ return ActionCategory.Support; }

		public override int GetTargetActorNum()
		{
			if (null != this.cover) {
				return this.cover.Length;
			}
			return 0;
		}
		public override IEnumerable GetTargetActor(EffectSequenceOne.TargetType_Sub target)
		{
			if (null != this.cover) {
				for (int i=0; i<this.cover.Length; i++) {
					yield return this.cover[i].actor;
				}
			}
		}
		
		/** かばうデータ. */
		public struct Cover : SavedBaseStructInterface
		{
			public ActorID actor;			//	行動者.
			public int nCover;				//	防衛回数.
			public int weaponWaitAdd;		//	武器ゲージ上昇値.
			public void Clear()
			{
				this.actor.Invalid();
				this.nCover = 0;
				this.weaponWaitAdd = 0;
			}
			public bool RWInside(DataRW data)
			{
				// Layout is the actor as a ushort, then the cover count, then the gauge increase,
				// read and written in this same order.
				this.actor = (ActorID)data.RW_MS( (ushort)this.actor );
				// Only when reading data older than version 15 does a valid actor lose its
				// isWarGod flag.
				if (BattleData.Instance.nVersion < 15
					&& data.isRead
					&& this.actor.isValid()
				) {
					//	魔界天使には対応していなかった仕様.
					this.actor.isWarGod = false;
				}
				this.nCover = data.RW_MS( this.nCover );
				this.weaponWaitAdd = data.RW_MS( this.weaponWaitAdd );
				return true;
			}
		}
	}
}
