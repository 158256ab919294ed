/*
 * Models one turn's action result as a tree. ActionRoot records who acted, a display effect and an
 * array of child Action entries, and Action is the base for each kind of result. Saving writes
 * each Action as its type ID followed by its fields in a sub-block. Loading reads the ID, creates
 * the matching subclass and fills it from the sub-block, so every concrete type needs its own ID
 * from GetActionTypeID and a case in RWInsideRead. ActionRoot also collects the distinct actors
 * its children target.
 */
using System;
using System.Collections;


namespace BattleTurnResultAction{

	/// <summary>
	/// 1つの行動の根幹部分
	/// </summary>
	public class ActionRoot : Action{

		/// <summary>
		/// 根幹部分の種類定義
		/// </summary>
		public enum Type{
			None,
			Skill,		// スキル
			Weapon,		// 武器攻撃
			Normal,		// 通常攻撃
			WeaponLink,	// 武器リンク用のリアクション
			Others,		// その他
		}

		/// <summary>
		/// Shared by every instance. nID is not part of the saved data, so a root created while
		/// loading draws a fresh ID from this counter.
		/// </summary>
		static int nID_Counter;

		public const int MAX_ACTIONS = 4;
		public ActionRoot(ActionRoot.Type t)
		{
			type = t;
			actor.Invalid();
			actions = null;
			__effect.Clear();
			weaponWaitAdd = 0;

			// 行動に対するユニークなIDを発番させる。
			nID = ++nID_Counter;
			// Once the counter reaches Int32.MaxValue − 1, that value is handed out and the
			// counter resets to 0, so the next ID is 1 and IDs never overflow.
			if(nID_Counter >= System.Int32.MaxValue - 1){
				nID_Counter = 0;
			}
		}

		/// <summary>
		/// 行動者
		/// </summary>
		public ActorID actor;
		/// <summary>
		/// 行動ユニークID
		/// </summary>
		public int nID;

		/// <summary>
		/// 行動全体のタイプ
		/// </summary>
		public Type type { get;  set; }
		
		/// <summary>
		/// 敵動作用エフェクト
		/// </summary>
		EffectDispData __effect;
		public EffectDispData effect{
			get{ return this.__effect; }
			set{ this.__effect = value; }
		}

		/// <summary>
		/// 武器待ち時間の加算値
		/// </summary>
		public int weaponWaitAdd { get; set; }

		/// <summary>
		/// 行動配列
		/// </summary>
		public Action[] actions { get; set; }

#region Savedable

		protected override SavedBaseData RWInside(DataRW data, object param)
		{
			type			= (Type)data.RW_MS((uint)type);
			
			actor			= (ActorID)data.RW_MS((ushort)actor);

			// When reading data whose version is below 15, isWarGod is forced off for any valid
			// actor.
			if(BattleData.Instance.nVersion < 15 && data.isRead == true && actor.isValid() == true)
			{
				actor.isWarGod = false;
			}

			__effect.RW(data);
			weaponWaitAdd	= data.RW_MS(weaponWaitAdd);
			
			actions = SavedBaseDataExtension.RW(actions, data, param);
			
			return this;
		}

		protected override ActionType GetActionTypeID(){
			return ActionType.Root;
		}

#endregion // Savable

#region 全体から当たっているターゲットを取得する。

