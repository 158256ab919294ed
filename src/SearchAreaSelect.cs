/*
 * Lists the search outlines from GameWorkData that belong to one kind, chosen by mode (1 unless
 * SetMode changes it). It orders them by a rule that depends on that mode. Selection and cancel go
 * to the callbacks named in the constructor, and UpdateEnableStatus reruns every frame.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class SearchAreaSelect : SelectDlgBase<SearchAreaSelectItem, SearchInfoOutlineData>
{
    private int mode = 1;

    public SearchAreaSelect()
    {
        this.methodSelected = "OnSelectSearchArea";
        this.methodCanceled = "OnCancelSearchArea";
    }

    public void SetMode(int cMode)
    {
        mode = cMode;
    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnDestroyCalled()
    {
        base.OnDestroyCalled();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        UpdateEnableStatus();
    }

    protected override int GetItemNum()
    {
        return GameWorkData.Instance.SearchInfoOutline.Length;
    }

    protected override SearchInfoOutlineData GetItemData(int id)
    {
        return GameWorkData.Instance.SearchInfoOutline[id];
    }

    protected override int GetItemSortScore(SearchInfoOutlineData item)
    {
        return item.nID;
    }

    /// <summary>
    /// Mode 1 compares nCampaignFlag, then nEventSortID. Modes 2 and 4 compare tmStart dates,
    /// treating an item with a start time as greater than one without, and fall back to
    /// nLastGachaInspectID when neither has one. Any other mode orders by descending nID.
    /// </summary>
    protected override int GetItemSortResult(SearchInfoOutlineData item, SearchInfoOutlineData itemComp)
    {
        if (mode == 1)
        {
            if (item.nCampaignFlag == itemComp.nCampaignFlag)
            {
                return item.nEventSortID - itemComp.nEventSortID;
            }
            return item.nCampaignFlag - itemComp.nCampaignFlag;
        }
        else if (mode == 2 || mode == 4)
        {
            if (item.tmStart != string.Empty && itemComp.tmStart != string.Empty)
            {
                // Convert.ToDateTime parses using the current culture and throws on text it cannot
                // read.
                DateTime tempDT = Convert.ToDateTime(item.tmStart);
                if (tempDT.Ticks - Convert.ToDateTime(itemComp.tmStart).Ticks > 0)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (item.tmStart != string.Empty)
                {
                    return 1;
                }
                else if (itemComp.tmStart != string.Empty)
                {
                    return -1;
                }
            }
            return (item.nLastGachaInspectID - itemComp.nLastGachaInspectID);
        }

        return itemComp.nID - item.nID;
    }

    protected override bool isAdd(SearchInfoOutlineData item)
    {
        // mode is 1 by default, so without a SetMode call only kind 1 outlines appear.
        if (item.nKind == this.mode)
        {
            return true;
        }

        return false;
    }
}
