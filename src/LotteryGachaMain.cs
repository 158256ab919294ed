/*
 * Runs the lottery draw screen for the currently selected lottery, which is read from GameWorkData
 * throughout. OnStart calls SetResourceType first, which picks the currency or consumable that
 * pays for draws and stores the owned amount on the selected data. The button, resource and
 * holdings refreshes that follow it read those results. Each frame, OnUpdate sets the title once,
 * swaps the banner and lays out the term dates when the banner sprite changes, and keeps item
 * icons current. A draw goes from OnPushButton through CheckCaution, which may loop in
 * ConfirmItemNum around a shop purchase that PurchaseSuccess releases, then through yes/no prompts
 * and into Send, which posts the request and moves to the result scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LotteryGachaMain : SceneMainBase
{
	/// <summary>
	/// Upper bound for the multi-draw count; RefreshGachaButton applies the same value as the
	/// literal 10.
	/// </summary>
	public const int MAX_LOTTERYGACHA_MULTI_COUNT = 10;
	/// <summary>
	/// Lower bound for the multi-draw count, so the multi button never offers fewer than two draws;
	/// RefreshGachaButton uses the literal 2.
	/// </summary>
	public const int MIN_LOTTERYGACHA_MULTI_COUNT = 2;

	/// <summary>
	/// Index 0 is the single-draw button and index 1 the multi-draw button, as RefreshGachaButton
	/// and RefreshEnableGachaButton use them.
	/// </summary>
	public LotteryGachaMain.LotteryGachaButton[] cLotteryGachaButton = new LotteryGachaMain.LotteryGachaButton[2];
	public GameObject objHaveGiftBase;
	public GameObject objHaveGiftParam;
	public GameObject objHaveGiftMax;
	public GameObject objHavePlayerBase;
	public GameObject objHavePlayerParam;
	public GameObject objHavePlayerMax;
	public GameObject objHaveItemBase;
	public GameObject objHaveItemParam;
	public GameObject objHaveItemMax;
	public GameObject objDetailButton;

	public GameObject objButtonGachaBase;

	public GameObject objResourceCreditBase;
	public GameObject objResourceCreditParam;
	public GameObject objResourceFriendPointBase;
	public GameObject objResourceFriendPointParam;
	public GameObject objResourceEmployTicketBase;
	public GameObject objResourceEmployTicketParam;
	public GameObject objResourceCoopBase;
	public GameObject objResourceCoopParam;
	public GameObject objResourceItemBase;
	public GameObject objResourceItemIcon;
	public GameObject objResourceItemParam;

	public GameObject objBannerSprite;

	public LotteryGachaMain.LotteryGachaTermDate cLotteryGachaTermDate = new LotteryGachaMain.LotteryGachaTermDate();

	/// <summary>
	/// Draw count for the multi button, recalculated by RefreshGachaButton from owned and needed
	/// amounts and passed to CheckCaution by "TenButton".
	/// </summary>
	public int nMultiGachaCount = 2;

	/// <summary>
	/// Set once the menu title has been replaced by the lottery name, so OnUpdate does it only a
	/// single time.
	/// </summary>
	private bool bTitleChangeText;

	/// <summary>
	/// Icons indexed by resource kind in enum order (credit 0, friend point 1, employ ticket 2,
	/// coop point 3); consumables take their icon from ItemIconReader instead.
	/// </summary>
	public Sprite[] spriteResouse;

	/// <summary>
	/// Stays at the _NUM sentinel until SetResourceType matches a known kind; with the sentinel the
	/// name is empty, the icon null and no resource panel is shown.
	/// </summary>
	private LotteryGachaMain.ELotteryGachaResourceKind eResourceKind = LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResource_NUM;

	/// <summary>
	/// Set while a shop purchase started from ConfirmItemNum is pending; only PurchaseSuccess
	/// clears it and ends that wait.
	/// </summary>
	private bool m_isShopBillingWait;

	protected override void OnAwake()
	{
		base.OnAwake();
		// Both checks report an error and send the game back to the title when no usable lottery
		// selection exists, since every later method dereferences the selected data.
		if (!GameWorkData.Instance.dataLotteryGacha.isValid())
		{
			GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.UNKNOWN, true);
		}
		if (GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData() == null)
		{
			GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.UNKNOWN, true);
		}
		this.Hook_HelpMessage();
	}

	protected override void OnStart()
	{
		base.OnStart();
		// Re-enables input that was blocked for the scene switch.
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
		// Must run before the refreshes below, because it sets eResourceKind and the owned amount
		// that they read.
		this.SetResourceType();
		this.RefreshGachaButton();
		this.RefreshResourceParam();
		this.RefreshHaveParam();
		this.objDetailButton.SetActive(true);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		// The title is replaced only when the lottery has a name, and then only once.
		if (GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().sGachaName.Length > 0 && !this.bTitleChangeText)
		{
			this.bTitleChangeText = true;
			this.objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText.ChangeText(GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().sGachaName);
		}
		// The banner sprite is requested every frame, and the sprite renderer is only updated when
		// the returned sprite differs, so the term dates are laid out again only on a change.
		Sprite resource = BannerImageReader.Instance.Get(GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nBannerID, true).resource;
		GameObject objBanner = this.objBannerSprite;
		if (objBanner != null)
		{
			SpriteRenderer spriteRenderer = objBanner.GetComponent<SpriteRenderer>();
			if (resource != spriteRenderer.sprite)
			{
				spriteRenderer.sprite = resource;
				this.cLotteryGachaTermDate.objTermParent.SetActive(true);
				this.UpdateDateTerm(GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().dStartDate.Display, GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().dEndDate.Display);
			}
		}
		// Runs every frame so a consumable icon is applied as soon as ItemIconReader returns a
		// sprite.
		this.RefreshResourceIconItem();
	}

	/// <summary>
	/// Button names arrive from the UI; "OnceButton" draws once and "TenButton" draws
	/// nMultiGachaCount times, despite its name.
	/// </summary>
	public void OnPushButton(string name)
	{
		if (name == "Back")
		{
			GameController.Instance.SceneReply_LotteryGacha_Cancel();
		}
		else if (name == "OnceButton")
		{
			base.StartCoroutine(this.CheckCaution(GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nID, 1));
		}
		else if (name == "TenButton")
		{
			base.StartCoroutine(this.CheckCaution(GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nID, this.nMultiGachaCount));
		}
		else if (name == "DetailButton")
		{
			this.WebViewDetail();
		}
	}

	/// <summary>
	/// Runs the checks before a draw: general expansion check, item-limit handling, enough
	/// currency, the player's confirmation, a gift-box warning, then Send. Any failed or declined
	/// step ends the coroutine without sending.
	/// </summary>
	public IEnumerator CheckCaution(int nID, int nNum)
	{
		LotteryGachaMain.ConfirmResult result = new LotteryGachaMain.ConfirmResult();
		GameController.Instance.ResetCheckGeneralExpandCheck();
		// ConfirmResult is a shared object because an iterator method cannot take out or ref
		// parameters, so ConfirmItemNum reports through it.
		result.isOK = GameController.Instance.GeneralExpandCheck();
		if (result.isOK)
		{
			yield return base.StartCoroutine(this.ConfirmItemNum(result, 0));
		}
		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
		if (result.isOK)
		{
			// Cost is the per-draw amount times the count; with 5 per draw and 3 draws, at least
			// 15 must be owned. If fewer are owned, nothing is shown and no draw happens.
			if (GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nHaveItemNum >= GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nNeedItemNum * nNum)
			{
				yield return base.StartCoroutine(yesNo.YesNo(string.Format("報酬の抽選を行います。\n\n{0}{1}\nで{2}回、抽選を行いますか？\n(現在の所持数：{3})".Localize(), new object[]
				{
					this.GetResourceName(),
					GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nNeedItemNum * nNum,
					nNum,
					GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nHaveItemNum
				}), null, KTUIYesNo.ButtonID.Yes));
				if (yesNo.isYes)
				{
					// Each draw can add a gift. With 95 gifts and 10 draws, 95 + 10 = 105 exceeds
					// 100, so a second prompt warns that older gifts may be removed.
					int nGiftCount = GameData.Instance.giftData.GetGiftNum(null);
					if (nGiftCount + nNum > 100)
					{
						// The same Blocked object is reused, so its answer replaces the first one;
						// when no warning is shown, isYes still holds the first prompt's yes.
						yield return base.StartCoroutine(yesNo.YesNo(string.Format("ギフトBOXの空枠が\n少なくなっています。\n結果次第では、\nギフト数が{0}を超え\n古いものから削除される可能性があります。\n\n抽選を行いますか？".Localize(), 100.ToString()), null, KTUIYesNo.ButtonID.Yes));
					}
					if (yesNo.isYes)
					{
						yield return base.StartCoroutine(this.Send(nID, nNum));
					}
				}
			}
		}
		yield break;
	}

	public void PurchaseSuccess()
	{
		this.m_isShopBillingWait = false;
	}

	/// <summary>
	/// Loops while the total item count exceeds nItemLimit, unless nStack is non-zero, which
	/// accepts immediately. Each pass offers the limit-break window. Declining fails, and the other
	/// choice leaves for the shop and fails. Otherwise it buys the first shop item of kind 2, waits
	/// for PurchaseSuccess, and rechecks the count on the next pass.
	/// </summary>
	public IEnumerator ConfirmItemNum(LotteryGachaMain.ConfirmResult result, int nStack)
	{
		while (true)
		{
			// The only exit that sets isOK to true is reaching this check with the count within
			// the limit (or nStack non-zero).
			if (nStack != 0 || GameData.Instance.selfData.GetTotalItemCount() <= GameData.Instance.selfData.nItemLimit)
			{
				result.isOK = true;
				yield break;
			}
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			LimitBreakWindow.Blocked playerLimitBreak = new LimitBreakWindow.Blocked();
			yield return base.StartCoroutine(playerLimitBreak.LimitBreakWindow(LimitBreakWindow.E_KIND.eItem, null));
			if (playerLimitBreak.eSelect == LimitBreakWindow.Blocked.E_SELECT.eNo)
			{
				result.isOK = false;
				break;
			}
			if (playerLimitBreak.eSelect == LimitBreakWindow.Blocked.E_SELECT.eOther)
			{
				GameController.Instance.SceneReply_GoShop();
				result.isOK = false;
				break;
			}
			ConstShopItemData ShopItem = null;
			// Takes the first non-null entry whose nKind is 2; when none exists the check fails
			// instead of opening a payment dialog.
			foreach (ConstShopItemData constShopItemData in GameData.Instance.shopData.GetShopItemList())
			{
				if (constShopItemData != null && constShopItemData.nKind == 2)
				{
					ShopItem = constShopItemData;
					break;
				}
			}
			if (ShopItem == null)
			{
				result.isOK = false;
				break;
			}
			ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNo(ShopData.E_PAYMENT_TYPE.SHOP_ITEM, ShopItem, base.gameObject, null);
			yesNoWindow.resultReciever = yesNo;
			// Polls each frame until the payment dialog reports a selection through the Blocked
			// receiver.
			while (!yesNo.isSelect)
			{
				yield return null;
			}
			// Cleared first so that a declined payment leaves the result false when the loop
			// exits.
			result.isOK = false;
			if (!yesNo.isYes)
			{
				break;
			}
			result.isOK = yesNo.isYes;
			this.m_isShopBillingWait = yesNo.isYes;
			// Waits with no timeout; it ends only when PurchaseSuccess is called, after which the
			// loop re-checks the item count.
			while (this.m_isShopBillingWait)
			{
				yield return null;
			}
		}
		yield break;
	}

	/// <summary>
	/// Sends the lottery id and draw count over the network. On success it merges the returned game
	/// data, updates the owned amount from the response's cp field, stores the rewards for the
	/// result scene, and switches to it. On failure it returns to the title with the request's
	/// error code.
	/// </summary>
	public IEnumerator Send(int nID, int nNum)
	{
		AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_LotteryGacha, NetworkReceiveData_LotteryGacha>(new NetworkSendData_LotteryGacha(nID, nNum)));
		yield return asyncProcess.WaitEnd();
		if (asyncProcess.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkReceiveData_LotteryGacha> result = asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_LotteryGacha>;
			GameData.Instance.RecieveData(result.recieveData.gd);
			GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().RecieveHaveItemNum(result.recieveData.cp);
			GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.ReceiveLotteryGachaData = result.recieveData.rw;
			GameController.Instance.SceneReply_GoLotteryGachaResult();
		}
		else
		{
			GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
		}
		yield break;
	}

	private void RefreshGachaButton()
	{
		// Returns before dividing by the per-draw cost when it is zero or negative, leaving the
		// button labels and enabled states as they were.
		if (GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nNeedItemNum <= 0)
		{
			return;
		}
		// The affordable count, clamped to 2..10. Examples: 37 owned at 5 each gives 7; 100 owned
		// gives 20, capped at 10; 3 owned gives 0, raised to 2, and then the 10 required disables
		// the button.
		this.nMultiGachaCount = Mathf.Min(10, GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nHaveItemNum / GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nNeedItemNum);
		this.nMultiGachaCount = Mathf.Max(this.nMultiGachaCount, 2);
		GameObject objText = this.cLotteryGachaButton[0].objResourceNeedNum;
		string text = GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nNeedItemNum.ToString("N0");
		objText.ChangeText(text);
		objText = this.cLotteryGachaButton[1].objGachaNum;
		text = this.nMultiGachaCount.ToString() + "回".Localize();
		objText.ChangeText(text);
		objText = this.cLotteryGachaButton[1].objResourceNeedNum;
		text = (this.nMultiGachaCount * GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nNeedItemNum).ToString("N0");
		objText.ChangeText(text);
		// GetResourceIcon returns null for consumables, so their button icons are left for
		// RefreshResourceIconItem.
		Sprite resourceIcon = this.GetResourceIcon();
		LotteryGachaMain.LotteryGachaButton[] aButton = this.cLotteryGachaButton;
		for (int i = 0; i < aButton.Length; i++)
		{
			LotteryGachaMain.LotteryGachaButton lotteryGachaButton = aButton[i];
			SpriteRenderer spriteRenderer = lotteryGachaButton.objResourceIcon.GetComponent<SpriteRenderer>();
			if (resourceIcon != null && resourceIcon != spriteRenderer.sprite)
			{
				spriteRenderer.sprite = resourceIcon;
			}
		}
		// Each button is enabled only when the owned amount covers that button's total cost.
		this.RefreshEnableGachaButton(0, GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nNeedItemNum);
		this.RefreshEnableGachaButton(1, this.nMultiGachaCount * GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nNeedItemNum);
	}

	/// <summary>
	/// Disables the button at nIndex when the owned amount is below nNeedNum and enables it
	/// otherwise; an equal amount counts as enough.
	/// </summary>
	private void RefreshEnableGachaButton(int nIndex, int nNeedNum)
	{
		if (GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nHaveItemNum < nNeedNum)
		{
			this.cLotteryGachaButton[nIndex].objButtonParent.GetComponent<KTUIButton>().disable = true;
		}
		else
		{
			this.cLotteryGachaButton[nIndex].objButtonParent.GetComponent<KTUIButton>().disable = false;
		}
	}

	private void SetResourceType()
	{
		// The selected data's kind and id are cast to gift enums. Kinds other than RESOURCE and
		// CONSUMABLE, and resource ids not listed, leave eResourceKind at the _NUM sentinel.
		switch ((GiftData.E_GIFT_TYPE)GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nResourceKind)
		{
		case GiftData.E_GIFT_TYPE.RESOURCE:
			switch ((GiftData.E_RESOURCE_TYPE)GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nResourceID)
			{
			case GiftData.E_RESOURCE_TYPE.CREDIT:
				this.eResourceKind = LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceCredit;
				// The owned amount comes from local player data and is written onto the selected
				// lottery data, where the buttons, prompts and displays read it.
				GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().RecieveHaveItemNum(GameData.Instance.selfData.nCredit);
				break;
			case GiftData.E_RESOURCE_TYPE.FRIEND_POINT:
				this.eResourceKind = LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceFriendPoint;
				GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().RecieveHaveItemNum(GameData.Instance.selfData.nFriendPoint);
				break;
			case GiftData.E_RESOURCE_TYPE.EMPLOY_TICKET:
				this.eResourceKind = LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceEmployTicket;
				GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().RecieveHaveItemNum(GameData.Instance.selfData.nEmployTicket);
				break;
			case GiftData.E_RESOURCE_TYPE.COOP_POINT:
				this.eResourceKind = LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceCoopPoint;
				// Unlike the other kinds, coop points do not reload the owned amount here, so the
				// value already held on the selected data is used.
				break;
			}
			break;
		case GiftData.E_GIFT_TYPE.CONSUMABLE:
		{
			this.eResourceKind = LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceItem;
			// For consumables, the resource id is the consumable id, and the owned amount is that
			// consumable's count.
			int consumableCount = GameData.Instance.consumableData.GetConsumableCount(GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nResourceID);
			GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().RecieveHaveItemNum(consumableCount);
			break;
		}
		}
	}

	/// <summary>
	/// Returns the localized currency label, or for consumables the constant data's item name;
	/// returns an empty string for the sentinel kind or a missing consumable entry.
	/// </summary>
	private string GetResourceName()
	{
		LotteryGachaMain.ELotteryGachaResourceKind eLotteryGachaResourceKind = this.eResourceKind;
		switch (eLotteryGachaResourceKind)
		{
		case LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceCredit:
			return "クレジット".Localize();
		case LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceFriendPoint:
			return "支援ポイント".Localize();
		case LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceEmployTicket:
			return "勾玉".Localize();
		case LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceCoopPoint:
			return "永楽銭".Localize();
		case LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceItem:
		{
			ConstConsumablesData constConsumablesData = ConstData.Instance.consumablesData[GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nResourceID];
			if (constConsumablesData != null)
			{
				return constConsumablesData.name;
			}
			break;
		}
		}
		return string.Empty;
	}

	/// <summary>
	/// Maps the four currency kinds to spriteResouse entries 0..3, so that array needs at least
	/// four entries; consumables and the sentinel return null.
	/// </summary>
	private Sprite GetResourceIcon()
	{
		switch (this.eResourceKind)
		{
		case LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceCredit:
			return this.spriteResouse[0];
		case LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceFriendPoint:
			return this.spriteResouse[1];
		case LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceEmployTicket:
			return this.spriteResouse[2];
		case LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceCoopPoint:
			return this.spriteResouse[3];
		}
		return null;
	}

	/// <summary>
	/// Only for consumable-paid lotteries: looks up the icon by the consumable's nKind, then
	/// applies it to the header icon and both button icons, changing each renderer only when its
	/// sprite differs.
	/// </summary>
	private void RefreshResourceIconItem()
	{
		if (this.eResourceKind == LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceItem)
		{
			ConstConsumablesData constConsumablesData = ConstData.Instance.consumablesData[GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nResourceID];
			if (constConsumablesData != null)
			{
				Sprite resource = ItemIconReader.Instance.GetSIcon(constConsumablesData.nKind).resource;
				if (resource != null)
				{
					if (this.objResourceItemIcon != null)
					{
						SpriteRenderer spriteRenderer = this.objResourceItemIcon.GetComponent<SpriteRenderer>();
						if (resource != spriteRenderer.sprite)
						{
							spriteRenderer.sprite = resource;
						}
					}
					LotteryGachaMain.LotteryGachaButton[] aButton = this.cLotteryGachaButton;
					for (int i = 0; i < aButton.Length; i++)
					{
						LotteryGachaMain.LotteryGachaButton lotteryGachaButton = aButton[i];
						SpriteRenderer spriteRenderer = lotteryGachaButton.objResourceIcon.GetComponent<SpriteRenderer>();
						if (resource != spriteRenderer.sprite)
						{
							spriteRenderer.sprite = resource;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Activates only the resource panel that matches eResourceKind; the other panels are left in
	/// their scene state.
	/// </summary>
	private void RefreshResourceParam()
	{
		switch (this.eResourceKind)
		{
		case LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceCredit:
			this.RefreshHaveCreditDisplay();
			break;
		case LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceFriendPoint:
			this.RefreshHaveFriendPointDisplay();
			break;
		case LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceEmployTicket:
			this.RefreshHaveEmployTicketDisplay();
			break;
		case LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceCoopPoint:
			this.RefreshHaveCoopPointDisplay();
			break;
		case LotteryGachaMain.ELotteryGachaResourceKind.ELotteryGachaResourceItem:
			this.RefreshHaveItemDisplay();
			break;
		}
	}

	private void RefreshHaveCreditDisplay()
	{
		this.objResourceCreditBase.SetActive(true);
		// "N0" adds group separators with no decimals, so 12345 shows as 12,345 (the separator
		// follows the current culture).
		string text = GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nHaveItemNum.ToString("N0");
		this.objResourceCreditParam.ChangeText(text);
	}

	private void RefreshHaveFriendPointDisplay()
	{
		this.objResourceFriendPointBase.SetActive(true);
		string text = GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nHaveItemNum.ToString("N0");
		this.objResourceFriendPointParam.ChangeText(text);
	}

	private void RefreshHaveEmployTicketDisplay()
	{
		this.objResourceEmployTicketBase.SetActive(true);
		string text = GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nHaveItemNum.ToString("N0");
		this.objResourceEmployTicketParam.ChangeText(text);
	}

	private void RefreshHaveCoopPointDisplay()
	{
		this.objResourceCoopBase.SetActive(true);
		string text = GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nHaveItemNum.ToString("N0");
		this.objResourceCoopParam.ChangeText(text);
	}

	private void RefreshHaveItemDisplay()
	{
		this.objResourceItemBase.SetActive(true);
		string text = GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nHaveItemNum.ToString("N0");
		this.objResourceItemParam.ChangeText(text);
	}

	/// <summary>
	/// Lays out the start and end of the term with digit sprites. Elements are first reset to their
	/// anchor positions, so repeated calls do not stack offsets. Each single-digit month or day
	/// then shifts the elements that come before it by 0.16 to the right.
	/// </summary>
	private void UpdateDateTerm(DateTime startTime, DateTime endTime)
	{
		// The start year is shown when the term starts in January or spans two years; the end year
		// is shown only when the years differ.
		bool isStartYear = startTime.Month == 1 || startTime.Year != endTime.Year;
		bool isEndYear = startTime.Year != endTime.Year;
		int nDigit = 0;
		int nLowDigit = 0;
		bool isShortStartMonth = startTime.Month / 10 <= 0;
		bool isShortStartDay = startTime.Day / 10 <= 0;
		bool isShortEndMonth = endTime.Month / 10 <= 0;
		bool isShortEndDay = endTime.Day / 10 <= 0;
		this.cLotteryGachaTermDate.objTitle.transform.localPosition = this.cLotteryGachaTermDate.objPosTitle0.transform.localPosition;
		// With both years shown the whole term is scaled to 0.8 and the title uses the third
		// anchor; with one year it uses the second anchor.
		if (isStartYear && isEndYear)
		{
			this.cLotteryGachaTermDate.objTermParent.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
			this.cLotteryGachaTermDate.objTitle.transform.localPosition = this.cLotteryGachaTermDate.objPosTitle2.transform.localPosition;
		}
		else if (isStartYear || isEndYear)
		{
			this.cLotteryGachaTermDate.objTitle.transform.localPosition = this.cLotteryGachaTermDate.objPosTitle1.transform.localPosition;
		}
		this.cLotteryGachaTermDate.objStartYear.transform.localPosition = this.cLotteryGachaTermDate.objposStartYear0.transform.localPosition;
		this.cLotteryGachaTermDate.objStartMonthDay.transform.localPosition = this.cLotteryGachaTermDate.objposStartMonthDay0.transform.localPosition;
		if (isEndYear)
		{
			this.cLotteryGachaTermDate.objStartYear.transform.localPosition = this.cLotteryGachaTermDate.objposStartYear1.transform.localPosition;
			this.cLotteryGachaTermDate.objStartMonthDay.transform.localPosition = this.cLotteryGachaTermDate.objposStartMonthDay1.transform.localPosition;
		}
		// Example: start 3/5 and end 3/20 in one year shift the title by 0.48, since the start
		// month, start day and end month are each one digit.
		float fPosX = this.cLotteryGachaTermDate.objTitle.transform.localPosition.x + ((!isShortStartMonth) ? 0f : 0.16f) + ((!isShortStartDay) ? 0f : 0.16f) + ((!isShortEndMonth) ? 0f : 0.16f) + ((!isShortEndDay) ? 0f : 0.16f);
		this.cLotteryGachaTermDate.objTitle.transform.localPosition = new Vector3(fPosX, this.cLotteryGachaTermDate.objTitle.transform.localPosition.y, this.cLotteryGachaTermDate.objTitle.transform.localPosition.z);
		fPosX = this.cLotteryGachaTermDate.objStartYear.transform.localPosition.x + ((!isShortStartMonth) ? 0f : 0.16f) + ((!isShortStartDay) ? 0f : 0.16f) + ((!isShortEndMonth) ? 0f : 0.16f) + ((!isShortEndDay) ? 0f : 0.16f);
		this.cLotteryGachaTermDate.objStartYear.transform.localPosition = new Vector3(fPosX, this.cLotteryGachaTermDate.objStartYear.transform.localPosition.y, this.cLotteryGachaTermDate.objStartYear.transform.localPosition.z);
		fPosX = this.cLotteryGachaTermDate.objStartMonthDay.transform.localPosition.x + ((!isShortStartDay) ? 0f : 0.16f) + ((!isShortEndMonth) ? 0f : 0.16f) + ((!isShortEndDay) ? 0f : 0.16f);
		this.cLotteryGachaTermDate.objStartMonthDay.transform.localPosition = new Vector3(fPosX, this.cLotteryGachaTermDate.objStartMonthDay.transform.localPosition.y, this.cLotteryGachaTermDate.objStartMonthDay.transform.localPosition.z);
		// The hyphen starts at the origin and moves left by 0.16 when the start day has one digit.
		this.cLotteryGachaTermDate.objHyphen.transform.localPosition = Vector3.zero;
		fPosX = this.cLotteryGachaTermDate.objHyphen.transform.localPosition.x - ((!isShortStartDay) ? 0f : 0.16f);
		this.cLotteryGachaTermDate.objHyphen.transform.localPosition = new Vector3(fPosX, this.cLotteryGachaTermDate.objHyphen.transform.localPosition.y, this.cLotteryGachaTermDate.objHyphen.transform.localPosition.z);
		this.cLotteryGachaTermDate.objEndYear.transform.localPosition = this.cLotteryGachaTermDate.objPosEndYear0.transform.localPosition;
		fPosX = this.cLotteryGachaTermDate.objEndYear.transform.localPosition.x + ((!isShortEndMonth) ? 0f : 0.16f) + ((!isShortEndDay) ? 0f : 0.16f);
		this.cLotteryGachaTermDate.objEndYear.transform.localPosition = new Vector3(fPosX, this.cLotteryGachaTermDate.objEndYear.transform.localPosition.y, this.cLotteryGachaTermDate.objEndYear.transform.localPosition.z);
		this.cLotteryGachaTermDate.objEndMonthDay.transform.localPosition = this.cLotteryGachaTermDate.objPosEndMonthDay0.transform.localPosition;
		fPosX = this.cLotteryGachaTermDate.objEndMonthDay.transform.localPosition.x + ((!isShortEndDay) ? 0f : 0.16f);
		this.cLotteryGachaTermDate.objEndMonthDay.transform.localPosition = new Vector3(fPosX, this.cLotteryGachaTermDate.objEndMonthDay.transform.localPosition.y, this.cLotteryGachaTermDate.objEndMonthDay.transform.localPosition.z);
		this.cLotteryGachaTermDate.objStartYear.SetActive(false);
		if (isStartYear)
		{
			this.cLotteryGachaTermDate.objStartYear.SetActive(true);
			// Example: for 2024 the ones digit is 4, and (2024 - 2000) / 10 gives 2 for the tens
			// sprite. A tens digit of 1 or less leaves the start tens sprite unchanged.
			nDigit = startTime.Year % 10;
			this.cLotteryGachaTermDate.objStartYearParam2.sprite = SpriteCorrecter.GetMBannerNumber(nDigit);
			nDigit = startTime.Year - 2000;
			nDigit /= 10;
			if (nDigit > 1)
			{
				this.cLotteryGachaTermDate.objStartYearParam1.sprite = SpriteCorrecter.GetMBannerNumber(nDigit);
			}
		}
		nDigit = startTime.Month / 10;
		nLowDigit = startTime.Month % 10;
		if (nDigit > 0)
		{
			this.cLotteryGachaTermDate.objStartMonthParam1.sprite = SpriteCorrecter.GetMBannerNumber(nDigit);
		}
		else
		{
			// A one-digit month clears the tens slot and draws the digit in the ones slot.
			this.cLotteryGachaTermDate.objStartMonthParam1.sprite = null;
		}
		this.cLotteryGachaTermDate.objStartMonthParam2.sprite = SpriteCorrecter.GetMBannerNumber(nLowDigit);
		nDigit = startTime.Day / 10;
		nLowDigit = startTime.Day % 10;
		// Days fill slots the other way round from months: a one-digit day goes in the first slot
		// and the second slot is cleared, so 7 shows as "7" and 17 as "1","7".
		this.cLotteryGachaTermDate.objStartDayParam1.sprite = ((nDigit > 0) ? SpriteCorrecter.GetMBannerNumber(nDigit) : SpriteCorrecter.GetMBannerNumber(nLowDigit));
		if (nDigit > 0)
		{
			this.cLotteryGachaTermDate.objStartDayParam2.sprite = SpriteCorrecter.GetMBannerNumber(nLowDigit);
		}
		else
		{
			this.cLotteryGachaTermDate.objStartDayParam2.sprite = null;
		}
		this.cLotteryGachaTermDate.objEndYear.SetActive(false);
		if (isEndYear)
		{
			this.cLotteryGachaTermDate.objEndYear.SetActive(true);
			nDigit = endTime.Year % 10;
			this.cLotteryGachaTermDate.objEndYearParam2.sprite = SpriteCorrecter.GetMBannerNumber(nDigit);
			nDigit = endTime.Year - 2000;
			nDigit /= 10;
			// Unlike the start year, the end year's tens sprite is always set, even when that
			// digit is 1 or less.
			this.cLotteryGachaTermDate.objEndYearParam1.sprite = SpriteCorrecter.GetMBannerNumber(nDigit);
		}
		nDigit = endTime.Month / 10;
		nLowDigit = endTime.Month % 10;
		if (nDigit > 0)
		{
			this.cLotteryGachaTermDate.objEndMonthParam1.sprite = SpriteCorrecter.GetMBannerNumber(nDigit);
		}
		else
		{
			this.cLotteryGachaTermDate.objEndMonthParam1.sprite = null;
		}
		this.cLotteryGachaTermDate.objEndMonthParam2.sprite = SpriteCorrecter.GetMBannerNumber(nLowDigit);
		nDigit = endTime.Day / 10;
		nLowDigit = endTime.Day % 10;
		this.cLotteryGachaTermDate.objEndDayParam1.sprite = ((nDigit > 0) ? SpriteCorrecter.GetMBannerNumber(nDigit) : SpriteCorrecter.GetMBannerNumber(nLowDigit));
		if (nDigit > 0)
		{
			this.cLotteryGachaTermDate.objEndDayParam2.sprite = SpriteCorrecter.GetMBannerNumber(nLowDigit);
		}
		else
		{
			this.cLotteryGachaTermDate.objEndDayParam2.sprite = null;
		}
		this.cLotteryGachaTermDate.objEndWeekParam1.sprite = SpriteCorrecter.GetMBannerWeek(endTime.DayOfWeek);
		// Hour and minute always use two sprites each, so 9:05 draws 0, 9, 0, 5.
		nDigit = endTime.Hour / 10;
		nLowDigit = endTime.Hour % 10;
		this.cLotteryGachaTermDate.objEndTimeParam1.sprite = SpriteCorrecter.GetMBannerNumber(nDigit);
		this.cLotteryGachaTermDate.objEndTimeParam2.sprite = SpriteCorrecter.GetMBannerNumber(nLowDigit);
		nDigit = endTime.Minute / 10;
		nLowDigit = endTime.Minute % 10;
		this.cLotteryGachaTermDate.objEndTimeParam3.sprite = SpriteCorrecter.GetMBannerNumber(nDigit);
		this.cLotteryGachaTermDate.objEndTimeParam4.sprite = SpriteCorrecter.GetMBannerNumber(nLowDigit);
	}

	/// <summary>
	/// Shows gift, character and item holdings against their limits. Gifts turn the warning color
	/// when they reach 100, while characters and items do so only when they exceed their limits.
	/// </summary>
	public void RefreshHaveParam()
	{
		int giftNum = GameData.Instance.giftData.GetGiftNum(null);
		this.objHaveGiftParam.ChangeText(giftNum.ToString());
		this.objHaveGiftMax.ChangeText(100.ToString());
		if (giftNum >= 100)
		{
			this.objHaveGiftParam.SetObjectColor(GameColor.MinusValue);
			this.objHaveGiftMax.SetObjectColor(GameColor.MinusValue);
		}
		else
		{
			this.objHaveGiftParam.SetObjectColor(GameColor.NormalText);
			this.objHaveGiftMax.SetObjectColor(GameColor.NormalText);
		}
		int nHaveNum = 0;
		int playerLimit = 0;
		nHaveNum = GameData.Instance.playerData.GetHavePlayerNum();
		playerLimit = GameData.Instance.selfData.nPlayerLimit;
		this.objHavePlayerParam.ChangeText(nHaveNum.ToString());
		if (nHaveNum > playerLimit)
		{
			this.objHavePlayerParam.SetObjectColor(GameColor.MinusValue);
		}
		else
		{
			this.objHavePlayerParam.SetObjectColor(GameColor.NormalText);
		}
		this.objHavePlayerMax.ChangeText(playerLimit.ToString());
		nHaveNum = GameData.Instance.selfData.GetTotalItemCount();
		int nItemLimit = GameData.Instance.selfData.nItemLimit;
		this.objHaveItemParam.ChangeText(nHaveNum.ToString());
		if (nHaveNum > nItemLimit)
		{
			this.objHaveItemParam.SetObjectColor(GameColor.MinusValue);
		}
		else
		{
			this.objHaveItemParam.SetObjectColor(GameColor.NormalText);
		}
		this.objHaveItemMax.ChangeText(nItemLimit.ToString());
	}

	public void WebViewDetail()
	{
		int nParam = 0;
		nParam = GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().nBannerID;
		// Opens the news web page for this lottery's banner id.
		WebViewWindow.Open(WebAddress.News(nParam, 0), base.gameObject, false);
	}

	public override string GetHelpMessage()
	{
		// When the lottery name is empty, the localized value of this default is returned
		// unchanged.
		string str = string.Empty.Localize();
		if (GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().sGachaName.Length > 0)
		{
			str = string.Format("{0}の抽選を行うことができます".Localize(), GameWorkData.Instance.dataLotteryGacha.GetSelectLotteryGachaData().sGachaName);
		}
		return str;
	}

	[Serializable]
	public class LotteryGachaButton
	{
		public GameObject objButtonParent;

		public GameObject objGachaNum;

		public GameObject objResourceIcon;

		public GameObject objResourceNeedNum;
	}

	[Serializable]
	public class LotteryGachaTermDate
	{
		public GameObject objTermParent;

		public GameObject objTitle;

		public GameObject objPosTitle0;

		public GameObject objPosTitle1;

		public GameObject objPosTitle2;

		public GameObject objStartYear;

		public GameObject objposStartYear0;

		public GameObject objposStartYear1;

		public GameObject objStartMonthDay;

		public GameObject objposStartMonthDay0;

		public GameObject objposStartMonthDay1;

		public GameObject objHyphen;

		public GameObject objPosEndYear0;

		public GameObject objEndYear;

		public GameObject objPosEndMonthDay0;

		public GameObject objEndMonthDay;

		public GameObject objEndWeek;

		public GameObject objEndTime;

		public GameObject objBottom;

		public SpriteRenderer objStartYearParam1;

		public SpriteRenderer objStartYearParam2;

		public SpriteRenderer objStartMonthParam1;

		public SpriteRenderer objStartMonthParam2;

		public SpriteRenderer objStartDayParam1;

		public SpriteRenderer objStartDayParam2;

		public SpriteRenderer objEndYearParam1;

		public SpriteRenderer objEndYearParam2;

		public SpriteRenderer objEndMonthParam1;

		public SpriteRenderer objEndMonthParam2;

		public SpriteRenderer objEndDayParam1;

		public SpriteRenderer objEndDayParam2;

		public SpriteRenderer objEndWeekParam1;

		public SpriteRenderer objEndTimeParam1;

		public SpriteRenderer objEndTimeParam2;

		public SpriteRenderer objEndTimeParam3;

		public SpriteRenderer objEndTimeParam4;
	}

	private enum ELotteryGachaButtonKind
	{
		ELotteryGachaButtonOnse,
		ELotteryGachaButtonMulti,
		ELotteryGachaButton_NUM
	}

	private enum ELotteryGachaResourceKind
	{
		ELotteryGachaResourceCredit,
		ELotteryGachaResourceFriendPoint,
		ELotteryGachaResourceEmployTicket,
		ELotteryGachaResourceCoopPoint,
		ELotteryGachaResourceItem,
		ELotteryGachaResource_NUM
	}

	/// <summary>
	/// A reference holder so that CheckCaution and ConfirmItemNum, both iterators, can pass a
	/// yes/no outcome between them.
	/// </summary>
	public class ConfirmResult
	{
		public bool isOK;
	}
}
