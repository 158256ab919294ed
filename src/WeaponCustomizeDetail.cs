/*
 * Holds two dialogs. WeaponSpecialEffectDetail shows a weapon special effect's reading, name and
 * description and exits on Back. WeaponCustomizeDetail lists a weapon's customizations through
 * SelectDlgBase, supplying the count, the data for each slot, a filter and a sort order.
 */
using System;
using UnityEngine;

public class WeaponSpecialEffectDetail : KTUIWindowBase
{
    public GameObject messageReciever;

    public GameObject objRubi;
    public GameObject objName;
    public GameObject objDescription;

    // 武器スペシャルエフェクトデータ
    public ConstWeaponSpecialEffect weaponSpecialEffect
    {
        get;
        set;
    }

    //------------------------------------------------------------------------
    /** 開始 */
    protected override void OnStart()
    {
        base.OnStart();

        // 固有
        if (weaponSpecialEffect != null)
        {
            // Without effect data the texts keep whatever they already held.
            objRubi.ChangeText(weaponSpecialEffect.rubi);
            objName.ChangeText(weaponSpecialEffect.name);
            objDescription.ChangeText(weaponSpecialEffect.description);       
        }
    }

    //------------------------------------------------------------------------
    /** ボタンが押されて通知が来る */
    public void OnPushButton(string name)
    {
        if (name == "Back")
        {
            Exit();
        }
    }
}

public class WeaponCustomizeDetail  : SelectDlgBase<WeaponCustomizeDetailItem, ConstWeaponCustomizeData>
{
    // 武器強化データ
    public EquipItemData.Weapon weaponData
    {
        get;
        set;
    }

    // アイテム数取得
    protected override int GetItemNum()
    {
        if (weaponData != null)
        {
            // Counts only positive ids; with { 5, 0, 9 } the count is 2.
            return System.Array.FindAll(weaponData.anCustomizeID, (x) => { return x > 0; }).Length;
        }
        return 0;
    }

    // アイテムデータ取得
    protected override ConstWeaponCustomizeData GetItemData(int nID)
    {
        if (weaponData != null)
        {
            // nID indexes the weapon's slots, and an id of 0 or less gives null.
            int nIndex = weaponData.anCustomizeID[nID];
            if (nIndex > 0)
            {
                return ConstData.Instance.weaponCustomizeData[nIndex];
            }
        }
        return null;
    }

    // 追加中か
    protected override bool isAdd(ConstWeaponCustomizeData customizeData)
    {
        // Only valid customizations whose nLimitBreak is 0 are added.
        return (customizeData.isValid() && customizeData.nLimitBreak == 0);
    }

    // ソート比較処理
    protected override int GetItemSortResult(ConstWeaponCustomizeData customizeData, ConstWeaponCustomizeData customizeDataComp)
    {
        // The arguments are compared in reverse: for ids 3 and 7 it returns 1, which places 7
        // before 3 under the usual comparer convention.
        return customizeDataComp.id.CompareTo(customizeData.id);
    }
}
