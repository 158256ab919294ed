/*
 * Holds a link target actor, a horizontal flag, a direction and a combo count, moved through
 * DataRW in that order, under the Others category.
 */
using UnityEngine;

namespace BattleTurnResultAction
{
    /// <summary>
    /// ウェポンリンクアクション
    /// </summary>
    public class ActionWeaponLink : Action
    {
        public ActorID actorTo;
        public bool	isHorizon;
        public int	nDir;
        public int	nCombo;
        
        /// <summary>
        /// Fields keep their language defaults until RWInside fills them.
        /// </summary>
        public ActionWeaponLink()
        {
        }
        
        override protected SavedBaseData RWInside(DataRW data, object param)
        {
			actorTo = (ActorID)data.RW_MS((ushort)actorTo);
            // For data older than version 15, reading clears isWarGod on a valid actorTo.
            if (BattleData.Instance.nVersion < 15)
            {
                if (data.isRead && actorTo.isValid())
                {
                    actorTo.isWarGod = false;
                }
            }
			isHorizon	= data.RW(isHorizon);
			nDir		= data.RW_MS(nDir);
			nCombo		= data.RW_MSU(nCombo);
			return this;
        }
        
        override protected ActionType GetActionTypeID()
        {
            return ActionType.WeaponLink;
        }

        public override ActionCategory GetActionCategory()
        {
            return ActionCategory.Others;
        }
    }
}
