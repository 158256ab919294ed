/*
 * A confirmation dialog for spending stones, either on a shop item (itemData set) or on another
 * purchase described by texts the caller supplies. Refresh checks whether the player has enough
 * stones and builds the explanation and warning texts. When stones fall short, it relabels the
 * decide button as a stone purchase. On Decide, the dialog either buys the item through
 * ShopEventListener and reports Yes, or, when short, opens the charge window with OpenPaymentAgain
 * as its callback. Cancel reports No, and a dialog with neither an item nor the OTHER payment type
 * falls back to the base KTUIYesNo buttons.
 */
using UnityEngine;
using System.Collections;

public class ShopBillingYesNo : KTUIYesNo
{
	public ConstShopItemData itemData { get; set; }
    public int nNeedStone { get; set; }
    /// <summary>
    /// When true, the current stone count is appended to the warning for purchases without
    /// itemData.
    /// </summary>
    public bool bHaveStoneMsgBottom { get; set; }
    /// <summary>
    /// The four texts come in two pairs: strTop and strBottom when stones suffice, and strTopBuy
    /// and strBottomBuy when they fall short. GenerateMsgs copies one pair into strExplain and
    /// strWarning.
    /// </summary>
    public string strTop { get; set; }
    public string strBottom { get; set; }
    public string strTopBuy { get; set; }
    public string strBottomBuy { get; set; }
    public string strExplain { get; set; }
    public string strWarning { get; set; }
	
	/// <summary>
	/// 貴石の支払い方法
	/// </summary>
	public ShopData.E_PAYMENT_TYPE type { get; set; }

	/// <summary>
	/// 今回の購入が有償貴石に限定される場合にtrue
	/// </summary>
	public bool bPaidStoneOnly { get; set; }

    public GameObject objExplain;
    public GameObject objWarning;

    /// <summary>
    /// Result of the last CheckStone call. It selects both the texts and what Decide does, and
    /// stays true until Refresh runs.
    /// </summary>
    protected bool hasEnoughStone = true;

    /// <summary>
    /// The stone-count line is shown by default, all texts start empty, and both stone kinds are
    /// accepted.
    /// </summary>
    public ShopBillingYesNo() : base()
    {
        itemData = null;
        nNeedStone = 0;
        bHaveStoneMsgBottom = true;
        strTop = string.Empty;
        strBottom = string.Empty;
        strTopBuy = string.Empty;
        strBottomBuy = string.Empty;
        strExplain = string.Empty;
        strWarning = string.Empty;
		bPaidStoneOnly = false;
    }

    protected override void OnStart()
    {
        base.OnStart();

        // Runs at start, so properties the caller set after creating the dialog are reflected in
        // the texts.
        Refresh();
    }

    /// <summary>
    /// Public, so a caller can recompute after stones change. It rereads the stone count, rebuilds
    /// both texts and relabels both buttons.
    /// </summary>
    public void Refresh()
    {
        //メッセージ文章決定
        hasEnoughStone = CheckStone();

        // GenerateMsgs reads hasEnoughStone, so CheckStone must run first.
        GenerateMsgs();

        objExplain.ChangeText(strExplain);
        objWarning.ChangeText(strWarning);

        //決定ボタンの文字(貴石が足りない場合、行き先が貴石購入画面になるため表記が変わる)
        if (hasEnoughStone)
        {
            (this.gameObject.FindFromNameInChild("Decide") as GameObject).FindTextObject().ChangeText("決定".Localize());
        }
        else
        {
            (this.gameObject.FindFromNameInChild("Decide") as GameObject).FindTextObject().ChangeText("貴石購入".Localize());
        }
        (this.gameObject.FindFromNameInChild("Cancel") as GameObject).FindTextObject().ChangeText("中止".Localize());

		// Hands this dialog's recieveObject to ShopEventListener.
		ShopEventListener.Instance.objReceiver = recieveObject;
    }