		/// <summary>
		/// 行動の対象になるActorを取得する。
		/// </summary>
		/// <returns>行動対象Actorの配列</returns>
		public ActorID[] GetTargetActors(EffectSequenceOne.TargetType targetType = EffectSequenceOne.TargetType.All)
		{
			if(this.actions == null){
				return null;
			}
			
			EffectSequenceOne.TargetType_Main targetMain = EffectSequenceOne.GetTargetTypeMain(targetType);
			EffectSequenceOne.TargetType_Sub targetSub = EffectSequenceOne.GetTargetTypeSub(targetType);
			
			// Distinct actors beyond the buffer's capacity are dropped. The order of first
			// appearance is kept.
			ActorID[] nonDupList = new ActorID[37]; // weapon Normal(11) + skill(26) -> max 37
			int nonDupCount = 0;
			
			for(int actionIndex = 0;actionIndex < this.actions.Length;++actionIndex){
				// Children are filtered by the main target type. Main types other than Attack,
				// Heal and Support let every child through.
				if(this.actions[actionIndex].CheckCategory(targetMain) == false){
					continue;
				}
				
				foreach(ActorID actorID in this.actions[actionIndex].GetTargetActor(targetSub)){
					if(actorID == ActorID.InvalidActor){
						continue;
					}

					// 自分をターゲットにする時は行動者ActorIDを差し込む。
					ActorID eachActorID = (actorID == ActorID.Self)? this.actor: actorID;

					bool isFind = false;
					for(int listIdx = 0;listIdx < nonDupCount;++listIdx){
						if(nonDupList[listIdx] == eachActorID){
							isFind = true;
							break;
						}
					}
					if(isFind == false && nonDupCount < 37){
						nonDupList[nonDupCount] = eachActorID;
						++nonDupCount;
					}
				}
			}
			
			// Returns null rather than an empty array when no actor is found, just as it does when
			// actions is null.
			if(nonDupCount <= 0){
				return null;
			}
			
			ActorID[] ret = new ActorID[nonDupCount];
			
			for(int i = 0; i < nonDupCount; ++i)
			{
				ret[i] = nonDupList[i];
			}
			
			return ret;
		}
#endregion

		// 設定
		public override void Setup()
		{
			// Forwards Setup to every child in array order.
			if( actions != null ) {
				for( int t = 0; t < actions.Length; t++ ) {
					actions[ t ].Setup();
				}
			}
		}

	}


	public class Action : SavedBaseData{

		public Action()
		{
		}

		/// <summary>
		/// The base type has no fields of its own. Subclasses supply the content that the write and
		/// read wrappers put into the sub-block.
		/// </summary>
		protected override SavedBaseData RWInside(DataRW data, object param)
		{
			return this;
		}

		/// <summary>
		/// 行動種類IDを書き込み、続けて内容をサブデータとして書き込む。
		/// </summary>
		/// <param name="data"></param>
		/// <param name="param"></param>
		/// <returns>this</returns>
		protected override SavedBaseData RWInsideWrite(DataRW data, object param)
		{
			// Layout: a ushort type ID, then a sub-block holding whatever the concrete type's
			// RWInside writes.
			data.RW_MS((ushort)this.GetActionTypeID());
			DataRW subData = data.CreateSub();
			this.RWInside(subData, param);
			subData.FinishSub();
			return this;
		}

