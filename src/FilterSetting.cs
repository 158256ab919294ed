/*
 * A sort dialog reused as a multi-select filter. nSortType holds a bitmask of the chosen item IDs,
 * where ID n sets bit n-1. nNarrowType holds a job mask whose full value is 31, or 15 after
 * RemoveCommonJob.
 */
using UnityEngine;

public class FilterSetting : SortSetting
{
    private bool bCommonJobFilter = true;

    public GameObject objLessJobIcon;
    public GameObject[] objLessJobIconList;

    public FilterSetting()
    {
        bSetSelectedOnStart = false;
    }

    /// <summary>
    /// Swaps to the reduced job icon set and shrinks the full job mask from 31 to 15.
    /// </summary>
    public void RemoveCommonJob()
    {
        objJobIconList = objLessJobIconList;
        objJobIcon.SetActive(false);
        objLessJobIcon.SetActive(true);
        bCommonJobFilter = false;
    }

    public void SetItems(Item[] items, int sortType, int narrowType, bool reverse)
    {
        listItems = items;
        nSortType = sortType;      //　昇順 降順込みでソート種類を判定
        // A narrow value at or above the full mask is stored as 0, which stands for no narrowing.
        if (narrowType >= ( bCommonJobFilter ? 31 : 15 ) )
        {
            narrowType = 0;
        }
        nNarrowType = narrowType;
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        multiSelect = true;
    }

    protected override bool isSelected(Item item)
    {
        return ((1 << (item.m_nID - 1) & nSortType) > 0);
    }

    protected override bool OnSelected(SelectDlgBase<SortSettingItem, SortSetting.Item>.Result result)
    {
        // A stored 0 is reported to the receiver as the full mask, for example 31 while common
        // jobs are shown.
        int prefix = nNarrowType;
        if(prefix == 0)
        {
            prefix = (bCommonJobFilter ? 31 : 15);
        }
        objectReciever.SendMessage("OnSelectNarrowList", prefix, SendMessageOptions.DontRequireReceiver);

        nSortType = 0;
        // Picking every item, or none, leaves the mask 0. For example, IDs 1 and 3 out of five
        // items give 0b101 = 5.
        if (result.items != null && result.items.Length < listItems.Length)
        {
            foreach (Item item in result.items)
            {
                nSortType |= (1 << (item.m_nID - 1));
            }
        }
        objectReciever.SendMessage("OnSelectSortListDown", nSortType, SendMessageOptions.DontRequireReceiver);
        return true;
    }

    protected override void OnPushButtonOthers(string name)
    {
        base.OnPushButtonOthers(name);
        if(name == "ClearAll")
        {
            nSortType = 0;
            UpdateList();
        }
    }
}
