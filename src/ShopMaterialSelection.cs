/*
 * Shows the materials chosen for strengthening. ShopMaterialSelection holds an array of chosen
 * items and copies each one into one of its fixed slot objects. It opens an item-select dialog
 * whose result comes back through OnSelectWeapon, which triggers another Refresh. Each slot's
 * ShopMaterialItem hides itself when given null and otherwise shows the item's icon and name.
 */
using UnityEngine;

/// <summary>
/// 素材アイテムの表示(非表示の場合もあり)
/// </summary>
public class ShopMaterialItem : ExMonoBehaviour
{
    private EquipItemData itemData;

    public EquipItemData Item
    {
        get
        {
            return itemData;
        }
        set
        {
            // Assigning Item redraws the slot at once, so callers do not need to call Refresh
            // themselves.
            itemData = value;
            Refresh();
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        Refresh();
    }

    /// <summary>
    /// 内容の再表示
    /// </summary>
    public void Refresh()
    {
        if (itemData == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        // The icon ID and the name are both read from the item as an EquipItemData.Weapon.
        EquipItemData.Weapon weaponItem = itemData as EquipItemData.Weapon;
        gameObject.FindFromNameInChild("Icon").GetComponent<ItemIcon>().iconID = weaponItem.weapon.nIcon;
        gameObject.FindFromNameInChild("Name").ChangeText(weaponItem.name);
    }
}

/// <summary>
/// 素材を選択するナゾのやつ
/// </summary>
public class ShopMaterialSelection : ExMonoBehaviour
{
    public EquipItemData itemTarget { get; set; }

    public EquipItemData[] arItemData { get; set; }

    public GameObject[] arItemObjects;

    protected override void OnStart()
    {
        base.OnStart();
        Refresh();
    }

    /// <summary>
    /// 内容の再表示
    /// </summary>
    public void Refresh()
    {
        if (arItemData == null)
        {
            // With no selection yet, only the NotSelected indicator is shown, and the slot objects
            // are left as they are.
            gameObject.FindFromNameInChild("NotSelected").SetActive(true);
            return;
        }

        gameObject.FindFromNameInChild("NotSelected").SetActive(false);

        //表示を更新
        for (int i = 0; i < arItemObjects.Length; i++)
        {
            // Slots past the end of the data get null and hide themselves, and data beyond the
            // slot count is not shown; for example, 5 slots and 2 items leave slots 2 to 4 hidden.
            if (i >= arItemData.Length)
            {
                arItemObjects[i].GetComponent<ShopMaterialItem>().Item = null;
            }
            else
            {
                arItemObjects[i].GetComponent<ShopMaterialItem>().Item = arItemData[i];
            }
        }
    }

    public void OnPushButton(string name)
    {
        if (name == "Button_Overlay")
        {
            ItemSelectMain itemSelect = KTUIRoot.ItemSelect(gameObject);
            // The string names OnSelectWeapon below, so keep the two in step when renaming.
            itemSelect.methodSelected = "OnSelectWeapon";

            //この専用ページを使用して素材にするアイテムを選択させる
            itemSelect.nMaxSelect = 10;
            itemSelect.SetMode_SelectStrengthenMaterial(itemTarget, arItemData);
        }
    }

    public void OnSelectWeapon(SelectDlgBase<EquipSelectItem, EquipItemData>.Result result)
    {
        arItemData = result.items;
        Refresh();
    }
}
