/*
 * Carries a list of helper summons, each with a placement, an ID, a level and an actor type.
 * RWInside handles each entry in a fixed order, with the placement stored as a byte. The target
 * count equals the entry count, and GetTargetActor converts each placement into an ActorID, so the
 * targets are the positions being filled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BattleTurnResultAction
{
    /// <summary>
    /// 補佐キャラを召喚する
    /// </summary>
    public class ActionSummonPlayer : Action
    {
        public SummonPlayer[] summon { get; set; }

        public ActionSummonPlayer()
        {
            summon = null;
        }

        public struct SummonPlayer : SavedBaseStructInterface
        {
            public PlayerPosID  posID;       // 配置する場所
            public int          nID;         // 召喚する補佐キャラのID
            public int          nLevel;      // 補佐キャラのレベル（通常は召喚するときに撒き戻る）
            // そのまましか使わないので補佐キャラのタイプは取りません
            // でも召喚した補佐のクエリに使うので、一応取っておきます
            public BattleActorData.ActorType    actorType;    

			/// <summary>
			/// actorType falls back to Spy and posID is invalidated, so a cleared entry points at
			/// no position.
			/// </summary>
			public void Clear()
            {
                nID = 0;
                nLevel = 0;
                actorType = BattleActorData.ActorType.Spy;
                posID.Invalid();
			}
			public bool RWInside(DataRW data)
            {
                // The position goes through a single byte, unlike the ushort actor fields in the
                // other actions.
                posID = (PlayerPosID)data.RW_MS((byte)posID);
                nID = data.RW_MSU(nID);
                nLevel = data.RW_MSU(nLevel);
                actorType = (BattleActorData.ActorType)data.RW_MS((uint)actorType);
				return true;
			}
		}

        override protected SavedBaseData RWInside(DataRW data, object param)
        {
            summon = data.RW_S<SummonPlayer>(summon);
            return this;
        }

        public override int GetTargetActorNum()
        {
            if (summon != null)
            {
                return summon.Length;
            }
            return 0;
        }

        public override IEnumerable GetTargetActor(EffectSequenceOne.TargetType_Sub target)
        {
            if (summon != null)
            {
                for (int i = 0; i < summon.Length; i++)
                {
                    // Every entry is yielded regardless of target, converted from its position.
                    yield return (ActorID)summon[i].posID;
                }
            }
        }

        override protected ActionType GetActionTypeID()
        {
            return ActionType.SummonPlayer;
        }

        public override ActionCategory GetActionCategory()
        {
            return ActionCategory.Heal;
        }
    }
}
