/*
 * Records which actor splits and an HP rate, serializes them in that order, and names only Self as
 * its target under the Others category.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BattleTurnResultAction
{
    /// <summary>
    /// 分裂
    /// </summary>
    public class ActionSchizogenesis : Action
    {
        public ActorID  actor;       // 分裂するキャラ
        public int      nHPRate;    // 残りのHPの割合
        
        public ActionSchizogenesis()
        {
            // nHPRate stays at 0 until read or set.
            actor.Invalid();
        }
        
        override protected SavedBaseData RWInside(DataRW data, object param)
        {
            actor           = (ActorID)data.RW_MS((ushort)actor);
            // Data older than version 15 has isWarGod cleared on a valid actor after reading.
            if (BattleData.Instance.nVersion < 15)
            {
                if (data.isRead && actor.isValid())
                {
                    actor.isWarGod = false;
                }
            }
            // Stored through a uint cast and cast back to int.
            nHPRate         = (int)data.RW_MS((uint)nHPRate);

            return this;
        }
        
        override protected ActionType GetActionTypeID()
        {
            return ActionType.Schizogenesis;
        }

        public override ActionCategory GetActionCategory()
        {
            return ActionCategory.Others;
        }

        public override IEnumerable GetTargetActor(EffectSequenceOne.TargetType_Sub target)
        {
            yield return ActorID.Self;
        }
    }

}
