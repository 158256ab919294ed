/*
 * One row in a selection dialog that shows a SortSetting.Item's text. Update recolors the text
 * each frame according to isSelected. OnChangeItemData rewrites the text, using an empty string
 * for a null item, after resetting the text scale.
 */
using UnityEngine;


/// <summary>
/// ソート一覧アイテム
/// </summary>
public class SortSettingItem : SelectDlgItemBase<SortSetting.Item>
{
    public GameObject objText;

    // 開始処理
    void Start()
    {


    }

    // 更新処理
    void Update()
    {
        // 選択されているか
        if (isSelected())
        {
            // テキスト
            objText.SetObjectColor(GameColor.Dark);
        }
        else
        {
            // テキスト
            objText.SetObjectColor(GameColor.FixText);
        }
    }

    public void SetText(string text)
    {
        // Scale is reset to one before every text change, as in OnChangeItemData.
        objText.transform.localScale = Vector3.one;
        objText.ChangeText(text);
    }

    /// <summary>
    /// 中身を変更した場合
    /// </summary>
    protected override void OnChangeItemData()
    {
        objText.transform.localScale = Vector3.one;
        if(itemData == null)
        {
            // アイテムがない
            objText.ChangeText(string.Empty);
        }
        else
        {
            // テキスト
            objText.ChangeText(itemData.m_szText);
        }
    }
}
