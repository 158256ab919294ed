/*
 * Shows a window telling the player that a holding limit (units, equipment, items or formation
 * cost) is exceeded, and collects a Yes, No or other answer. A caller can set recieveObject and
 * method names to receive SendMessage calls. A caller can also use Blocked.LimitBreakWindow, which
 * opens the window through KTUIRoot, registers itself as resultReciever and yields each frame
 * until the window sets isSelect. OnStart fills the texts and counts for the chosen E_KIND and
 * disables the decide button when the limit cannot be raised. Every button path and a forced close
 * report the answer before the window exits.
 */
using UnityEngine;
using System.Collections;

public class LimitBreakWindow : KTUIWindowBase
{
    /// <summary>
    /// 選択結果の待機用クラス
    /// </summary>
    public class Blocked
    {
        /// <summary>
        /// 選択肢
        /// </summary>
        public enum E_SELECT { eNo, eYes, eOther }

        /// <summary>
        /// 失敗時の音フラグ
        /// </summary>
        public bool isErrorSE { get; set; }

        /// <summary>
        /// Defaults to eNo with isSelect false, so a result read before any button press reads as
        /// No.
        /// </summary>
        public Blocked()
        {
            isSelect = false;
            isErrorSE = false;
            eSelect = E_SELECT.eNo;
        }

        /// <summary>
        /// 選択したかどうかを待機するルーチン
        /// </summary>
        public IEnumerator LimitBreakWindow(E_KIND eKind, GameObject parent = null)
        {
            // Cleared before opening, so a reused Blocked waits for a fresh answer. The error
            // sound is passed only when isErrorSE is set; otherwise (SE_ID)(-1) is passed.
            isSelect = false;

            var playerLimitBreak = KTUIRoot.LimitBreakWindow(null, eKind, null, null, null, isErrorSE ? SE_ID.ButtonError : (SE_ID)(-1));

            if (parent != null)
            {
                playerLimitBreak.gameObject.ToChildObjectNCTrans(parent);
            }
            // This assignment lets OnPushButton and OnForceClose write eSelect and isSelect back
            // into this object, which ends the loop below. The loop has no timeout of its own.
            playerLimitBreak.resultReciever = this;

            while (isSelect == false)
            {
                yield return null;
            }
        }

        /// <summary>
        /// 選択した（UI側でこちらを設定）
        /// </summary>
        public volatile bool isSelect;

        /// <summary>
        /// 選択した値
        /// </summary>
        public E_SELECT eSelect { get; set; }
    }


    /// <summary>
    /// 表示する上限オーバーの種類
    /// </summary>
    public enum E_KIND
    {
        /// <summary>
        /// The kind picks the texts, counts and limit check in OnStart. ePlayer is the
        /// constructor's default, and any kind not listed there leaves the texts untouched.
        /// </summary>
        ePlayer,
        eEquip,
        eItem,
        eCost
    }

    /// <summary>
    /// タイトルテキストオブジェクト
    /// </summary>
    public GameObject objTitle;

    /// <summary>
    /// サブタイトルテキストオブジェクト
    /// </summary>
    public GameObject objSubTitle;

    /// <summary>
    /// 説明文テキストオブジェクト
    /// </summary>
    public GameObject objExp;

    /// <summary>
    /// アイテム用パーツルートオブジェクト
    /// </summary>
    public GameObject objItem;

    /// <summary>
    /// 武将用パーツのルートオブジェクト
    /// </summary>
    public GameObject objPlayer;

    /// <summary>
    /// アイテム現在数テキストオブジェクト
    /// </summary>
    public GameObject objItemNum;

    /// <summary>
    /// アイテム最大数テキストオブジェクト
    /// </summary>
    public GameObject objItemMax;

    /// <summary>
    /// 武将現在数テキストオブジェクト
    /// </summary>
    public GameObject objPlayerNum;

    /// <summary>
    /// 武将最大数テキストオブジェクト
    /// </summary>
    public GameObject objPlayerMax;

    /// <summary>
    /// 決定ボタンオブジェクト
    /// </summary>
    public GameObject objDecide;

    /// <summary>
    /// 最大枠まで広げている場合に表示するテキストオブジェクト
    /// </summary>
    public GameObject objTextOver;

    /// <summary>
    /// ペアレント用パーツオブジェクト
    /// </summary>
    GameObject objPartsRoot;

    /// <summary>
    /// Yes/NoあとにSENDMESSAGEで操作をコールバックに返す。設定は外部
    /// </summary>
    public GameObject recieveObject { get; set; }

    /// <summary>
    /// Yesボタン時に返すメッセージ。設定は外部
    /// </summary>
    public string yesMethod { get; set; }

