/*
 * Builds and drives the shop's item lists, one per entry of arListType. MakeShopList fills
 * addItemList from the shop data, applying job, weapon-category and special filters, then
 * FinishAdd notifies the parent. RefreshPage sorts one list by its saved setting and adds a button
 * per row to UI_List. OnPushButton records the pressed list and row and sends Buy to the parent,
 * and HasNext, GetNextItem and GetNextID use that record to step through the other affordable
 * rows. MakeShopList must run before RefreshPage, OnPushButton or the stepping methods.
 */
using System.Collections;
using UnityEngine;

public class ShopSelectMain : ExMonoBehaviour {

	public KTUIList UI_List;
	public GameObject objWeaponButton;
	public GameObject objConsumaleButton;
	public GameObject objSengokuButton;
	public GameObject objBillingButton;
	public GameObject objItemPackButton;
	public GameObject objPremiumServiceButton;
	public GameObject objFilterButton;
    public GameObject parent;

    //リスト用
    protected ArrayList[] addItemList;
    public enum E_LIST_TYPE
    {
        SENGOKU,
        CONSUMABLE,
        WEAPON,
        STONE,
    }
    /// <summary>
    /// Order of the lists. The index passed to RefreshPage and ChangePage is a position in this
    /// array, not an E_LIST_TYPE value.
    /// </summary>
    public E_LIST_TYPE[] arListType { get; set; }

    /// <summary>
    /// 武器リスト
    /// </summary>
    public System.Collections.Generic.List<ConstWeaponData> weaponList = new System.Collections.Generic.List<ConstWeaponData>();

    /// <summary>
    /// 戦国装備リスト
    /// </summary>
    public System.Collections.Generic.List<ConstSengokuEquipData> sengokuList = new System.Collections.Generic.List<ConstSengokuEquipData>();

    /// <summary>
    /// アイテムリスト
    /// </summary>
    public System.Collections.Generic.List<ConstConsumablesData> consumablesList = new System.Collections.Generic.List<ConstConsumablesData>();

    protected override void OnAwake()
    {
        base.OnAwake();
        Hook_HelpMessage();
    }

    /// <summary>
    /// ソート設定
    /// </summary>
    public ClientSettingData.SortSetting weaponSetting
    {
        get
        {
            // A missing setting or a negative sort type is replaced by the default. A narrow type
            // of 0 or -1 is then forced to 15 (0xf) on the stored object; with 0, the job test in
            // MakeShopList (uEnableJob & nNarrowType) would drop every weapon.
            if (__weaponSetting == null || __weaponSetting.nSortType < 0)
            {
                __weaponSetting = GetDefaultWeaponSort();
            }

            if (__weaponSetting.nNarrowType == 0 || __weaponSetting.nNarrowType == -1)
            {
                __weaponSetting.nNarrowType = 15;
            }
            return __weaponSetting;
        }
        set 
        { 
            __weaponSetting = value;
            // The setter applies the same rule, so the narrow type is normalized on both write and
            // read.
            if(__weaponSetting.nNarrowType == 0 || __weaponSetting.nNarrowType == -1)
            {
                __weaponSetting.nNarrowType = 15;
            }
        }
    }

    /// <summary>
    /// ソート設定
    /// </summary>
    public ClientSettingData.SortSetting equipSetting
    {
        get
        {
            // Same fallback as weaponSetting; SENGOKU rows are tested against this setting's
            // nNarrowType and nWeaponCategory.
            if (__equipSetting == null || __equipSetting.nSortType < 0)
            {
                __equipSetting = GetDefaultEquipSort();
            }
            if (__equipSetting.nNarrowType == 0 || __equipSetting.nNarrowType == -1)
            {
                __equipSetting.nNarrowType = 15;
            }
            return __equipSetting;
        }
        set 
        { 
            __equipSetting = value;
            if(__equipSetting.nNarrowType == 0 || __equipSetting.nNarrowType == -1)
            {
                __equipSetting.nNarrowType = 15;
            }
        }
    }

