/*
 * Supplies the rows for the weapon customization picker. Setting weapon, or calling Refresh, reads
 * the weapon's available customization ids, its normal and limit-break prices, and whether it has
 * been customized, then calls UpdateList. GetItemNum and GetItemData expose the ids as rows and
 * add one reset row after them when the customize count is above zero.
 */
using UnityEngine;

public class ShopCustomizeSelect : SelectDlgBase<ShopCustomizeItem, ShopCustomizeSelect.Item>
{
	public class Item
	{
		public Item()
		{
			nCustomizeID = 0;
			nPrice = 0;
            bReset = false;
		}

		public int nCustomizeID;
		public int nPrice;
        public bool bReset;
	}

	public ShopCustomizeSelect()
	{
		// Selection and cancel are both reported under the same method name.
		methodSelected = "OnSelectCustomize";
		methodCanceled = "OnSelectCustomize";
	}

	public EquipItemData.Weapon weapon
	{
		get 
		{ 
			return __weapon; 
		}		
		set 
		{ 
			__weapon = value; 
			if(__weapon != null) 
			{
				anList = __weapon.GetAvailableCustomizations();
                nPrice = __weapon.GetCustomizePrice();
                nLimitBreakPrice = __weapon.GetLimitBreakPrice();
                bHasReset = (__weapon.nCustomizeCount > 0);
			} 
			UpdateList(); 
		}
	}
	private EquipItemData.Weapon __weapon;

    public void Refresh()
    {
        if (__weapon != null)
        {
            // Fetches the weapon again by uniqueID, so ids, prices and the reset flag reflect
            // changes made since it was assigned.
            __weapon = GameData.Instance.equipItemData.GetItemFromUniqueID(__weapon.uniqueID) as EquipItemData.Weapon;
            anList = __weapon.GetAvailableCustomizations();
            nPrice = __weapon.GetCustomizePrice();
            nLimitBreakPrice = __weapon.GetLimitBreakPrice();
            bHasReset = (__weapon.nCustomizeCount > 0);
        }
        UpdateList();
    }

	protected override int GetItemNum()
	{
        // Example: three ids on a weapon customized at least once give 4 rows, the fourth being
        // the reset row.
        int n = (bHasReset ? 1 : 0);
		if(anList != null) {
			return anList.Length + n;
		}
		return 0 + n;
	}

	protected override Item GetItemData(int nID)
	{
		if(anList != null && nID < anList.Length)
		{
			var item = new Item();
			
			item.nCustomizeID = anList[nID];
			// A customization whose nLimitBreak is above zero uses the limit-break price; all
			// others use the normal customize price.
			item.nPrice = ConstData.Instance.weaponCustomizeData[item.nCustomizeID].nLimitBreak <= 0 ? nPrice : nLimitBreakPrice;
			return item;
		}
		else
		{
			// Any index at or past the id count maps to the reset row, so with ids {10, 11} index
			// 2 is the reset row.
			if(bHasReset){
				
				var item = new Item();
				item.bReset = true;
				return item;
			}
			return null;
		}
	}
    int nPrice;
    int nLimitBreakPrice;
    bool bHasReset;

	protected override int GetItemSortResult(Item item, Item itemComp)
	{
		if(item !=null && itemComp != null) {
			// The reset row ties with every row, so the nID tie-break (not reversed) keeps it last.
			if(item.bReset || itemComp.bReset) {
				return 0;
			}
			ConstWeaponCustomizeData cData1 = ConstData.Instance.weaponCustomizeData[item.nCustomizeID];
			ConstWeaponCustomizeData cData2 = ConstData.Instance.weaponCustomizeData[itemComp.nCustomizeID];
			if(cData1 != null && cData2 != null) {
				// Sorts by the first two upgrade ids in descending order; the reset row is kept
				// last above.
				for(int i = 0; i < 2; ++i) {
					if(cData1.anUpgradeID[i] != cData2.anUpgradeID[i]) {
						// Example: upgrade ids 5 and 8 give 8 - 5 = 3, a positive result that
						// places the row with 8 first.
						return cData2.anUpgradeID[i] - cData1.anUpgradeID[i];
					}
				}
			}
		}
		return 0;
	}

	private int[] anList;
}