    /// <summary>
    /// Noボタン時に返すメッセージ。設定は外部
    /// </summary>
    public string noMethod { get; set; }

    /// <summary>
    /// GoodOrder時に返すメッセージ。設定は外部
    /// </summary>
    public string otherMethod { get; set; }

    /// <summary>
    /// 来た際に鳴らすSE。指定しない場合は鳴らない
    /// </summary>
    public SE_ID se_Open { get; set; }

	/// <summary>
	/// リザルト用Blockedのルートクラス
	/// </summary>
	public Blocked resultReciever { get; set; }

	/// <summary>
	/// 表示したいのがどれかを判別する
	/// </summary>
	public E_KIND ekind;

    /// <summary>
    /// Leaves every callback unset, so buttons only close the window until a caller assigns them.
    /// se_Open starts as SE_ID.Default.
    /// </summary>
    public LimitBreakWindow()
        : base()
    {
		resultReciever = null;
        recieveObject = null;
        yesMethod = null;
        noMethod = null;
        otherMethod = null;
        se_Open = SE_ID.Default;

		ekind = E_KIND.ePlayer;
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        // OnStart's Open and OnExit's CloseDirect both act on this child, so they depend on a
        // child named "Parts" being found.
        objPartsRoot = gameObject.FindFromNameInChild("Parts");
        objPartsRoot.SetLayerChildAll(gameObject);
    }

