/*
 * Drives the purchase of shop items through the game server. The instance registers itself as a
 * static singleton in OnStart, so Instance is null before that runs. BuyShopItem starts
 * SendBuyBilling, which first works out a per-kind parameter and, for payment packs, may ask the
 * player to confirm a purchase made after a bonus change was announced. Then, for three payment
 * types only, it sends the purchase to the server, applies the returned game data and shows either
 * an error or a kind-specific success message. After a success message closes, objReceiver, if
 * set, is sent PurchaseSuccess.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>リスナー.</summary>
public class ShopEventListener : ExMonoBehaviour
{
	/// <summary>
	/// Holds the most recently started instance, which other code reaches through Instance.
	/// </summary>
	private static ShopEventListener __root;
	
	public static ShopEventListener Instance {
		get {
			return __root;
		}
	}
	
	public GameObject objReceiver{ get; set;}


	#region MonoBehaviour methods

	protected override void OnStart ()
	{
		base.OnStart ();

		__root = this;
		// objReceiver is cleared on start, so a caller has to set it after this runs to receive
		// PurchaseSuccess.
		objReceiver = null;
	}

	#endregion
	

	/// <summary>課金アイテムの購入予約</summary>
	/// <param name="type">課金アイテムの種類</param>
	/// <param name="itemData">課金商品</param>
	/// <param name="param">課金依存のパラメータ</param>
	public Coroutine BuyShopItem(ShopData.E_PAYMENT_TYPE type, ConstShopItemData itemData, int param = 0)
	{
		// A caller can yield on the returned Coroutine to resume only after the whole flow,
		// dialogs included, has finished.
		return StartCoroutine(SendBuyBilling(type, itemData, param));
	}
	
	
	/// <summary>アイテム制限レベルアップ要求を送る(ビリング割り当て後)</summary>
	/// <param name="type">購入パターンANDROIDとIOSはイベントが違うので.</param>
	public IEnumerator SendBuyBilling(ShopData.E_PAYMENT_TYPE type, ConstShopItemData itemData, int param)
	{
		// 通信用パラメータ.
		int nParam = 0;
		// nParam is filled only for the sponsor-slot kinds and stays 0 for all others. It is read
		// again after a successful purchase to choose the message wording.
		switch(itemData.nKind)
		{
		case (int)ConstShopItemData.E_KIND.SPONSOR_LIMIT_LEVEL_UP_1:
		case (int)ConstShopItemData.E_KIND.SPONSOR_LIMIT_LEVEL_UP_2:
		case (int)ConstShopItemData.E_KIND.SPONSOR_LIMIT_LEVEL_UP_3:
		{
			// スポンサー枠延長時はイベント判定しない.
			int nSponsorSlot = itemData.nKind - (int)ConstShopItemData.E_KIND.SPONSOR_LIMIT_LEVEL_UP_1;
			// The slot index is the kind's offset from SPONSOR_LIMIT_LEVEL_UP_1; for example, a
			// kind two above it reads index 2.
			nParam = GameData.Instance.selfData.anSponsorLimitExpireRemain[nSponsorSlot];
		}
			break;
		case (int)ConstShopItemData.E_KIND.PAYMENT_PACK:
		{
			// 課金パック購入時はイベント判定.
			int nPremiumType = itemData.nValue;

			// イベント状態.
			PremiumServiceSaleDataOne pss = GameWorkData.Instance.premiumServiceData.GetDataInNoteDate(nPremiumType);
			// The warning appears only between the note date and the start date, compared against
			// server time. With the note at 10:00 and the start at 12:00, a purchase at 11:00 asks
			// for confirmation and one at 12:00 does not.
			if (pss != null)
			{
				System.DateTime dtNote = pss.dtNoteDate.Display;
				System.DateTime dtStart = pss.dtStartDate.Display;
				if (dtNote <= NetworkDateTime.ServerTimeNow
				    && NetworkDateTime.ServerTimeNow < dtStart)
				{
					// 特典内容が変わってから押したら警告を出す.
					string noteMessage = string.Format("{0:D4}年{1:D2}月{2:D2}日 {3:D2}:{4:D2}より\n特典内容に変更があります。\n本当に購入してよろしいですか？".Localize(),
					                                   dtStart.Year, dtStart.Month, dtStart.Day, dtStart.Hour, dtStart.Minute);

					KTUIYesNo.Blocked dialog = new KTUIYesNo.Blocked();
					yield return StartCoroutine(dialog.YesNo(noteMessage, null, KTUIYesNo.ButtonID.Yes));

					if (dialog.isYes == false)
					{
						// Declining ends the coroutine before any server request, so nothing is
						// bought.
						yield break;
					}
				}
			}
		}
			break;
		}

		// Other payment types only run the checks above and send nothing.
		if( type == ShopData.E_PAYMENT_TYPE.SHOP_ITEM 
		   || type == ShopData.E_PAYMENT_TYPE.SPONSOR_REMOVE 
		   || type == ShopData.E_PAYMENT_TYPE.JOB_RESET)
		{
			// 課金データ送信
			AsyncProcess async_network = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_BuyBillingItem, NetworkRecieveData_BuyBillingItem>
			                                              (new NetworkSendData_BuyBillingItem(itemData.id, itemData.nValue, param)));
			yield return async_network.WaitEnd();
			if (async_network.isSuccess) {

				AsyncProcess_ResultData_Network<NetworkRecieveData_BuyBillingItem> result =
					async_network.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_BuyBillingItem>;
				GameData.Instance.RecieveData(result.recieveData.gd);

				// Game data from the response has already been applied, even when the result
				// carries an error code.
				if (result.recieveData.result != (int)E_ERROR.NONE) {
					
					string errMessage = "失敗しました。".Localize();
					// Only ITEMPACK_DATE_ERR has its own text; every other error code keeps the
					// generic failure message.
					switch((E_ERROR)result.recieveData.result) {
					case E_ERROR.ITEMPACK_DATE_ERR:
						errMessage = "販売期間外です。".Localize();
						break;
						
					}
					KTUIRoot.Message(errMessage, null, null, SE_ID.ButtonError);

				} else {
					
					// 購入成功
					string getMsg = string.Empty;
					
					bool longMsg = false;
					switch(itemData.nKind) {
					case (int)ConstShopItemData.E_KIND.PLAYER_LIMIT_LEVEL_UP:
						getMsg = string.Format("武将枠を拡張しました。\n（現在の武将枠上限：\u3000{0}人）".Localize(), GameData.Instance.selfData.nPlayerLimit);
						break;
					case (int)ConstShopItemData.E_KIND.ITEM_LIMIT_LEVEL_UP:
						getMsg = string.Format("所持品枠を拡張しました。\n（現在の所持品枠上限:\u3000{0}個）".Localize(), GameData.Instance.selfData.nItemLimit);
						break;
					case (int)ConstShopItemData.E_KIND.GIFT:
						// The gift count from the response is copied into ShopMain. The buy count
						// is written into the pack only when the response's pack id matches it.
						ShopMain.g_nMyGiftCount = result.recieveData.GiftCount;
						
						// バックアップ.
						ShopItemPackData pack_product = itemData as ShopItemPackData;
						if( pack_product.nPackID == result.recieveData.pack_id )
						{
							pack_product.nBuyCount = result.recieveData.buy_count;
						}

						getMsg = string.Format("{0}を購入しました。\nギフトを確認してください。".Localize(), itemData.name);
						break;
					case (int)ConstShopItemData.E_KIND.COST_LIMIT_LEVEL_UP:
					// COST_LIMIT_LEVEL_UP and the next kind value share one message and index
					// arCostLimitExpire by their offset, 0 or 1. The HEAVEN and SUPERHEAVEN kinds
					// below read the fixed entries 2 and 3.
					case (int)ConstShopItemData.E_KIND.COST_LIMIT_LEVEL_UP + 1:
						getMsg = string.Format("コスト上限を拡張しました。\n{0}まで有効です。".Localize(), GameData.Instance.selfData.arCostLimitExpire[itemData.nKind - (int)ConstShopItemData.E_KIND.COST_LIMIT_LEVEL_UP].ToJPTimeString());

						GameController.AdPluginDoEvent(GameController.AdPluginActionKey.CostExpand);
						break;
					case (int)ConstShopItemData.E_KIND.COST_LIMIT_LEVEL_UP_HEAVEN:
						getMsg = string.Format("コスト上限を拡張しました。\n{0}まで有効です。".Localize(), GameData.Instance.selfData.arCostLimitExpire[1 + 1].ToJPTimeString());

						GameController.AdPluginDoEvent(GameController.AdPluginActionKey.CostExpand);
						break;
					case (int)ConstShopItemData.E_KIND.COST_LIMIT_LEVEL_UP_SUPERHEAVEN:
						getMsg = string.Format("コスト上限を拡張しました。\n{0}まで有効です。".Localize(), GameData.Instance.selfData.arCostLimitExpire[2 + 1].ToJPTimeString());

						GameController.AdPluginDoEvent(GameController.AdPluginActionKey.CostExpand);
						break;
					case (int)ConstShopItemData.E_KIND.SPONSOR_LIMIT_LEVEL_UP_1:
					case (int)ConstShopItemData.E_KIND.SPONSOR_LIMIT_LEVEL_UP_2:
					case (int)ConstShopItemData.E_KIND.SPONSOR_LIMIT_LEVEL_UP_3:
					{
						int nSponsorSlot = itemData.nKind - (int)ConstShopItemData.E_KIND.SPONSOR_LIMIT_LEVEL_UP_1;
						// nParam, the remaining value read before the request, decides the
						// wording: above zero gives the extension text, and zero or below gives
						// the new-expansion text.
						if (nParam > 0) {
							getMsg = string.Format("スポンサー枠拡張の有効期限を延長しました。\n{0}まで有効です。".Localize(), GameData.Instance.selfData.arSponsorLimitExpire[nSponsorSlot].ToJPTimeString());
						} else {
							getMsg = string.Format("スポンサー枠を拡張しました。\n{0}まで有効です。".Localize(), GameData.Instance.selfData.arSponsorLimitExpire[nSponsorSlot].ToJPTimeString());
						}
					}
						break;
					case (int)ConstShopItemData.E_KIND.PAYMENT_PACK:
						getMsg = string.Format("{0}を購入しました。\n\n購入特典をギフトにお届けしました。ログイン特典は、次回のログインボーナス取得時にギフトにお届けします。".Localize(), itemData.name);
						longMsg = true;
						break;
					}

					// 成功メッセージ.
					KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
					// Kinds without a case above keep an empty message. longMsg is set only for
					// PAYMENT_PACK.
					yield return StartCoroutine(yesNo.Message(getMsg, null, longMsg));
					if (objReceiver != null) {
						// DontRequireReceiver lets the receiver have no PurchaseSuccess method
						// without raising an error.
						objReceiver.SendMessage("PurchaseSuccess", SendMessageOptions.DontRequireReceiver);
					}
				}
				
			} else {
				// 通信失敗
				GameController.Instance.SceneReply_Error_GotoTitle(async_network.m_nErrorCode, true);
			}
		}
	}
}
