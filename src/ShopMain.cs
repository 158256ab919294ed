/*
 * Runs the shop hub scene. OnPushButton maps each button name to a scene change, sometimes after a
 * server request whose game data is first applied to GameData. CheckExpire refreshes player, shop,
 * sponsor and premium data when the shop data has expired. It then opens the credit shop, or for
 * the stone shop fetches the sale packs through SendGetSaleItemPack, which keeps up to 20 packs
 * with up to 20 items each in the static ItemPackList. Failed requests send the player to the
 * title screen with the error code, except the force-ticket exchange, which shows a message
 * instead. OnAddButton puts notice badges on the stone shop and sponsor buttons.
 */
using System.Collections;
using UnityEngine;

public class ShopMain : SceneMainBase
{
	/// <summary>
	/// Holds ShopItemPackData entries and is replaced by a new list on each successful sale-pack
	/// fetch.
	/// </summary>
	public static ArrayList ItemPackList;

	/// <summary>
	/// Gift count from the last successful sale-pack fetch.
	/// </summary>
	public static int g_nMyGiftCount;

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
	}

	protected override void OnStart()
	{
		base.OnStart();
		SoundManager.Instance.PlayBGM(BGM_PACK_ID.Home, float.MinValue);
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
	}

	/// <summary>
	/// Coroutine keyed on the button name, and unknown names do nothing. For the two shop buttons
	/// CheckExpire runs as a separate coroutine, so this one ends at once.
	/// </summary>
	public IEnumerator OnPushButton(string name)
	{
		if (name == "Back")
		{
			GameController.Instance.SceneReply_Shop_Cancel();
		}
		else if (name == "Button_ShopCredit")
		{
			StartCoroutine(CheckExpire(0));
		}
		else if (name == "Button_ShopStone")
		{
			StartCoroutine(CheckExpire(1));
		}
		else if (name == "Button_ShopSponsor")
		{
			// Sponsor data is fetched before the sponsor screen opens. If CheckUpdateData returns
			// true the coroutine ends with no scene change, and a failed request goes to the title
			// screen with its error code.
			AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetData_SponsorData, NetworkRecieveData_GetData>(new NetworkSendData_GetData_SponsorData()));
			yield return asyncProcess.WaitEnd();
			if (asyncProcess.isSuccess)
			{
				if (GameController.Instance.CheckUpdateData())
				{
					yield break;
				}
				object result = asyncProcess.GetResult(0);
				AsyncProcess_ResultData_Network<NetworkRecieveData_GetData> asyncProcess_ResultData_Network = result as AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>;
				GameData.Instance.RecieveData(asyncProcess_ResultData_Network.recieveData.gd);
			}
			else
			{
				GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
				yield break;
			}
			GameController.Instance.ChangeScene(GameController.GameScene.SetupSponsor);
		}
		else if (name == "Button_ShopSponsorLevelup")
		{
			// Same fetch and error handling as the sponsor button, then opens the sponsor level-up
			// screen.
			AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetData_SponsorData, NetworkRecieveData_GetData>(new NetworkSendData_GetData_SponsorData()));
			yield return asyncProcess.WaitEnd();
			if (asyncProcess.isSuccess)
			{
				if (GameController.Instance.CheckUpdateData())
				{
					yield break;
				}
				object result = asyncProcess.GetResult(0);
				AsyncProcess_ResultData_Network<NetworkRecieveData_GetData> asyncProcess_ResultData_Network = result as AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>;
				GameData.Instance.RecieveData(asyncProcess_ResultData_Network.recieveData.gd);
			}
			else
			{
				GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
				yield break;
			}
			GameController.Instance.ChangeScene(GameController.GameScene.SetupSponsorLevelup);
		}
		else if (name == "Button_ShopStrengthening")
		{
			GameController.Instance.SceneReply_GoShopStrengthening();
		}
		else if (name == "Button_ShopCustomize")
		{
			GameController.Instance.SceneReply_GoShopCustomize();
		}
		else if (name == "Button_ShopSell")
		{
			GameController.Instance.ChangeScene(GameController.GameScene.ShopSell);
		}
		else if (name == "Button_ItemList")
		{
			GameController.Instance.ChangeScene(GameController.GameScene.ItemList);
		}
		else if (name == "Button_ShopForceTicket")
		{
			// On success, the reply's game data and exchange list are applied only where present,
			// so a missing part keeps what was already there.
			AsyncProcess ap = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ForceEventTicketExchange, NetworkReceiveData_ForceEventTicketExchange>(new NetworkSendData_ForceEventTicketExchange(0, 1)));
			yield return ap.WaitEnd();
			if (ap.isSuccess)
			{
				AsyncProcess_ResultData_Network<NetworkReceiveData_ForceEventTicketExchange> asyncProcess_ResultData_Network2 = ap.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ForceEventTicketExchange>;
				if (asyncProcess_ResultData_Network2.recieveData.gd != null)
				{
					GameData.Instance.RecieveData(asyncProcess_ResultData_Network2.recieveData.gd);
				}
				if (asyncProcess_ResultData_Network2.recieveData.ed != null)
				{
					GameWorkData.Instance.forceTicketExchangeList = new ForceEventExchangeData[asyncProcess_ResultData_Network2.recieveData.ed.Length];
					GameWorkData.Instance.forceTicketExchangeList.RecieveData(asyncProcess_ResultData_Network2.recieveData.ed);
				}
			}
			// The check uses whatever list GameWorkData holds, so a list loaded on an earlier
			// visit still opens the screen even if this request failed.
			if (GameWorkData.Instance.forceTicketExchangeList != null && GameWorkData.Instance.forceTicketExchangeList.Length > 0)
			{
				GameController.Instance.ChangeScene(GameController.GameScene.ShopForceTicket);
				yield break;
			}
			// Reached only when no exchange list exists. A message shows ap's error code and the
			// player stays on this scene.
			KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
			yield return StartCoroutine(yesNo.Message(string.Format(StringExtension.Localize("交換対象の取得に失敗しました。\nエラーコード：{0}"), ap.m_nErrorCode)));
		}
		else if (name == "Button_ShopWarGod")
		{
			GameController.Instance.ChangeScene(GameController.GameScene.ShopWarGod);
		}
	}

	/// <summary>
	/// Static, so it needs no ShopMain instance. index 0 opens the credit shop and index 1 fetches
	/// sale packs for the stone shop. Any other index only refreshes the data. isDirectJump passes
	/// through to SceneReply_GoStoneShop.
	/// </summary>
	public static IEnumerator CheckExpire(int index, bool isDirectJump = false)
	{
		if (GameData.Instance.shopData.IsExpired())
		{
			// One request refreshes four data sets, and only when the shop data has expired;
			// otherwise the jump happens straight away.
			AsyncProcess ap = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetDataMulti, NetworkRecieveData_GetData>(new NetworkSendData_GetDataMulti(new string[4]
			{
				NetworkSendData_GetData_SelfData.getCommand,
				NetworkSendData_GetData_ShopData.getCommand,
				NetworkSendData_GetData_SponsorData.getCommand,
				NetworkSendData_GetData_PremiumService.getCommand
			})));
			yield return ap.WaitEnd();
			if (ap.isSuccess)
			{
				if (GameController.Instance.CheckUpdateData())
				{
					yield break;
				}
				object result = ap.GetResult(0);
				AsyncProcess_ResultData_Network<NetworkRecieveData_GetData> asyncProcess_ResultData_Network = result as AsyncProcess_ResultData_Network<NetworkRecieveData_GetData>;
				GameData.Instance.RecieveData(asyncProcess_ResultData_Network.recieveData.gd);
			}
			else
			{
				GameController.Instance.SceneReply_Error_GotoTitle(ap.m_nErrorCode);
				yield break;
			}
		}
		if (index == 0)
		{
			GameController.Instance.ChangeScene(GameController.GameScene.ShopCredit);
		}
		else if (index == 1)
		{
			// Started on GameController, so the fetch does not depend on the object that is
			// running CheckExpire.
			GameController.Instance.StartCoroutine(SendGetSaleItemPack(isDirectJump));
		}
	}

	/// <summary>
	/// Builds ShopItemPackData entries from the reply's flat pack and item arrays. A non-zero
	/// result code is treated as a failure and passed to the title-screen error path just like a
	/// network error code.
	/// </summary>
	protected static IEnumerator SendGetSaleItemPack(bool isDirectJump)
	{
		AsyncProcess ap = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetSaleItemPack, NetworkReceiveData_GetSaleItemPack>(new NetworkSendData_GetSaleItemPack()));
		yield return ap.WaitEnd();
		if (ap.isSuccess)
		{
			if (GameController.Instance.CheckUpdateData())
			{
				yield break;
			}
			object result = ap.GetResult(0);
			AsyncProcess_ResultData_Network<NetworkReceiveData_GetSaleItemPack> asyncProcess_ResultData_Network = result as AsyncProcess_ResultData_Network<NetworkReceiveData_GetSaleItemPack>;
			if (asyncProcess_ResultData_Network.recieveData.result == 0)
			{
				ItemPackList = new ArrayList();
				g_nMyGiftCount = asyncProcess_ResultData_Network.recieveData.GiftCount;
				// At most 20 packs are kept even when DataCount is larger. Ids are given as 1, 2,
				// 3 in reply order, and nKind is always 4.
				for (int j = 0; j < Mathf.Min(20, asyncProcess_ResultData_Network.recieveData.DataCount); j++)
				{
					ShopItemPackData shopItemPackData = new ShopItemPackData();
					shopItemPackData.id = j + 1;
					shopItemPackData.name = asyncProcess_ResultData_Network.recieveData.ItemPack[j].strSaleName;
					shopItemPackData.nKind = 4;
					shopItemPackData.nPackID = asyncProcess_ResultData_Network.recieveData.ItemPack[j].nPackID;
					// nValue carries the pack id.
					shopItemPackData.nValue = shopItemPackData.nPackID;
					shopItemPackData.strExplain = asyncProcess_ResultData_Network.recieveData.ItemPack[j].textExplanation;
					shopItemPackData.nPrice = asyncProcess_ResultData_Network.recieveData.ItemPack[j].nPrice;
					shopItemPackData.nNeedClearDungeonCategory = 0;
					shopItemPackData.nNeedSponsor = 0;
					shopItemPackData.SetNetworkDateTime(asyncProcess_ResultData_Network.recieveData.ItemPack[j].dateStartDate, asyncProcess_ResultData_Network.recieveData.ItemPack[j].dateEndDate);
					shopItemPackData.nInitalPrice = asyncProcess_ResultData_Network.recieveData.ItemPack[j].nInitialPrice;
					shopItemPackData.nBuyLimit = asyncProcess_ResultData_Network.recieveData.ItemPack[j].nBuyLimit;
					shopItemPackData.nBuyCount = asyncProcess_ResultData_Network.recieveData.ItemPack[j].nBuyCount;
					shopItemPackData.nRankLimit = asyncProcess_ResultData_Network.recieveData.ItemPack[j].nRankLimit;
					shopItemPackData.nIconID = asyncProcess_ResultData_Network.recieveData.ItemPack[j].nIconID;
					shopItemPackData.bPaidStoneOnly = asyncProcess_ResultData_Network.recieveData.ItemPack[j].bPaidStoneOnly;
					shopItemPackData.nFlag = asyncProcess_ResultData_Network.recieveData.ItemPack[j].nFlag;
					// Items are matched to packs by PackID from one shared list and are capped at
					// 20 to fit the fixed array. For example, a pack with 25 matching items keeps
					// the first 20 in reply order.
					shopItemPackData.ItemData = new ItemPackItemData[20];
					shopItemPackData.nItemDataCount = 0;
					for (int i = 0; i < asyncProcess_ResultData_Network.recieveData.ItemDataCount; i++)
					{
						if (asyncProcess_ResultData_Network.recieveData.ItemData[i].PackID == shopItemPackData.nPackID)
						{
							shopItemPackData.ItemData[shopItemPackData.nItemDataCount] = asyncProcess_ResultData_Network.recieveData.ItemData[i];
							shopItemPackData.nItemDataCount++;
						}
						// Checked after each add, so the scan stops as soon as the 20th item is
						// stored.
						if (shopItemPackData.nItemDataCount >= 20)
						{
							break;
						}
					}
					ItemPackList.Add(shopItemPackData);
				}
				// The stone shop opens only after every pack has been built.
				GameController.Instance.SceneReply_GoStoneShop(isDirectJump);
			}
			else
			{
				GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess_ResultData_Network.recieveData.result);
			}
		}
		else
		{
			GameController.Instance.SceneReply_Error_GotoTitle(ap.m_nErrorCode);
		}
	}

	/// <summary>
	/// Called for each button. The stone shop gets a badge when a new item pack arrived after the
	/// last recorded shop visit. The sponsor button gets one when sponsors are unlocked and active
	/// sponsors are fewer than normal plus limited contact slots; for example, 2 active with 3
	/// normal and 1 limited gives 2 &lt; 4, so the badge shows.
	/// </summary>
	public override void OnAddButton(string name, GameObject obj)
	{
		if (name == "Button_ShopStone" && GameData.Instance.shopData.bHasNewItemPack && GameData.Instance.shopData.dNewItemPackTime.Actual > ClientSettingData.Instance.dLastShopVisitTime)
		{
			AddButtonNotice(obj);
		}
		if (name == "Button_ShopSponsor" && ProgressManager.IsEnabled(ProgressManager.Condition.ShopSponsorEnabled, 0) && GameData.Instance.sponsorData.GetActiveSponsorCount() < GameData.Instance.sponsorData.nMaxNormalContacts + GameData.Instance.sponsorData.GetLimitedContactsCount())
		{
			AddButtonNotice(obj);
		}
	}

	/// <summary>
	/// Help text for this scene, hooked up in OnAwake.
	/// </summary>
	public override string GetHelpMessage()
	{
		return StringExtension.Localize("装備品・現代兵器などの購入や強化、スポンサーへの投資などを行うことができます。");
	}
}
