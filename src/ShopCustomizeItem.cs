/*
 * Fills one row of the weapon customization list from its ShopCustomizeSelect.Item. A normal row
 * shows the customization's name and price. The reset row shows a localized label and a cost paid
 * either with one held reset item or with 20 stones, and disables itself when the player holds
 * fewer stones than that.
 */
using UnityEngine;

public class ShopCustomizeItem : SelectDlgItemBase<ShopCustomizeSelect.Item>
{
    public GameObject objPrice;
    public GameObject objName;
    public GameObject objIconCredit;
    public GameObject objIconStone;
    public GameObject objIconItem;

	protected override void OnChangeItemData()
	{
		// Each FindFromNameInChildWithCache call takes its field by ref, so the found child can be
		// kept in that field.
		if(itemData != null) {
			ConstWeaponCustomizeData wcd = ConstData.Instance.weaponCustomizeData[itemData.nCustomizeID];
            if (itemData.bReset)
            {
                gameObject.FindFromNameInChildWithCache("Name", ref objName, int.MaxValue).ChangeText("初期に戻す".Localize());
                gameObject.FindFromNameInChildWithCache("IconCredit", ref objIconCredit, int.MaxValue).SetActive(false);
                if (GameData.Instance.consumableData.isHaveCustomizeResetItem())
                {
                    gameObject.FindFromNameInChildWithCache("IconItem", ref objIconItem, int.MaxValue).SetActive(true);
                    gameObject.FindFromNameInChildWithCache("Price", ref objPrice, int.MaxValue).ChangeText("1");
                }
                else
                {
                    gameObject.FindFromNameInChildWithCache("IconStone", ref objIconStone, int.MaxValue).SetActive(true);
                    gameObject.FindFromNameInChildWithCache("Price", ref objPrice, int.MaxValue).ChangeText("20");
                    // The check matches the shown price of 20: a player holding 19 stones gets a
                    // disabled row.
                    if (GameData.Instance.selfData.nStone < 20)
                    {
                        Disable();
                    }
                }
            }
            else
            {
                gameObject.FindFromNameInChildWithCache("Name", ref objName, int.MaxValue).ChangeText(wcd.name);
                // N0 adds group separators and drops decimals, so a price of 12000 shows as 12,000
                // under a culture that groups with commas.
                gameObject.FindFromNameInChildWithCache("Price", ref objPrice, int.MaxValue).ChangeText(itemData.nPrice.ToString("N0"));
            }
		}
	}
}
