/*
 * Carries a list of player positions, moved as one array through DataRW, under the Attack
 * category; the target queries are not overridden here.
 */
using UnityEngine;

namespace BattleTurnResultAction
{
    /// <summary>
    /// シフトアップ技強制終了アクション
    /// </summary>
    public class ActionDestroySkill : Action
    {
        /// <summary>
        /// Null until RWInside or a caller fills it.
        /// </summary>
        public PlayerPosID[]    pos;
     
        public ActionDestroySkill()
        {
        }
        
        override protected SavedBaseData RWInside(DataRW data, object param)
        {
            pos = data.RW_S<PlayerPosID>(pos);
            return this;
        }
        
        override protected ActionType GetActionTypeID()
        {
            return ActionType.DestroySkill;
        }

        public override ActionCategory GetActionCategory()
        {
            return ActionCategory.Attack;
        }
    }
}
