/*
 * Confirmation dialog for buying an item pack with stones. OnStart uses CheckStone to set the
 * price and whether the player can afford it, flags a purchase that would push the gift count past
 * 100, builds the explain and warning texts, and relabels or disables the Decide button. Decide
 * either buys through ShopEventListener or, when stones are short, opens the charge window with
 * OpenPaymentAgain as its callback. Cancel notifies the receiver. itemData must be set before
 * OnStart, or the game takes the error-to-title path.
 */
using UnityEngine;

public class ShopItemPackYesNo : KTUIYesNo
{
	public ShopItemPackYesNo()
	{
		itemData = default(ShopItemPackData);
		strExplain = string.Empty;
		strWarning = string.Empty;
	}

	public override void OnPushButton(string name)
	{
		// With no pack data, button presses go to the base yes/no handling.
		if(itemData != null)
		{
			if(name == "Decide")
			{
				if(!hasEnoughStone)
				{
					// The charge window gets OpenPaymentAgain as its callback, and this dialog
					// exits straight away.
					KTUIRoot.ChargeWindow(OpenPaymentAgain);
					Exit();
				}
				else
				{
					ShopEventListener.Instance.BuyShopItem(ShopData.E_PAYMENT_TYPE.SHOP_ITEM, itemData);

					// resultReciever is optional; when it is present, isSelect marks that a choice
					// was made and isYes records which one.
					if(resultReciever != null)
					{
						resultReciever.isYes = true;
						resultReciever.isSelect = true;
					}

					Exit();
				}
			}
			else if(name == "Cancel")
			{
				recieveObject.SendMessage("PurchaseCanceled", SendMessageOptions.DontRequireReceiver);

				if(resultReciever != null)
				{
					resultReciever.isYes = false;
					resultReciever.isSelect = true;
				}

				Exit();
			}
		}
		else
		{
			base.OnPushButton(name);
		}
	}

	protected override void OnStart()
	{
		base.OnStart();
		if(itemData == null)
		{
			GameController.Instance.SceneReply_Error_GotoTitle(E_ERROR.UNKNOWN);
			return;
		}

		// Must run before GenerateMsgs, which reads hasEnoughStone and the nPriceStone set here.
		hasEnoughStone = CheckStone();

		// Example: 95 owned gifts plus a pack of 6 items gives 101, which is over 100, so Decide
		// is still shown but disabled.
		if(ShopMain.g_nMyGiftCount + itemData.nItemDataCount > 100)
		{
			bGiftCountOver = true;
		}

		GenerateMsgs();

		// メッセージをセットする
		objExplain.ChangeText(strExplain);
		objWarning.ChangeText(strWarning);

		// ボタンテキストをセットする
		if(bGiftCountOver)
		{
			gameObject.FindFromNameInChild("Decide").FindTextObject().ChangeText("決定".Localize());
			gameObject.FindFromNameInChild("Decide").GetComponent<KTUIButton>().disable = true;
		}
		else if(hasEnoughStone)
		{
			gameObject.FindFromNameInChild("Decide").FindTextObject().ChangeText("決定".Localize());
		}
		else
		{
			gameObject.FindFromNameInChild("Decide").FindTextObject().ChangeText("貴石購入".Localize());
		}

		// ボタンテキストをセットする
		gameObject.FindFromNameInChild("Cancel").FindTextObject().ChangeText("中止".Localize());

		// Points the shop listener's receiver at this dialog's receiver before any Decide press
		// can call BuyShopItem.
		ShopEventListener.Instance.objReceiver = this.recieveObject;
	}

	public GameObject objExplain;
	public GameObject objWarning;

	public ShopItemPackData itemData { get; set; }
	public string strExplain {get; set;}
	public string strWarning {get; set;}

	protected bool bGiftCountOver;
	protected int nPriceStone;

	/// <summary>
	/// 貴石が足りているか
	/// </summary>
	protected bool hasEnoughStone = true;

	protected bool bShowItemAsText = true;

	protected bool CheckStone()
	{
		// Example: nPrice 300 and nInitalPrice 150 with nBuyCount 0 gives 150; once nBuyCount is
		// 1, the price is 300 again. An nInitalPrice of 0 means there is no discount.
		nPriceStone = itemData.nPrice;

		// 購入初回のみ、ディスカウント価格で購入できる。
		if(itemData.nInitalPrice != 0 && itemData.nInitalPrice != itemData.nPrice && itemData.nBuyCount == 0)
			nPriceStone = itemData.nInitalPrice;

		// Paid-only packs are checked against the paid stone balance, and all other packs against
		// the overall balance.
		if(itemData.bPaidStoneOnly)
		{
			return GameData.Instance.selfData.nStonePay >= nPriceStone;
		}
		else
		{
			return GameData.Instance.selfData.nStone >= nPriceStone;
		}
	}

