//
// 6周年制作：イベント
//

using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One skill-upgrade entry for a player character. The static helpers scan
/// ConstData.Instance.skillUpgrade from index 1 and stop at the first null slot, so index 0 is
/// never examined.
/// </summary>
public class ConstSkillUpgradeEvent : ConstBaseData
{
    public int nPlayerID;       // プレイヤーキャラID
    public int[] nCondition;    // 達成条件
    public int[] nParam;        // 条件達成判定する値
    public int nSkillID;        // 達成時に覚えるスキル
    public int nBannerID;       // バナーID
    public int[] nDungeonID;    // 対象ダンジョン
    public DateTime dateStart;  // 遊べるようになる日付

    /// <summary>
    /// The array sizes must match the loop bounds in RW (5, 5 and 8), which read or write exactly
    /// that many slots.
    /// </summary>
    public ConstSkillUpgradeEvent()
    {
        nCondition = new int[5];
        nParam = new int[5];
        nDungeonID = new int[8];
    }

    protected override bool RW(DataRW data)
    {
        id = (int)data.RW_MS((uint)id);
        nPlayerID = data.RW_MSU(nPlayerID);

        for (int i = 0; i < 5; i++)
            nCondition[i] = data.RW_MSU(nCondition[i]);

        for (int i = 0; i < 5; i++)
            nParam[i] = data.RW_MSU(nParam[i]);

        nSkillID = data.RW_MSU(nSkillID);
        nBannerID = data.RW_MSU(nBannerID);

        for (int i = 0; i < 8; i++)
            nDungeonID[i] = data.RW_MSU(nDungeonID[i]);

        // The date goes through data as its ToString text, and the returned text is parsed back by
        // GameFuncs.DateTimeParse.
        dateStart = GameFuncs.DateTimeParse(data.RW(dateStart.ToString()), default(DateTime?));

        return true;
    }

    /// <summary>
    /// プレイヤーの条件が満たされているか
    /// </summary>
    public static bool CheckConditionOk(int id, int condition, int param)
    {
        // Condition 0 means no requirement, and param is ignored.
        if (condition == 0) return true;

        switch (condition)
        {
            case 1: // ステータス調べる（PlayerのRank）
                // Case 1 looks up the character by id in the constant table, then searches the
                // owned characters for the same id with nJobRank at or above param. With param 3,
                // an owned entry at rank 4 passes and one at rank 2 does not.
                ConstPlayerData pd = ConstData.Instance.playerData[id];
                for (int i = 0; i < GameData.Instance.playerData.Length; i++)
                {
                    // Owned characters are packed from the front, so the first null ends the
                    // search.
                    if (GameData.Instance.playerData[i] == null) break;

                    if (GameData.Instance.playerData[i].id == pd.id &&
                        GameData.Instance.playerData[i].nJobRank >= param)
                    {
                        return true;
                    }
                }
                break;
            case 2: // 指定ダンジョンをクリアしたか
                // For case 2, param is an index into dungeonCategory, not a dungeon id. Any
                // condition other than 0, 1 or 2 falls through to false.
                return ConstData.Instance.dungeonCategory[param].IsCleard(WorldType.Auto);
        }

        return false;
    }


    // 有効なダンジョン数
    public static int GetActiveDungeonNumber()
    {
        // Before constant data exists, no dungeons count as active.
        if (ConstData.Instance == null) return 0;

        int count = 0;

        // Counts every entry whose start date is at or before server time and does not stop at a
        // future date. For start dates past, future and past, the result is 2.
        for (int i = 1; i < ConstData.Instance.skillUpgrade.Length; i++)
        {
            if (ConstData.Instance.skillUpgrade[i] == null) break;

            if (DateTime.Compare(NetworkDateTime.ServerTimeNow, ConstData.Instance.skillUpgrade[i].dateStart) >= 0)
            {
                count++;
            }
        }
        return count;
    }


    public static int GetUpgradeSkillID(int id)
    {
        // Returns the skill from the first entry for this character, whatever its start date.
        // Returns 0 when the character has no entry.
        for (int i = 1; i < ConstData.Instance.skillUpgrade.Length; i++)
        {
            if (ConstData.Instance.skillUpgrade[i] == null) break;

            if (ConstData.Instance.skillUpgrade[i].nPlayerID == id)
            {
                return ConstData.Instance.skillUpgrade[i].nSkillID;
            }
        }

        return 0;
    }

