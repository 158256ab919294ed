/*
 * Carries a script number and the isOnce flag, serializes the flag first and the number second,
 * and names only Self as its target under the Others category.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BattleTurnResultAction
{
    /// <summary>
    /// スクリプトの実行
    /// </summary>
    public class ActionScript : Action
    {
        public bool isOnce; // 毎ターン実行？
        public int  nID;    // 実行するスクリプトの番号

        public ActionScript()
        {
            // isOnce starts as true and nID as 0 until read or set.
            isOnce = true;
            nID = 0;
        }
        
        override protected SavedBaseData RWInside(DataRW data, object param)
        {
            isOnce      = data.RW(isOnce);
            nID         = data.RW_MSU(nID);
            
            return this;
        }
        
        override protected ActionType GetActionTypeID()
        {
            return ActionType.Script;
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
