/*
 * Builds a sorted list of rank match rank rewards once on awake, then serves it to the selection
 * dialog by index. An entry is flagged isFirst when it is the first reward met for its rank in
 * table order. Sorting puts larger nRank values first, the flagged entry at the head of each rank,
 * and the rest by ascending reward type.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class RankMatchRankRewardSelect : SelectDlgBase<RankMatchRankRewardSelectItem, RankMatchRankRewardSelect.Item> {
	public RankMatchRewardRoot rootScript;

    private List<Item> ItemList = new List< Item >();

	public class Item : IComparable
    {
        public ConstRankMatchRankReward data;
        public bool isFirst;

		public Item(ConstRankMatchRankReward _data, bool first = false)
        {
			data = _data;
            isFirst = first;
		}

		public int CompareTo(object obj)
		{
            if (obj is Item) {
                var item = obj as Item;
                // Within the same rank, the isFirst entry sorts ahead, then reward types ascend.
                // Across ranks, the order is descending, e.g. rank 5 before rank 3.
                if (data.nRank == item.data.nRank) {
                    if (!isFirst && item.isFirst) return 1;
                    if (isFirst  && !item.isFirst) return -1;
                    return data.nRewardType - item.data.nRewardType;
                }
                return item.data.nRank - data.nRank;
            }
            return 0;
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        ItemList.Clear();

        var constItemChecker = new List<int>();

        // Index 0 of the table is skipped, and the scan stops at the first null entry.
        for( int i = 1; i < ConstData.Instance.rankMatchRankReward.Length; ++i ) {
            if (ConstData.Instance.rankMatchRankReward[i] == null) break;
            ConstRankMatchRankReward data = ConstData.Instance.rankMatchRankReward[i];

            // constItemChecker holds the ranks already seen, so only the first reward of each rank
            // gets isFirst.
            if (constItemChecker.Contains(data.nRank)) {
                ItemList.Add(new Item(data));
            } else {
                ItemList.Add(new Item(data, true));
                constItemChecker.Add(data.nRank);
            }
        }

        ItemList.Sort();
    }

	protected override int GetItemNum() {
		return ItemList.Count;
	}

    protected override Item GetItemData(int nID) {
        if (nID >= 0 && nID < ItemList.Count) {
            return ItemList[nID];
        }

        return null;
    }

    protected override void OnDetail(Item item) {
        // Only LoginBonus rewards open a detail view; other reward types do nothing.
        if (item.data.eRewardType == ConstRankMatchRankReward.RewardType.LoginBonus) {
            KTUIRoot.ItemStatusConstData(ConstData.Instance.consumablesData[item.data.nRewardID], null);
        }
    }
}
