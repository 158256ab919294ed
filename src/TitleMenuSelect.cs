/*
 * Title-menu selection dialog fed from the array passed to Set. The constructor sets
 * methodSelected and methodCanceled to OnSelectTitleMenu and OnCancelTitleMenu, and each item's
 * isEnable decides whether that item can be chosen.
 */
using UnityEngine;

public class TitleMenuSelect : SelectDlgBase<TitleMenuItem, TitleMenuItem.ListData>
{
    TitleMenuItem.ListData[] menus;

    public TitleMenuSelect()
    {
        methodSelected = "OnSelectTitleMenu";
        methodCanceled = "OnCancelTitleMenu";
    }

    public void Set(params TitleMenuItem.ListData[] _menus)
    {
        menus = _menus;
    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override int GetItemNum()
    {
        if (menus == null)
        {
            // Before Set is called the list is empty.
            return 0;
        }
        return menus.Length;
    }

    protected override TitleMenuItem.ListData GetItemData(int nID)
    {
        // Ids that are negative, past the end or used before Set return null instead of throwing.
        if (menus != null && nID >= 0 && nID < menus.Length)
        {
            return menus[nID];
        }
        return null;
    }

    protected override bool isEnabled(TitleMenuItem.ListData item, out string text)
    {
        text = null;
        return item.isEnable;
    }
}
