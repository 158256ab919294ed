/*
 * Drives a paged, tabbed item list. It clears, redraws and pages a KTUIList, forwards tab changes
 * to the parent object, and picks a help message by the next scene. The nested AddItemListItems
 * wraps one item definition so entries can be ordered by ArrayList.Sort and checked against the
 * player's credit and stock. arListType has to be assigned before ClearList, which sizes
 * addItemList from its length.
 */
using System.Collections;
using UnityEngine;

public class ExcursionTitleSelectMain : ExMonoBehaviour {
    public ExcursionTitleSelectMain.E_LIST_TYPE[] arListType {
        get;
        set;
    }

    public KTUIList UI_List;
    public GameObject parent;
    protected int nLastIndex = -1;
    /// <summary>
    /// One ArrayList slot per entry of arListType; right after ClearList every slot is null.
    /// </summary>
    protected ArrayList[] addItemList;

    protected override void OnAwake()
    {
        base.OnAwake();
        Hook_HelpMessage();
    }

    public void ClearList()
    {
        UI_List.DeleteAllItems();
        addItemList = new ArrayList[arListType.Length];
    }

    public void RefreshList()
    {
        UI_List.RefreshAllItems();
    }

    public void ChangePage(int nPage)
    {
        UI_List.ChangePage(nPage);
    }

    public void ChangeTab(int nPage)
    {
        // Sent by SendMessage with DontRequireReceiver, so a parent without a ChangeTab handler is
        // passed over without error.
        parent.SendMessage("ChangeTab", nPage, SendMessageOptions.DontRequireReceiver);
    }

    public override string GetHelpMessage()
    {
        // The stone shop gets its own help text; every other next scene falls back to the credit
        // shop text.
        if (GameController.Instance.sceneWithNext == GameController.GameScene.ShopStone)
        {
            return "貴石を利用して、様々な拡張が行えます。".Localize();
        }
        return "クレジットを消費してアイテム・装備品・現代兵器を入手できます。".Localize();
    }

    public enum E_LIST_TYPE
    {
        ONE,
        TWO,
        THREE
    }

    protected class AddItemListItems : System.IComparable
    {
        public AddItemListItems(ConstBaseData itemData)
        {
            this.itemData = itemData;
        }

        /// <summary>
        /// Orders by the type of this entry's item: equipment and weapons by their own Compare with
        /// arguments 0 and false, consumables by ascending nPrice, anything else by ascending id.
        /// For example ids 5 and 3 give 2, so id 5 sorts after id 3. The other entry's item is cast
        /// to the same type as this one's. A null other entry or null item data returns 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            AddItemListItems other = obj as AddItemListItems;
            if (other != null && itemData != null)
            {
                if (this.itemData is ConstSengokuEquipData)
                {
                    ConstSengokuEquipData constSengokuEquipData = this.itemData as ConstSengokuEquipData;
                    ConstSengokuEquipData constSengokuEquipData2 = other.itemData as ConstSengokuEquipData;
                    return constSengokuEquipData.Compare(constSengokuEquipData2, 0, false);
                }
                if (this.itemData is ConstConsumablesData)
                {
                    ConstConsumablesData constConsumablesData = this.itemData as ConstConsumablesData;
                    ConstConsumablesData constConsumablesData2 = other.itemData as ConstConsumablesData;
                    return constConsumablesData.nPrice.CompareTo(constConsumablesData2.nPrice);
                }
                if (this.itemData is ConstWeaponData)
                {
                    ConstWeaponData constWeaponData = this.itemData as ConstWeaponData;
                    ConstWeaponData constWeaponData2 = other.itemData as ConstWeaponData;
                    return constWeaponData.Compare(constWeaponData2, 0, false);
                }
                return itemData.id - other.itemData.id;
            }
            return 1;
        }

        public bool IsBuyable()
        {
            // No item data means nothing to buy.
            if (itemData == null)
            {
                return false;
            }
            int price = 0;
            if (itemData is ConstConsumablesData)
            {
                ConstConsumablesData consumablesData = itemData as ConstConsumablesData;
                int consumableCount = ConsumableDataArrayExtension.GetConsumableCount(GameData.Instance.consumableData, consumablesData.id);
                // A consumable already held up to its stack limit nEnableStackNum cannot be
                // bought, whatever the credit.
                if (consumableCount >= consumablesData.nEnableStackNum)
                {
                    return false;
                }
                price = consumablesData.GetBuyPrice();
            }
            if (itemData is ConstSengokuEquipData)
            {
                price = (itemData as ConstSengokuEquipData).GetBuyPrice();
            }
            if (itemData is ConstWeaponData)
            {
                price = (itemData as ConstWeaponData).GetBuyPrice();
            }
            // Item types not matched above keep price 0 and pass whenever nCredit is at least 0.
            // For example, 500 credit against a price of 600 gives false.
            return GameData.Instance.selfData.nCredit >= price;
        }

        public ConstBaseData itemData;
    }
}
