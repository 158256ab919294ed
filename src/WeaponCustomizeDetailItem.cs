/*
 * Shows one weapon-customize entry as a list row: its name plus at most one icon for its kind of
 * effect. OnChangeItemData hides every icon, then shows the first match in the order special
 * effect, attack, attack speed, critical, speed. Invalid data leaves the row unchanged.
 */
using UnityEngine;

public class WeaponCustomizeDetailItem : SelectDlgItemBase<ConstWeaponCustomizeData>
{
    public GameObject objName;
    public GameObject objAtkIcon;
    public GameObject objSpdIcon;
    public GameObject objAtkSpdIcon;
    public GameObject objCriIcon;
    public GameObject objSpIcon;


    void Update()
    {
    }

    protected override void OnChangeItemData()
    {
        if (itemData.isValid())
        {
            objName.ChangeText(itemData.name);
            objAtkIcon.SetActive(false);
            objSpdIcon.SetActive(false);
            objAtkSpdIcon.SetActive(false);
            objCriIcon.SetActive(false);
            objSpIcon.SetActive(false);

            if (itemData.nWeaponSpecialEffectID > 0)
            {
                objSpIcon.SetActive(true);
            }
            else if (itemData.nAttackFlatValue > 0 || itemData.nAttackPercentValue > 0)
            {
                objAtkIcon.SetActive(true);
            }
            else if (itemData.nWaitFlatValue != 0 || itemData.nWaitPercentValue != 0)
            {
                objAtkSpdIcon.SetActive(true);
            }
            else if (itemData.nCriticalValue > 0)
            {
                objCriIcon.SetActive(true);
            }
            else if (itemData.nSpeedValue > 0)
            {
                objSpdIcon.SetActive(true);
            }
        }
    }
}
