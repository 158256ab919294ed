/*
 * Holds one revive result: per-target entries of actor and HP, plus the acting user and an HP
 * cost. RWInside handles the entries first and then, only for data of version 13 or later, the
 * user and the cost. Version checks clear isWarGod on actors read from data older than version 15.
 * GetTargetActor yields every entry's actor without filtering by target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BattleTurnResultAction
{
    /// <summary>
    /// 蘇生アクション
    /// </summary>
    public class ActionResurrect : Action
    {
        public Resurrect[]	resurrect { get; set; }
        public ActorID      userActor { get; set; }
        public int          nHPCost { get; set; }
        
        public ActionResurrect()
        {
            resurrect = null;
            // userActor is a struct-typed property, so calling Invalid() on it directly would only
            // change a temporary copy; the value is copied out, changed and stored back.
            ActorID     work = userActor;
            work.Invalid();
            userActor = work;
            nHPCost = 0;
        }
        
        public struct Resurrect : SavedBaseStructInterface
        {
			public ActorID	actor;				// 対象
			public int			nHP;				// 回復量
			public void Clear()
			{
				actor.Invalid();
				nHP = 0;
			}
			public bool RWInside( DataRW data )
			{
				// Data older than version 15 has isWarGod cleared on a valid actor after reading.
				actor		= (ActorID)data.RW_MS((ushort)actor);
                if (BattleData.Instance.nVersion < 15)
                {
                    if (data.isRead && actor.isValid())
                    {
                        actor.isWarGod = false;
                    }
                }
				nHP			= data.RW_MS(nHP);
				return true;
			}
		}

        override protected SavedBaseData RWInside(DataRW data, object param)
        {
            resurrect = data.RW_S<Resurrect>(resurrect);

            // Version 13 and later store userActor and nHPCost after the entries; older data skips
            // both.
            if (BattleData.Instance.nVersion >= 13)
            {
                userActor = (ActorID)data.RW_MS((ushort)userActor);
                if (BattleData.Instance.nVersion < 15)
                {
                    if (data.isRead)
                    {
                        if (userActor.isValid())
                        {
                            // Same copy, change and assign step as in the constructor, needed
                            // because userActor is a property.
                            ActorID     work = new ActorID((ushort)userActor);
                            work.isWarGod = false;
                            userActor = work;
                        }
                    }
                }
                nHPCost = data.RW_MS(nHPCost);
            }

            return this;
        }

        override protected ActionType GetActionTypeID()
        {
            return ActionType.Resurrect;
        }

        public override ActionCategory GetActionCategory()
        {
            return ActionCategory.Heal;
        }

        public override int GetTargetActorNum()
        {
            if (resurrect != null)
            {
                return resurrect.Length;
            }
            return 0;
        }

        /// <summary>
        /// Ignores target: every entry's actor is yielded, in array order.
        /// </summary>
        public override IEnumerable GetTargetActor(EffectSequenceOne.TargetType_Sub target)
        {
            if (resurrect != null)
            {
                for (int i = 0; i < resurrect.Length; i++)
                {
                    yield return resurrect[i].actor;
                }
            }
        }
    }
}
