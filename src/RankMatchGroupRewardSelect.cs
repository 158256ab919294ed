/*
 * Builds the reward list for a rank-match group, filtered to one finishing position, and opens a
 * detail view for a chosen reward. Rows tied to the player's current rank are collected first. The
 * generic rank-0 rows then fill in only the finishing positions that no rank-specific row covered.
 * Both scans start at index 1, so entry 0 of the reward table is never read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankMatchGroupRewardSelect : RankingRewardSelect
{
    /// <summary>
    /// Position filter: a negative value yields an empty list, 0 or less disables filtering, and a
    /// positive value keeps only rows whose nRanking matches.
    /// </summary>
    public int nRanking;

	protected override RankingRewardList CreateList()
	{
		// Stays 0 when the event is not valid, which skips the rank-specific pass so only rank-0
		// rows are listed.
		int nRank = 0;
        if (GameWorkData.Instance.rankMatchEvent.isValid())
        {
            nRank = GameWorkData.Instance.rankMatchEvent.nUserRank;
        }

        RankingRewardList retList = new RankingRewardList();

        // Finishing positions that already got a rank-specific row, so the fallback pass does not
        // list them twice. For example, if rank 3 has rows for positions 1 and 2, rank-0 rows are
        // still added for position 3 but not for 1 or 2.
        List<int> rankHit = new List<int>();
		if (ConstData.Instance.rankMatchGroupReward != null && nRanking >= 0)
		{
            if (nRank > 0)
            {
                for (int i = 1; i < ConstData.Instance.rankMatchGroupReward.Length; i++)
                {
                    if (ConstData.Instance.rankMatchGroupReward[i] != null &&
                        ConstData.Instance.rankMatchGroupReward[i].nRank == nRank &&
                        (nRanking <= 0 || ConstData.Instance.rankMatchGroupReward[i].nRanking == nRanking))
                    {
                        // A row whose reward data is null is skipped and does not mark its
                        // position as covered.
                        RankingRewardData data = ConstData.Instance.rankMatchGroupReward[i].GetRankingRewardData();
                        if (data != null)
                        {
                            retList.Add(data, data.nStartRank, data.nEndRank);
                            if (!rankHit.Contains(ConstData.Instance.rankMatchGroupReward[i].nRanking))
                            {
                                rankHit.Add(ConstData.Instance.rankMatchGroupReward[i].nRanking);
                            }
                        }
                    }
                }
            }
            for (int i = 1; i < ConstData.Instance.rankMatchGroupReward.Length; i++)
            {
                if (ConstData.Instance.rankMatchGroupReward[i] != null &&
                    ConstData.Instance.rankMatchGroupReward[i].nRank == 0 &&
                    !rankHit.Contains(ConstData.Instance.rankMatchGroupReward[i].nRanking) &&
                    (nRanking <= 0 || ConstData.Instance.rankMatchGroupReward[i].nRanking == nRanking))
                {
                    RankingRewardData data = ConstData.Instance.rankMatchGroupReward[i].GetRankingRewardData();
                    if (data != null)
                    {
                        retList.Add(data, data.nStartRank, data.nEndRank);
                    }
                }
            }
		}

		return retList;
	}

    /// <summary>
    /// Opens the status view that matches the reward's gift type, indexing that type's constant
    /// table by item ID; any other type does nothing.
    /// </summary>
    protected override void OnDetail(PointRewardListData item)
    {
        switch (item.rankingRewardData.nTypeID)
        {
        case (int)GiftData.E_GIFT_TYPE.PLAYER:
            KTUIRoot.PlayerStatus(ConstData.Instance.playerData[item.rankingRewardData.nItemID], false, true);
            break;
        case (int)GiftData.E_GIFT_TYPE.SENGOKU:
            KTUIRoot.ItemStatusConstData(ConstData.Instance.sengokuEquipData[item.rankingRewardData.nItemID]);
            break;
        case (int)GiftData.E_GIFT_TYPE.WEAPON:
            KTUIRoot.ItemStatusConstData(ConstData.Instance.weaponData[item.rankingRewardData.nItemID]);
            break;
        case (int)GiftData.E_GIFT_TYPE.CONSUMABLE:
            KTUIRoot.ItemStatusConstData(ConstData.Instance.consumablesData[item.rankingRewardData.nItemID], null, false);
            break;
        case (int)GiftData.E_GIFT_TYPE.WARGOD:
            KTUIRoot.WarGodStatus(ConstData.Instance.warGodData[item.rankingRewardData.nItemID], false);
            break;
        }
    }
}