	protected void GenerateMsgs()
	{
		string stoneName = (itemData.bPaidStoneOnly == true ? "有償貴石" : "貴石");

		// Messages are built only for nKind 4; for any other kind, both strings keep whatever the
		// constructor or the caller set.
		if(itemData.nKind == 4)
		{
			if(bGiftCountOver)
			{
				strExplain = "購入するとギフトが\n上限を超えてしまいます。\n\n".Localize();
			}
			else if(hasEnoughStone)
			{
				strExplain = "購入すると、以下を入手します。\n\n".Localize();
			}
			else
			{
				strExplain = string.Format("購入には\n{0}が{1}個必要です。\n\n".Localize(), stoneName, nPriceStone);
			}

			// Each contained item adds one line, and TypeID picks the lookup table. Unknown types,
			// unknown currency IDs and null table entries add nothing. ItemData needs at least
			// nItemDataCount entries.
			if(bShowItemAsText)
			{
				for(int i = 0 ; i < itemData.nItemDataCount ; i++)
				{
					ItemPackItemData param = itemData.ItemData[i];
					switch(param.TypeID)
					{
						case 1:
							switch(param.ItemID)
							{
								case 1:
									strExplain += "クレジット ".Localize() + param.Num.ToString("N0") + "\n";
									break;
								case 2:
									strExplain += "貴石 ".Localize() + param.Num.ToString("N0") + "\n";
									break;
								case 3:
									strExplain += "支援ポイント ".Localize() + param.Num.ToString("N0") + "\n";
									break;
								case 4:
									strExplain += "名将紹介状 x ".Localize() + param.Num.ToString("N0") + "\n";
									break;
								case 5:
									strExplain += "勾玉 ".Localize() + param.Num.ToString("N0") + "\n";
									break;
								case 6:
									strExplain += "永楽銭 ".Localize() + param.Num.ToString("N0") + "\n";
									break;
							}
							break;
						case 2:
							ConstWeaponData weapon = ConstData.Instance.weaponData[param.ItemID];
							if(weapon != null)
							{
								strExplain += string.Format("{0} x {1}\n", weapon.name, param.Num);
							}
							break;
						case 3:
							ConstPlayerData bushou = ConstData.Instance.playerData[param.ItemID];
							if(bushou != null)
							{
								strExplain += string.Format("{0} x {1}\n", bushou.name, param.Num);
							}
							break;
						case 4:
							ConstConsumablesData consumable = ConstData.Instance.consumablesData[param.ItemID];
							if(consumable != null)
							{
								strExplain += string.Format("{0} x {1}\n", consumable.name, param.Num);
							}
							break;
						case 5:
							ConstSengokuEquipData equipment = ConstData.Instance.sengokuEquipData[param.ItemID];
							if(equipment != null)
							{
								strExplain += string.Format("{0} x {1}\n", equipment.name, param.Num);
							}
							break;
						case 8:
							ConstWarGodData warGod = ConstData.Instance.warGodData[param.ItemID];
							if(warGod != null)
							{
								strExplain += string.Format("{0} x {1}\n", warGod.name, param.Num);
							}
							break;
					}
				}
			}

			if(bGiftCountOver)
			{
				strWarning = "ギフトを整理してください。".Localize();
			}
			else if(hasEnoughStone)
			{
				// The balance shown here comes from the same stone pool that CheckStone compared
				// against.
				int owningStoneNum = (itemData.bPaidStoneOnly == true ? GameData.Instance.selfData.nStonePay : GameData.Instance.selfData.nStone);
				strWarning = string.Format("{0}{1}個で購入しますか？\n(現在の{2}所持数：{3})".Localize(), stoneName, nPriceStone, stoneName, owningStoneNum);
			}
			else
			{
				strWarning = "貴石を購入しますか？".Localize();
			}
		}
	}

	public virtual void OpenPaymentAgain()
	{
		// Reopens only if the balance now covers the price; otherwise nothing happens after
		// charging.
		if(CheckStone())
		{
			KTUIRoot.ItemPackYesNo(itemData, base.recieveObject);
		}
	}
}
