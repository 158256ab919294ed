/*
 * Switches a list row between a normal ranking plate, a promotion divider line and a demotion
 * divider line, according to the data it holds.
 */
using UnityEngine;

public class RankMatchGroupSelectItem : RankingSelectItem
{
	public GameObject objNormalPlate;
    public GameObject objRankUpLine;
    public GameObject objRankDownLine;

    protected override void OnChangeItemData()
    {
        if (itemData is RankMatchGroupItemData)
        {
            RankMatchGroupItemData item = itemData as RankMatchGroupItemData;
            // Divider rows hide the plate and show only the line that matches their result type.
            if (item.isDivisor)
            {
                objNormalPlate.SetActive(false);
                objRankUpLine.SetActive(item.resultType == RankMatchOpponentData.eSessionResult.RankUp);
                objRankDownLine.SetActive(item.resultType == RankMatchOpponentData.eSessionResult.RankDown);
            }
            else if (item.rankingData != null)
            {
                // Only rows with ranking data are drawn by the base class, with both lines hidden.
                objNormalPlate.SetActive(true);
                objRankUpLine.SetActive(false);
                objRankDownLine.SetActive(false);
                base.OnChangeItemData();
            }
            else
            {
                // A group item with neither a divider flag nor ranking data shows nothing.
                objNormalPlate.SetActive(false);
                objRankUpLine.SetActive(false);
                objRankDownLine.SetActive(false);
            }
        }
        else if (itemData.rankingData != null)
        {
            // Data that is not a group item takes the same plate path when it has ranking data.
            objNormalPlate.SetActive(true);
            objRankUpLine.SetActive(false);
            objRankDownLine.SetActive(false);
            base.OnChangeItemData();
        }
        else
        {
            objNormalPlate.SetActive(false);
            objRankUpLine.SetActive(false);
            objRankDownLine.SetActive(false);
        }
    }
}
