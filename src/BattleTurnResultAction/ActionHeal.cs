/*
 * Holds one heal result as a list of per-target Heal entries, each with an amount, a
 * damage-treatment flag, a wait addition and a list of special effects. RWInside moves the list
 * through a DataRW, and each entry handles its fields in a fixed order with a version gate on
 * bIsDamage. Selection by TargetType_Sub matches action index and player or enemy side, giving
 * either actors or array indices from the same test. Setup primes every entry's divider with nHeal
 * and has to run before GetDivideHeal and isAllGet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BattleTurnResultAction
{
    /// <summary>
    /// 回復アクション
    /// </summary>
    public class ActionHeal : Action
    {
        public Heal[]	heal { get; set; }
        
        public ActionHeal()
        {
            heal = null;
        }
        
        /// <summary>
        /// Unlike ActionAttack.Damage, the amount here is kept as stored, with no sign handling.
        /// </summary>
        public struct Heal : SavedBaseStructInterface
        {
			public ActorID actor;				// 対象
			public int        actionIndex;        // アクションインデックス（arrow用に追加）
			public int			nHeal;				// 回復量
			public bool			bIsDamage;			// ダメージ扱いか？（強行軍とかで）
			public int			weaponWaitAdd;		// ウェポンポーズ時間の加算
            public ConstSpecialEffectSub[] effects;  // このキャラに入ってるエフェクトの情報
            private RandomNumberDivide  divider;
			/// <summary>
			/// Clears every serialized field but not the divider, which only Setup resets.
			/// </summary>
			public void Clear()
			{
				actor.Invalid();
                actionIndex = 0;
				nHeal = 0;
				weaponWaitAdd = 0;
                effects = null;
				bIsDamage = false;
			}
			public bool RWInside( DataRW data )
			{
				// Unlike the other actor fields in these actions, this one goes through data.RW
				// rather than RW_MS.
				actor			= (ActorID)data.RW((ushort)actor);
                // Data older than version 15 has isWarGod cleared on a valid actor after reading.
                if (BattleData.Instance.nVersion < 15)
                {
                    if (data.isRead && actor.isValid())
                    {
                        actor.isWarGod = false;
                    }
                }
				nHeal			= data.RW_MS(nHeal);
                // Effects sit between nHeal and actionIndex in the stored layout; keep this order
                // in step with existing data.
                effects         = ConstSubClass_Extension.RW_C<ConstSpecialEffectSub>(effects, data);
                actionIndex     = data.RW_MSU(actionIndex);
				weaponWaitAdd	= data.RW_MSU(weaponWaitAdd);
				// Only data of version 11 or later carries bIsDamage; for older data the field is
				// neither read nor written and keeps its current value.
				if ( BattleData.Instance.nVersion >= 11 ) bIsDamage = data.RW_MS(bIsDamage);
				return true;
			}
            public void Setup()
            {
                // No absolute value is taken here, so the divider gets nHeal exactly as stored.
                divider.Reset(nHeal);
            }
            public int GetDivideHeal(float fRate)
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
            heal                    = data.RW_S<Heal>(heal);
            return this;
        }

        override protected ActionType GetActionTypeID()
        {
            return ActionType.Heal;
        }

        public override ActionCategory GetActionCategory()
        {
            return ActionCategory.Heal;
        }

        /// <summary>
        /// Counts every entry, including ones the target filters in GetTargetActor would skip.
        /// </summary>
        public override int GetTargetActorNum()
        {
            if (heal != null)
            {
                return heal.Length;
            }
            return 0;
        }

        /// <summary>
        /// Yields an entry's actor when its actionIndex matches the target and its side (player or
        /// enemy) agrees with it; GetDataIndexList applies the same test and yields positions
        /// instead.
        /// </summary>
        public override IEnumerable GetTargetActor(EffectSequenceOne.TargetType_Sub target)
        {
            if (heal != null)
            {
                for (int i = 0; i < heal.Length; i++)
                {
                    if (EffectSequenceOne_Extension.isEqualActionIndex(target, heal[i].actionIndex))
                    {
                        if (heal[i].actor.isPlayer)
                        {
                            if (EffectSequenceOne_Extension.isPlayer(target))
                            {
                                yield return heal[i].actor;
                            }
                        }
                        else
                        {
                            if (EffectSequenceOne_Extension.isEnemy(target))
                            {
                                yield return heal[i].actor;
                            }
                        }
                    }
                }
            }
        }

        public IEnumerable GetDataIndexList(EffectSequenceOne.TargetType_Sub target)
        {
            if (heal != null)
            {
                for (int i = 0; i < heal.Length; i++)
                {
                    if (EffectSequenceOne_Extension.isEqualActionIndex(target, heal[i].actionIndex))
                    {
                        if (heal[i].actor.isPlayer)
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

        public override bool isArrowMultiDisp()
        {
            return true;
        }

        override public void Setup()
        {
            if (heal != null)
            {
                for (int i = 0; i < heal.Length; i++)
                {
                    // Element access keeps the struct change in the array; copying the entry first
                    // would drop the divider reset.
                    heal[i].Setup();
                }
            }
        }
    }
}
