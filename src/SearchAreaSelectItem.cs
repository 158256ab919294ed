/*
 * Shows a search outline's name. The campaign marker is switched on only for kind 1 outlines
 * flagged bSpecialSetGacha.
 */
using UnityEngine;
using UnityEngine.UI;

public class SearchAreaSelectItem : SelectDlgItemBase<SearchInfoOutlineData>
{
    public UnityEngine.GameObject objTextName;
    public UnityEngine.GameObject objCampaign;

    // Update is called once per frame
    void Update()
    {
        ;
    }

    protected override void OnChangeItemData()
    {
        objTextName.ChangeText(itemData.strName);
        if (itemData.nKind == 1 && itemData.bSpecialSetGacha)
        {
            objCampaign.SetActive(true);
        }
    }
}