		/// <summary>
		/// 行動種類IDを読み込み、該当する行動を生成してサブデータから内容を読み込む。
		/// </summary>
		/// <param name="data"></param>
		/// <param name="param"></param>
		/// <returns>読み込んだ行動</returns>
		protected override SavedBaseData RWInsideRead(DataRW data, object param)
		{
			// For the types shown here, RWInside returns the object it filled. The result is
			// therefore the newly created action rather than this, and callers must use the return
			// value.
			Action actionData = this;

			ActionType actionType = (ActionType)data.RW_MS((ushort)this.GetActionTypeID());
			switch(actionType){
			case ActionType.Root:
				actionData = new ActionRoot(ActionRoot.Type.None);
				break;
			case ActionType.Attack:
				actionData = new ActionAttack();
				break;
			case ActionType.Heal:
				actionData = new ActionHeal();
				break;
			case ActionType.Miss:
				actionData = new ActionMiss();
				break;
			case ActionType.Charge:
				actionData = new ActionCharge();
				break;
			case ActionType.AttackSupport:
				actionData = new ActionAttackSupport();
				break;
			case ActionType.DeffenceSupport:
				actionData = new ActionDeffenceSupport();
				break;
			case ActionType.BothSupport:
				actionData = new ActionBothSupport();
				break;
			case ActionType.Cover:
				actionData = new ActionCover();
				break;
			case ActionType.AttackWeakening:
				actionData = new ActionAttackWeakening();
				break;
			case ActionType.DeffenceWeakening:
				actionData = new ActionDeffenceWeakening();
				break;
			case ActionType.BothWeakening:
				actionData = new ActionBothWeakening();
				break;
			case ActionType.Paralysis:
				actionData = new ActionParalysis();
				break;
			case ActionType.AddEffect:
				actionData = new ActionAddEffect();
				break;
			case ActionType.RemoveEffect:
				actionData = new ActionRemoveEffect();
				break;
			case ActionType.ForceDestroy:
				actionData = new ActionForceDestroy();
				break;
			case ActionType.Resurrect:
				actionData = new ActionResurrect();
				break;
			case ActionType.Schizogenesis:
				actionData = new ActionSchizogenesis();
				break;
			case ActionType.Summon:
				actionData = new ActionSummon();
				break;
			case ActionType.ForceHeal:
				actionData = new ActionForceHeal();
				break;
			case ActionType.WeaponLink:
				actionData = new ActionWeaponLink();
				break;
			case ActionType.ForceMove:
				actionData = new ActionForceMove();
				break;
			case ActionType.Script:
				actionData = new ActionScript();
				break;
			case ActionType.Change:
				actionData = new ActionChange();
				break;
			case ActionType.DestroySkill:
				actionData = new ActionDestroySkill();
				break;
			case ActionType.SummonPlayer:
				actionData = new ActionSummonPlayer();
				break;
			case ActionType.ResurrectPlayer:
				actionData = new ActionResurrectPlayer();
				break;
			case ActionType.RemainReduction:
				actionData = new ActionRemainReduction();
				break;
				
			// Any ID without a case here, None included, throws, so such an entry cannot be read
			// back.
			default:
				throw new System.NotSupportedException();
			}

			// If no sub-block can be created, null is returned and the new action is discarded.
			DataRW subData = data.CreateSub();
			if(subData != null){
				return actionData.RWInside(subData, param);
			}
			return null;
		}


		protected virtual ActionType GetActionTypeID(){
			return ActionType.None;
		}

		public virtual ActionCategory GetActionCategory()
		{
			return ActionCategory.Others;
		}

		/// <summary>
		/// Returns false only when the main type is Attack, Heal or Support and this action's
		/// category differs.
		/// </summary>
		public bool CheckCategory(EffectSequenceOne.TargetType_Main type)
		{
			switch(type){
			case EffectSequenceOne.TargetType_Main.Attack:
				if(this.GetActionCategory() != ActionCategory.Attack){
					return false;
				}
				break;
			case EffectSequenceOne.TargetType_Main.Heal:
				if(this.GetActionCategory() != ActionCategory.Heal){
					return false;
				}
				break;
			case EffectSequenceOne.TargetType_Main.Support:
				if(this.GetActionCategory() != ActionCategory.Support){
					return false;
				}
				break;
			}
			return true;
		}

		// 基本メソッド

			/// <summary>
			/// 行動対象Actorの数。
			/// </summary>
			public virtual int GetTargetActorNum()
			{
				return 0;
			}


		/// <summary>
		/// 行動対象Actorの一覧
		/// </summary>
		/// <returns>(IEnumerable)List(ActorID)</returns>
		/// <param name="target">対象種類.</param>
		public virtual IEnumerable	GetTargetActor(EffectSequenceOne.TargetType_Sub target = EffectSequenceOne.TargetType_Sub.All) {
			yield break;
		}

		/// <summary>
		/// 範囲攻撃かどうか。
		/// </summary>
		/// <returns><c>true</c>, when arrow multi disp was used, <c>false</c> otherwise.</returns>
		public virtual bool	isArrowMultiDisp() {
			return false;
		}

		// 設定
		public virtual void Setup() {
		}

	}
}
