/*
 * Lists point rewards from one of three GameData tables, chosen by the root. The rank match table
 * is used when the root is a RankMatchRewardRoot, the co-op event table when the root reports
 * co-op mode, and the general table otherwise. GetItemNum counts the chosen table's leading run of
 * entries, and GetItemData wraps an entry with the score to compare against. isItemAdd and isAdd
 * keep only point rewards of the root's ranking ID, and isAdd also requires a matching reward
 * kind. OnDetail opens a status view for the reward's item.
 */
using UnityEngine;

public class PointRewardSelect : SelectDlgBase<PointRewardSelectItem, PointRewardListData>
{
    public PointRewardRoot rootScript;

    public PointRewardData.E_REWARD_KIND nPointRewardKind;

    protected override int GetItemNum()
    {
        int nCount = 0;

        // The table is chosen in the same order as in GetItemData, so counts and indices refer to
        // the same table.
        if (rootScript is RankMatchRewardRoot)
        {
            // Counting stops at the first null entry or entry whose nNeedPoint is 0, up to 500
            // entries. For example, needs of 100, 200, 0, 300 give a count of 2.
            for (int i = 0; i < 500; i++)
			{
                if (GameData.Instance.rankMatchPointRewardData[i] == null)
				{
					break;
				}

				if (GameData.Instance.rankMatchPointRewardData[i].nNeedPoint == 0)
				{
					break;
				}
				nCount++;
			}
        }
        else if (rootScript.isEventCoopRewardMode())
        {
            for (int i = 0; i < 500; i++)
            {
                if (GameData.Instance.coopEventPointRewardData[i] == null)
                {
                    break;
                }
                if (GameData.Instance.coopEventPointRewardData[i].nNeedPoint == 0)
                {
                    break;
                }
                 nCount++;
            }
        }
        else
        {
            for (int i = 0; i < 500; i++)
            {
                if (GameData.Instance.pointRewardData[i] == null)
                {
                    break;
                }
                if (GameData.Instance.pointRewardData[i].nNeedPoint == 0)
                {
                    break;
                }
                nCount++;
            }
        }

		return nCount;
	}

	protected override PointRewardListData GetItemData(int nID)
    {
        if (rootScript is RankMatchRewardRoot)
        {
            // A negative or out-of-range nID falls through to the final return null.
            if (0 <= nID && GameData.Instance.rankMatchPointRewardData.Length > nID)
            {
                return new PointRewardListData(GameData.Instance.rankMatchPointRewardData[nID], rootScript.nNowScore, PointRewardListData.ePointRewardKind.ePointRewardKind_RankMatch);
            }
        }
        else if (rootScript.isEventCoopRewardMode())
        {
            if (0 <= nID && GameData.Instance.coopEventPointRewardData.Length > nID)
            {
                return new PointRewardListData(GameData.Instance.coopEventPointRewardData[nID], rootScript.nNowScore, PointRewardListData.ePointRewardKind.ePointRewardKind_CoopEvent);
            }
        }
        else
        {
            if (0 <= nID && GameData.Instance.pointRewardData.Length > nID)
            {
                // PERSONAL rewards are compared with the player's own score; every other kind uses
                // the group score.
                if (this.nPointRewardKind == PointRewardData.E_REWARD_KIND.PERSONAL) {
                    return new PointRewardListData(GameData.Instance.pointRewardData[nID], rootScript.nNowScore, PointRewardListData.ePointRewardKind.ePointRewardKind_Normal);
                }
                else
                {
                    // The group score is clamped to int.MaxValue before the cast, because the list
                    // item stores an int. For example, 3,000,000,000 becomes 2,147,483,647.
                    int now_value = (rootScript.nNowGroupScore <= int.MaxValue) ? (int)rootScript.nNowGroupScore : int.MaxValue;
                    return new PointRewardListData(GameData.Instance.pointRewardData[nID], now_value, PointRewardListData.ePointRewardKind.ePointRewardKind_Normal);
                }
            }
        }

        return null;
	}

    protected override bool isItemAdd(PointRewardListData item)
    {
        bool isAdd = true;

        if (item.isPointReward)
        {
            // Merged ranking rewards always pass; a point reward passes only if its ranking ID
            // matches the root's.
            if (this.rootScript.nRankingID != item.pointRewardData.nRankingID)
            {
                isAdd = false;
            }
        }
        return (isAdd);
    }
    
    protected override bool isAdd(PointRewardListData item)
    {
        bool isAdd = true;

        if (item.isPointReward)
        {
            if (this.rootScript.nRankingID != item.pointRewardData.nRankingID)
            {
                isAdd = false;
            }

            // nRewardKind is an int, so it is converted to E_REWARD_KIND with Enum.ToObject before
            // comparing it with this dialog's kind.
            if (this.nPointRewardKind != (PointRewardData.E_REWARD_KIND)System.Enum.ToObject(
                                                typeof(PointRewardData.E_REWARD_KIND), item.pointRewardData.nRewardKind))
            {
                isAdd = false;
            }
        }
        return (isAdd);
    }

	protected override void OnDetail(PointRewardListData item) {
        int id = item.baseData.nItemID;
        // Item IDs of 0 or less open nothing, and gift types not listed below are ignored.
        if (0 < id)
        {
            switch (item.baseData.nTypeID)
            {
                case (int)GiftData.E_GIFT_TYPE.PLAYER:
                    KTUIRoot.PlayerStatus(ConstData.Instance.playerData[id], false, true);
                    break;
                case (int)GiftData.E_GIFT_TYPE.WEAPON:
                    KTUIRoot.ItemStatusConstData(ConstData.Instance.weaponData[id], null);
                    break;
                case (int)GiftData.E_GIFT_TYPE.SENGOKU:
                    KTUIRoot.ItemStatusConstData(ConstData.Instance.sengokuEquipData[id], null);
                    break;
                case (int)GiftData.E_GIFT_TYPE.CONSUMABLE:
					KTUIRoot.ItemStatusConstData(ConstData.Instance.consumablesData[id], null);
                    break;
                case (int)GiftData.E_GIFT_TYPE.WARGOD:
                    KTUIRoot.WarGodStatus(ConstData.Instance.warGodData[id], false, null);
                    break;
            }
        }
    }
}
