/*
 * Extension methods on WorldType that resolve Auto to the client's current world and answer
 * world-level questions by scanning every Normal-type dungeon category in ConstData. ConvAuto
 * reads ClientUserData.Instance, so that instance must exist first, and the other methods all pass
 * through ConvAuto.
 */
using UnityEngine;

public static class WorldTypeExtension
{
    static public WorldType ConvAuto(this WorldType eType) {
        if (eType == WorldType.Auto) {
            // Resolves through eWorldType, so an active temporary override wins over the stored
            // world.
            return ClientUserData.Instance.eWorldType;
        }
        return eType;
    }

    static public WorldType Reverse(this WorldType eType) {
        switch (eType.ConvAuto ()) {
            case WorldType.Normal: return WorldType.Hell;
            case WorldType.Hell: return WorldType.Normal;
        }
        // Any world other than Normal or Hell, after resolving Auto, maps to Normal.
        return WorldType.Normal;
    }

    static public bool isPlayable(this WorldType eType) {
        switch (eType.ConvAuto()) {
        case WorldType.Normal: return true;
        case WorldType.Hell:
            // The dark world counts as playable when at least one Normal-type category is playable
            // in it. Scanning only Normal-type categories keeps SwitchExtra categories from
            // calling back into this method.
            for (int i = 0; i < ConstData.Instance.dungeonCategory.Length; i++) {
                if (ConstData.Instance.dungeonCategory [i] != null) {
                    if (ConstData.Instance.dungeonCategory [i].ePointType == ConstDungeonCategory.PointType.Normal) {
                        if (ConstData.Instance.dungeonCategory [i].isPlayable (WorldType.Hell)) {
                            return true;
                        }
                    }
                }
            }
            break;
        }
        return false;
    }
    static public bool isDisplay(this WorldType eType) {
        switch (eType.ConvAuto ()) {
        case WorldType.Normal: return true;
        case WorldType.Hell:
            for (int i = 0; i < ConstData.Instance.dungeonCategory.Length; i++) {
                if (ConstData.Instance.dungeonCategory [i] != null) {
                    if (ConstData.Instance.dungeonCategory [i].ePointType == ConstDungeonCategory.PointType.Normal) {
                        if (ConstData.Instance.dungeonCategory [i].IsDisplay (WorldType.Hell)) {
                            return true;
                        }
                    }
                }
            }
            break;
        }
        return false;
    }

    static public bool isNew(this WorldType eType) {
        switch (eType.ConvAuto ()) {
        case WorldType.Normal: return false;
        case WorldType.Hell:
            for (int i = 0; i < ConstData.Instance.dungeonCategory.Length; i++) {
                if (ConstData.Instance.dungeonCategory [i] != null) {
                    if (ConstData.Instance.dungeonCategory [i].ePointType == ConstDungeonCategory.PointType.Normal) {
                        if (
                            ConstData.Instance.dungeonCategory [i].isPlayable (WorldType.Hell) &&
                            !ConstData.Instance.dungeonCategory [i].IsNewDungeon (WorldType.Hell)
                        ) {
                            return false;
                        }
                    }
                }
            }
            // Hell is new unless some Normal-type category is both playable there and no longer
            // new, so it is still reported as new when no category is playable at all.
            return true;
        }
        return false;
    }

}