    /// <summary>
    /// ソート設定
    /// </summary>
    public ClientSettingData.SortSetting consumableSetting
    {
        get
        {
            // Consumables get only the sort-type fallback; their filtering goes through
            // nSpecialFilter, and this setting's nNarrowType is not read here.
            if (__consumableSetting == null || __consumableSetting.nSortType < 0)
            {
                __consumableSetting = GetDefaultConsumableSort();
            }

            return __consumableSetting;
        }
        set 
        { 
            __consumableSetting = value; 
        }
    }
    private ClientSettingData.SortSetting __weaponSetting;
    private ClientSettingData.SortSetting __equipSetting;
    private ClientSettingData.SortSetting __consumableSetting;

    /// <summary>
    /// デフォルトの武器ソート設定
    /// </summary>
    protected virtual ClientSettingData.SortSetting GetDefaultWeaponSort()
    {
        var sortSetting = new ClientSettingData.SortSetting();
        sortSetting.nSortType = 0;
        // 0xf sets all four low bits; IsFilterOn treats exactly this value as no job filter.
        sortSetting.nNarrowType = 0xf;
        sortSetting.isReverseSort = false;

        return sortSetting;
    }

    /// <summary>
    /// デフォルトの装備ソート設定
    /// </summary>
    protected virtual ClientSettingData.SortSetting GetDefaultEquipSort()
    {
        var sortSetting = new ClientSettingData.SortSetting();
        sortSetting.nSortType = 0;
        sortSetting.nNarrowType = 0xf;
        sortSetting.isReverseSort = false;
        return sortSetting;    
    }

    /// <summary>
    /// デフォルトの消費アイテムソート設定
    /// </summary>
    protected virtual ClientSettingData.SortSetting GetDefaultConsumableSort()
    {
        var sortSetting = new ClientSettingData.SortSetting();
        sortSetting.nSortType = 0;
        sortSetting.isReverseSort = false;
        return sortSetting;
    }