    // スキルアップグレイド条件を満たしたか
    public static bool IsSkillUpgraded(int id)
    {
        // Only the first entry for this character whose start date has arrived is checked, and it
        // decides the result. Entries for the character that have not started yet are skipped.
        if (ConstData.Instance == null) return false;

        for (int i = 1; i < ConstData.Instance.skillUpgrade.Length; i++)
        {
            if (ConstData.Instance.skillUpgrade[i] == null) break;

            if (ConstData.Instance.skillUpgrade[i].nPlayerID != id) continue;

            if (DateTime.Compare(NetworkDateTime.ServerTimeNow, ConstData.Instance.skillUpgrade[i].dateStart) >= 0)
            {
                // All listed dungeons must be cleared in the normal clear flags. For nDungeonID
                // {12, 15, 0, …} with 12 cleared and 15 not, the result is false. An entry with no
                // dungeons listed passes at once.
                for (int k = 0; k < ConstData.Instance.skillUpgrade[i].nDungeonID.Length; k++)
                {
                    if (ConstData.Instance.skillUpgrade[i].nDungeonID[k] == 0) break;

                    if (!GameData.Instance.dungeonClearFlags_Normal.IsDungeonClear(ConstData.Instance.skillUpgrade[i].nDungeonID[k]))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        return false;
    }
}


/***
 *  緊急クエストの報告
 * 
 */
public class ConstDungeonEmergencyReport : ConstBaseData
{
    /// <summary>
    /// Both values start filled, so RW can write them back before anything has been read.
    /// </summary>
    public ConstDungeonEmergencyReport()
    {
        name = string.Empty;
        nDungeon = new int[8];
    }

    public string name { get; set; }
    public int[] nDungeon { get; set; }

    protected override bool RW(DataRW data)
    {
        id = (int)data.RW_MS((uint)id);
        name = data.RW(name);

        // Always eight dungeon ids; unused slots keep whatever value data returns for them.
        for (int i = 0; i < 8; i++)
            nDungeon[i] = data.RW_MSU(nDungeon[i]);

        return true;
    }
}



/***
 *  イベントクエスト
 * 
 */
public class ConstDungeonEvent : ConstBaseData
{
    public ConstDungeonEvent()
    {
        // Two fixed eight-slot lists that RW fills in order: first all of nDungeon, then all of
        // nDungeonRandom, then isOnce.
        nDungeon = new int[8];
        nDungeonRandom = new int[8];
    }

    public int[] nDungeon { get; set; }
    public int[] nDungeonRandom { get; set; }
    public bool isOnce { get; set; }    // 今回一度きり

    protected override bool RW(DataRW data)
    {
        id = (int)data.RW_MS((uint)id);

        for (int i = 0; i < 8; i++)
            nDungeon[i] = data.RW_MSU(nDungeon[i]);

        for (int i = 0; i < 8; i++)
            nDungeonRandom[i] = data.RW_MSU(nDungeonRandom[i]);

        isOnce = data.RW(isOnce);

        return true;
    }
}



/***
 *  イベントクエストのランダム表示
 * 
 */
public class ConstDungeonEventRandom : ConstBaseData
{
    public ConstDungeonEventRandom()
    {
        // Sixteen slots, which must match the loop bound in RW.
        nDungeon = new int[16];
    }

    public int[] nDungeon { get; set; }

    protected override bool RW(DataRW data)
    {
        id = (int)data.RW_MS((uint)id);

        for (int i = 0; i < 16; i++)
            nDungeon[i] = data.RW_MSU(nDungeon[i]);

        return true;
    }
}


/***
 *  イベントクエストの報酬
 * 
 */

public class ConstDungeonEventReward : ConstBaseData
{
    public ConstDungeonEventReward()
    {
        // Every field is set explicitly so a record that has not been read still writes out as
        // zeros and an empty name.
        id = 0;
        name = string.Empty;
        dungeonID = 0;
        rewardID = 0;
    }

    public string name { get; set; }
    public int dungeonID { get; set; } // ダンジョン
    public int rewardID { get; set; }

    protected override bool RW(DataRW data)
    {
        id = (int)data.RW_MS((uint)id);
        name = data.RW(name);
        dungeonID = (int)data.RW_MS((uint)dungeonID);
        rewardID = (int)data.RW_MS((uint)rewardID);

        return true;
    }
}


public class ConstPowerListData : ConstBaseData
{
    public ConstPowerListData()
    {
        name = string.Empty;
        nImageID = 0;
        // The sort order starts as the id this object holds at construction; RW then replaces it
        // with the stored nSortID.
        nSortID = this.id;
    }

    public string name { get; set; }
    public int nImageID { get; set; }
    public int nSortID { get; set; }

    protected override bool RW(DataRW data)
    {
        id = (int)data.RW_MS((uint)id);
        name = data.RW(name);
        nImageID = (int)data.RW_MSU(nImageID);
        nSortID = (int)data.RW_MSU(nSortID);

        return true;
    }

    /// <summary>
    /// Returns each valid power that at least one valid character with a positive nSortID points to
    /// through nPowerID. Each power is added once, because the inner loop stops at the first
    /// matching character.
    /// </summary>
    public static ConstPowerListData[] GetReleasedList()
    {
        List<ConstPowerListData> lResult = new List<ConstPowerListData>();

        for (int j = 0; j < ConstData.Instance.powerList.Length; j++)
        {
            ConstPowerListData pd = ConstData.Instance.powerList[j];
            if (pd == null || !pd.isValid())
                continue;

            for (int i = 0; i < ConstData.Instance.playerData.Length; i++)
            {
                ConstPlayerData cpd = ConstData.Instance.playerData[i];
                if (cpd==null || !cpd.isValid())
                    continue;

                if(cpd.nSortID <= 0)
                    continue;

                if (cpd.nPowerID == pd.id)
                {
                    lResult.Add(pd);
                    break;
                }
            }
        }

        
        // Sorts ascending by the power's own nSortID: powers with sort ids 5 and 2 come out as 2,
        // then 5.
        lResult.Sort((x, y)=> { return (x.nSortID - y.nSortID); });
        return lResult.ToArray();
    }
}

/// <summary>
/// A drawn route between two dungeon sub entries, with up to MAX_POINTS bend points between them.
/// </summary>
public class ConstDungeonSubConnection : ConstBaseData
{
    const int MAX_POINTS = 3;

    int nDungeonStart;
    int nDungeonEnd;
    /// <summary>
    /// How many leading anX/anY pairs belong to the route; later pairs are ignored by GetPoints.
    /// </summary>
    public int nUsedPoints;
    int[] anX = new int[MAX_POINTS];
    int[] anY = new int[MAX_POINTS];

    public ConstDungeonSubConnection()
    {

    }

    protected override bool RW(DataRW data)
    {
        id = (int)data.RW_MS((uint)id);
        nDungeonStart = data.RW_MSU(nDungeonStart);
        nDungeonEnd = data.RW_MSU(nDungeonEnd);
        nUsedPoints = data.RW_MSU(nUsedPoints);

        // All MAX_POINTS pairs go through data whatever nUsedPoints is, so the record size stays
        // fixed.
        for (int i = 0; i < MAX_POINTS; i++)
        {
            anX[i] = data.RW_MS(anX[i]);
            anY[i] = data.RW_MS(anY[i]);
        }

        return true;
    }

    /// <summary>
    /// Builds the polyline from start to end. Null input gives null. A route is found in either
    /// stored direction; with no route, or one with no bend points, the result is just the two end
    /// positions.
    /// </summary>
    public static Vector2[] GetPoints(ConstDungeonSub start, ConstDungeonSub end)
    {
        if (start == null || end == null)
        {
            return null;
        }

        bool isReverse = false;

        ConstDungeonSubConnection work = null;
        for (int i = 0; i < ConstData.Instance.dungeonSubConnection.Length; ++i)
        {
            if (ConstData.Instance.dungeonSubConnection[i] == null ||
                ConstData.Instance.dungeonSubConnection[i].isValid() == false)
            {
                continue;
            }

            // The first valid record that matches in either direction wins, so a second record for
            // the same pair is never used.
            if (ConstData.Instance.dungeonSubConnection[i].nDungeonStart == start.id &&
                ConstData.Instance.dungeonSubConnection[i].nDungeonEnd == end.id)
            {
                work = ConstData.Instance.dungeonSubConnection[i];
                break;
            }
            else if (ConstData.Instance.dungeonSubConnection[i].nDungeonStart == end.id &&
                     ConstData.Instance.dungeonSubConnection[i].nDungeonEnd == start.id)
            {
                work = ConstData.Instance.dungeonSubConnection[i];
                isReverse = true;
                break;
            }
        }

        if (work == null || work.nUsedPoints == 0)
        {
            return
                new Vector2[]
            {
                new Vector2(start.nPosX, start.nPosY), 
                new Vector2(end.nPosX, end.nPosY)
            };
        }
        else
        {


            List<Vector2> list = new List<Vector2>();
            list.Add(new Vector2(start.nPosX, start.nPosY));
            if (!isReverse)
            {
                for (int i = 0; i < work.nUsedPoints; ++i)
                {
                    list.Add(new Vector2(work.anX[i], work.anY[i]));
                }
            }
            else
            {
                // A route stored as B to A with points P0 and P1, asked for as A to B, yields A,
                // P1, P0, B, so the result always runs from start to end.
                for (int i = work.nUsedPoints - 1; i >= 0; --i)
                {
                    list.Add(new Vector2(work.anX[i], work.anY[i]));
                }
            }
            list.Add(new Vector2(end.nPosX, end.nPosY));
            return list.ToArray();
        }
    }
}
