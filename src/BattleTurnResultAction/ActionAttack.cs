/*
 * Holds one attack result: a list of per-target Damage entries plus a flag for continuing after a
 * charged technique. RWInside moves the list and then the flag through a DataRW, and each entry
 * keeps one signed amount where a negative value means healing. Callers select entries by a
 * TargetType_Sub, matching action index and player or enemy side, either as array indices
 * (GetDataIndexList) or as actors (GetTargetActor). Setup must run before GetDivideDamage or
 * isAllGet, because it primes each entry's divider with the absolute amount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BattleTurnResultAction
{
    /// <summary>
    /// 攻撃アクション
    /// </summary>
    public class ActionAttack : Action
    {
        /// <summary>
        /// Null until read or set; every member that walks the array treats null as no targets.
        /// </summary>
        public Damage[]	damage { get; set; }

        /// <summary>
        /// 溜め技を撃つ場合は、続いて技を出す場合にはここを ON に。
        /// </summary>
        public bool isChargeContinue;

        public ActionAttack()
        {
            damage = null;
            isChargeContinue = false;
        }
        
        /// <summary>
        /// One target's result; nDamage, nHeal, nValue and isHeal are all views of the single field
        /// __nDamage, positive for damage and negative for healing.
        /// </summary>
        public struct Damage : SavedBaseStructInterface
        {
			public ActorID			actor;			// 対象
			public int              actionIndex;    // アクションインデックス（arrow用に追加）
			private int				__nDamage;		// ダメージ
			public int				weaponWaitAdd;	// ウェポンポーズ待ち加算分
			public int				nRate;			// 表演出の多段ヒットレート
            public BattleTurnResult.CalcResultFlag uFlag;
            private RandomNumberDivide  divider;
            public int nDamage
            {
                get { return __nDamage; }
                set { __nDamage = value; }
            }
            /// <summary>
            /// Example: a stored -30 gives nHeal 30, nDamage -30, nValue 30 and isHeal true, and
            /// setting nHeal = 30 stores -30.
            /// </summary>
            public int nHeal
            {
                get { return -__nDamage; }
                set { __nDamage = -value; }
            }
            public int nValue
            {
                get { return Mathf.Abs(__nDamage); }
            }
            public bool isHeal
            {
                get { return __nDamage < 0; }
            }
			/// <summary>
			/// Resets the serialized fields but leaves divider as it is, so Setup is still needed
			/// after the entry is reused.
			/// </summary>
			public void Clear()
			{
				actor.Invalid();
                actionIndex = 0;
				__nDamage = 0;
				weaponWaitAdd = 0;
				nRate = 0;
                uFlag = BattleTurnResult.CalcResultFlag.None;
			}
			/// <summary>
			/// The same call sequence serves reading and writing (data.isRead tells which), so this
			/// order is the stored layout and has to match existing data.
			/// </summary>
			public bool RWInside( DataRW data )
			{
				actor			= (ActorID)data.RW_MS((ushort)actor);
                // Data from before version 15 has isWarGod cleared on a valid actor after reading;
                // writing and newer data are left as they are.
                if (BattleData.Instance.nVersion < 15)
                {
                    if (data.isRead && actor.isValid())
                    {
                        actor.isWarGod = false;
                    }
                }
				__nDamage		= data.RW_MS(__nDamage);
				weaponWaitAdd	= data.RW_MS(weaponWaitAdd);
                uFlag           = (BattleTurnResult.CalcResultFlag)data.RW_MS((uint)uFlag);
				nRate			= data.RW_MS(nRate);
                actionIndex     = data.RW_MSU(actionIndex);
				return true;
			}
            public void Setup()
            {
                // Takes the absolute value, so a heal entry stored as -30 primes the divider with
                // 30.
                divider.Reset(Mathf.Abs(__nDamage));
            }
            public int GetDivideDamage(float fRate)
            {
                return divider.Get(fRate);
            }
            public bool isAllGet()
            {
                return divider.isAllGet();
            }
		}

        override protected SavedBaseData RWInside(DataRW data, object param)
        {
            // The array goes first, then the flag; swapping the two would misread stored data.
            damage                  = data.RW_S<Damage>(damage);
            isChargeContinue        = data.RW(isChargeContinue);
            return this;
        }

        override protected ActionType GetActionTypeID()
        {
            return ActionType.Attack;
        }

        public override ActionCategory GetActionCategory()
        {
            return ActionCategory.Attack;
        }

        /// <summary>
        /// Counts every entry, including ones the side and action-index filters in GetTargetActor
        /// would skip.
        /// </summary>
        public override int GetTargetActorNum()
        {
            if (damage != null)
            {
                return damage.Length;
            }
            return 0;
        }

        /// <summary>
        /// Yields the array positions of entries whose actionIndex matches the target and whose
        /// actor's side (player or enemy) agrees with it; GetTargetActor uses the same test, so the
        /// n-th index here pairs with the n-th actor there.
        /// </summary>
        public IEnumerable GetDataIndexList(EffectSequenceOne.TargetType_Sub target)
        {
            if (damage != null)
            {
                for (int i = 0; i < damage.Length; i++)
                {
                    if (EffectSequenceOne_Extension.isEqualActionIndex(target, damage[i].actionIndex))
                    {
                        if (damage[i].actor.isPlayer)
                        {
                            if (EffectSequenceOne_Extension.isPlayer(target))
                            {
                                yield return i;
                            }
                        }
                        else
                        {
                            if (EffectSequenceOne_Extension.isEnemy(target))
                            {
                                yield return i;
                            }
                        }
                    }
                }
            }
        }

        public override IEnumerable GetTargetActor(EffectSequenceOne.TargetType_Sub target)
        {
            if (damage != null)
            {
                for (int i = 0; i < damage.Length; i++)
                {
                    if (EffectSequenceOne_Extension.isEqualActionIndex(target, damage[i].actionIndex))
                    {
                        if (damage[i].actor.isPlayer)
                        {
                            if (EffectSequenceOne_Extension.isPlayer(target))
                            {
                                yield return damage[i].actor;
                            }
                        }
                        else
                        {
                            if (EffectSequenceOne_Extension.isEnemy(target))
                            {
                                yield return damage[i].actor;
                            }
                        }
                    }
                }
            }
        }
        public override bool isArrowMultiDisp()
        {
            return true;
        }

        override public void Setup()
        {
            if (damage != null)
            {
                for (int i = 0; i < damage.Length; i++)
                {
                    // Called on the array element itself, so the struct's divider reset stays in
                    // the array; calling it on a local copy would lose it.
                    damage[i].Setup();
                }
            }
        }
    }
}
