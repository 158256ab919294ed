/*
 * Coroutines for the home screen that show newly opened content and check whether a sortie may go
 * ahead. Each ShowNewContents_* coroutine creates a popup or effect prefab, passes it its data and
 * yields until the popup's component reports that it is finished or closed. Each Confirm*
 * coroutine writes its answer into a ConfirmResult, and most of them loop until the condition
 * holds or the player declines. Purchases go through shop payment dialogs, whose choice comes back
 * in a KTUIYesNo.Blocked. Energy recovery is coordinated through m_isSelectingRecoveryItem, and
 * the item and cost checks wait on m_isShopBillingWait, which only other code can clear.
 */
using System.Collections;
using UnityEngine;

public partial class HomeMain : CameraBase
{
    /// <summary>
    /// Plays the dungeon-clear highlight. It centers the map on the category's position, runs the
    /// clear effect until it reports isFinish, then destroys the effect and calls TimeClear on the
    /// shop data.
    /// </summary>
    IEnumerator ShowNewContents_DungeonClear(ConstDungeonCategory category, WorldType eWorldType)
    {
        // Does nothing unless eWorldType equals what ConvAuto returns for WorldType.Auto. A
        // mismatch skips the centering, the effect and the TimeClear call.
        if (WorldTypeExtension.ConvAuto(WorldType.Auto) != eWorldType) yield break;

        // まずはマップを中央に持っていく
        mapRenderer.RequestCenter(new Vector2(category.nPosX, category.nPosY), Mathf.Max(m_fZoomScale, mapRenderer.scale), true);

        // 魔境を丸で囲む
        GameObject objEffect = (GameObject)Instantiate(prefabDungeonClearEffect);
        // The object is created with no parent, so its local position is also its world position.
        objEffect.transform.localPosition = new Vector3(0, 0, 10);

        HomeDungeonClearEffect script = objEffect.GetComponent<HomeDungeonClearEffect>();
        // category is set after Instantiate has returned, so the effect's Awake cannot see it.
        // Only code that runs later, such as Start or Update, gets the category.
        script.category = category;
        while (!script.isFinish) yield return null;

        // The effect is destroyed only after it reports isFinish itself, so the clear animation is
        // never cut short here.
        Destroy(objEffect);

        // 実行後はコンテナのTimeClearを初期化しておく
        GameData.Instance.shopData.TimeClear();
    }

    /// <summary>
    /// Shows the search-open popup for nID and yields every frame until the player closes it.
    /// </summary>
    IEnumerator ShowNewContents_SearchOpen(int nID)
    {
        GameObject objNew = (GameObject)GameObject.Instantiate(prefabShowNewSearch);
        objNew.transform.localPosition = new Vector3(0, 0, 10);

        // A missing component only skips Set. The wait loop below still reads isClosed from
        // script.
        Home_ShowNewSearch script = objNew.GetComponent<Home_ShowNewSearch>();
        if(script != null)
        {
            script.Set(nID);
        }

        objNew.Open();

        while (!script.isClosed) yield return null;
    }

    /// <summary>
    /// Uses the same popup prefab as ShowNewContents_SearchOpen, but calls UpdateTextStartSearch
    /// after Set, so the text update runs on a popup that already holds the ID.
    /// </summary>
    IEnumerator ShowNewContents_StartSearchOpen(int nID)
    {
        GameObject objNew = (GameObject)GameObject.Instantiate(prefabShowNewSearch);
        objNew.transform.localPosition = new Vector3(0, 0, 10);

        Home_ShowNewSearch script = objNew.GetComponent<Home_ShowNewSearch>();
        if (script != null)
        {
            script.Set(nID);
            script.UpdateTextStartSearch();
        }

        objNew.Open();

        while (!script.isClosed) yield return null;
    }

    /// <summary>
    /// Reuses the search popup with a fixed ID of 609, then switches its text with
    /// UpdateTextNewUserKakinItem. The flow is otherwise the same as the other search popups.
    /// </summary>
    IEnumerator ShowNewContents_NewUserKakinItem()
    {
        GameObject objNew = (GameObject)GameObject.Instantiate(prefabShowNewSearch);
        objNew.transform.localPosition = new Vector3(0, 0, 10);

        Home_ShowNewSearch script = objNew.GetComponent<Home_ShowNewSearch>();
        if (script != null)
        {
            script.Set(609);
            script.UpdateTextNewUserKakinItem();
        }

        objNew.Open();

        while (!script.isClosed) yield return null;
    }