    /// <summary>
    /// The item's price takes precedence over nNeedStone. For example, nStone 4 with an item priced
    /// 5 gives false even when nNeedStone is 0.
    /// </summary>
    protected bool CheckStone()
    {
        int value;

        // This uses the dialog's own bPaidStoneOnly, not itemData.bPaidStoneOnly, which only picks
        // wording in GenerateMsgs.
        if (bPaidStoneOnly)
        {
            // 有償貴石しか支払えない場合はこちら
            value = GameData.Instance.selfData.nStonePay;
        }
        else
        {
            // 無償貴石も含め支払える場合はこちら
            value = GameData.Instance.selfData.nStone;
        }
        
        if(itemData != null)
        {
            return value >= itemData.nPrice;
        }

        return value >= nNeedStone;
    }

    /// <summary>
    /// 一部項目がすでに拡張されているか、判定し文章を返す。問題ない場合はnull
    /// </summary>
    public static string GetErrorMsg(ConstShopItemData item)
    {
        // Returns null for kinds 1, 2 and 4 and for any kind not listed. Kinds 5 and 6 map to cost
        // slots 0 and 1 by subtracting 5, and kinds 10 and 11 map to slots 2 and 3. Kinds 7 to 9
        // map to sponsor slots 0 to 2 by subtracting 7 and fail when no further extension may be
        // bought.
        switch (item.nKind)
        {
            case 1:
            case 2:

            case 4:
                break;

            case 5:
            case 6:
                if (GameData.Instance.selfData.IsCostExpand(item.nKind - 5))
                {
                    return "すでに拡張済みです".Localize();
                }
                break;


            case 10:
                if (GameData.Instance.selfData.IsCostExpand(2))
                {
                    return "すでに拡張済みです".Localize();
                }
                break;

            case 11:
                if (GameData.Instance.selfData.IsCostExpand(3))
                {
                    return "すでに拡張済みです".Localize();
                }
                break;

            case 7:
            case 8:
            case 9:
                if (GameData.Instance.selfData.IsSponsorExpandBuyOK(item.nKind - 7) == false)
                {
                    return "これ以上、有効期限を\n延長できません".Localize();
                }
                break;
            default:
                break;
        }
        return null;
    }

    /// <summary>
    /// Paid mode shows only nStonePay; otherwise it shows the full nStone.
    /// </summary>
    public static string HaveStoneMsg(bool bPaidStone = false)
    {
        if (bPaidStone)
        {
            return string.Format("(現在の有償貴石所持数：{0})".Localize(), GameData.Instance.selfData.nStonePay);
        }
        return string.Format("(現在の貴石所持数：{0})".Localize(), GameData.Instance.selfData.nStone);
    }

