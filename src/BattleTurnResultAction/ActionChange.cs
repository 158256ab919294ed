/*
 * Describes an enemy change as a target ID, an HP value, a BGM number and an effect type,
 * serializes the four ints in that order, and names only Self as its target under the Others
 * category.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BattleTurnResultAction
{
    /// <summary>
    /// 敵の変更
    /// </summary>
    public class ActionChange : Action
    {
        public int nID;   // 変更先のID

        public int nHP;   // 変更後のHP (-1の場合は別の差し分けモード)
        public int nBGM;  // 再生するBGM (-1の場合は別の差し分けモード)
        public int nEffectType;  // 変身時エフェクトタイプ (0で通常ボス変身、1 で中ボス変身)

        public ActionChange()
        {
            nID = 0;
            nHP = 0;
            nBGM = 0;
            nEffectType = 0;
        }

        /// <summary>
        /// The order nID, nHP, nBGM, nEffectType is the stored layout; changing it would misread
        /// existing data.
        /// </summary>
        override protected SavedBaseData RWInside(DataRW data, object param)
        {
            nID         = data.RW_MSU(nID);
            nHP         = data.RW_MSU(nHP);
            nBGM        = data.RW_MSU(nBGM);
            nEffectType = data.RW_MSU(nEffectType);
            
            return this;
        }

        override protected ActionType GetActionTypeID()
        {
            return ActionType.Change;
        }

        public override ActionCategory GetActionCategory()
        {
            return ActionCategory.Others;
        }

        /// <summary>
        /// Yields only Self, whatever target is asked for.
        /// </summary>
        public override IEnumerable GetTargetActor(EffectSequenceOne.TargetType_Sub target)
        {
            yield return ActorID.Self;
        }
    }
}