    /// <summary>
    /// Unlike the other popups, this one is parented to this object. Assigning transform.parent
    /// keeps the world transform, so the local position and scale are then set explicitly to z 1
    /// and unit scale.
    /// </summary>
    IEnumerator ShowNewContents_Sponsor(SponsorDataOne sponsor)
    {
        GameObject objNew = (GameObject)GameObject.Instantiate(prefabShowNewSponsor);
        objNew.transform.parent = transform;
        objNew.transform.localPosition = new Vector3(0, 0, 1);
        objNew.transform.localScale = Vector3.one;

        Home_ShowNewSponsor script = objNew.GetComponent<Home_ShowNewSponsor>();
        if (script != null)
        {
            script.Set(sponsor);
        }

        objNew.Open();

        while (!script.isClosed) yield return null;
    }

    /// <summary>
    /// Shows the power-buff popup for the given data, and ends only after the player closes it.
    /// </summary>
    IEnumerator ShowNewContents_PowerBuff(PowerBuffOpenData powerBuffData)
    {
        GameObject objNew = (GameObject)GameObject.Instantiate(prefabShowNewPowerBuff);
        objNew.transform.localPosition = new Vector3(0, 0, 10);

        Home_ShowNewPowerBuff script = objNew.GetComponent<Home_ShowNewPowerBuff>();
        if (script != null)
        {
            script.Set(powerBuffData);
        }

        objNew.Open();

        while (!script.isClosed) yield return null;
    }

    /// <summary>
    /// Shows the emergency-report button and plays its intro animation with a sound. It waits until
    /// the animation loops, then shows a blocking notice and refreshes the common menu.
    /// </summary>
    IEnumerator ShowNewContents_EmergencyReport()
	{
        buttonEmergencyReport.gameObject.SetActive(true);

		// Destroys any animation left over from an earlier call, so at most one instance lives
		// under objEmergencyReportParent.
		if(m_objEmergencyAnime!=null)
		{
			Destroy(m_objEmergencyAnime);
			m_objEmergencyAnime=null;
		}

		m_objEmergencyAnime = (GameObject)Instantiate(objectEmergencyReportAnime);
		m_objEmergencyAnime.ToChildObject(objEmergencyReportParent);
		m_objEmergencyAnime.transform.localPosition = Vector3.zero;
		m_objEmergencyAnime.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);

		// The effect component is added at runtime. Its isLooping flag, polled below, marks the
		// point where the notice may appear.
		EffectSpriteStudio script = m_objEmergencyAnime.AddComponent<EffectSpriteStudio>();
		script.nSortingLayerOffset = 100;
		SoundManager.Instance.PlaySE( seEmergency, 1.0f );

		while(!script.isLooping)
			yield return null;

