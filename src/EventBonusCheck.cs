/// <summary>
/// Lists bonus rows: one row per entry of rankingBonusPlayerList, then an optional group-rank row,
/// then an optional item row. GetItemNum assigns the IDs of the two extra rows and caches the
/// total, so GetItemData only resolves those rows after GetItemNum has run.
/// </summary>
public class EventBonusCheck : SelectDlgBase<EventBonusCheckItem, EventBonusCheckItem.ListData> {
    /// <summary>
    /// -1 means not yet counted. Once a count is computed it is returned unchanged, even if the
    /// list or the flags change later.
    /// </summary>
    int nCount = -1;
    public RankingBonusPlayerData[] rankingBonusPlayerList;
    public bool bIsShowItemBonus = false;
    public bool bIsShowGroupRankBonus = false;

    int nItemDataIDItem = 0;
    int nItemDataIDRank = 0;

    public int nRankingID;
    //データ取得
    protected override EventBonusCheckItem.ListData GetItemData(int nID)
    {
        // IDs below the list length map straight to player bonus entries; the extra rows come
        // after them.
        if (rankingBonusPlayerList != null && nID < rankingBonusPlayerList.Length) {
            RankingBonusPlayerData data =  rankingBonusPlayerList[nID];
            return new EventBonusCheckItem.ListData((EventBonusCheckItem.E_BONUS_TYPE)data.nTargetType, data.nTargetParam1, data.nTargetParam2, data.nEffectValue);
        }

        else if (bIsShowItemBonus && nID == nItemDataIDItem) {
            return new EventBonusCheckItem.ListData(EventBonusCheckItem.E_BONUS_TYPE.ITEM, 0, 0, 0);
        }
        else if (bIsShowGroupRankBonus && nID == nItemDataIDRank) {
            // With no ranking ID, or an ID missing from the daily manager, the group row yields
            // null.
            if (nRankingID > 0 && GameWorkData.Instance.dailyGroupRankingManager.ContainsKey(nRankingID))
            {
                GroupRankingManager groupRanking = GameWorkData.Instance.dailyGroupRankingManager[nRankingID];

                // Both bounds start at 0, so the minimum never goes above 0 and the maximum never
                // below 0. For example, bonuses 5 and 12 give the range 0..12.
                int nMin = 0, nMax = 0;
                foreach(var group in groupRanking.ranking_list)
                {
                    nMin = UnityEngine.Mathf.Min(nMin, group.Value.ranking_bonus) ;
                    nMax = UnityEngine.Mathf.Max(nMax, group.Value.ranking_bonus);
                }

                return new EventBonusCheckItem.ListData(EventBonusCheckItem.E_BONUS_TYPE.GROUP_RANK, nMin, nMax, 0);
            }
            else
            {
                return null;
            }
        }
        return null;
    }

    //アイテム数
    protected override int GetItemNum() {
        if (this.nCount >= 0) {
            return this.nCount;
        }
        this.nCount = 0;
        if (this.rankingBonusPlayerList != null) {
            this.nCount += this.rankingBonusPlayerList.Length;
        }

        if (this.bIsShowGroupRankBonus) {
            // The rows follow the list in order. With 3 entries and both flags set, the rank row
            // is 3, the item row is 4 and the count is 5.
            this.nItemDataIDRank = this.nCount;
            ++this.nCount;
        }

        if (this.bIsShowItemBonus) {
            nItemDataIDItem = this.nCount;
            ++this.nCount;
        }
        return this.nCount;
    }

    //ボタンが押された
    public void OnPushButton (string name) {

        switch(name){

        case "Back":
            this.gameObject.Close();
            break;
        default:
            break;
        }
    }
}