    /// <summary>
    /// Fills strExplain and strWarning from hasEnoughStone, the caller's texts or itemData's kind,
    /// price and value.
    /// </summary>
    protected void GenerateMsgs()
    {
        string pad;
        //貴石の購入など、itemData != null時以外の場合、書く場所を開いて置かないと表記が消えてしまうので注意
        if (itemData == null)
        {
            if (hasEnoughStone)
            {
                strExplain = strTop;
                strWarning = strBottom;
            }
            else
            {
                strExplain = strTopBuy;
                strWarning = strBottomBuy;
            }

            //現在の貴石所持数
            pad = "\n" + HaveStoneMsg(bPaidStoneOnly);
            // The count goes on its own line under the warning; for example, strBottom "X" becomes
            // "X", a newline, then the count text.
            if (bHaveStoneMsgBottom)
            {
                strWarning += pad;
            }
            return;
        }
		// The currency word follows the item's own paid-only flag.
		string addVec = (!itemData.bPaidStoneOnly) ? ("貴石") : ("有償貴石");
		switch (itemData.nKind)
        {
            // When stones are short, kinds 1 and 2 show a count of five written into the text, not
            // itemData.nPrice.
            case 1:
                if (hasEnoughStone)
                {
                    strExplain = string.Format("武将枠を拡張すると、\n武将数の上限が＋{0}されます。\n(現在の武将枠上限：{1})".Localize(), itemData.nValue, GameData.Instance.selfData.nPlayerLimit);
                    strWarning = string.Format("{0}{1}個で拡張を行いますか？\n".Localize(), addVec, itemData.nPrice) + HaveStoneMsg(itemData.bPaidStoneOnly);
                }
                else
                {
                    strExplain = ("武将枠上限の拡張には\n" + addVec + "が５個必要です。").Localize();
                    strWarning = "貴石を購入しますか？".Localize();
                }
                break;

            case 2:
                if (hasEnoughStone)
                {
                    strExplain = string.Format("所持品枠を拡張すると、\n所持品数の上限が＋{0}されます。\n(現在の所持品上限：{1})".Localize(), itemData.nValue, GameData.Instance.selfData.nItemLimit);
                    strWarning = string.Format("{0}{1}個で拡張を行いますか？\n".Localize(), addVec, itemData.nPrice) + HaveStoneMsg(itemData.bPaidStoneOnly);
                }
                else
                {
                    strExplain = ("所持品枠の拡張には\n" + addVec + "が５個必要です。").Localize();
                    strWarning = "貴石を購入しますか？".Localize();
                }
                break;
            // Kind 4, like any unlisted kind, sets no text, so strExplain and strWarning keep
            // their previous values.
            case 4:
                break;
            // Kinds 5, 6, 10 and 11 use identical texts: the number of days comes from nValue and
            // the cost limit rises by a fixed 10.
            case 5:
                if (hasEnoughStone)
                {
                    strExplain = string.Format("コストを拡張すると、\n編成コストの上限が\n{0}日間＋{1}されます。\n".Localize(), itemData.nValue, 10);
                    strWarning = string.Format("{0}{1}個で拡張を行いますか？\n".Localize(), addVec, itemData.nPrice) + HaveStoneMsg(itemData.bPaidStoneOnly);
                }
                else
                {
                    strExplain = string.Format("コストを拡張すると、\n編成コストの上限が\n{0}日間＋{1}されます\n拡張には\n{2}が{3}個必要です。".Localize(), itemData.nValue, 10, addVec, itemData.nPrice);
                    strWarning = "貴石を購入しますか？".Localize();
                }
                break;

            case 6:
                if (hasEnoughStone)
                {
                    strExplain = string.Format("コストを拡張すると、\n編成コストの上限が\n{0}日間＋{1}されます。\n".Localize(), itemData.nValue, 10);
                    strWarning = string.Format("{0}{1}個で拡張を行いますか？\n".Localize(), addVec, itemData.nPrice) + HaveStoneMsg(itemData.bPaidStoneOnly);
                }
                else
                {
                    strExplain = string.Format("コストを拡張すると、\n編成コストの上限が\n{0}日間＋{1}されます\n拡張には\n{2}が{3}個必要です。".Localize(), itemData.nValue, 10, addVec, itemData.nPrice);
                    strWarning = "貴石を購入しますか？".Localize();
                }
                break;
            case 10:
                if (hasEnoughStone)
                {
                    strExplain = string.Format("コストを拡張すると、\n編成コストの上限が\n{0}日間＋{1}されます。\n".Localize(), itemData.nValue, 10);
                    strWarning = string.Format("{0}{1}個で拡張を行いますか？\n".Localize(), addVec, itemData.nPrice) + HaveStoneMsg(itemData.bPaidStoneOnly);
                }
                else
                {
                    strExplain = string.Format("コストを拡張すると、\n編成コストの上限が\n{0}日間＋{1}されます\n拡張には\n{2}が{3}個必要です。".Localize(), itemData.nValue, 10, addVec, itemData.nPrice);
                    strWarning = "貴石を購入しますか？".Localize();
                }
                break;

            case 11:
                if (hasEnoughStone)
                {
                    strExplain = string.Format("コストを拡張すると、\n編成コストの上限が\n{0}日間＋{1}されます。\n".Localize(), itemData.nValue, 10);
                    strWarning = string.Format("{0}{1}個で拡張を行いますか？\n".Localize(), addVec, itemData.nPrice) + HaveStoneMsg(itemData.bPaidStoneOnly);
                }
                else
                {
                    strExplain = string.Format("コストを拡張すると、\n編成コストの上限が\n{0}日間＋{1}されます\n拡張には\n{2}が{3}個必要です。".Localize(), itemData.nValue, 10, addVec, itemData.nPrice);
                    strWarning = "貴石を購入しますか？".Localize();
                }
                break;

            // Kinds 7 to 9 share the same body, with nInnerKind 0 to 2 selecting the sponsor slot.
            // A slot that is already expanded gets extension text whose day count is nValue + 1
            // (nValue 6 shows 7 days); a new expansion shows nValue as is.
            case 7:
                {
                    int nInnerKind = itemData.nKind - 7;
                    if (hasEnoughStone)
                    {
                        if (GameData.Instance.selfData.IsSponsorExpand(nInnerKind) == true)
                        {
                            strExplain = string.Format("拡張済みのスポンサー枠を\n{0}日間延長します。\n\n※枠は拡張されません".Localize(), itemData.nValue + 1);
                            strWarning = string.Format("{0}{1}個で延長を行いますか？\n".Localize(), addVec, itemData.nPrice) + HaveStoneMsg(itemData.bPaidStoneOnly);
                        }
                        else
                        {
                            strExplain = string.Format("{0}日間スポンサー枠を\n１枠拡張します。".Localize(), itemData.nValue);
                            strWarning = string.Format("{0}{1}個で拡張を行いますか？\n".Localize(), addVec, itemData.nPrice) + HaveStoneMsg(itemData.bPaidStoneOnly);
                        }
                    }
                    else
                    {
                        if (GameData.Instance.selfData.IsSponsorExpand(nInnerKind) == true)
                        {
                            strExplain = string.Format("スポンサー枠の拡張を\n{0}日間延長します。\n延長には\n{1}が{2}個必要です。".Localize(), itemData.nValue + 1, addVec, itemData.nPrice);
                            strWarning = "貴石を購入しますか？".Localize();
                        }
                        else
                        {
                            strExplain = string.Format("{0}日間スポンサー枠を\n１枠拡張します。\n拡張には\n{1}が{2}個必要です。".Localize(), itemData.nValue, addVec, itemData.nPrice);
                            strWarning = "貴石を購入しますか？".Localize();
                        }
                    }
                }
                break;
            case 8:
                {
                    int nInnerKind = itemData.nKind - 7;
                    if (hasEnoughStone)
                    {
                        if (GameData.Instance.selfData.IsSponsorExpand(nInnerKind) == true)
                        {
                            strExplain = string.Format("拡張済みのスポンサー枠を\n{0}日間延長します。\n\n※枠は拡張されません".Localize(), itemData.nValue + 1);
                            strWarning = string.Format("{0}{1}個で延長を行いますか？\n".Localize(), addVec, itemData.nPrice) + HaveStoneMsg(itemData.bPaidStoneOnly);
                        }
                        else
                        {
                            strExplain = string.Format("{0}日間スポンサー枠を\n１枠拡張します。".Localize(), itemData.nValue);
                            strWarning = string.Format("{0}{1}個で拡張を行いますか？\n".Localize(), addVec, itemData.nPrice) + HaveStoneMsg(itemData.bPaidStoneOnly);
                        }
                    }
                    else
                    {
                        if (GameData.Instance.selfData.IsSponsorExpand(nInnerKind) == true)
                        {
                            strExplain = string.Format("スポンサー枠の拡張を\n{0}日間延長します。\n延長には\n{1}が{2}個必要です。".Localize(), itemData.nValue + 1, addVec, itemData.nPrice);
                            strWarning = "貴石を購入しますか？".Localize();
                        }
                        else
                        {
                            strExplain = string.Format("{0}日間スポンサー枠を\n１枠拡張します。\n拡張には\n{1}が{2}個必要です。".Localize(), itemData.nValue, addVec, itemData.nPrice);
                            strWarning = "貴石を購入しますか？".Localize();
                        }
                    }
                }
                break;
            case 9:
                {
                    int nInnerKind = itemData.nKind - 7;
                    if (hasEnoughStone)
                    {
                        if (GameData.Instance.selfData.IsSponsorExpand(nInnerKind) == true)
                        {
                            strExplain = string.Format("拡張済みのスポンサー枠を\n{0}日間延長します。\n\n※枠は拡張されません".Localize(), itemData.nValue + 1);
                            strWarning = string.Format("{0}{1}個で延長を行いますか？\n".Localize(), addVec, itemData.nPrice) + HaveStoneMsg(itemData.bPaidStoneOnly);
                        }
                        else
                        {
                            strExplain = string.Format("{0}日間スポンサー枠を\n１枠拡張します。".Localize(), itemData.nValue);
                            strWarning = string.Format("{0}{1}個で拡張を行いますか？\n".Localize(), addVec, itemData.nPrice) + HaveStoneMsg(itemData.bPaidStoneOnly);
                        }
                    }
                    else
                    {
                        if (GameData.Instance.selfData.IsSponsorExpand(nInnerKind) == true)
                        {
                            strExplain = string.Format("スポンサー枠の拡張を\n{0}日間延長します。\n延長には\n{1}が{2}個必要です。".Localize(), itemData.nValue + 1, addVec, itemData.nPrice);
                            strWarning = "貴石を購入しますか？".Localize();
                        }
                        else
                        {
                            strExplain = string.Format("{0}日間スポンサー枠を\n１枠拡張します。\n拡張には\n{1}が{2}個必要です。".Localize(), itemData.nValue, addVec, itemData.nPrice);
                            strWarning = "貴石を購入しますか？".Localize();
                        }
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// ボタンで実行される処理
    /// </summary>
    public override void OnPushButton(string name)
    {
        // Custom handling applies only with itemData or the OTHER payment type; any other dialog
        // behaves as a plain KTUIYesNo.
        if (itemData != null || type == ShopData.E_PAYMENT_TYPE.OTHER)
        {
            switch (name)
            {
                case "Decide":
                    {
                        // When stones are short, the charge window opens with OpenPaymentAgain as
                        // its callback and this dialog closes; nothing is written to
                        // resultReciever on this path.
                        if (hasEnoughStone == false)
                        {
                            KTUIRoot.ChargeWindow(OpenPaymentAgain);
                            Exit();
                        }
                        else
                        {
                            // Runs as a coroutine, so the purchase can finish before the result is
                            // reported.
                            StartCoroutine(OnPushButtonDecide());
                        }
                    }
                    break;
                case "Cancel":
                    {
                        // DontRequireReceiver lets the message go out even when no handler for it
                        // exists on the receiver.
                        recieveObject.SendMessage("PurchaseCanceled", SendMessageOptions.DontRequireReceiver);
                        if (resultReciever != null)
                        {
                            resultReciever.isYes = false;
                            resultReciever.isSelect = true;
                        }
                        Exit();
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            base.OnPushButton(name);
        }
    }

    /// <summary>
    /// 商品購入を行い、結果を返す
    /// </summary>
    private IEnumerator OnPushButtonDecide()
    {
        if (itemData != null)
        {
			// 購入処理開始
			yield return ShopEventListener.Instance.BuyShopItem(type, itemData, 0);
        }

        // Yes is reported after the purchase coroutine returns, without checking its outcome.
        if (resultReciever != null)
        {
            resultReciever.isYes = true;
            resultReciever.isSelect = true;
        }
        Exit();
    }

    /// <summary>
    /// Called back from the charge window. With itemData, a new payment dialog opens for the same
    /// item and payment type.
    /// </summary>
    public void OpenPaymentAgain()
    {
        if (CheckStone() && itemData != null)
        {
            KTUIRoot.PaymentYesNo(type, itemData, recieveObject);
        }
        else if (itemData != null)
        {
            KTUIRoot.PaymentYesNo(type, itemData, recieveObject);
        }
        else
        {
            // Without itemData, a new OTHER dialog is built from the same texts, and the waiting
            // Blocked is handed over so the original caller still receives its answer.
            KTUIYesNo.Blocked blocked = resultReciever;
            ShopBillingYesNo yesno = KTUIRoot.PaymentYesNoOther(strTop, strBottom, strTopBuy, strBottomBuy,
                                              nNeedStone, recieveObject, bHaveStoneMsgBottom);
            yesno.resultReciever = blocked;
        }
    }
}
