/*
 * Dialog listing PowerSelect_Item.ListData entries, where an entry can be picked only if its bonus
 * is below its limit and the current item count covers its cost. A choice or cancel is reported in
 * two ways: a SendMessage to recieveObject naming decideMethod or cancelMethod, and by filling a
 * Blocked object whose ListSelect coroutine waits for isSelect. The back button and a forced close
 * both go through OnCanceled. Entries without an end time are listed before timed ones, and then
 * in descending sort ID.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// お告げ勢力選択用ダイアログ
/// </summary>
public class PowerSelect : SelectDlgBase<PowerSelect_Item, PowerSelect_Item.ListData>
{
    #region 変数

    public Blocked resultReciever { get; set; } // リスナー

    public GameObject recieveObject { get; set; } // 決定・キャンセルのメッセージを送る対象

    private PowerSelect_Item.ListData[] menus; // 画面に表示するアイテム
    public string decideMethod { get; set; } // 戻り値返却先の処理
    public string cancelMethod { get; set; } // キャンセル返却先の処理
    public SE_ID se_Open { get; set; } // 開いたときの音
    public int itemNum { get; set; } // 現在札所持数

    [SerializeField]
	GameObject textObject;

    /// <summary>
    /// Set after the first decide or cancel, so the receiver gets at most one message;
    /// resultReciever is still written each time.
    /// </summary>
    private bool isSendMessage; // メッセージ送信済みかどうか

    #endregion

    public PowerSelect()
    {
        resultReciever = null;
        recieveObject = null;
        decideMethod = null;
        cancelMethod = null;
        itemNum = 0;
        // Default message names for the base class; decideMethod and cancelMethod start null, so
        // no message goes to recieveObject unless they are set.
        methodSelected = "OnSelectListSelect";
        methodCanceled = "OnCancelListSelect";
        se_Open = SE_ID.Default;
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        Hook_BackButton();
        // メニュー下層の UI はタッチ不可能に
		this.gameObject.SetLayerChildAll(this.gameObject, (int)LayerID.Default);
    }

    /// <summary>
    /// 開始
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        this.gameObject.Open(se_Open);
        // itemNum must be set before OnStart, since the count is written into the prompt only
        // here.
        textObject.ChangeText(string.Format("どの勢力を強化しますか？\n(現在:{0}個)", itemNum));
        textObject.SetActive(true);
    }

    /// <summary>
    /// 表示データセット
    /// </summary>
    /// <param name="_menus"></param>
    public void Set(PowerSelect_Item.ListData[] _menus)
    {
        menus = _menus;
    }

    #region オーバーライド

    /// <summary>
    /// 表示アイテム数取得
    /// </summary>
    /// <returns></returns>
    protected override int GetItemNum()
    {
        if (menus == null)
        {
            return 0;
        }
        return menus.Length;
    }

    /// <summary>
    /// 表示データ取得
    /// </summary>
    /// <param name="nID"></param>
    /// <returns></returns>
    protected override PowerSelect_Item.ListData GetItemData(int nID)
    {
        // Missing data or an out-of-range ID returns null instead of throwing.
        if (menus != null && nID >= 0 && nID < menus.Length)
        {
            return menus[nID];
        }
        return null;
    }

    /// <summary>
    /// キャンセル時の戻り値を生成
    /// </summary>
    /// <returns></returns>
    protected override void OnCanceled()
    {
        // A cancel reports ID 0, both by message and through resultReciever.
        if (recieveObject != null && cancelMethod != null && isSendMessage == false)
        {
            recieveObject.SendMessage(cancelMethod, 0, SendMessageOptions.DontRequireReceiver);
        }
        if (resultReciever != null)
        {
            resultReciever.selectedID = 0;
            resultReciever.isSelect = true;
        }
        isSendMessage = true;
        Exit();
    }

    /// <summary>
    /// 決定時の戻り値を生成
    /// </summary>
    /// <returns></returns>
    protected override bool OnSelected(Result result)
    {
        if (recieveObject != null && decideMethod != null && isSendMessage == false)
        {
            recieveObject.SendMessage(decideMethod, result.item.id, SendMessageOptions.DontRequireReceiver);
        }
        if (resultReciever != null)
        {
            // The chosen item's id goes to both channels before the dialog exits.
            resultReciever.selectedID = result.item.id;
            resultReciever.isSelect = true;
        }
        isSendMessage = true;
        Exit();
        return true;
    }

    /// <summary>
    /// 戻るボタンを押したときの処理
    /// </summary>
    /// <returns></returns>
    public override IEnumerator OnPushBackButton()
    {
        OnCanceled();
        SoundManager.Instance.PlaySE(SE_ID.Global_Dialog);
        yield break;
    }
    #endregion

    [System.Serializable]
    public class Blocked
    {
        public int selectedID;
        /// <summary>
        /// Volatile; ListSelect polls it once per frame until a decide or cancel sets it.
        /// </summary>
        public volatile bool isSelect;

        public Blocked()
        {
            selectedID = 0;
            isSelect = false;
        }

        public IEnumerator ListSelect(GameObject parent, int itemNum, params PowerSelect_Item.ListData[] items)
        {
            isSelect = false;
            // The receiver object and method names are null here, so the result reaches the caller
            // only through this Blocked instance.
            PowerSelect listSelect = KTUIRoot.PowerSelect(
                null,
                null,
                null,
                SE_ID.Default,
                itemNum,
                items
            );
            if (parent != null)
            {
                listSelect.gameObject.ToChildObjectNCTrans(parent);
            }
            listSelect.resultReciever = this;

            // Returns once isSelect is set; selectedID then holds the chosen id, or 0 after a
            // cancel.
            while (isSelect == false)
            {
                yield return null;
            }
        }
    }


    protected override void OnExit()
    {
        this.gameObject.CloseDirect();
    }
    protected override void OnForceClose()
    {
        OnCanceled();
    }

    /// <summary>
    /// Example: currBuff 10 with buffLimit 10 is disabled, and so is needNum 3 with itemNum 2; no
    /// explanatory text is given.
    /// </summary>
    protected override bool isEnabled(PowerSelect_Item.ListData item, out string text)
    {
        text = null;
        if (item.currBuff >= item.buffLimit)
        {
            return false;
        }

        if (item.needNum > itemNum)
        {
            return false;
        }
        return true;
    }

    protected override int GetItemSortResult(PowerSelect_Item.ListData item, PowerSelect_Item.ListData itemComp)
    {
        // 時限のないものを最初に表示
        if (item.endTime == string.Empty && itemComp.endTime != string.Empty)
        {
            return -1;
        }
        else if (item.endTime != string.Empty && itemComp.endTime == string.Empty)
        {
            return 1;
        }

        if (ConstData.Instance.powerList[item.id] != null && ConstData.Instance.powerList[itemComp.id] != null)
        {
            // Subtracting item from itemComp puts the higher nSortID first: sort IDs 3 and 5 give
            // 2, so the entry with 3 goes after the one with 5. If either power entry is missing,
            // the base comparison is used.
            return ConstData.Instance.powerList[itemComp.id].nSortID - ConstData.Instance.powerList[item.id].nSortID;
        }
        return base.GetItemSortResult(item, itemComp);
    }
}
