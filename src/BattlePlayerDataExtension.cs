/*
 * Extension methods treat a fixed-size BattlePlayerData array as a slot table. They look entries
 * up by player, id, same_id, uniqueID or grid position, run Process on each entry, and put players
 * into slots. Every lookup and Process skip null entries and entries whose isValid() is false. Add
 * instead reuses any slot whose occupant is not living, and writes the slot index into
 * actorID.nActorID.
 */
using System;

internal static class BattlePlayerDataExtension
{
    /// <summary>
    /// Matches playerData with == itself, while isIDSet compares id and isSameSet compares same_id.
    /// None of the three checks isLiving, so a defeated entry still counts.
    /// </summary>
    public static bool isSet(this BattlePlayerData[] list, PlayerData player)
    {
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] != null && list[i].isValid() && list[i].playerData == player)
            {
                return true;
            }
        }
        return false;
    }
    public static bool isIDSet(this BattlePlayerData[] list, PlayerData player)
    {
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] != null && list[i].isValid() && list[i].playerData.id == player.id)
            {
                return true;
            }
        }
        return false;
    }
    public static bool isSameSet(this BattlePlayerData[] list, PlayerData player)
    {
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] != null && list[i].isValid() && list[i].playerData.same_id == player.same_id)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the first match in array order. With the default isLivingOnly true, a non-living
    /// occupant is passed over, so an empty result is null. The ID and UID lookups below work the
    /// same way.
    /// </summary>
    public static BattlePlayerData GetPlayerFromPos(this BattlePlayerData[] list, int x, int y, bool isLivingOnly = true)
    {
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] != null && list[i].isValid() && (!isLivingOnly || list[i].isLiving) && list[i].posID.x == x && list[i].posID.y == y)
            { return list[i]; }
        }
        return null;
    }
    public static BattlePlayerData GetPlayerFromID(this BattlePlayerData[] list, int nID, bool isLivingOnly = true)
    {
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] != null && list[i].isValid() && (!isLivingOnly || list[i].isLiving) && list[i].playerData.id == nID)
            { return list[i]; }
        }
        return null;
    }
    public static BattlePlayerData GetPlayerFromUID(this BattlePlayerData[] list, ulong nID, bool isLivingOnly = true)
    {
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] != null && list[i].isValid() && (!isLivingOnly || list[i].isLiving) && list[i].playerData.uniqueID == nID)
            { return list[i]; }
        }
        return null;
    }

    public static void Process(this BattlePlayerData[] list)
    {
        // Only this method tolerates a null array; the others read list.Length directly.
        if (list != null)
        {
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] != null && list[i].isValid())
                {
                    list[i].Process();
                }
            }
        }
    }

    /// <summary>
    /// Builds a PlayerData with only id and level set. A living occupant at posID makes the call
    /// fail with null and nDataIndex -1. A non-living occupant at posID has its slot reused.
    /// </summary>
    public static BattlePlayerData Add(this BattlePlayerData[] list, int nID, int nLevel, PlayerPosID posID, BattleActorData.ActorType actorType, out int nDataIndex)
    {
        nDataIndex = -1;

        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] != null && list[i].posID == posID)
            {
                if (list[i].isLiving)
                {
                    return null;
                }
                nDataIndex = i;
                break;
            }
        }
        // No entry holds this position, so the first null or non-living slot is taken; for
        // example, [living, null, dead] picks index 1.
        if (nDataIndex < 0)
        {
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] == null || !list[i].isLiving)
                {
                    nDataIndex = i;
                    break;
                }
            }
        }
        if (nDataIndex >= 0)
        {
            PlayerData data = new PlayerData();
            data.id = nID;
            data.nLevel = nLevel;
            list[nDataIndex] = new BattlePlayerData(data, posID, false, true, actorType);
            list[nDataIndex].actorID.nActorID = nDataIndex;
            list[nDataIndex].actorID.isPlayer = true;
            return list[nDataIndex];
        }
        return null;
    }

    /// <summary>
    /// Stores the given object itself and overwrites its actorID.nActorID and posID; isPlayer is
    /// left as it was. A living entry at posID, or a living entry with the same uniqueID, makes it
    /// fail. A non-living entry with that uniqueID gives back its slot.
    /// </summary>
    public static BattlePlayerData Add(this BattlePlayerData[] list, BattlePlayerData target, PlayerPosID posID, out int nDataIndex)
    {
        nDataIndex = -1;
        var targetIndex = Array.FindIndex(list, x => x != null && x.posID == posID);
        if (targetIndex >= 0 && list[targetIndex].isLiving)
        {
            return null;
        }
        targetIndex = Array.FindIndex(list, x => x != null && x.playerData.uniqueID == target.playerData.uniqueID);
        if (targetIndex >= 0)
        {
            if (list[targetIndex].isLiving)
            {
                return null;
            }
            nDataIndex = targetIndex;
        }
        // A non-living occupant at posID gets no preference here; the first null or non-living
        // slot anywhere is used.
        if (nDataIndex < 0)
        {
            nDataIndex = Array.FindIndex(list, x => x == null || !x.isLiving);
        }
        if (nDataIndex >= 0)
        {
            list[nDataIndex] = target;
            list[nDataIndex].actorID.nActorID = nDataIndex;
            list[nDataIndex].posID = posID;
            return list[nDataIndex];
        }
        return null;
    }
}
