/*
 * Builds the tabbed list of guides. OnAwake sorts every guide marked open into a list per
 * category, and OnStart maps each tab button's name to its category index. ChangeTab then sets the
 * tab visuals and copies the current category into menus, sorted by sort value and then by ID. The
 * base list reads menus through GetItemNum and GetItemData, and selection is reported with the
 * method names set in the constructor.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// This script only provides a list of guides; its function is merely to pass
/// the id of the guide to the detail page.
/// </summary>
public class HomeGuideSelect : SelectDlgBase<HomeGuideSelectItem, ConstGuideData>
{
    public enum GuideCategories
    {
        BEGIN = 1,      // はじめに
        /// <summary>
        /// Has the same value as BEGIN, so both name category 1 and the first tab.
        /// </summary>
        RECOMMEND = 1,  // おすすめ
        PROGRESS = 2,   // 進行
        GROWTH = 3,     // 育成
        BATTLE = 4,     // 戦闘
        /// <summary>
        /// Size of the per-category array. Categories 1 to 4 have tabs; index 0 has no tab.
        /// </summary>
        NUM = 5,
    }

    // Properties
    public GuideCategories nStartTab = GuideCategories.BEGIN;

    // Sub Objects
    public KTUIButton[] objTabs;
    public Sprite objButtonSelectSprite;
    public Sprite objButtonDisabledSprite;

    // Data
    protected List<ConstGuideData> menus;
    /// <summary>
    /// Indexed by category value. Each list holds the open guides of that category, in guide-data
    /// order.
    /// </summary>
    private List<ConstGuideData>[] guides;

    string[] tabNames;
    GuideCategories eCurrentTab;

    public HomeGuideSelect()
    {
        menus = new List<ConstGuideData>();
        // Message names used when a guide is chosen or the list is cancelled.
        methodSelected = "OnSelectGuideDetail";
        methodCanceled = "OnCancelGuideSelect";
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        eCurrentTab = GuideCategories.BEGIN;

        //Initialize tabs
        guides = new List<ConstGuideData>[(int)GuideCategories.NUM];
        for(int i = 0; i < (int)GuideCategories.NUM; i++)
        {
            guides[i] = new List<ConstGuideData>();
        }

        CategorizeGuides();
    }

    protected override void OnStart()
    {
        base.OnStart();
        int i = 0;
        // Slot 0 is left empty so that tab k (objTabs[k-1]) sits at index k, which equals its
        // category value.
        tabNames = new string[objTabs.Length + 1];

        tabNames[i++] = string.Empty;
        foreach(KTUIButton tab in objTabs)
        {
            tabNames[i++] = tab.gameObject.name;
        }

        // When nStartTab is BEGIN, the tab set in OnAwake is kept, and it is the same category.
        if(nStartTab != GuideCategories.BEGIN)
        {
            //If valid tab id is passed then jump to the given tab
            eCurrentTab = nStartTab;
        }

        ChangeTab();
    }

    protected override bool OnSelected(Result result)
    {
        return true;
    }

    protected override void OnPushButtonOthers(string name)
    {
        // IndexOf returns -1 for an unknown name and 0 only for the empty slot, so only real tab
        // names change the tab.
        int val = Array.IndexOf(tabNames, name);
        if(val > 0)
        {
            // The index maps straight to a category because of how tabNames was laid out in
            // OnStart.
            eCurrentTab = (GuideCategories)val;
            ChangeTab();
        }
    }

    #region item
    protected override int GetItemNum()
    {
        if(null == menus)
        {
            return 0;
        }

        return menus.Count;
    }

    protected override ConstGuideData GetItemData(int nID)
    {
        if(null != menus && nID >= 0 && nID < menus.Count)
        {
            return menus[nID];
        }

        return null;
    }

    #endregion

    protected void ChangeTab()
    {
        // Assumes objTabs has at least four entries, one for each category from 1 to 4.
        for(int i = 1; i < (int)GuideCategories.NUM; i++)
        {
            bool active = (i == (int)eCurrentTab);
            int tabIndex = i - 1;

            objTabs[tabIndex].on = active;
            // The active tab cannot be pressed again, and a tab with no guides cannot be pressed
            // at all.
            objTabs[tabIndex].enable = !active && guides[i].Count > 0;

            if(guides[i].Count > 0)
            {
                // The disabled sprite of a tab that has guides is the selected sprite, so the
                // active, disabled tab looks selected; empty tabs get the disabled look.
                objTabs[tabIndex].button_disable = objButtonSelectSprite;
            }
            else
            {
                objTabs[tabIndex].button_disable = objButtonDisabledSprite;
            }

            objTabs[tabIndex].textObject.SetObjectColor(active ? GameColor.Dark : GameColor.FixText);
        }

        RefreshList();
    }

    protected void RefreshList()
    {
        if(null != menus)
        {
            menus.Clear();
        }

        int tab = (int)eCurrentTab;
        for(int j = 0; j < guides[tab].Count; j++)
        {
            ConstGuideData cd = guides[tab][j];
            if(null != cd)
            {
                //Available guides
                menus.Add(cd);
            }
        }

        // Sorts by ascending sort value, then by ascending ID when the sort values are equal.
        menus.Sort((a, b) => {
            int result = a.sort - b.sort;
            if(result == 0)
            {
                result = a.id - b.id;
            }
            return result;
        });

        // Rebuilds the visible list from the refilled menus.
        UpdateList();
    }

    private void CategorizeGuides()
    {
        //Starts from 1 as it sets guide id first, not index
        for(int id = 1; id < ConstData.Instance.guideData.Length; id++)
        {
            ConstGuideData cd = ConstData.Instance.guideData[id];
            bool open = GameData.Instance.guideFlags.IsOpen(id);
            if(null != cd)
            {
                //Categorize the guides by the tab.
                if(open)
                {
                    // The guide's category is used directly as the index into guides, so it has to
                    // be below NUM.
                    guides[cd.category].Add(cd);
                }
            }
        }
    }
}
