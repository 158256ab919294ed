/*
 * Carries a list of enemy summons, each with a line, an ID and a level, all moved through DataRW
 * as uint values. It names only Self as its target and reports the Heal category.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BattleTurnResultAction
{
    /// <summary>
    /// モブを召喚する
    /// </summary>
    public class ActionSummon : Action
    {
        public Summon[] summon { get; set; }

        public ActionSummon()
        {
            summon = null;
        }

        public struct Summon : SavedBaseStructInterface
        {
            public EnemyLine    line;
            public int          nID;
            public int          nLevel;

			/// <summary>
			/// Resets only nID; line and nLevel keep their previous values.
			/// </summary>
			public void Clear()
            {
                nID = 0;
			}
			public bool RWInside(DataRW data)
            {
                // Each field goes out as uint and comes back cast, in the order line, nID, nLevel,
                // which is the stored layout.
                line    = (EnemyLine)data.RW_MS((uint)line);
                nID     = (int)data.RW_MS((uint)nID);
                nLevel  = (int)data.RW_MS((uint)nLevel);
				return true;
			}
		}

        override protected SavedBaseData RWInside(DataRW data, object param)
        {
            summon = data.RW_S<Summon>(summon);
            return this;
        }

        public override IEnumerable GetTargetActor(EffectSequenceOne.TargetType_Sub target)
        {
            yield return ActorID.Self;
        }

        override protected ActionType GetActionTypeID()
        {
            return ActionType.Summon;
        }

        public override ActionCategory GetActionCategory()
        {
            return ActionCategory.Heal;
        }
    }
}
