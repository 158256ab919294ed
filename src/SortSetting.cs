/*
 * Sort-and-filter dialog built on the generic select dialog. The list rows are sort keys. The
 * panel around them toggles job filters, weapon and armor category filters, the sort direction and
 * an optional three-way special filter. SetItems loads the current state before OnStart, which
 * paints icons and buttons from that state and preselects the matching key. Button presses arrive
 * in OnPushButtonOthers, which edits the bit masks in place. Nothing is reported until a decide or
 * up/down button sends the whole state to objectReciever by SendMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SortSetting : SelectDlgBase<SortSettingItem, SortSetting.Item>
{
    /// <summary>
    /// One sort key row: m_nID is what OnSelectedItem stores and what OnStart matches against
    /// nSortType to preselect the row.
    /// </summary>
    public class Item
    {
        public int m_nID;
        public string m_szText;

        public Item(int nID, string text)
        {
            this.m_nID = nID;
            this.m_szText = text;
        }
    }

    /// <summary>
    /// Backs GetItemNum and GetItemData, so SetItems must fill it before the base dialog asks for
    /// items.
    /// </summary>
    protected Item[] listItems;

    public GameObject objPartsRoot;

    //現在の状態.
    protected int nSortType = 0;
    /// <summary>
    /// Bit mask of jobs: bit i set means job i+1 is included; 0 means none was chosen and is
    /// reported as Basic.
    /// </summary>
    protected int nNarrowType = 0;
    /// <summary>
    /// True means ascending: the label reads 昇順▲ and a decide sends OnSelectSortListUp.
    /// </summary>
    protected bool isReverse = false;

    //状態初期化の指定.
    protected bool bSetSelectedOnStart = true;

    /// <summary>
    /// Start and INVALID are both 0. Basic = 1|2|4|8 = 15 (jobs 1–4), All = 15|16 = 31, and Max =
    /// 32 is one past the largest mask. None (-1) hides the job icons.
    /// </summary>
    public enum NarrowType
    {
        None = -1,

        Start = 0,

        INVALID = 0,    //なにもしない.
        Job1 = 1 << 0,
        Job2 = 1 << 1,
        Job3 = 1 << 2,
        Job4 = 1 << 3,
        Job5 = 1 << 4,
        Basic = Job1 | Job2 | Job3 | Job4,
        All = Basic | Job5,

        Max = 1 << 5,
    }

    /// <summary>
    /// Category bit mask; each toggle uses bit (table id − 1) of a weaponCategory record.
    /// </summary>
    protected int nWeaponCategory = 0;
    /// <summary>
    /// Read as masks, Weapon 2 is bit 1, Armor 4 is bit 2 and All 6 is both.
    /// </summary>
    public enum EquipCategoryType
    {
        Start = 0,
        Weapon = 2,
        Armor = 4,

        All = 6,
    }

    public GameObject objJobIcon = null;
    /// <summary>
    /// Cache slots for Icon1 to Icon5, filled as needed by FindFromNameInChildWithCache through the
    /// index (number − 1).
    /// </summary>
    public GameObject[] objJobIconList = null;

    public KTUIButton btnSortOrder = null;

    public GameObject objSpecialFilter = null;
    /// <summary>
    /// 0 for none, 1 UseOnly, 2 FavOnly, 3 MatOnly; copied from and written back to
    /// ShopCreditMain.nFilter.
    /// </summary>
    int nSortSpecialFilter = 0;

    public KTUIButton btnFilterWeapon;
    public GameObject objFilterWeaponSelected;
    public KTUIButton btnFilterArmor;
    public GameObject objFilterArmorSelected;

    /// <summary>
    /// Opaque dark grey that marks unselected job icons; a new Color is returned on each read.
    /// </summary>
    public static Color DisableColor { get { return new Color(0.2509804f, 0.2509804f, 0.2509804f, 1.0f); } }

    public SortSetting()
    {
        // Message names the base dialog uses to report selection and cancel.
        methodSelected = "OnSelectList";
        methodCanceled = "OnCancelSelectList";

        if (this.objJobIconList == null || this.objJobIconList.Length == 0)
        {
            this.objJobIconList = new GameObject[5];
        }

        // Pads the icon cache to five slots, keeping any entries at the front, so indices 0–4 used
        // for Icon1–Icon5 stay in range.
        if (this.objJobIconList.Length < 5)
        {
            GameObject[] objNewJobIconList = new GameObject[5];
            this.objJobIconList.CopyTo(objNewJobIconList, 0);
            this.objJobIconList = objNewJobIconList;
        }
    }

    public void SetItems(Item[] items, int sortType, int narrowType, int weaponCategory, bool reverse)
    {
        this.listItems = items;
        this.nSortType = sortType;
        // Basic (15), or any value of Max or above, falls back to Start (0), so the dialog
        // opens with no job selected.
        if (narrowType == (int)NarrowType.Basic || narrowType >= (int)NarrowType.Max)
        {
            narrowType = (int)NarrowType.Start;
        }
        this.nNarrowType = narrowType;

        // A mask of 6 (both categories) or more resets to 0, so the dialog opens with neither
        // selected; 2 or 4 are kept.
        if (weaponCategory >= (int)EquipCategoryType.All)
        {
            weaponCategory = (int)EquipCategoryType.Start;
        }
        this.nWeaponCategory = weaponCategory;
        this.isReverse = reverse;

        if (btnSortOrder != null)
        {
            btnSortOrder.textObject.ChangeText((isReverse) ? "昇順▲".Localize() : "降順▼".Localize());
        }

        if (this.objJobIcon != null)
        {
            // None (-1) hides the job icon row, and OnStart then skips painting the icons.
            if (this.nNarrowType == (int)NarrowType.None)
            {
                this.objJobIcon.SetActive(false);
            }
            else
            {
                this.objJobIcon.SetActive(true);
            }
        }
    }


    protected override void OnAwake()
    {
        base.OnAwake();

        if (this.objPartsRoot == null)
        {
            // Falls back to a child named PartsRoot when none is assigned; every later icon lookup
            // searches under it.
            this.objPartsRoot = this.gameObject.FindFromNameInChild("PartsRoot");
        }

        this.objPartsRoot.SetLayerChildAll(this.gameObject);
        this.mustDecide = true;
    }

    protected override int GetItemNum()
    {
        return this.listItems.Length;
    }
    protected override Item GetItemData(int nID)
    {
        return this.listItems[nID];
    }

    protected override void OnStart()
    {
        base.OnStart();

        //職業アイコンの定数セット
        int i = 0;
        // Paints each of the five icons from its bit. Example: a mask of 5 (binary 00101) makes
        // Icon1 and Icon3 white and the rest grey.
        if (this.nNarrowType != (int)NarrowType.None)
        {
            if (this.objJobIcon != null)
            {
                for (i = 0; i < 5; i++)
                {
                    // Shift binds tighter than &, so this tests bit i of the mask.
                    if ((1 << i & this.nNarrowType) > 0)
                    {
                        var icon = this.objPartsRoot.FindFromNameInChildWithCache("Icon" + (i + 1).ToString(), ref this.objJobIconList[i]);
                        if (icon != null)
                        {
                            icon.SetObjectColor(Color.white);
                        }
                    }
                    else
                    {
                        var icon = this.objPartsRoot.FindFromNameInChildWithCache("Icon" + (i + 1).ToString(), ref this.objJobIconList[i]);
                        if (icon != null)
                        {
                            icon.SetObjectColor(DisableColor);
                        }
                    }
                }
            }
        }

        // With a mask of 0 the category buttons keep their look as loaded.
        if (this.nWeaponCategory > 0)
        {
            if (this.btnFilterWeapon != null && this.objFilterWeaponSelected != null)
            {
                // Bit index comes from the table, not from the enum: a record id of 2 gives bit 1,
                // mask 2.
                i = ConstData.Instance.weaponCategory[2].id - 1;
                if ((1 << i & this.nWeaponCategory) > 0)
                {
                    this.btnFilterWeapon.textObject.SetObjectColor(GameColor.Dark);
                    this.objFilterWeaponSelected.SetActive(true);
                }
                else
                {
                    this.btnFilterWeapon.textObject.SetObjectColor(GameColor.FixText);
                    this.objFilterWeaponSelected.SetActive(false);
                }
            }

            if (this.btnFilterArmor != null && this.objFilterArmorSelected != null)
            {
                i = ConstData.Instance.weaponCategory[3].id - 1;
                if ((1 << i & this.nWeaponCategory) > 0)
                {
                    this.btnFilterArmor.textObject.SetObjectColor(GameColor.Dark);
                    this.objFilterArmorSelected.SetActive(true);
                }
                else
                {
                    this.btnFilterArmor.textObject.SetObjectColor(GameColor.FixText);
                    this.objFilterArmorSelected.SetActive(false);
                }
            }
        }

        if (this.bSetSelectedOnStart)
        {
            // Linear search for the first row whose id matches; if none matches, no row is
            // selected.
            int nLimit = this.GetItemNum();
            for (i = 0; i < nLimit; i++)
            {
                if (this.GetItemData(i).m_nID == nSortType)
                {
                    this.SetSelectItem(i);
                    break;
                }
            }
        }

        // The special filter is used only when the receiver has a ShopCreditMain; its current
        // nFilter becomes the starting value.
        if (this.objSpecialFilter != null && this.objectReciever != null && this.objectReciever.GetComponent<ShopCreditMain>() != null)
        {
            this.nSortSpecialFilter = this.objectReciever.GetComponent<ShopCreditMain>().nFilter;
            this.SpecialFilterButtonRefresh();
        }
    }

    protected override void OnSelectedItem(Item item)
    {
        // Choosing a row only records the key; nothing is sent until a decide or up/down button.
        this.nSortType = item.m_nID;
    }

    public void ShowSpecialFilter(bool bShow)
    {
        if (this.objSpecialFilter != null)
        {
            this.objSpecialFilter.SetActive(bShow);
        }
    }

    protected void SpecialFilterButtonRefresh()
    {
        if (this.objSpecialFilter != null)
        {
            // Clears all three buttons first, then highlights the one matching the value; 0 or any
            // other value leaves all three cleared.
            this.objSpecialFilter.FindFromNameInChild("UseOnly").FindFromNameInChild("Selected").SetActive(false);
            this.objSpecialFilter.FindFromNameInChild("UseOnly").FindFromNameInChild("Text").SetObjectColor(GameColor.FixText);
            this.objSpecialFilter.FindFromNameInChild("FavOnly").FindFromNameInChild("Selected").SetActive(false);
            this.objSpecialFilter.FindFromNameInChild("FavOnly").FindFromNameInChild("Text").SetObjectColor(GameColor.FixText);
            this.objSpecialFilter.FindFromNameInChild("MatOnly").FindFromNameInChild("Selected").SetActive(false);
            this.objSpecialFilter.FindFromNameInChild("MatOnly").FindFromNameInChild("Text").SetObjectColor(GameColor.FixText);

            switch (this.nSortSpecialFilter)
            {
                case 0:
                    break;

                case 1:
                    this.objSpecialFilter.FindFromNameInChild("UseOnly").FindFromNameInChild("Selected").SetActive(true);
                    this.objSpecialFilter.FindFromNameInChild("UseOnly").FindFromNameInChild("Text").SetObjectColor(GameColor.Dark);

                    break;

                case 2:
                    this.objSpecialFilter.FindFromNameInChild("FavOnly").FindFromNameInChild("Selected").SetActive(true);
                    this.objSpecialFilter.FindFromNameInChild("FavOnly").FindFromNameInChild("Text").SetObjectColor(GameColor.Dark);

                    break;

                case 3:
                    this.objSpecialFilter.FindFromNameInChild("MatOnly").FindFromNameInChild("Selected").SetActive(true);
                    this.objSpecialFilter.FindFromNameInChild("MatOnly").FindFromNameInChild("Text").SetObjectColor(GameColor.Dark);

                    break;
            }
        }
    }

    protected override void OnPushButtonOthers(string name)
    {
        int i = 0;

        //「降順」<->「昇順」変更.
        if (this.btnSortOrder != null && name == this.btnSortOrder.name)
        {
            this.isReverse = !this.isReverse;
            this.btnSortOrder.textObject.ChangeText((isReverse) ? "昇順▲".Localize() : "降順▼".Localize());
        }
        //「決定」ボタン.
        else if (name == "DecideSort")
        {
            // No jobs selected is reported as Basic (15), so a cleared job filter means jobs 1–4
            // and leaves out job 5.
            int nSelect = this.nNarrowType;
            if (nSelect == (int)NarrowType.INVALID)
            {
                nSelect = (int)NarrowType.Basic;
            }

            // Writes the special filter back before the messages so the receiver reads the new
            // value while handling them.
            if (this.objSpecialFilter != null && this.objectReciever != null && this.objectReciever.GetComponent<ShopCreditMain>() != null)
            {
                this.objectReciever.GetComponent<ShopCreditMain>().nFilter = this.nSortSpecialFilter;
            }

            // Order sent: job mask, category mask, then the sort key, whose message name carries
            // the direction. Receivers without a handler are skipped.
            this.objectReciever.SendMessage("OnSelectNarrowList", nSelect, SendMessageOptions.DontRequireReceiver);
            this.objectReciever.SendMessage("OnSelectNarrowCategory", this.nWeaponCategory, SendMessageOptions.DontRequireReceiver);
            this.objectReciever.SendMessage((this.isReverse) ? "OnSelectSortListUp" : "OnSelectSortListDown", this.nSortType, SendMessageOptions.DontRequireReceiver);
            this.OnPushButtonOthersFinish();
        }
        else if (name == "UpSort")
        {
            // Unlike DecideSort, the direction is fixed by the button regardless of isReverse, and
            // the special filter is not written back.
            if (this.objectReciever != null)
            {
                int nSelect = this.nNarrowType;
                if (nSelect == (int)NarrowType.INVALID)
                {
                    nSelect = (int)NarrowType.Basic;
                }

                this.objectReciever.SendMessage("OnSelectNarrowList", nSelect, SendMessageOptions.DontRequireReceiver);
                this.objectReciever.SendMessage("OnSelectNarrowCategory", this.nWeaponCategory, SendMessageOptions.DontRequireReceiver);
                this.objectReciever.SendMessage("OnSelectSortListUp", this.nSortType, SendMessageOptions.DontRequireReceiver);
                this.OnPushButtonOthersFinish();
            }
        }
        else if (name == "DownSort")
        {
            if (this.objectReciever != null)
            {
                int nSelect = this.nNarrowType;
                if (nSelect == (int)NarrowType.INVALID)
                {
                    nSelect = (int)NarrowType.Basic;
                }

                this.objectReciever.SendMessage("OnSelectNarrowList", nSelect, SendMessageOptions.DontRequireReceiver);
                this.objectReciever.SendMessage("OnSelectNarrowCategory", this.nWeaponCategory, SendMessageOptions.DontRequireReceiver);
                this.objectReciever.SendMessage("OnSelectSortListDown", this.nSortType, SendMessageOptions.DontRequireReceiver);
                this.OnPushButtonOthersFinish();
            }
        }
        //「職業アイコン」配置.
        else if (name.Length >= 7 && name.Substring(0, 7) == "JobIcon")
        {
            // The icon changes only when a receiver is set, even though nothing is sent here.
            if (this.objectReciever != null)
            {
                int nNo = int.Parse(name.Substring(7, 1));
                if ((1 << (nNo - 1) & this.nNarrowType) > 0)
                {
                    this.objPartsRoot.FindFromNameInChildWithCache("Icon" + nNo.ToString(), ref this.objJobIconList[nNo - 1]).SetObjectColor(DisableColor);
                    this.nNarrowType &= ~(1 << (nNo - 1));
                }
                else
                {
                    this.objPartsRoot.FindFromNameInChildWithCache("Icon" + nNo.ToString(), ref this.objJobIconList[nNo - 1]).SetObjectColor(Color.white);
                    this.nNarrowType |= 1 << (nNo - 1);
                }
            }
        }
        //「すべて解除」.
        else if (name == "ClearAll")
        {
            // Clears jobs and categories and greys their controls; the sort key, direction and
            // special filter stay as they are. A cleared job mask is later reported as Basic.
            this.nNarrowType = (int)NarrowType.INVALID;
            for (i = 0; i < 5; i++)
            {
                var icon = this.objPartsRoot.FindFromNameInChildWithCache("Icon" + (i + 1).ToString(), ref this.objJobIconList[i]);
                if (icon != null)
                {
                    icon.SetObjectColor(DisableColor);
                }
            }

            this.nWeaponCategory = (int)EquipCategoryType.Start;

            if (this.btnFilterWeapon != null && this.objFilterWeaponSelected != null)
            {
                this.btnFilterWeapon.textObject.SetObjectColor(GameColor.FixText);
                this.objFilterWeaponSelected.SetActive(false);
            }

            if (this.btnFilterArmor != null && this.objFilterArmorSelected != null)
            {
                this.btnFilterArmor.textObject.SetObjectColor(GameColor.FixText);
                this.objFilterArmorSelected.SetActive(false);
            }
        }

        else if (name == "UseOnly")
        {
            if (this.objSpecialFilter != null)
            {
                // Pressing the active filter again returns to 0 and pressing another switches to
                // it, so at most one of the three is active.
                if (nSortSpecialFilter == 1)
                {
                    nSortSpecialFilter = 0;
                }
                else
                {
                    nSortSpecialFilter = 1;
                }

                SpecialFilterButtonRefresh();
            }
        }
        else if (name == "FavOnly")
        {
            if (this.objSpecialFilter != null)
            {
                if (nSortSpecialFilter == 2)
                {
                    nSortSpecialFilter = 0;
                }
                else
                {
                    nSortSpecialFilter = 2;
                }

                SpecialFilterButtonRefresh();
            }
        }
        else if (name == "MatOnly")
        {
            if (this.objSpecialFilter != null)
            {
                if (nSortSpecialFilter == 3)
                {
                    nSortSpecialFilter = 0;
                }
                else
                {
                    nSortSpecialFilter = 3;
                }

                SpecialFilterButtonRefresh();
            }
        }

        else if (name == "Weapon")
        {
            if (this.btnFilterWeapon != null && this.objFilterWeaponSelected != null)
            {
                // Same table-driven bit as in OnStart; the press flips that bit and the button's
                // highlight together.
                i = ConstData.Instance.weaponCategory[2].id - 1;
                if ((1 << i & this.nWeaponCategory) > 0)
                {
                    this.nWeaponCategory = this.nWeaponCategory & ~(1 << i);
                    this.btnFilterWeapon.textObject.SetObjectColor(GameColor.FixText);
                    this.objFilterWeaponSelected.SetActive(false);
                }
                else
                {
                    this.nWeaponCategory = this.nWeaponCategory | (1 << i);
                    this.btnFilterWeapon.textObject.SetObjectColor(GameColor.Dark);
                    this.objFilterWeaponSelected.SetActive(true);
                }
            }
        }
        else if (name == "Armor")
        {
            if (this.btnFilterArmor != null && this.objFilterArmorSelected != null)
            {
                // Armor uses the record at index 3 in the same way.
                i = ConstData.Instance.weaponCategory[3].id - 1;
                if ((1 << i & this.nWeaponCategory) > 0)
                {
                    this.nWeaponCategory = this.nWeaponCategory & ~(1 << i);
                    this.btnFilterArmor.textObject.SetObjectColor(GameColor.FixText);
                    this.objFilterArmorSelected.SetActive(false);
                }
                else
                {
                    this.nWeaponCategory = this.nWeaponCategory | (1 << i);
                    this.btnFilterArmor.textObject.SetObjectColor(GameColor.Dark);
                    this.objFilterArmorSelected.SetActive(true);
                }
            }
        }
    }
}