        // m_isEmergencyAnime is cleared before the notice opens. This happens as soon as the intro
        // has reached its loop.
        m_isEmergencyAnime = false;
        KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
        yield return StartCoroutine(msg.Message(string.Format("緊急報告が発生しています！\n攻略に参加して、さまざまな\n報酬を入手しましょう！".Localize()), null, false));
        // The menu is refreshed only after the player dismisses the notice.
        CommonMenu.Instance.Refresh();
    }

    /// <summary>
    /// Asks for a stone-paid retry, but only when the selected event is a daily dungeon and
    /// nDailyDungeonClear is above zero. In all other cases it returns at once and leaves result
    /// untouched.
    /// </summary>
    public IEnumerator ConfirmDaily(ConfirmResult result)
    {
        if (cSelectedEvent != null && cSelectedEvent.dungeonType == EventDungeonDataOne.DungeonType.Daily && GameData.Instance.selfData.nDailyDungeonClear > 0)
        {
            int nStone = 3;
            KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
            string strTop = string.Format("デイリーダンジョンに再挑戦しますか？".Localize());
            string strButtom = string.Format("貴石{0}個でデイリーダンジョンに再挑戦可能です。".Localize(), nStone);
            string strTopBuy = string.Format("デイリーダンジョンに再挑戦するには貴石が{0}個必要です。".Localize(), nStone);
            string strButtomBuy = "貴石を購入しますか？".Localize();
            // The window gets two text pairs and the stone count. The player's choice arrives in
            // yesNo through resultReciever, and it is polled until isSelect is set.
            ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNoOther(strTop, strButtom, strTopBuy, strButtomBuy, nStone, gameObject);
            yesNoWindow.resultReciever = yesNo;
            while (!yesNo.isSelect) yield return null;

            // Only a refusal writes to result, setting isOK to false. Accepting leaves isOK at
            // whatever value the caller gave it.
            if (!yesNo.isYes)
            {
                result.isOK = false;
                yield break;
            }
        }
    }

    /// <summary>
    /// Loops until the current energy covers nEnergy (isOK true) or the player gives up. Each pass
    /// offers recovery items or a video ad when either is available, and the stone payment
    /// otherwise. After any recovery the loop re-checks the energy.
    /// </summary>
    public IEnumerator ConfirmEnergy(int nEnergy, ConfirmResult result)
    {
        while (true)
        {
            // A cost above the energy limit can never be met, so the coroutine shows a message and
            // ends without setting isOK.
            if (nEnergy > GameData.Instance.selfData.nEnergyLimit)
            {
                // 消費霊力が霊力上限を超えています。
                KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
                yield return StartCoroutine(msg.Message(string.Format("消費する霊力が上限を超えています。出撃できません。\n消費霊力 {0} ／ 現在の霊力上限 {1}".Localize(), nEnergy, GameData.Instance.selfData.nEnergyLimit), null, false));
                yield break;
            }
            if (GameData.Instance.selfData.nEnergy >= nEnergy)
            {
                result.isOK = true;
                yield break;
            }

            KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
            if (prefabRecoverSelect != null)
            {
                // The item and video dialog is offered when the player owns recovery items or
                // video ads are active. When the recover prefab is missing, the stone offer below
                // is used directly.
                if (GameData.Instance.consumableData.GetRecoverItems().Length > 0 || NoahVideoAdsHandler201X.IsNoahVideoAdsActive)
                {
                    if (!NoahVideoAdsHandler201X.IsNoahVideoAdsActive)
                    {
                        yield return StartCoroutine(yesNo.YesNo("霊力が不足しています。\n貴石やアイテムを用いて\n霊力を回復しますか？", null, KTUIYesNo.ButtonID.Yes));
                    }
                    else
                    {
                        // Remaining views for today are the daily maximum minus the views already
                        // watched. For example, 5 − 2 = 3.
                        int nLeftPlayCount = GameData.Instance.serverDefineData.video_ads_max_day_count - GameData.Instance.selfData.nVideoAdsWatchCount;
                        yield return StartCoroutine(yesNo.YesNoRecover("霊力が不足しています。\n貴石やアイテムを用いて\n霊力を回復しますか？", "広告動画視聴", string.Format("霊力{0}回復".Localize(), GameData.Instance.serverDefineData.video_ads_get_energy), string.Format("(本日 あと{0}回)".Localize(), nLeftPlayCount), null, KTUIYesNo.ButtonID.Yes));
                    }

                    if (yesNo.isYes)
                    {
                        GameObject recoverSelect = (GameObject)Instantiate(prefabRecoverSelect);
                        if (recoverSelect)
                        {
                            m_isSelectingRecoveryItem = true;
                            RecoverSelectMain script = recoverSelect.GetComponent<RecoverSelectMain>();
                            // The static nNeedEnergy is set before the selector opens, because
                            // OnSelectRecoverItem reads it to work out how many items to use.
                            RecoverSelectMain.nNeedEnergy = nEnergy;
                            script.objectReciever = gameObject;
                            recoverSelect.Open();
                            // The wait ends when OnCancelSelectRecoverItem, a declined dialog in
                            // OnSelectRecoverItem, or a successful OnEnergyRecover clears the
                            // flag. continue then re-checks the energy.
                            while (m_isSelectingRecoveryItem)
                                yield return null;
                            continue;
                        }
                    }
                    else if (yesNo.isOther)
                    {
                        KTUIYesNo.Blocked yesNoRecover = new KTUIYesNo.Blocked();
                        yield return StartCoroutine(yesNoRecover.YesNo(string.Format("動画を視聴して\n霊力を{0}回復します。\n\n霊力 {1}⇒{2}\n\nよろしいですか？".Localize(), GameData.Instance.serverDefineData.video_ads_get_energy, GameData.Instance.selfData.nEnergy, GameData.Instance.selfData.nEnergy + GameData.Instance.serverDefineData.video_ads_get_energy), null, KTUIYesNo.ButtonID.Yes));
                        if (yesNoRecover.isYes)
                        {
                            NoahVideoAdsHandler201X.Blocked videoAds = new NoahVideoAdsHandler201X.Blocked();
                            string strError = null;
                            // ShowRewardVideo may fail with strError still null. In that case no
                            // message is shown and the loop simply runs again.
                            if (videoAds.ShowRewardVideo(out strError))
                            {
                                yield return StartCoroutine(videoAds.IsVideoEnd());
                                // Energy is granted only when the video handler allows the reward,
                                // through the video path of OnEnergyRecover.
                                if (videoAds.canSendReward)
                                    yield return StartCoroutine(OnEnergyRecover(0, 1, true));
                            }
                            else if (strError != null)
                            {
                                KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
                                yield return StartCoroutine(msg.Message(strError.Localize(), null, false));
                            }
                            // The loop repeats even when the video failed, so the dialog comes
                            // back until the energy is enough or the player declines.
                            continue;
                        }
                    }
                    // Reached when the player declines the item/video dialog or the video
                    // confirmation. It leaves the loop without the stone offer and without setting
                    // isOK.
                    break;
                }
            }

            int nStone = 5;
            // The needed-energy line appears only when nEnergy is positive. The preview adds the
            // full energy limit to the current energy. For example, current 10 and limit 120 show
            // 10⇒130.
            string strTop = string.Format("霊力が不足しています。\n貴石{0}個で霊力を回復できます。\n\n\n{1}霊力 {2}⇒{3}".Localize(), nStone, nEnergy <= 0 ? string.Empty : string.Format("必要霊力 {0}\n", nEnergy), GameData.Instance.selfData.nEnergy, GameData.Instance.selfData.nEnergy + GameData.Instance.selfData.nEnergyLimit);
            string strButtom = string.Format("回復しますか？".Localize());
            string strTopBuy = string.Format("霊力が不足しています。霊力を回復するには貴石が{0}個必要です。".Localize(), nStone);
            string strButtomBuy = "貴石を購入しますか？".Localize();
            ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNoOther(strTop, strButtom, strTopBuy, strButtomBuy, nStone, gameObject);
            yesNoWindow.resultReciever = yesNo;
            while (!yesNo.isSelect) yield return null;

            if (!yesNo.isYes)
            {
                break;
            }

            // After a stone recovery the loop runs again, so the energy check decides whether isOK
            // becomes true.
            yield return StartCoroutine(OnEnergyRecover(0, 1, false));
        }
    }

    /// <summary>
    /// Handles the player's pick in the recovery selector. An item with nID 99999 means a video ad,
    /// any other item is a consumable, and no item means paying stones. Confirming runs the
    /// recovery. Declining clears m_isSelectingRecoveryItem so that ConfirmEnergy stops waiting.
    /// </summary>
    public IEnumerator OnSelectRecoverItem(SelectDlgBase<RecoverSelectItem, ConsumableData>.Result result)
    {
        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
        int nItemID = 0;
        int nUseNum = 1;
        bool bIsVideoAds = false;

        if (result.item != null && result.item.nID == 99999)
        {
            bIsVideoAds = true;
            yield return StartCoroutine(yesNo.YesNo(string.Format("動画を視聴して\n霊力を{0}回復します。\n\n霊力 {1}⇒{2}\n\nよろしいですか？".Localize(), GameData.Instance.serverDefineData.video_ads_get_energy, GameData.Instance.selfData.nEnergy, GameData.Instance.selfData.nEnergy + GameData.Instance.serverDefineData.video_ads_get_energy), null, KTUIYesNo.ButtonID.Yes));
        }
        else if (result.item != null)
        {
            nItemID = result.item.nID;
            ConstConsumablesData itemData = ConstData.Instance.consumablesData[nItemID];
            int nValue = 0;
            switch (itemData.eUseEffect)
            {
                case ConstConsumablesUseData.UseEffect.RecoverFix:
                    nValue = itemData.nUseParam;
                    break;
                case ConstConsumablesUseData.UseEffect.RecoverPercent:
                    // A percentage item restores its share of the energy limit, rounded up. For
                    // example, a 25% item with a limit of 150 gives 37.5, which becomes 38.
                    nValue = Mathf.CeilToInt(itemData.nUseParam / 100f * GameData.Instance.selfData.nEnergyLimit);
                    break;
            }
            // Items with any other use effect give 0. The coroutine then ends without a dialog and
            // without touching m_isSelectingRecoveryItem.
            if (nValue <= 0) yield break;

            if (RecoverSelectMain.nNeedEnergy > 0)
            {
                // Uses just enough items to reach the needed energy, capped at the number owned.
                // For example, need 50, current 20 and value 12 give 30 / 12 = 2.5, rounded up to
                // 3; owning only 2 caps it at 2.
                nUseNum = Mathf.CeilToInt((float)(RecoverSelectMain.nNeedEnergy - GameData.Instance.selfData.nEnergy) / (float)nValue);
                if (nUseNum > GameData.Instance.consumableData.GetConsumableCount(nItemID))
                    nUseNum = GameData.Instance.consumableData.GetConsumableCount(nItemID);
            }

            // The preview shows the total restored, nValue × nUseNum, and adds the needed-energy
            // line only when nNeedEnergy is positive.
            yield return StartCoroutine(yesNo.YesNo(string.Format("{0}を{1}個使って\n霊力を{2}回復します。\n\n{3}霊力 {4}⇒{5}\n\nよろしいですか？".Localize(), itemData.name, nUseNum, nValue * nUseNum, RecoverSelectMain.nNeedEnergy <= 0 ? string.Empty : string.Format("必要霊力 {0}\n", RecoverSelectMain.nNeedEnergy), GameData.Instance.selfData.nEnergy, GameData.Instance.selfData.nEnergy + nValue * nUseNum), null, KTUIYesNo.ButtonID.Yes));
        }
        else
        {
            int nStone = 5;
            // The stone path previews current energy plus the full energy limit, the same amount
            // ConfirmEnergy's own stone offer shows.
            string strTop = string.Format("貴石{0}個で霊力を回復できます。\n\n\n{1}\n霊力 {2}⇒{3}".Localize(), nStone, RecoverSelectMain.nNeedEnergy <= 0 ? string.Empty : string.Format("必要霊力 {0}", RecoverSelectMain.nNeedEnergy), GameData.Instance.selfData.nEnergy, GameData.Instance.selfData.nEnergy + GameData.Instance.selfData.nEnergyLimit);
            string strButtom = string.Format("回復しますか？".Localize());
            string strTopBuy = string.Format("霊力を回復するには\n貴石が{0}個必要です。".Localize(), nStone);
            string strButtomBuy = "貴石を購入しますか？".Localize();
            ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNoOther(strTop, strButtom, strTopBuy, strButtomBuy, nStone, gameObject);
            yesNoWindow.resultReciever = yesNo;
            while (!yesNo.isSelect) yield return null;
        }

        if (yesNo.isYes)
        {
            if (!bIsVideoAds)
            {
                // Item or stone recovery. nItemID is still 0 on the stone path, so the request
                // carries no item.
                yield return StartCoroutine(OnEnergyRecover(nItemID, nUseNum, false));
            }
            else
            {
                NoahVideoAdsHandler201X.Blocked videoAds = new NoahVideoAdsHandler201X.Blocked();
                string strError = null;
                if (videoAds.ShowRewardVideo(out strError))
                {
                    yield return StartCoroutine(videoAds.IsVideoEnd());
                    if (videoAds.canSendReward)
                        yield return StartCoroutine(OnEnergyRecover(0, 1, true));
                }
                else if (strError != null)
                {
                    KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
                    yield return StartCoroutine(msg.Message(strError.Localize(), null, false));
                }
            }
        }
        else
        {
            // Declining only ends the selector wait. It does not change energy, and
            // ConfirmEnergy's next pass asks again.
            m_isSelectingRecoveryItem = false;
        }
    }

    /// <summary>
    /// Called when the selector is cancelled. Clearing the flag lets ConfirmEnergy leave its wait
    /// and re-run its checks.
    /// </summary>
    public void OnCancelSelectRecoverItem()
    {
        m_isSelectingRecoveryItem = false;
    }

    /// <summary>
    /// Passes when the total item count is within nItemLimit. Otherwise it shows the limit window:
    /// cancelling fails, the other choice leaves for the shop scene, and the remaining choice
    /// offers to buy the first shop item whose nKind is 2. A confirmed purchase then waits for
    /// billing and re-checks the count.
    /// </summary>
    public IEnumerator ConfirmEquipItemNum(ConfirmResult result)
    {
        while (true)
        {
            if (GameData.Instance.selfData.GetTotalItemCount() <= GameData.Instance.selfData.nItemLimit)
            {
                result.isOK = true;
                yield break;
            }

            KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

            LimitBreakWindow.Blocked playerLimitBreak = new LimitBreakWindow.Blocked();
            yield return StartCoroutine(playerLimitBreak.LimitBreakWindow(LimitBreakWindow.E_KIND.eEquip));
            // An eSelect of 0 is treated as a cancel, and the check fails.
            if (playerLimitBreak.eSelect == 0)
            {
                result.isOK = false;
                yield break;
            }
            if (playerLimitBreak.eSelect == LimitBreakWindow.Blocked.E_SELECT.eOther)
            {
                // During assault formation, isHome_SelectedEnabled is cleared before the scene
                // change to the shop.
                if(GameWorkData.Instance.isAssaultFormation)
                    GameWorkData.Instance.isHome_SelectedEnabled = false;
                GameController.Instance.SceneReply_GoShop();
                result.isOK = false;
                yield break;
            }

            ConstShopItemData ShopItem = null;
            foreach (ConstShopItemData tempdata in GameData.Instance.shopData.GetShopItemList())
            {
                if (tempdata != null && tempdata.nKind == 2)
                {
                    ShopItem = tempdata;
                    break;
                }
            }

            // No matching shop item means the limit cannot be raised here, so the check fails.
            if (ShopItem == null)
            {
                result.isOK = false;
                yield break;
            }
            ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNo(ShopData.E_PAYMENT_TYPE.SHOP_ITEM, ShopItem, gameObject);
            yesNoWindow.resultReciever = yesNo;
            while (!yesNo.isSelect)
                yield return null;

            // isOK is reset first so that a refusal leaves it false. A confirmed purchase sets it
            // true again just below.
            result.isOK = false;

            if (!yesNo.isYes)
                break;

            result.isOK = yesNo.isYes;
            m_isShopBillingWait = yesNo.isYes;

            // m_isShopBillingWait is only set here. The loop resumes once other code clears it,
            // and the next pass re-checks the count.
            while (m_isShopBillingWait)
                yield return null;
        }
    }

    /// <summary>
    /// Same flow as ConfirmEquipItemNum, but the limit window is opened with E_KIND.eItem.
    /// </summary>
    public IEnumerator ConfirmItemNum(ConfirmResult result)
    {
        while (true)
        {
            if (GameData.Instance.selfData.GetTotalItemCount() <= GameData.Instance.selfData.nItemLimit)
            {
                result.isOK = true;
                yield break;
            }

            KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

            LimitBreakWindow.Blocked playerLimitBreak = new LimitBreakWindow.Blocked();
            yield return StartCoroutine(playerLimitBreak.LimitBreakWindow(LimitBreakWindow.E_KIND.eItem));
            if (playerLimitBreak.eSelect == 0)
            {
                result.isOK = false;
                yield break;
            }
            if (playerLimitBreak.eSelect == LimitBreakWindow.Blocked.E_SELECT.eOther)
            {
                if (GameWorkData.Instance.isAssaultFormation)
                    GameWorkData.Instance.isHome_SelectedEnabled = false;
                GameController.Instance.SceneReply_GoShop();
                result.isOK = false;
                yield break;
            }

            ConstShopItemData ShopItem = null;
            foreach (ConstShopItemData tempdata in GameData.Instance.shopData.GetShopItemList())
            {
                if (tempdata != null && tempdata.nKind == 2)
                {
                    ShopItem = tempdata;
                    break;
                }
            }

            if (ShopItem == null)
            {
                result.isOK = false;
                yield break;
            }
            ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNo(ShopData.E_PAYMENT_TYPE.SHOP_ITEM, ShopItem, gameObject);
            yesNoWindow.resultReciever = yesNo;
            while (!yesNo.isSelect)
                yield return null;

            result.isOK = false;

            if (!yesNo.isYes)
                break;

            result.isOK = yesNo.isYes;
            m_isShopBillingWait = yesNo.isYes;

            while (m_isShopBillingWait)
                yield return null;
        }
    }


    /// <summary>
    /// Checks each usable formation's total cost against nMaxCost. If one is over, it offers the
    /// limit window: the other choice jumps to the formation setup scene, and the remaining choice
    /// offers buying a cost expansion. After a purchase completes, the check runs again.
    /// </summary>
    public IEnumerator ConfirmCost(ConfirmResult result, bool isCheckEventFormation, bool isCheckForceEventFormation)
    {
        while (true)
        {
            bool bCostOK = true;
            int i;

            //いかだ合戦の編成チェック
            bool bTempEventFormation = GameWorkData.Instance.isEventFormation;
            // The caller's event-formation flags are applied only for the summing loop and
            // restored before any dialog yields. This keeps the earlier values in place while the
            // windows are open.
            GameWorkData.Instance.isEventFormation = isCheckEventFormation;
            bool bTempForceEventFormation = GameWorkData.Instance.isForceEventFormation;
            GameWorkData.Instance.isForceEventFormation = isCheckForceEventFormation;
            for (i = 0; i < GameData.Instance.FormationUsableCount; i++)
            {
                // When checking the event formation, slots whose index 20 + i is locked by the
                // event data are skipped.
                if (isCheckEventFormation && GameData.Instance.eventWorkData != null && GameData.Instance.eventWorkData.IsLockedFormation(20 + i)) continue;
                int nCost = 0;
                // A formation's cost is the sum of its valid members plus its valid sub-members.
                // For example, 10 + 12 + 15 + 8 = 45 against a max of 40 fails, and the first
                // failing slot stops the scan.
                foreach (FormationDataPlayer player in OtherExtension.ValidList(GameData.Instance.GetFormationData(i).formation))
                {
                    nCost += player.player.nCost;
                }

                foreach (PlayerData player in GameData.Instance.GetFormationData(i).subMemberValidList())
                {
                    nCost += player.nCost;
                }

                if (nCost > GameData.Instance.selfData.nMaxCost)
                {
                    bCostOK = false;
                    break;
                }
            }
            GameWorkData.Instance.isEventFormation = bTempEventFormation;
            GameWorkData.Instance.isForceEventFormation = bTempForceEventFormation;
            if (bCostOK)
            {
                result.isOK = true;
                yield break;
            }


            KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

            LimitBreakWindow.Blocked playerLimitBreak = new LimitBreakWindow.Blocked();
            yield return StartCoroutine(playerLimitBreak.LimitBreakWindow(LimitBreakWindow.E_KIND.eCost));
            if (playerLimitBreak.eSelect == 0)
            {
                result.isOK = false;
                yield break;
            }
            if (playerLimitBreak.eSelect == LimitBreakWindow.Blocked.E_SELECT.eOther)
            {
                // For the formation-scene jump, the caller's flags are set and left in place, not
                // restored, before the scene request.
                GameWorkData.Instance.isEventFormation = isCheckEventFormation;
                GameWorkData.Instance.isForceEventFormation = isCheckForceEventFormation;
                if (GameWorkData.Instance.isAssaultFormation)
                    GameWorkData.Instance.isHome_SelectedEnabled = false;
                GameController.Instance.SceneReply_SetupCorps_Formation();
                result.isOK = false;
                yield break;
            }

            ConstShopItemData ShopItem = null;
            // For each shop item in list order, the tiers are tried from 0 to 3. The item is taken
            // if its nKind matches a tier that is not yet expanded. For example, with tier 0 done
            // and tier 1 open, the first item with nKind 6 is chosen and items with nKind 5 are
            // passed over.
            foreach (ConstShopItemData tempdata in GameData.Instance.shopData.GetShopItemList())
            {
                if (GameData.Instance.selfData.IsCostExpand(0) == false && tempdata != null && tempdata.nKind == 5)
                {
                    ShopItem = tempdata;
                    break;
                }
                if (GameData.Instance.selfData.IsCostExpand(1) == false && tempdata != null && tempdata.nKind == 6)
                {
                    ShopItem = tempdata;
                    break;
                }
                if (GameData.Instance.selfData.IsCostExpand(2) == false && tempdata != null && tempdata.nKind == 10)
                {
                    ShopItem = tempdata;
                    break;
                }
                if (GameData.Instance.selfData.IsCostExpand(3) == false && tempdata != null && tempdata.nKind == 11)
                {
                    ShopItem = tempdata;
                    break;
                }
            }

            if (ShopItem == null)
            {
                result.isOK = false;
                yield break;
            }
            ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNo(ShopData.E_PAYMENT_TYPE.SHOP_ITEM, ShopItem, gameObject);
            yesNoWindow.resultReciever = yesNo;
            while (!yesNo.isSelect)
                yield return null;

            result.isOK = false;

            if (!yesNo.isYes)
                break;

            result.isOK = yesNo.isYes;
            m_isShopBillingWait = yesNo.isYes;

            while (m_isShopBillingWait) yield return null;
        }
    }

    /// <summary>
    /// Opens the charge window and yields until that coroutine finishes.
    /// </summary>
    IEnumerator OnShopCharge()
    {
        ShopChargeMain.Blocked shopCharge = new ShopChargeMain.Blocked();

        yield return StartCoroutine(shopCharge.ChargeWindow());
    }

    /// <summary>
    /// Sends the energy-recovery request with the item, count and video flag, tagged as coming from
    /// home, and waits for the reply. On success it loads the returned data into GameData, reports
    /// the ad-plugin event when no item was used, shows a confirmation and clears
    /// m_isSelectingRecoveryItem. On failure it shows an error and leaves the flag set.
    /// </summary>
    IEnumerator OnEnergyRecover(int nItemID = 0, int nUseNum = 1, bool IsVideoAds = false)
    {
        AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_RecoverEnergy, NetworkRecieveData_RecoverEnergy>(new NetworkSendData_RecoverEnergy(nItemID, nUseNum, IsVideoAds, VideoAdsFrom.FromHome)));
        yield return asyncProcess.WaitEnd();

        if (asyncProcess.isSuccess)
        {
            AsyncProcess_ResultData_Network<NetworkRecieveData_RecoverEnergy> data = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_RecoverEnergy>;
            // The local energy values used by the confirm loops change only through this received
            // data, so ConfirmEnergy's re-check sees the new total.
            GameData.Instance.RecieveData(data.recieveData.gd);
            if (nItemID == 0)
                GameController.AdPluginDoEvent(GameController.AdPluginActionKey.RecoverEnergy, string.Empty, 0, null);

            KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
            yield return StartCoroutine(msg.Message(string.Format("霊力を回復しました。".Localize()), null, false));
            m_isSelectingRecoveryItem = false;
        }
        else
        {
            KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();
            yield return StartCoroutine(msg.Message(string.Format("サーバーとの通信に失敗しました。".Localize()), null, false));
        }
    }

    /// <summary>
    /// 報酬に関わるイベントを抽出
    /// </summary>
    IEnumerable GetEmergencyReportDungeonDetailList()
    {
        // Lazily yields the dungeon details listed in row Type + 1 of the emergency-report table,
        // skipping IDs of zero or less. For example, Type 0 with IDs {3, 0, 7} yields the details
        // for 3 and 7. It yields nothing when there is no report data.
        if (GameData.Instance.emergencyReportData != null)
        {
            int nTypeIndex = GameData.Instance.emergencyReportData.Type + 1;
            for (int n = 0; n < ConstData.Instance.dungeonEmergencyReport[nTypeIndex].nDungeon.Length; n++)
            {
                int nDungeonID = ConstData.Instance.dungeonEmergencyReport[nTypeIndex].nDungeon[n];

                if (nDungeonID > 0)
                {
                    yield return ConstData.Instance.dungeonDetail[nDungeonID];
                }
            }
        }
    }

    /// <summary>
    /// Plays the transition effect, toggles the saved world type between Normal and Hell, then
    /// plays the effect's End animation and releases the input block. Any world type other than
    /// Normal becomes Normal.
    /// </summary>
    IEnumerator SwitchExtraEffect()
    {
        ResourceManager<GameObject, GameObject>.ResourceReadAsync loadFade = SpriteEffect2Reader.Instance.Get("ss_ui_common_enact_03_boundary_rush_control");
        // The effect resource loads asynchronously, and it is polled each frame until the load
        // finishes.
        while (!loadFade.IsFinish())
            yield return null;
        GameObject objFade = (GameObject)Instantiate(loadFade.resource);
        objFade.ToChildObject(effectParent);
        objFade.SetLayerChildAll(effectParent, 0);
        objFade.transform.localPosition = new Vector3(0, 0, 1);
        objFade.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        EffectSpriteStudio ssEffect = objFade.AddComponent<EffectSpriteStudio>();
        SoundManager.Instance.PlaySE(SE_ID.Jingle_Sortie, 1.0f);

        while (!ssEffect.isLooping)
            yield return null;

        // シーン切り替え
        ClientUserData.Instance.eWorldType = (ClientUserData.Instance.eWorldType == WorldType.Normal) ? WorldType.Hell : WorldType.Normal;
        // The toggled world type is saved right away, before the ending animation starts.
        ClientUserData.Instance.Save();
        // Three empty yields let three frames pass after the switch before the End animation is
        // played.
        yield return null;
        yield return null;
        yield return null;

        // シーンの演出終わるまで再生
        ssEffect.Play(EffectSpriteStudio.AnimationType.End);
        // Releases the input block held for the OtherEffect reason. This coroutine never sets that
        // block itself.
        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.OtherEffect);
    }

    /// <summary>
    /// 共闘イベントのボスポイント取得確認
    /// </summary>
    /// <returns></returns>
    public IEnumerator CoopEventBossPointGet()
    {
        // Reads the pending boss reward and zeroes it before the message opens, so the same reward
        // is not announced again on a later call.
        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
        yesNo = new KTUIYesNo.Blocked();
        int nBossReward = GameWorkData.Instance.dataCoopEvent.nBossReward;
        GameWorkData.Instance.dataCoopEvent.nBossReward = 0;
        yield return StartCoroutine(yesNo.Message(string.Format("超級討伐報酬\n\n永楽銭{0}\nを獲得しました！".Localize(), nBossReward.ToString()), null , false));
    }

    /// <summary>
    /// Clears the home work data with true and closes the overlay UI, in that order.
    /// </summary>
    public void CoopEventEndEvent()
    {
        GameWorkData.Instance.ClearHomeData(true);
        CloseOverlayUI();
    }


    /// <summary>
    /// While a script is running, the help text leaves out the second, Event-related sentence.
    /// </summary>
    public override string GetHelpMessage()
    {
        if(ScriptController.Instance.IsRunScript())
            return "出撃する魔境を地図から選択してください。".Localize();
        else
            return "出撃する魔境を地図から選択してください。\t「Event」からは、期間限定ダンジョンに挑戦できます。\t".Localize();
    }
}
