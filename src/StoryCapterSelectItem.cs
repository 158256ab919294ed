/*
 * One row of the chapter dialog: it shows the chapter and episode titles, or the empty marker when
 * the dialog passes null for a hidden chapter.
 */
using UnityEngine;

public class StoryCapterSelectItem : SelectDlgItemBase<ConstStoryCapter>
{
    /// 回想章タイトル
    public GameObject objCapter = null;
    /// 回想エピソードタイトル
    public GameObject objName = null;
    /// 空データ
    public GameObject objEmpty = null;

    public StoryCapterSelectItem()
        : base()
    {
    }

    protected override void OnChangeItemData()
    {
        // A null item hides both title objects and shows objEmpty instead.
        if (itemData != null)
        {
            //　上書き
            objCapter.ChangeText(itemData.capter);
            objName.ChangeText(itemData.name);

            this.objEmpty.SetActive(false);
            this.objCapter.SetActive(true);
            this.objName.SetActive(true);
        }
        else
        {
            this.objEmpty.SetActive(true);
            this.objCapter.SetActive(false);
            this.objName.SetActive(false);
        }
    }
}
