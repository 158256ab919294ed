/*
 * Runs the sponsor setup scene in two modes, chosen by GameController.sceneWithNext: an investment
 * (level-up) mode and a partner-contract mode. Selection dialogs report back through the
 * coroutines OnSelectSponsor, OnPushButton and OnSponsorLevelup. These confirm with yes/no
 * windows, send network requests, load the replies into GameData, and then refresh the lists, the
 * salary total and the top bar. setupSponsor holds the contract slot picked from the first list
 * until a child list returns a sponsor for it. m_isOpenChild drives the slide in OnUpdate that
 * moves the main UI aside while the level-up panel is open. Network failures go to
 * SceneReply_Error_GotoTitle.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// スポンサー設定メインクラス
/// 
/// [Editor note]
/// この中のレベルアップシーンとの表記はレガシー名残です。
/// スポンサーレベルアップというより渉外費として扱います。
/// </summary>
public class SetupSponsorMain : SceneMainBase
{
    /// <summary>レベルアップ画面.</summary>
    public SponsorLevelup sponsorLevelup;
    /// <summary>スポンサーリスト.</summary>
    public GameObject objSponsorList;
    /// <summary>スポンサー選択クラス.</summary>
    public SponsorSelect sponsorSelect;
    /// <summary>
    /// Root of the main UI, which OnUpdate slides left while the level-up panel is shown.
    /// </summary>
    public GameObject objUIParent;
    /// <summary>支出コストオブジェクト群.</summary>
    public GameObject objSalaryParent;
    /// <summary>支出コスト文字列コンポーネント.</summary>
    public KTUIDrawFont textSalaryTotal;
    /// <summary>支出コスト単位アイコン.</summary>
    public GameObject objSalaryCreditIcon;
    /// <summary>
    /// UpdateExpand shows this only outside the level-up scene, and only while GetEnableExpandData
    /// finds an unbought expansion item in the shop.
    /// </summary>
    public GameObject objExpandButton;

    /// <summary>セットアップスポンサー.</summary>
    private SponsorSettingOne setupSponsor;

	/// <summary>
	/// レベルアップシーンかどうか.
	/// </summary>
	public bool isLevelup
	{
		get
		{
			return (GameController.Instance.sceneWithNext == GameController.GameScene.SetupSponsorLevelup);
		}
	}

	/// <summary>
	/// 自分自身で子供メニューが開いているかどうか
	/// </summary>
	private bool m_isOpenChild = false;
    /// <summary>
    /// Linear slide progress from 0 to 1. It moves toward 1 while the child panel is open and
    /// toward 0 when it closes, and OnUpdate eases it before use.
    /// </summary>
    private float m_fSlideX = 0f;
    protected override void OnAwake()
    {
        base.OnAwake();
		Hook_HelpMessage();
        // The title depends on the mode. Only investment mode keeps the salary total visible.
        if (isLevelup)
		{
            sceneMenuRoot.szTitleText = "スポンサー投資".Localize();
			// Page 0 is Mode.Invest in SponsorSelect, so this list loads and saves its sort under
			// the investment setting kind.
			sponsorSelect.GetComponent<SponsorSelect>().InitSortSettings (0);
        }
        else
        {
            sceneMenuRoot.szTitleText = "パートナー契約".Localize();
            objSalaryParent.SetActive(false);
        }
        UpdateExpand();
    }

    protected override void OnStart()
    {
        base.OnStart();
        // Re-enables the input keys that were disabled for the scene switch.
        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
        // Runs on start so the icon is placed from the measured text width.
        UpdateSalaryTotal();
    }

    protected override void OnUpdate()
    {
		base.OnUpdate ();

		// Each frame steps toward the target by Time.deltaTime / 0.35, so if MoveValue advances by
		// that step, a full travel takes about 0.35 seconds.
		m_fSlideX = GameMath.MoveValue (m_fSlideX, (m_isOpenChild) ? 1f : 0f, Time.deltaTime / 0.35f);
        float fSlideX = 0;
        // Opening uses an ease-out and closing an ease-in. With m_fSlideX = 0.5, opening gives 1 -
        // 0.5² = 0.75 and closing gives 0.5² = 0.25.
        if (m_isOpenChild) {
            fSlideX = 1f - m_fSlideX;
            fSlideX *= fSlideX;
            fSlideX = 1f - fSlideX;
        } else {
            fSlideX = m_fSlideX * m_fSlideX;
        }
        // While closing, the panel stays active until the eased value falls to 0.01 or below, so
        // it is visible for the whole slide back.
        sponsorLevelup.gameObject.SetActive(m_isOpenChild || fSlideX > 0.01f);
        // At full slide (fSlideX = 1), the main UI sits at local x = -6.4.
        objUIParent.transform.localPosition = new Vector3(fSlideX * (-6.4f), 0, 0);
    }

    /// <summary>
    /// 現在開放されているスポンサーのボタンを返す
    /// </summary>
    private ConstShopItemData GetEnableExpandData()
    {
        // Shop kinds 7, 8 and 9 map to expansion indices 0 to 2, which are the same three indices
        // SponsorSelect checks with IsSponsorExpand. Only items that are in the shop, and whose
        // expansion is not yet owned, are candidates. Returns null when none are found.
        ConstShopItemData cur = null;

        foreach (ConstShopItemData data in GameData.Instance.shopData.GetShopItemList())
        {
            if (data != null && data.IsInShop())
            {
                switch (data.nKind)
                {
                    case 7:
                    case 8:
                    case 9:
                        int n = data.nKind - 7;
                        if (GameData.Instance.selfData.IsSponsorExpand(n) == false)
                        {
                            // A candidate replaces the current pick if its price is lower or its
                            // kind number is lower than the current one's.
                            if (cur == null
                                || data.nPrice < cur.nPrice
                                || data.nKind < cur.nKind)
                            {
                                cur = data;
                            }
                        }
                        break;
                }
            }
        }

        return cur;
    }

    /// <summary>
    /// スポンサー武器ボタンの追加を行う
    /// </summary>
    private void UpdateExpand()
    {
        if (!isLevelup)
        {
            // Hidden when GetEnableExpandData returns null, that is, when no in-shop item remains
            // for an unowned expansion.
            objExpandButton.SetActive(GetEnableExpandData() != null);
        }
    }

    /// <summary>
    /// Writes the total salary with group separators ("N0"). UpdateMesh runs first so that
    /// m_fStringWidth matches the new text. The credit icon x is then the text x, minus the width
    /// scaled by lossyScale.x, minus 0.25. Example: text at x 2, width 1.5, scale 1 puts the icon
    /// at x 0.25.
    /// </summary>
    private void UpdateSalaryTotal()
    {
        int nTotal = GameData.Instance.sponsorData.GetTotalSalary();
        textSalaryTotal.Text = nTotal.ToString("N0");
        textSalaryTotal.UpdateMesh();
        objSalaryCreditIcon.transform.localPosition = new Vector3(textSalaryTotal.transform.localPosition.x - (textSalaryTotal.m_fStringWidth * textSalaryTotal.transform.lossyScale.x) - (0.25f), objSalaryCreditIcon.transform.localPosition.y, objSalaryCreditIcon.transform.localPosition.z);
    }

    public IEnumerator OnPushButton(string name)
    {
        if (name == "Back")
        {
            // Back first closes an open level-up panel. Only a Back with no panel open cancels the
            // scene.
            if (m_isOpenChild)
            {
                m_isOpenChild = false;
            }
            else
            {
                GameController.Instance.SceneReply_SetupSponsor_Cancel();
            }
        }
        else if (name == "SponsorExpand")
        {
            // Looked up again at press time. If nothing is purchasable now, the coroutine ends
            // quietly.
            ConstShopItemData shopItem = GetEnableExpandData();
            if (shopItem == null)
            {
                yield break;
            }

            // The payment window writes its answer into yesNo, and the loop polls it once per
            // frame.
            KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
            ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNo(ShopData.E_PAYMENT_TYPE.SHOP_ITEM, shopItem, gameObject);
            yesNoWindow.resultReciever = yesNo;

            while (!yesNo.isSelect)
            {
                yield return null;
            }

            if (yesNo.isYes)
            {
                // After a confirmed purchase, sponsor data is fetched again from the server, so
                // the new expansion shows in GameData.
                AsyncProcess hasGetSponsorData = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetData_SponsorData, NetworkRecieveData_GetData>(new NetworkSendData_GetData_SponsorData()));
                yield return hasGetSponsorData.WaitEnd();
                if (hasGetSponsorData.isSuccess)
                {
                    // When CheckUpdateData returns true, the coroutine ends without applying the
                    // reply or refreshing the UI.
                    if (GameController.Instance.CheckUpdateData())
                    {
                        yield break;
                    }

                    AsyncProcess_ResultData_Network<NetworkRecieveData_GetData> data = hasGetSponsorData.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>;
                    GameData.Instance.RecieveData(data.recieveData.gd);
                }
                else
                {
                    GameController.Instance.SceneReply_Error_GotoTitle(hasGetSponsorData.m_nErrorCode);
                    yield break;
                }

                // Refreshes the expand button and the slot list from the newly received data.
                UpdateExpand();
                sponsorSelect.UpdateList();
            }
        }
    }

    /// <summary>
    /// SponsorSelect's methodSelected names this method, so both the scene's list and child dialogs
    /// reply here. A null item means clear the remembered slot. An item with setupData is a
    /// contract slot. In level-up mode the item is a sponsor to invest in. Otherwise it is the
    /// sponsor chosen for the remembered slot.
    /// </summary>
    public IEnumerator OnSelectSponsor(SelectDlgBase<SponsorSelectItem, SponsorSelectItem.ListData>.Result result)
    {
        // The "（はずす）" entry is added with null data when isRemoveItem is set. Choosing it empties
        // the slot held in setupSponsor and saves.
        if (result.item == null)
        {
            if (setupSponsor != null)
            {
                setupSponsor.sponsorData = null;
                yield return StartCoroutine(SendToServer());
            }
        }
        else if (result.item.setupData != null)
        {
            // A slot that still has contract days left cannot simply be reopened; instead an early
            // termination paid in stones is offered.
            if (result.item.setupData.sponsorData != null && result.item.setupData.nContactDays > 0)
            {
                // The day count is multiplied by 0, so nStone is 3 for any number of remaining
                // days.
                int nStone = 0 * result.item.setupData.nContactDays + 3;

                KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
                string strTop = string.Format("【{0}】\n契約期間が{1}日残っています".Localize(), result.item.setupData.sponsorData.sponsor.name, result.item.setupData.nContactDays);
                string strButtom = string.Format("貴石{0}個ですぐに契約解除しますか？".Localize(), nStone);

                string strTopBuy = string.Format("【{0}】\n契約期間が{1}日残っています\n\nすぐに契約解除するには\n貴石が{2}個必要です。".Localize(), result.item.setupData.sponsorData.sponsor.name, result.item.setupData.nContactDays, nStone);
                string strButtomBuy = "貴石を購入しますか？".Localize();

                // Both text pairs go to the payment window, and PaymentYesNoOther decides which
                // pair to show.
                ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNoOther(strTop, strButtom, strTopBuy, strButtomBuy, nStone, gameObject, true);
                yesNoWindow.resultReciever = yesNo;

                while (!yesNo.isSelect)
                {
                    yield return null;
                }

                if (yesNo.isYes)
                {
                    // The name is read before the slot is cleared so the completion message can
                    // still show it.
                    string sponsorName = result.item.setupData.sponsor.name;
                    result.item.setupData.sponsorData = null;

                    Async_Result r = new Async_Result();
                    // Sends nStone with the setting. SendToServer sets r.isSuccess only when the
                    // request succeeds, so the message appears only then.
                    yield return StartCoroutine(SendToServer(nStone, r));
                    
                    if (r.isSuccess)
                    {
                        yield return StartCoroutine(yesNo.Message(string.Format("貴石を {0}個使用して【{1}】との契約を解除しました。".Localize(), nStone, sponsorName)));
                    }
                }
            }
            else
            {
                // Remembered so the sponsor picked in the child list (last branch) is written into
                // this slot.
                setupSponsor = result.item.setupData;

                // The instance keeps isSceneList false, so it acts as a child list. It replies to
                // this object, offers a remove entry when the slot already has a sponsor, and uses
                // page 1 (Mode.Select) for its sort setting.
                GameObject dlg = Instantiate(objSponsorList);
                dlg.GetComponent<SponsorSelect>().objectReciever = gameObject;
                dlg.GetComponent<SponsorSelect>().isRemoveItem = (result.item.setupData.sponsorData != null);
                dlg.GetComponent<SponsorSelect>().prevSponsorData = result.item.setupData.sponsorData;
				dlg.GetComponent<SponsorSelect>().InitSortSettings (1);
                dlg.Open().isEnabledRenderer = false;
            }
        }
		else if (isLevelup)
        {
			if (result.item.sponsorData != null && result.item.sponsorData.sponsor != null)
			{
				// Sponsors already at nMaxLevel get an error message instead of the panel.
				if (result.item.sponsorData.nLevel >= result.item.sponsorData.sponsor.nMaxLevel)
				{
					KTUIRoot.Message("すでに最大レベルに達しています。".Localize(), null, null, SE_ID.ButtonError);
				}
				else if (sponsorLevelup != null)
				{
					sponsorLevelup.OpenUI (result.item.sponsorData);
					// Setting this starts the slide in OnUpdate that reveals the panel.
					m_isOpenChild = true;
				}
			}
		}
		else if (setupSponsor != null)
		{
			// Reached when a child list returns a sponsor. It fills the slot remembered from the
			// first list and saves.
			setupSponsor.sponsor = result.item.sponsorData.sponsor;
			yield return StartCoroutine(SendToServer());
		}
    }

    public IEnumerator OnSponsorLevelup(SponsorLevelup.Result result)
    {
        // Nothing happens unless the chosen level is above the sponsor's current level.
        if (result.nLevelTo > result.sponsor.nLevel)
        {
            KTUIYesNo.Blocked confirm = new KTUIYesNo.Blocked();
            yield return StartCoroutine(confirm.YesNo(string.Format("【{0}】に\n投資を行います。\nよろしいですか？".Localize(), result.sponsor.sponsor.name)));
            if (!confirm.isYes)
            {
                yield break;
            }

            // Sends the sponsor id and the target level. The reply carries the updated sponsor
            // (sp) and the new credit total (cr).
            AsyncProcess data_general = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SponsorLevelup, NetworkReceiveData_SponsorLevelup>(new NetworkSendData_SponsorLevelup(result.sponsor.sponsor.id, result.nLevelTo)));

            yield return data_general.WaitEnd();
            if (data_general.isSuccess)
            {
                AsyncProcess_ResultData_Network<NetworkReceiveData_SponsorLevelup> data = data_general.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_SponsorLevelup>;
                if (data != null && data.recieveData != null)
                {
                    // Credit changes with the investment, so the top bar is refreshed after
                    // storing it.
                    GameData.Instance.sponsorData.RecieveData_List(data.recieveData.sp);
                    GameData.Instance.selfData.nCredit = data.recieveData.cr;
                    if (CommonTopBar.Instance != null)
                    {
                        CommonTopBar.Instance.Refresh();
                    }

                    sponsorSelect.UpdateListItem(null);
                    sponsorLevelup.UpdateUI();

                    KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
                    yield return StartCoroutine(msg.Message(string.Format("【{0}】のレベルが\n{1}に上がりました。".Localize(), result.sponsor.sponsor.name, data.recieveData.sp.lv)));

                    // Closes the panel once the new level reaches the maximum, since no further
                    // investment is possible.
                    if(data.recieveData.sp.lv >= result.sponsor.sponsor.nMaxLevel)
                    {
                        m_isOpenChild = false;
                    }

                    // Level changes alter the total returned by GetTotalSalary, so the label and
                    // the icon position are recomputed.
                    UpdateSalaryTotal();
                    sponsorSelect.UpdateList();
                    sponsorSelect.UpdateEnableStatus();
                }
            }
            else
            {
                GameController.Instance.SceneReply_Error_GotoTitle(data_general.m_nErrorCode);
            }
        }
    }

    /// <summary>
    /// Sends the current sponsor setting together with nStone (0 for an ordinary change). Reply
    /// data is applied whenever sp is present, before isSuccess is checked. Success refreshes the
    /// list items and marks result. Failure goes to the title.
    /// </summary>
    private IEnumerator SendToServer(int nStone = 0, Async_Result result = null)
    {
        AsyncProcess data_general = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SetSponsorSetting, NetworkReceiveData_SetSponsorSetting>(new NetworkSendData_SetSponsorSetting(nStone)));

        yield return data_general.WaitEnd();
        AsyncProcess_ResultData_Network<NetworkReceiveData_SetSponsorSetting> data = data_general.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_SetSponsorSetting>;
        if (data != null && data.recieveData != null && data.recieveData.sp != null)
        {
            GameData.Instance.sponsorData.RecieveData(data.recieveData.sp);

            if (data.recieveData.gd != null)
            {
                GameData.Instance.RecieveData(data.recieveData.gd);
            }

            // A negative st leaves the stone count and the top bar untouched.
            if (data.recieveData.st >= 0)
            {
                GameData.Instance.selfData.nStone = data.recieveData.st;
                if (CommonTopBar.Instance != null)
                {
                    CommonTopBar.Instance.Refresh();
                }
            }
        }

        if (data_general.isSuccess)
        {
            sponsorSelect.UpdateListItem(null);

            if (result != null)
            {
                result.isSuccess = true;
            }
        }
        else
        {
            GameController.Instance.SceneReply_Error_GotoTitle(data_general.m_nErrorCode);
        }
    }

	/// <summary>
	/// Parts are joined with "\t" before Localize, so each mode's whole text is a single
	/// localization key.
	/// </summary>
	public override string GetHelpMessage()
	{
		if (isLevelup)
		{
			return ("スポンサーを選択すると、投資ができます。"
				+ "\t"
				+ "投資することでレベルが上がり、支援金や特典が増加します。").Localize()
			;
		}

		return ("スポンサーとパートナー契約を行います。"
			+ "\t"
			+ "契約すると一定期間契約を解除できない企業もあります。"
			+ "\t").Localize()
		;
	}
}