    protected override void OnStart()
    {
        base.OnStart();

        //音源
        if(se_Open != SE_ID.None)
        {
            // The open sound and animation are skipped only when se_Open is SE_ID.None.
            objPartsRoot.Open(se_Open);
        }

        //表示
        switch(ekind)
        {
            case E_KIND.ePlayer:
                objTitle.ChangeText("武将数上限オーバー".Localize());
                objSubTitle.ChangeText("武将数が最大を超えています。".Localize());
                objExp.ChangeText("整理または武将枠の拡張が必要です。".Localize());

                objPlayer.SetActive(true);
                objItem.SetActive(false);

                // The held count is shown against the player's own limit. Once that limit has
                // reached GameDefine.MAX_PLAYER, the slot cannot be widened, so the decide button
                // is disabled and the over-limit text is shown.
                int nPlayerHave = GameData.Instance.playerData.GetHavePlayerNum();
                objPlayerNum.ChangeText(nPlayerHave.ToString());
                objPlayerMax.ChangeText(GameData.Instance.selfData.nPlayerLimit.ToString());

                //最大に達していたら選択できない
                if(GameData.Instance.selfData.nPlayerLimit >= GameDefine.MAX_PLAYER)
                {
                    objDecide.GetComponent<KTUIButton>().disable = true;

                    objTextOver.SetActive(true);
                }
                break;
            case E_KIND.eEquip:
                objTitle.ChangeText("装備品所持数上限オーバー".Localize());
                objSubTitle.ChangeText("装備品所持数が最大を超えています。".Localize());
                objExp.ChangeText("売却などにより整理が必要です。".Localize());

                objPlayer.SetActive(false);
                objItem.SetActive(true);

                // Equipment shows the equipped-item count, but it uses the same nItemLimit and
                // MAX_EQUIP_ITEM as the eItem case.
                int nItemHave = GameData.Instance.equipItemData.GetHaveEquipItemNum();
                objItemNum.ChangeText(nItemHave.ToString());
                objItemMax.ChangeText(GameData.Instance.selfData.nItemLimit.ToString());

                //最大に達していたら選択できない
                if (GameData.Instance.selfData.nItemLimit >= GameDefine.MAX_EQUIP_ITEM)
                {
                    objDecide.GetComponent<KTUIButton>().disable = true;

                    objTextOver.SetActive(true);
                }
                break;
            case E_KIND.eItem:
                objTitle.ChangeText("所持品数上限オーバー".Localize());
                objSubTitle.ChangeText("所持品数が最大を超えています。".Localize());
                objExp.ChangeText("整理または所持品枠の拡張が必要です。".Localize());

                objPlayer.SetActive(false);
                objItem.SetActive(true);

                // Items show the total item count against nItemLimit, with the same MAX_EQUIP_ITEM
                // ceiling as equipment.
                int nSelfItemHave = GameData.Instance.selfData.GetTotalItemCount();
                objItemNum.ChangeText(nSelfItemHave.ToString());
                objItemMax.ChangeText(GameData.Instance.selfData.nItemLimit.ToString());

                //最大に達していたら選択できない
                if (GameData.Instance.selfData.nItemLimit >= GameDefine.MAX_EQUIP_ITEM)
                {
                    objDecide.GetComponent<KTUIButton>().disable = true;

                    objTextOver.SetActive(true);
                }
                break;
            case E_KIND.eCost:
                objTitle.ChangeText("コスト上限オーバー".Localize());
                objSubTitle.ChangeText("コストオーバーした部隊があります。".Localize());
                objExp.ChangeText("編成により整理が必要です。".Localize());

                objPlayer.SetActive(false);
                objItem.SetActive(false);

                // 編成コスト枠に関して
                {
                    // Becomes true as soon as one cost expansion on sale in the shop is not yet
                    // active. Kinds 5, 6, 10 and 11 map to cost slots 0, 1, 2 and 3, and once the
                    // flag is true later items change nothing.
                    bool IsCostAllsExpanded = false;
                    foreach (ConstShopItemData itemData in GameData.Instance.shopData.GetShopItemList())
                    {
                        if ((itemData != null) && (itemData.nKind == 5) && (itemData.IsInShop()))
                        {
                            if (IsCostAllsExpanded == false)
                            {
                                IsCostAllsExpanded = !GameData.Instance.selfData.IsCostExpand(0);// ここでは、拡張されていない場合、false。つまり、拡張できたらtrue。
                            }
                        }
                        else if ((itemData != null) && (itemData.nKind == 6) && (itemData.IsInShop()))
                        {
                            if (IsCostAllsExpanded == false)
                            {
                                IsCostAllsExpanded = !GameData.Instance.selfData.IsCostExpand(1);
                            }
                        }
                        else if ((itemData != null) && (itemData.nKind == 10) && (itemData.IsInShop()))
                        {
                            if (IsCostAllsExpanded == false)
                            {
                                IsCostAllsExpanded = !GameData.Instance.selfData.IsCostExpand(2);
                            }
                        }
                        else if ((itemData != null) && (itemData.nKind == 11) && (itemData.IsInShop()))
                        {
                            if (IsCostAllsExpanded == false)
                            {
                                IsCostAllsExpanded = !GameData.Instance.selfData.IsCostExpand(3);
                            }
                        }
                    }

                    // If every on-sale cost expansion is already active, or none is on sale,
                    // nothing can be bought, so the decide button is disabled.
                    if (IsCostAllsExpanded == false)
                    {
                        objDecide.GetComponent<KTUIButton>().disable = true;

                        objTextOver.SetActive(true);
                    }
                }
                break;
            default:
                break;
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    /// <summary>
    /// ボタンで実行される処理
    /// </summary>
    public void OnPushButton(string name)
    {
        // Each button first sends its message to recieveObject when both the object and the method
        // name are set. It then writes the answer to resultReciever if one is set, and then exits.
        // The two routes are independent and can both fire.
        switch (name)
        {
            // Decide maps to eYes.
            case "Decide":
                {
                    if (recieveObject != null && yesMethod != null)
                    {
                        recieveObject.SendMessage(yesMethod);
                    }

                    if (resultReciever != null)
                    {
                        resultReciever.eSelect = Blocked.E_SELECT.eYes;
                        resultReciever.isSelect = true;
                    }
                    // isSelect is set before Exit, so a waiting Blocked coroutine resumes on its
                    // next frame whatever the close animation does.
                    Exit();
                }
                break;
            // Back maps to eNo, the same answer OnForceClose gives.
            case "Back":
                {
                    if (recieveObject != null && noMethod != null)
                    {
                        recieveObject.SendMessage(noMethod);
                    }

                    if (resultReciever != null)
                    {
                        resultReciever.eSelect = Blocked.E_SELECT.eNo;
                        resultReciever.isSelect = true;
                    }
                    Exit();
                }
                break;
            case "GoodOrder":
                {
                    // GoodOrder sends the GoodOrder message to the receiver, and the result handed
                    // back is eOther.
                    if (recieveObject != null && otherMethod != null)
                    {
                        recieveObject.SendMessage(otherMethod);
                    }

                    if (resultReciever != null)
                    {
                        resultReciever.eSelect = Blocked.E_SELECT.eOther;
                        resultReciever.isSelect = true;
                    }
                    Exit();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only plays the close animation and reports nothing, so the answer must already have been
    /// delivered by a button handler or OnForceClose.
    /// </summary>
    protected override void OnExit()
    {
        //パーツ消去アニメ実行
        gameObject.CloseDirect(objPartsRoot);
    }

    //戻るボタン押下時
    protected override void OnForceClose()
    {
        // A forced close counts as No and reaches both the SendMessage callback and
        // resultReciever.
        if (recieveObject != null && noMethod != null)
        {
            recieveObject.SendMessage(noMethod);
        }

        if (resultReciever != null)
        {
            resultReciever.eSelect = Blocked.E_SELECT.eNo;
            resultReciever.isSelect = true;
        }
    }
}
