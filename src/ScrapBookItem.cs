/*
 * Supplies the scrap-book selection dialog with trophy records. ScrapBookList reports the length
 * of its torophyData array as the item count and wraps each record in an Item keyed by its id.
 * ScrapBookItem shows the Item's master name, explanation, thumbnail and parsed date.
 * ScrapBookThumb loads its image through TorophyThumbReader.
 */
using UnityEngine;
using System;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// 活動記録選択画面用項目ベース
/// </summary>
public class ScrapBookItem : SelectDlgItemBase<ScrapBookList.Item>
{
    public GameObject objTitle;	// 仮装表示用テキスト
    public GameObject objInfo;  // 仮装表示用テキスト
    public ChronoDate date;     // 日付表示
    public ScrapBookThumb thumb;

    public ScrapBookItem()
        : base()
    {

    }

    protected override void OnChangeItemData()
    {
        // An empty slot, or an Item without record data, clears both texts and leaves the
        // thumbnail and date unchanged.
        if (this.itemData == null || this.itemData.torophyData == null)
        {
            this.objTitle.ChangeText(string.Empty);
            this.objInfo.ChangeText(string.Empty);
        }
        else
        {
            this.objTitle.ChangeText(this.itemData.torophy.name);
            this.objInfo.ChangeText(this.itemData.torophy.explain);
            this.thumb.resourceID = this.itemData.torophyData.nStillID;
            // The record stores its date as a string, which is parsed for the date display.
            this.date.date = GameFuncs.DateTimeParse(this.itemData.torophyData.szDate, null);
        }
    }
}

/// <summary>
/// 活動記録一覧のリスト管理
/// </summary>
public class ScrapBookList : SelectDlgBase<ScrapBookItem, ScrapBookList.Item>
{
    public ScrapBookList()
        : base()
    {
        // The dialog reports selection and cancel by these method names; ScrapBookMain, set as the
        // receiver, defines OnSelectScrapBook.
        this.methodSelected = "OnSelectScrapBook";
        this.methodCanceled = "OnCancelScrapBook";
    }

    public TorophyData[] torophyData { get; set; }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override Int32 GetItemNum()
    {
        // torophyData must be assigned before the dialog asks for the count; ScrapBookMain sets it
        // right after instantiating the list.
        return this.torophyData.Length;
    }

    protected override Item GetItemData(Int32 nID)
    {
        return new Item(this.torophyData[nID].id, this.torophyData[nID]);
    }

    protected override Boolean isEnabled(Item item, out String text)
    {
        text = String.Empty;
        // An Item without record data is shown as disabled with the label "Closed".
        if (item.torophyData == null)
        {
            text = "Closed";//情報取得時に設定
            return false;
        }
        return true;
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    /// <summary>
    /// 活動記録項目用クラス
    /// </summary>
    public new class Item
    {
        private Int32 nID;
        public TorophyData torophyData;

        public Item(Int32 _nID, TorophyData _t = null)
        {
            this.nID = _nID;
            this.torophyData = _t;
        }

        public ConstRewardOneShotTorophy torophy
        {
            // An id of zero or below gives no master data.
            get { return (this.nID > 0) ? ConstData.Instance.rewardOneShotTorophy[this.nID] : null; }
        }
    }
}

/// <summary>
/// 活動記録一覧の項目のサムネイル
/// </summary>
public class ScrapBookThumb : ResourceIcon
{
    public ScrapBookThumb()
        : base()
    {

    }

    protected override SpriteImageReader GetReader()
    {
        return TorophyThumbReader.Instance;
    }
}