    /// <summary>
    /// 追加終了
    /// </summary>
    public void FinishAdd()
    {
        // Resets the list to a single page and makes this object its parent. OnFinishAdd is
        // optional for the receiver.
        UI_List.pages = 1;
        UI_List.parent = this.gameObject;
        if (parent != null)
        {
            parent.SendMessage("OnFinishAdd", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// リスト更新
    /// </summary>
    /// <param name="index"></param>
    public virtual void RefreshPage(int index)
    {
        //ソートする
        if (arListType[index] != E_LIST_TYPE.STONE)
        {
            // Only non-STONE lists are sorted. STONE keeps the order MakeShopList built: item
            // packs first, then shop items by nOrder and id.
            switch (arListType[index])
            {
                case E_LIST_TYPE.WEAPON:
                    // The typed list is cleared here and refilled in the loop below, so after the
                    // call it matches the sorted order shown on the page.
                    weaponList.Clear();
                    // BuyListComparer copies the sort type and reverse flag when it is built, so
                    // it uses the setting as it stands at this call.
                    addItemList[index].Sort(new BuyListComparer(weaponSetting));
                    break;
                case E_LIST_TYPE.CONSUMABLE:
                    consumablesList.Clear();
                    addItemList[index].Sort(new BuyListComparer(consumableSetting));
                    break;
                case E_LIST_TYPE.SENGOKU:
                    sengokuList.Clear();
                    addItemList[index].Sort(new BuyListComparer(equipSetting));
                    break;
                default:
                    addItemList[index].Sort();
                    break;
            }

        }

        //リスト作成
        for (int i = 0; i < addItemList[index].Count; i++)
        {
            // Buttons are appended without clearing UI_List. Callers that rebuild, such as
            // OnItemFavoriteSet, call ClearList first.
            var item = addItemList[index][i] as AddItemListItems;
            GameObject obj = null;
            switch (arListType[index])
            {
                case E_LIST_TYPE.WEAPON:
                    obj = (GameObject)Instantiate(objWeaponButton, new Vector3(0, 0, 0), Quaternion.identity);
                    ShopSelectWeaponItem weaponItem = obj.GetComponentInChildren<ShopSelectWeaponItem>();
                    weaponItem.weaponData = item.itemData as ConstWeaponData;
                    weaponList.Add(weaponItem.weaponData);
                    weaponItem.isBuy = true;
                    weaponItem.parent = this;
                    break;
                case E_LIST_TYPE.CONSUMABLE:
                    obj = (GameObject)Instantiate(objConsumaleButton, new Vector3(0, 0, 0), Quaternion.identity);
                    ShopSelectConsumableItem itemItem = obj.GetComponentInChildren<ShopSelectConsumableItem>();
                    itemItem.itemData = item.itemData as ConstConsumablesData;
                    consumablesList.Add(itemItem.itemData);
                    itemItem.isBuy = true;
                    itemItem.parent = this;
                    break;
                case E_LIST_TYPE.SENGOKU:
                    obj = (GameObject)Instantiate(objSengokuButton, new Vector3(0, 0, 0), Quaternion.identity);
                    ShopSelectSengokuItem sengokuItem = obj.GetComponentInChildren<ShopSelectSengokuItem>();
                    sengokuItem.equipData = item.itemData as ConstSengokuEquipData;
                    sengokuList.Add(sengokuItem.equipData);
                    sengokuItem.isBuy = true;
                    sengokuItem.parent = this;
                    break;
                case E_LIST_TYPE.STONE:
                    ConstShopItemData data = item.itemData as ConstShopItemData;
                    // STONE rows pick a prefab by nKind: 4 uses the item-pack button, 3 the
                    // premium-service button, and any other value the billing button.
                    if (data.nKind == 4)
                    {
                        obj = (GameObject)Instantiate(objItemPackButton, new Vector3(0, 0, 0), Quaternion.identity);
                        var itemPackItem = obj.GetComponentInChildren<ShopSelectItemPackItem>();
                        itemPackItem.itemData = item.itemData as ShopItemPackData;
                        itemPackItem.parent = this;
                        // The new badge shows only when the pack is flagged new and its start date
                        // is on or after the last recorded shop visit.
                        itemPackItem.objNew.SetActive(itemPackItem.itemData.bIsNew && itemPackItem.itemData.dStartDate.Actual >= ClientSettingData.Instance.dLastShopVisitTime);
                    }
                    else if(data.nKind == 3)
                    {
                        obj = (GameObject)Instantiate(objPremiumServiceButton, new Vector3(0, 0, 0), Quaternion.identity);
                        var premiumServiceItem = obj.GetComponentInChildren<ShopSelectPremiumServiceItem>();
                        premiumServiceItem.itemData = item.itemData as ConstShopItemData;
                        premiumServiceItem.parent = this;
                    }
                    else
                    {
                        obj = (GameObject)Instantiate(objBillingButton, new Vector3(0, 0, 0), Quaternion.identity);
                        var billingItem = obj.GetComponentInChildren<ShopSelectBillingItem>();
                        billingItem.itemData = item.itemData as ConstShopItemData;
                        billingItem.parent = this;
                    }
                    break;
            }
            // Names look like WEAPON_3, the list type and row index, which OnPushButton splits
            // apart to find the pressed row.
            obj.name = this.arListType[index] + "_" + i;
            obj.GetComponent<KTUIListButton>().messageReciever = this.gameObject;
            UI_List.AddListItem(obj);
        }

        // A FilterClear button is added only when a filter is set, that filter hid at least one
        // row, and a prefab is assigned.
        if (IsFilterOn(index) && IsFiltered(index) && objFilterButton != null)
        {
            GameObject obj = (GameObject)Instantiate(objFilterButton, new Vector3(0, 0, 0), Quaternion.identity);
            obj.name = "FilterClear";
            obj.GetComponent<KTUIListButton>().messageReciever = this.gameObject;
            UI_List.AddListItem(obj);
        }
    }

    /// <summary>
    /// ショップリスト作成
    /// </summary>
    public virtual void MakeShopList()
    {
        // Rebuilds addItemList from scratch: one ArrayList of AddItemListItems per arListType
        // entry, at the same index. Button names and nLastIndex and nLastID hold indexes into
        // these lists, so a rebuild can change which item a held index names.
        addItemList = new ArrayList[arListType.Length];
        for (int i = 0; i < arListType.Length; i++)
        {
            addItemList[i] = new ArrayList();
            switch (this.arListType[i])
            {
                case E_LIST_TYPE.WEAPON:
                    for (int j = 0; j < GameData.Instance.shopData.arWeapon.Length; j++)
                    {
                        ConstWeaponData weaponData = ConstData.Instance.weaponData[GameData.Instance.shopData.arWeapon[j]];
                        if (weaponData != null && weaponData.id > 0)
                        {
                            // A weapon needs a nonzero job mask that overlaps the narrow mask.
                            // With nNarrowType 15, a uEnableJob of 0b0100 passes; with nNarrowType
                            // 0b0010 it fails because the AND is 0.
                            if ((long)(ulong)weaponData.uEnableJob != 0 && ((long)(ulong)weaponData.uEnableJob & weaponSetting.nNarrowType) > 0)
                            {
                                addItemList[i].Add(new AddItemListItems(weaponData));
                            }
                        }
                    }
                    break;
                case E_LIST_TYPE.CONSUMABLE:
                    for (int j = 0; j < GameData.Instance.shopData.arConsumable.Length; j++)
                    {
                        ConstConsumablesData consumableData = ConstData.Instance.consumablesData[GameData.Instance.shopData.arConsumable[j]];
                        if (consumableData != null && consumableData.id > 0)
                        {
                            // nSpecialFilter 0 lists every valid consumable. 1 keeps usable ones,
                            // 2 keeps those whose player entry exists and is marked favorite, and
                            // 3 keeps ids found in aMaterials.
                            if (nSpecialFilter > 0)
                            {
                                if(nSpecialFilter == 1 && consumableData.isUsable)
                                {
                                    addItemList[i].Add(new AddItemListItems(consumableData));
                                }
                                else if(nSpecialFilter == 2)
                                {
                                    ConsumableData item = GameData.Instance.consumableData.GetConsumableItem(consumableData.id);
                                    if (item != null && item.bFavorite)
                                    {
                                        addItemList[i].Add(new AddItemListItems(consumableData));
                                    }
                                }
                                else if(nSpecialFilter == 3 && GameWorkData.Instance.aMaterials.Contains(consumableData.id))
                                {
                                    addItemList[i].Add(new AddItemListItems(consumableData));
                                }
                            }
                            else
                            {
                                addItemList[i].Add(new AddItemListItems(consumableData));
                            }
                        }
                    }
                    break;
                case E_LIST_TYPE.SENGOKU:
                    for (int j = 0; j < GameData.Instance.shopData.arSengoku.Length; j++)
                    {
                        ConstSengokuEquipData sengokuEquipData = ConstData.Instance.sengokuEquipData[GameData.Instance.shopData.arSengoku[j]];
                        if (sengokuEquipData != null && sengokuEquipData.id > 0)
                        {
                            // An item is listed only if it passes both the job test and the
                            // weapon-category test below.
                            bool isOK = true;
                            // 職業フィルター設定されていて、かつフィルターで除外された
                            if (((long)(ulong)sengokuEquipData.uEnableJob & equipSetting.nNarrowType) <= 0)
                            {
                                // The job mask must share a bit with nNarrowType; a zero mask
                                // always fails, since 0 & mask is 0.
                                isOK = false;
                            }

                            // 武器カテゴリフィルター設定されていて、かつフィルターで除外された
                            if (equipSetting.nWeaponCategory > 0
                            && (1 << ConstData.Instance.weaponKind[sengokuEquipData.nKind].nCategory - 1 & equipSetting.nWeaponCategory) <= 0)
                            {
                                // The shift binds looser than the subtraction and tighter than the
                                // AND, so the test reads bit (nCategory - 1). Category 3 gives 1
                                // << 2 = 4, so the item is kept only if nWeaponCategory includes
                                // 4. A category mask of 0 skips this test.
                                isOK = false;
                            }

                            if (isOK) { addItemList[i].Add(new AddItemListItems(sengokuEquipData)); } 
                        }
                    }
                    break;
                case E_LIST_TYPE.STONE:
                    //パック
                    if(ShopMain.ItemPackList != null)
                    {
                        // Item packs come first, in ShopMain.ItemPackList order; entries that are
                        // not ShopItemPackData or have an id of 0 or less are skipped.
                        for (int j = 0; j < ShopMain.ItemPackList.Count; j++)
                        {
                            var data = ShopMain.ItemPackList[j] as ShopItemPackData;
                            if (data != null && data.id > 0)
                            {
                                addItemList[i].Add(new AddItemListItems(data));
                            }
                        }
                    }

                    //アイテム・兵器
                    System.Collections.Generic.List<ConstShopItemData> list = new System.Collections.Generic.List<ConstShopItemData>();
                    foreach(ConstShopItemData shopData in GameData.Instance.shopData.GetShopItemList())
                    {
                        if(shopData != null && shopData.id > 0 && shopData.IsInShop())
                        {
                            // Kind 3 rows are left out unless NetConf.IsPremiumService is set.
                            if (shopData.nKind == 3 && !NetConf.IsPremiumService) { continue; }
                            list.Add(shopData);
                        }
                    }
                    list.Sort((a,b) =>
                    {
                        // Ascending by nOrder, with ties broken by id: rows with nOrder 2 and ids
                        // 7 and 5 come out as 5, then 7.
                        return a.nOrder != b.nOrder ? a.nOrder - b.nOrder : a.id - b.id;
                    });
                    foreach(ConstShopItemData data in list)
                    {
                        addItemList[i].Add(new AddItemListItems(data));  
                    }  
                    break;
                default:
                    Debug.Log(this.arListType[i] + " invalid");
                    break;
            }
        }
        // FinishAdd runs even when a list type hit the default case, so a set parent is notified
        // after every build.
        FinishAdd();
    }

    #region フィルター
    /// <summary>
    /// フィルター中か
    /// </summary>
    public bool IsFilterOn(int index)
    {
        switch (this.arListType[index])
        {
            case E_LIST_TYPE.WEAPON:
                // A narrow type of 0 or below, or exactly 0xf, counts as no job filter. SENGOKU
                // also counts a nonzero weapon-category mask as a filter.
                return (weaponSetting.nNarrowType > 0 && (weaponSetting.nNarrowType != 0xf));
            case E_LIST_TYPE.SENGOKU:
                return ((equipSetting.nNarrowType > 0 && equipSetting.nNarrowType != 0xf)
                    || equipSetting.nWeaponCategory > 0);
            case E_LIST_TYPE.CONSUMABLE:
                return (nSpecialFilter > 0);
        }
        return false;
    }

    /// <summary>
    /// フィルターでリストのアイテムが除外されてしまったか
    /// </summary>
    public virtual bool IsFiltered(int index)
    {
        // Counts every valid shop entry without filters and reports filtering when the built list
        // is shorter: 10 weapons with 7 listed gives true. STONE lists and empty shops give false.
        int totalWeaponNum = 0;
        switch (this.arListType[index])
        {
            case E_LIST_TYPE.WEAPON:
                for (int j = 0; j < GameData.Instance.shopData.arWeapon.Length; j++)
                {
                    ConstWeaponData weaponData = ConstData.Instance.weaponData[GameData.Instance.shopData.arWeapon[j]];
                    if (weaponData != null && weaponData.id > 0)
                    {
                        totalWeaponNum++;
                    }
                }
                break;
            case E_LIST_TYPE.SENGOKU:
                for (int j = 0; j < GameData.Instance.shopData.arSengoku.Length; j++)
                {
                    ConstSengokuEquipData sengokuEquipData = ConstData.Instance.sengokuEquipData[GameData.Instance.shopData.arSengoku[j]];
                    if (sengokuEquipData != null && sengokuEquipData.id > 0)
                    {
                        totalWeaponNum++;
                    }
                }
                break;
            case E_LIST_TYPE.CONSUMABLE:
                for (int j = 0; j < GameData.Instance.shopData.arConsumable.Length; j++)
                {
                    ConstConsumablesData consumableData = ConstData.Instance.consumablesData[GameData.Instance.shopData.arConsumable[j]];
                    if (consumableData != null && consumableData.id > 0)
                    {
                        totalWeaponNum++;
                    }
                }
                break;
        }
        return totalWeaponNum > 0 && totalWeaponNum > addItemList[index].Count;
    }

    /// <summary>
    /// 特殊絞込み設定
    /// </summary>
    public void SpecialFilter(int nFilter) 
    {
        // Takes effect at the next MakeShopList; the current lists are not rebuilt here.
        nSpecialFilter = nFilter;
    }

    protected int nSpecialFilter;
    #endregion
    
    #region 通常メソッド
    
    /// <summary>
    /// リスト消去
    /// </summary>
    public void ClearList()
    {
        UI_List.DeleteAllItems();
        // Leaves every slot null, so MakeShopList must run before RefreshPage or any row lookup.
        addItemList = new ArrayList[arListType.Length];
    }
    /// <summary>
    /// リスト更新
    /// </summary>
    public void RefreshList()
    {
        UI_List.RefreshAllItems();

    }
    /// <summary>
    /// コールバック
    /// </summary>
    public void OnItemFavoriteSet()
    {     
        // nSpecialFilter 2 depends on favorite flags, so all lists are rebuilt, and then only page
        // index 2 is drawn again.
        ClearList();
        MakeShopList();
        RefreshPage(2);
    }

    #endregion

    #region EventHandler

    #region UIButtonMessage
    public void OnPushButton(string name)
    {
        // The filter-clear button is forwarded to the parent without a row lookup.
        if (name == "FilterClear")
        {
            parent.SendMessage("OnPushButton", name, SendMessageOptions.DontRequireReceiver);
            return;
        }

        string typeName = name.SplitName(0);
        int listIndex = name.SplitNameInt(1);

        // The type part is parsed case-insensitively and mapped to its position in arListType.
        // Array.IndexOf returns the first match, so a type listed twice resolves to its first
        // index.
        var listType = (E_LIST_TYPE)System.Enum.Parse(typeof(E_LIST_TYPE), typeName, true);
        var intIndex = System.Array.IndexOf(arListType, listType);
        var item = addItemList[intIndex][listIndex] as AddItemListItems;
        // Remembering the list and row lets HasNext and GetNextItem step on from the pressed item.
        nLastIndex = intIndex;
        nLastID = listIndex;

        // Sent without DontRequireReceiver, so the parent is expected to handle Buy.
        parent.SendMessage("Buy", item.itemData);
    }
    #endregion

    #endregion

    /// <summary>
    /// -1 means no button has been pressed yet; the stepping methods return false or null until
    /// OnPushButton sets both.
    /// </summary>
    protected int nLastIndex = -1;
    protected int nLastID = -1;

    public bool HasNext()
    {
        if (nLastIndex < 0)
        {
            return false;
        }
        // A next item requires some row other than the last pressed one that IsBuyable accepts; a
        // list with one row never has a next.
        if (addItemList[nLastIndex].Count <= 1)
        {
            return false;
        }
        for (int i = 0; i < addItemList[nLastIndex].Count; i++)
        {
            if (i == nLastID) { continue; }
            var item = addItemList[nLastIndex][i] as AddItemListItems;
            if (item.IsBuyable())
            {
                return true;
            }
        }
        return false;
    }

    public ConstBaseData GetNextItem(bool isRight)
    {
        if (nLastIndex < 0 || nLastID < 0)
        {
            return null;
        }
        if (!HasNext())
        {
            return null;
        }
        // HasNext has found another buyable row, so this loop, which walks one way with
        // wraparound, stops on one. nLastID moves with it, so the next call starts from the
        // returned row.
        int id = 0;
        AddItemListItems item;
        do
        {
            id = GetNextID(isRight);
            item = addItemList[nLastIndex][id] as AddItemListItems;
            nLastID = id;
        } while (!item.IsBuyable());
        return item.itemData;
    }

    private int GetNextID(bool isRight)
    {
        // isRight steps to the lower index and the other direction to the higher, each wrapping
        // around: with 5 rows, right from 0 gives 4 and left from 4 gives 0.
        int id;
        if (isRight)
        {
            id = nLastID - 1;
            if (id < 0)
            {
                id = addItemList[nLastIndex].Count - 1;
            }
        }
        else
        {
            id = nLastID + 1;
            if (id >= addItemList[nLastIndex].Count)
            {
                id = 0;
            }
        }
        return id;
    }

	public void ChangePage(int nPage)
	{
		// nPage indexes arListType; the rebuilt list is then shown from its first page.
		RefreshPage(nPage);
		UI_List.ChangePage(0);
    }

    public void ChangeTab(int nPage)
    {
        parent.SendMessage("ChangeTab", nPage, SendMessageOptions.DontRequireReceiver);
    }

    public override string GetHelpMessage()
    {
        // The message depends on the scene being moved to, not on which list is shown.
        if (GameController.Instance.sceneWithNext == GameController.GameScene.ShopStone)
        {
            return "貴石を利用して、様々な拡張が行えます。".Localize();
        }
        return "クレジットを消費してアイテム・装備品・現代兵器を入手できます。".Localize();
    }
	
    /// <summary>
    /// 登録してあるアイテム
    /// </summary>
    protected class AddItemListItems : System.IComparable
    {
        /// <summary>
        /// Wraps one shop entry so that lists of different data types share one comparison and one
        /// affordability check.
        /// </summary>
        public AddItemListItems(ConstBaseData itemData)
        {
            this.itemData = itemData;
        }
        
        public ConstBaseData itemData;

        #region System.IComparableの実装
		/// <summary>
		/// アイテムの比較
		/// </summary>
        public int CompareTo(object obj)
		{
			// Dispatches on this item's data type, comparing typed data with sort type 0 and no
			// reverse; other types fall back to ascending id. A null argument or null own data
			// returns 1.
			var other = obj as AddItemListItems;
			if(other != null && itemData != null) {
                if (this.itemData is ConstSengokuEquipData)
                {
                    var thisData = this.itemData as ConstSengokuEquipData;
                    var data = other.itemData as ConstSengokuEquipData;
                    return thisData.Compare(data, 0, false);
                }
                else if (this.itemData is ConstConsumablesData)
                {
                    var thisData = this.itemData as ConstConsumablesData;
                    var data = other.itemData as ConstConsumablesData;
                    return thisData.Compare(data, 0, false);
                }
                else if (this.itemData is ConstWeaponData)
                {
                    var thisData = this.itemData as ConstWeaponData;
                    var data = other.itemData as ConstWeaponData;
                    return thisData.Compare(data, 0, false);
                }
                return this.itemData.id - other.itemData.id;
			} else {
				return 1;
			}
		}

        #endregion

        /// <summary>
        /// 購入可能か
        /// </summary>
        public bool IsBuyable()
        {
            if (this.itemData == null)
            {
                return false;
            }

            int price = 0;
            if (this.itemData is ConstConsumablesData)
            {
                var data = this.itemData as ConstConsumablesData;
                int nStock = GameData.Instance.consumableData.GetConsumableCount(data.id);
                // A consumable already held at nEnableStackNum or more is not buyable, whatever
                // the credit.
                if (nStock >= data.nEnableStackNum)
                {
                    // 所持可能数をオーバーしてしまう
                    return false;
                }
                price = data.GetBuyPrice();
            }
            else if (this.itemData is ConstSengokuEquipData)
            {
                var sengokuEquipData = this.itemData as ConstSengokuEquipData;
                price = sengokuEquipData.GetBuyPrice();
            }
            else if (this.itemData is ConstWeaponData)
            {
                var data = this.itemData as ConstWeaponData;
                price = data.GetBuyPrice();
            }
            // Data of any other type keeps a price of 0, so it is buyable whenever credit is not
            // negative.
            return GameData.Instance.selfData.nCredit >= price;
        }
    }

    /// <summary>
    /// 設定に応じたソート
    /// </summary>
    protected class BuyListComparer : System.Collections.IComparer
    {
        public BuyListComparer(ClientSettingData.SortSetting setting)
        {
            // The sort type and reverse flag are copied now, so later edits to the setting do not
            // change this comparer.
            this.nSortType = setting.nSortType;
            this.isReverse = setting.isReverseSort;
        }
        private int nSortType = 0;
        private bool isReverse = false;

        #region IComparer メンバ

        int System.Collections.IComparer.Compare(object x, object y)
        {
            var xItem = x as AddItemListItems;
            var yItem = y as AddItemListItems;
            if(xItem != null && yItem != null)
            {
                if (xItem.itemData is ConstSengokuEquipData)
                {
                    var thisData = xItem.itemData as ConstSengokuEquipData;
                    var data = yItem.itemData as ConstSengokuEquipData;
                    return thisData.Compare(data, nSortType, isReverse);
                }
                else if (xItem.itemData is ConstConsumablesData)
                {
                    var thisData = xItem.itemData as ConstConsumablesData;
                    var data = yItem.itemData as ConstConsumablesData;
                    return thisData.Compare(data, nSortType, isReverse);
                }
                else if (xItem.itemData is ConstWeaponData)
                {
                    var thisData = xItem.itemData as ConstWeaponData;
                    var data = yItem.itemData as ConstWeaponData;
                    return thisData.Compare(data, nSortType, isReverse);
                }
                return xItem.itemData.id - yItem.itemData.id;
            }
            // A pair with an argument that is not AddItemListItems returns 1; entries whose data
            // has no typed Compare fall back to ascending id.
            return 1;
        }

        #endregion
    }
}
