/*
 * Drives the shop and billing screens against a ReplyServer that answers each protocol with the
 * reply a test has registered, and checks both the requests the client sends and what its dialogs
 * show. Each test starts the server with its own self data and table rows through Replies.Start,
 * builds the screen or dialog under test from TestUI parts, starts a purchase and walks its
 * dialogs with TestUI.Press, whose result is the text of the dialog it answers. A reply is
 * registered before the press that sends its request; in the stone test, a charge with no reply
 * registered ends in the communication-error message. Every test ends by checking that the engine
 * host caught no exceptions, after the server has been disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using LitJson;
using Prime31;
using UnityEngine;
using Xunit;
using static TestParts;

// J15: premium stones bought through the store (billing answers unpaid unless a test pays), the age gate and the
// monthly spending limit, shop items and packs bought with stones, exchange items with their prize list, and the
// new-player pack.
public class BillingTests
{
	// The stone shop with its list (which rests: its rows are art).
	static ShopStoneMain StoneShop()
	{
		// A ShopSelectMain supplies the list that the stone shop's shopList points at; each call
		// makes a new one, so each test that uses the stone shop builds its own.
		ShopSelectMain list = new GameObject("ShopList").AddComponent<ShopSelectMain>();
		list.UI_List = TestUI.List("List");
		return TestUI.Screen<ShopStoneMain>(w => w.shopList = list.gameObject);
	}

	/// <summary>
	/// One ten-stone row is bought three times in turn: the store refuses it, then the store pays
	/// but the server does not confirm, then the store pays and the server confirms. The count of
	/// consumed purchases and the count of charge requests carry across all three phases.
	/// </summary>
	[Fact]
	public void AStoneIsUnpaidTillTheStorePaysAndIsGrantedOnlyByTheServersAnswer()
	{
		ConstBillingItemData stone = Replies.Row(new ConstBillingItemData { id = 1, googleID = "stone10", nGooglePrice = 480, isStone = true, strNameNew = "Stone x10" });
		using (ReplyServer server = Replies.Start("{" + Replies.Self("\"st\":5") + "}", new Dictionary<string, ConstBaseData[]> { { "BillingItem", new ConstBaseData[] { stone } } }))
		{
			GameObject listener = new GameObject("GoogleEventListener");
			listener.AddComponent<GoogleEventListener>();
			// Counts consumptions through the store's static event; the finally block unhooks the
			// handler so it does not run in later tests.
			int consumed = 0;
			Action<GooglePurchase> count = p => consumed++;
			GoogleIABManager.consumePurchaseSucceededEvent += count;
			ShopChargeMain charge = TestUI.Screen<ShopChargeMain>(w => {
				w.objPartsRoot = new GameObject("PartsRoot");
				// The yes/no window's type is looked up by name in the game's assembly and handed
				// to TestUI.Dialog.
				w.yesNoWindow = TestUI.Dialog("ChargeYesNo", typeof(ShopChargeMain).Assembly.GetType("ShopChargeYesNo"));
			});
			charge.InitGoogleIAB();
			// Taken from ConstData, where Replies.Start loaded the BillingItem rows, rather than
			// from the local row.
			ConstBillingItemData row = ConstData.Instance.billingData[1];
			try
			{
				// Unpaid: the store refuses, nothing goes to the server.
				GameController.Instance.StartCoroutine(charge.Buy(row));
				// The first press answers the purchase dialog; the second returns the text of the
				// message that follows.
				TestUI.Press();
				Assert.Equal("購入に失敗しました。", TestUI.Press());
				Assert.Empty(server.Requests(E_PROTOCOL.E_PROTOCOL_CHARGE_ANDROID));

				// Paid, but the server does not confirm: the receipt was sent, nothing is granted or consumed.
				GoogleIAB.succeedNextPurchase("{\"orderId\":\"A1\"}", "SIG1");
				// This purchase and the next are paid with their own receipt and signature, which
				// the charge request must carry.
				GameController.Instance.StartCoroutine(charge.Buy(row));
				TestUI.Press();
				Assert.Equal("通信エラーが発生しました。", TestUI.Press());
				JsonData receipt = server.Requests(E_PROTOCOL.E_PROTOCOL_CHARGE_ANDROID)[0];
				// The receipt JSON reaches the server Base64-encoded in js, beside the signature
				// in sig.
				Assert.Equal("{\"orderId\":\"A1\"}", Encoding.ASCII.GetString(Convert.FromBase64String((string)receipt["js"])));
				Assert.Equal("SIG1", (string)receipt["sig"]);
				// Still the 5 stones the server started with: an unconfirmed charge adds nothing
				// on the client.
				Assert.Equal(5, GameData.Instance.selfData.nStone);
				Assert.Equal(0, consumed);

				// Paid and confirmed: the stones are the server's, and only now is the purchase consumed.
				GoogleIAB.succeedNextPurchase("{\"orderId\":\"A2\"}", "SIG2");
				// The answer confirms with sc and carries the new count of 15, so the message
				// reads the old count 5 and the new 15.
				server.Reply(E_PROTOCOL.E_PROTOCOL_CHARGE_ANDROID, "{\"errorCode\":0,\"sc\":true,\"gd\":{" + Replies.Self("\"st\":15") + "}}");
				GameController.Instance.StartCoroutine(charge.Buy(row));
				TestUI.Press();
				Assert.Equal("Stone x10\n購入しました。\n貴石：5個→15個", TestUI.Press());
				Assert.Equal(15, GameData.Instance.selfData.nStone);
				// There are two charge requests, the unconfirmed one and this one; the store's
				// refusal in the first phase sent none.
				Assert.Equal(2, server.Requests(E_PROTOCOL.E_PROTOCOL_CHARGE_ANDROID).Count);
				Assert.Equal(1, consumed);
			}
			finally
			{
				// The store's events outlive the test: the charge window's exit and the listener's end unhook them.
				charge.ClearEventQueue();
				// Removing the handler here keeps the consumed count local to this test.
				GoogleIABManager.consumePurchaseSucceededEvent -= count;
				UnityEngine.Object.DestroyImmediate(listener);
			}
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	// P111: an item sold in the store that exchanges for generals first asks the server for its prizes; the buy dialog
	// says what the item does and lists them. A second look at the same item shows the list it has.
	[Fact]
	public void AnExchangeItemShowsItsPrizesFromTheServerBeforeItIsBought()
	{
		ConstConsumablesUseData use = new ConstConsumablesUseData { id = 70 };
		// nUseEffect is not public, so reflection sets it to TicketExchange on consumable 70.
		typeof(ConstConsumablesUseData).GetField("nUseEffect", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(use, (int)ConstConsumablesUseData.UseEffect.TicketExchange);
		// The billing row points at consumable 70 through nConsumablesID; the prizes name generals
		// 31 and 32, and the names shown come from their rows.
		using (ReplyServer server = Replies.Start("{}", new Dictionary<string, ConstBaseData[]> {
			{ "BillingItem", new ConstBaseData[] { Replies.Row(new ConstBillingItemData { id = 2, googleID = "ticket", strNameNew = "Scout pass", nConsumablesID = 70, nConsumablesNum = 1 }) } },
			{ "Consumables", new ConstBaseData[] { Replies.Row(new ConstConsumablesData { id = 0 }), Replies.Row(new ConstConsumablesData { id = 70, name = "Pass" }) } },
			{ "ConsumablesUse", new ConstBaseData[] { use } },
			{ "PlayerData", new ConstBaseData[] { Replies.Row(new ConstPlayerData { id = 31, name = "Nobu", nRare = 3 }), Replies.Row(new ConstPlayerData { id = 32, name = "Hide", nRare = 1 }) } },
			{ "JobData", new ConstBaseData[] { Replies.Row(new ConstJobData { id = 0 }) } } }))
		{
			MainScene();
			ShopChargeMain charge = TestUI.Screen<ShopChargeMain>(w => {
				w.objPartsRoot = new GameObject("PartsRoot");
				// The dialog's prize list, its rows with the general's frame and name.
				w.infoYesNoWindow = TestUI.Dialog("ChargeInfoYesNo", typeof(ShopChargeMain).Assembly.GetType("ShopChargeInfoYesNo"), dialog => {
					GameObject list = Child(dialog.gameObject, "List");
					KTUIDisplayList prizes = list.AddComponent<KTUIDisplayList>();
					prizes.listUI = ListBox(list);
					prizes.objectItem = EngineHost.Prefab("Prize", row => {
						KTUIGiftSelect_Item prize = row.AddComponent<KTUIGiftSelect_Item>();
						prize.objName = Label(row, "Name");
						Parts(prize);
					});
					// The dialog's type is known here only by name, so its listObj field is set
					// through reflection.
					dialog.GetType().GetField("listObj").SetValue(dialog, list);
				});
			});
			// Two player gifts, 31 and then 32, one of each.
			string prizesJson = "[{\"nType\":" + (int)GiftData.E_GIFT_TYPE.PLAYER + ",\"nID\":31,\"nNum\":1},{\"nType\":" + (int)GiftData.E_GIFT_TYPE.PLAYER + ",\"nID\":32,\"nNum\":1}]";
			server.Reply(E_PROTOCOL.E_PROTOCOL_GET_EXCHANGE_DATA, "{\"errorCode\":0,\"ed\":" + prizesJson + "}");
			ConstBillingItemData pass = ConstData.Instance.billingData[2];
			GameController.Instance.StartCoroutine(charge.Buy(pass));
			KTUIYesNo shown = TestUI.Open();
			// One frame runs before the checks below, which read the request and the dialog's
			// rows.
			EngineHost.Frame(0f);
			// The request names the consumable, 70, and not the billing row's id, 2.
			Assert.Equal(70, (int)server.Requests(E_PROTOCOL.E_PROTOCOL_GET_EXCHANGE_DATA)[0]["id"]);
			Assert.Equal("購入したアイテムは「調達」の\n「アイテム一覧」から使用でき、\n使用すると以下の武将の\nいずれかをスカウトできます。\n", shown.GetType().GetProperty("strExplain").GetValue(shown));
			// Each row reads the general's name and count, in the order of the server's list.
			Assert.Equal(new[] { "Nobu × 1", "Hide × 1" }, shown.GetComponentsInChildren<KTUIGiftSelect_Item>().Select(row => Shown(row.objName)));
			TestUI.Press("Cancel");
			GameController.Instance.StartCoroutine(charge.Buy(pass));
			TestUI.Press("Cancel");
			// Only one exchange request in all: the second Buy sent none.
			Assert.Single(server.Requests(E_PROTOCOL.E_PROTOCOL_GET_EXCHANGE_DATA));
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	// P95: the new-player pack shows first on the new-player bonus screen, with the banner the server names (its art
	// as the server serves it) and its title animation; closing it shows the bonus list.
	[Fact]
	public void TheNewPlayerPackShowsTheServersBannerBeforeTheBonusList()
	{
		using (ReplyServer server = Replies.Start())
		{
			MainScene();
			// The bundle is served under banner 7, the BannerID that the reply below names, so the
			// banner's sprite has art to load.
			server.Bundle("banner/stl_bgnpack_0007", "stl_bgnpack_0007.png");
			// This flag makes the screen open with the pack; closing the pack clears it again, as
			// the last assertion checks.
			GameWorkData.Instance.specialRule.isShowNewAgentPack = true;
			NewUserLoginBonusMain main = TestUI.Screen<NewUserLoginBonusMain>(w => {
				w.prefObjNewPlayerPackInfo = EngineHost.Prefab("NewPlayerPack", p => {
					NewPlayerPack pack = p.AddComponent<NewPlayerPack>();
					// The banner starts hidden, so seeing it active below shows that the screen
					// has shown it.
					Parts(pack).objBanner.gameObject.SetActive(false);
				});
				// The bonus list rests until it is shown.
				w.newLoginBonus = Child(w.gameObject, "BonusList").AddComponent<NewUserLoginBonusList>();
				w.newLoginBonus.enabled = false;
				w.newLoginBonus.gameObject.SetActive(false);
			});
			server.Reply(E_PROTOCOL.E_PROTOCOL_NEW_PLAYER_BONUS_BANNER, "{\"errorCode\":0,\"bb\":[{\"ID\":1,\"BannerID\":7,\"DateStart\":\"\",\"DateEnd\":\"\"}]}");
			NewPlayerPack shown = main.objNewPlayerPackInfo.GetComponent<NewPlayerPack>();
			// Runs frames until the banner is active and the title animation sits under its
			// parent.
			TestGame.RunUntil(() => shown.objBanner.gameObject.activeSelf && shown.objTitleParent.GetComponentInChildren<EffectSpriteStudio>() != null);
			Assert.Single(server.Requests(E_PROTOCOL.E_PROTOCOL_NEW_PLAYER_BONUS_BANNER));
			Assert.NotNull(shown.objBanner.sprite);
			// The bonus list stays hidden while the pack is on screen.
			Assert.False(main.newLoginBonus.gameObject.activeSelf);
			shown.SendMessage("OnPushButton", "Close");
			EngineHost.Frame(0f);
			Assert.True(main.objNewPlayerPackInfo == null && main.newLoginBonus.gameObject.activeSelf);
			Assert.False(GameWorkData.Instance.specialRule.isShowNewAgentPack);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Three age answers are given in turn, each sent as SET_AGE and answered with a restriction
	/// status and 4200 already spent this month; the allowance left follows from that status and
	/// that spend.
	/// </summary>
	[Fact]
	public void TheAgeGivenSetsTheMonthlySpendingLimit()
	{
		// 9999 stones are held at the start; only the last step, where no more stones may be
		// bought, uses them.
		using (ReplyServer server = Replies.Start("{" + Replies.Self("\"st\":9999") + "}"))
		{
			ChargeSelectMain list = new GameObject("ShopList").AddComponent<ChargeSelectMain>();
			list.UI_List = TestUI.List("List");
			ShopChargeMain charge = TestUI.Screen<ShopChargeMain>(w => { w.objPartsRoot = new GameObject("PartsRoot"); w.shopList = list.gameObject; });
			// Before the age is given nothing may be spent.
			Assert.Equal(0, GameData.Instance.shopData.RemainingAllowance());

			// The age window's choices: 0 is 20 or over (2), 1 is still to be confirmed (3), 2 is under 20 (1).
			foreach (var answer in new[] { new[] { 0, 2, (int)ShopData.E_RESTRICTION_STATUS.NO_LIMIT, int.MaxValue }, new[] { 2, 1, (int)ShopData.E_RESTRICTION_STATUS.U20, 20000 - 4200 }, new[] { 1, 3, (int)ShopData.E_RESTRICTION_STATUS.U16, 5000 - 4200 } })
			{
				// Each answer is {window choice, id sent, status returned, allowance left}. U20
				// leaves 20000 - 4200 = 15800, U16 leaves 5000 - 4200 = 800, and NO_LIMIT leaves
				// int.MaxValue.
				server.Reply(E_PROTOCOL.E_PROTOCOL_SET_AGE, "{\"errorCode\":0,\"gd\":{\"sh\":{\"es\":" + answer[2] + ",\"sp\":4200,\"nipt\":" + Replies.Now + "}}}");
				charge.ConfirmAgeDoWindow(answer[0]);
				// Waits until the shop data holds the status of this round's answer.
				TestGame.RunUntil(() => GameData.Instance.shopData.eStatus == (ShopData.E_RESTRICTION_STATUS)answer[2]);
				List<JsonData> sent = server.Requests(E_PROTOCOL.E_PROTOCOL_SET_AGE);
				// The last SET_AGE request is this round's, because each round adds one.
				Assert.Equal(answer[1], (int)sent[sent.Count - 1]["id"]);
				Assert.Equal(answer[3], GameData.Instance.shopData.RemainingAllowance());
			}

			// At the stone limit no more stones are offered.
			ConstBillingItemData stone = Replies.Row(new ConstBillingItemData { id = 1, googleID = "stone10", isStone = true });
			// The row is passed straight to Buy and is not in the tables; a single press already
			// returns the limit message, with no confirmation before it.
			GameController.Instance.StartCoroutine(charge.Buy(stone));
			Assert.Equal("所持上限に達しているため、これ以上貴石を購入できません", TestUI.Press());
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// An item-slot expansion costs 5 stones. It is refused at 4 stones and bought at 9, which
	/// leaves 9 - 5 = 4 stones and 50 + 10 = 60 slots, the figures the server's answer carries.
	/// </summary>
	[Fact]
	public void ShopItemsAreBoughtWithStonesThroughTheServer()
	{
		ConstShopItemData expand = Replies.Row(new ConstShopItemData { id = 3, name = "Item slots", nKind = (int)ConstShopItemData.E_KIND.ITEM_LIMIT_LEVEL_UP, nValue = 10, nPrice = 5 });
		using (ReplyServer server = Replies.Start("{" + Replies.Self("\"st\":4,\"il\":50") + "}", new Dictionary<string, ConstBaseData[]> { { "ShopItem", new ConstBaseData[] { expand } } }))
		{
			new GameObject("ShopEventListener").AddComponent<ShopEventListener>();
			KTUIRoot.Instance.paymentYesNoObject = TestUI.Dialog<ShopBillingYesNo>("PaymentYesNo");
			ShopStoneMain shop = StoneShop();
			ConstShopItemData row = ConstData.Instance.shopItem[3];

			// Too few stones: the payment window offers to buy stones.
			shop.Buy(row);
			// At 4 stones against a price of 5, the payment window opens in place of the purchase;
			// its question is read from strWarning.
			ShopBillingYesNo pay = (ShopBillingYesNo)TestUI.Open();
			Assert.Equal("貴石を購入しますか？", pay.strWarning);
			TestUI.Press("Cancel");

			// The stones rise to 9 through the client's own data intake, with no server request.
			GameData.Instance.RecieveData(JsonMapper.ToObject<GameData.NetworkData>("{" + Replies.Self("\"st\":9,\"il\":50") + "}"));
			server.Reply(E_PROTOCOL.E_PROTOCOL_BUY_BILLING, "{\"errorCode\":0,\"result\":0,\"gd\":{" + Replies.Self("\"st\":4,\"il\":60") + "}}");
			shop.Buy(row);
			TestUI.Press();
			// The limit shown is the 60 from the server's answer.
			Assert.Equal("所持品枠を拡張しました。\n（現在の所持品枠上限:\u3000" + 60 + "個）", TestUI.Press());
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_BUY_BILLING)[0];
			// The request carries the row id 3, its value 10 and param 0.
			Assert.Equal(new[] { 3, 10, 0 }, new[] { (int)sent["id"], (int)sent["value"], (int)sent["param"] });
			Assert.Equal(4, GameData.Instance.selfData.nStone);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SalePacksComeFromTheServerAndAreBoughtWithStones()
	{
		// The shop starts with no stones; GETDATA brings 50, and the test waits for the ShopStone
		// scene before checking what was fetched.
		using (ReplyServer server = Replies.Start("{" + Replies.Self("\"st\":0") + "}"))
		{
			List<string> loaded = new List<string>();
			EngineHost.RegisterScene("ShopStone", () => loaded.Add("ShopStone"));
			StringBuilder packs = new StringBuilder(), items = new StringBuilder();
			// 21 packs with ids 101 to 121, each priced 30 with an initial price of 10. Item i
			// goes to pack 100 + i % 2, so the 11 odd items 1, 3, ..., 21 go to pack 101, and the
			// even items go to pack 100, which is not in the list.
			for (int i = 1; i <= 21; i++)
			{
				packs.Append(i > 1 ? "," : "").Append("{\"nPackID\":" + (100 + i) + ",\"strSaleName\":\"Pack " + i + "\",\"nPrice\":30,\"nInitialPrice\":10,\"dateStartDate\":" + Replies.Now + ",\"dateEndDate\":" + Replies.Now + "}");
				items.Append(i > 1 ? "," : "").Append("{\"PackID\":" + (100 + i % 2) + ",\"TypeID\":1,\"ItemID\":2,\"Num\":" + i + "}");
			}
			server.Reply(E_PROTOCOL.E_PROTOCOL_GETDATA, "{\"errorCode\":0,\"gd\":{" + Replies.Self("\"st\":50") + ",\"sh\":{\"es\":1,\"nipt\":" + Replies.Now + "}}}");
			server.Reply(E_PROTOCOL.E_PROTOCOL_GET_SALE_ITEMPACK, "{\"errorCode\":0,\"result\":0,\"GiftCount\":3,\"DataCount\":21,\"ItemPack\":[" + packs + "],\"ItemDataCount\":21,\"ItemData\":[" + items + "]}");
			GameController.Instance.StartCoroutine(ShopMain.CheckExpire(1));
			TestGame.RunUntil(() => loaded.Count > 0);

			// Self, shop, sponsor and premium service data are fetched first; at most 20 packs are kept, each with
			// the items of its pack id.
			Assert.Equal(new[] { "sl", "sh", "sp", "psd" }, new[] { 0, 1, 2, 3 }.Select(i => (string)server.Requests(E_PROTOCOL.E_PROTOCOL_GETDATA)[0]["getList"][i]));
			Assert.Equal(50, GameData.Instance.selfData.nStone);
			Assert.Equal(20, ShopMain.ItemPackList.Count);
			ShopItemPackData pack = (ShopItemPackData)ShopMain.ItemPackList[0];
			// The first pack kept has list id 1, pack id 101 and the 11 odd-numbered items.
			Assert.Equal(new[] { 1, 101, 11 }, new[] { pack.id, pack.nPackID, pack.nItemDataCount });
			Assert.Equal(3, ShopMain.g_nMyGiftCount);

			// The first purchase of a pack costs its initial price.
			new GameObject("ShopEventListener").AddComponent<ShopEventListener>();
			// The pack's item list is art (icons): it rests.
			KTUIRoot.Instance.itempackListYesNoObject = TestUI.Dialog<ShopItemPackListYesNo>("PackYesNo", dialog =>
			{
				// The list object starts inactive and is parented under the dialog.
				dialog.listObj = new GameObject("List");
				dialog.listObj.SetActive(false);
				dialog.listObj.transform.parent = dialog.transform;
				// textObjectTop is private, so reflection points it at the list object.
				typeof(KTUIDisplayList).GetField("textObjectTop", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dialog.listObj.AddComponent<KTUIDisplayList>(), dialog.listObj);
			});
			ShopStoneMain shop = StoneShop();
			shop.Buy(pack);
			// The first buy asks the initial price, 10, against the 50 stones that GETDATA
			// brought.
			Assert.Equal("貴石10個で購入しますか？\n(現在の貴石所持数：50)", ((ShopItemPackYesNo)TestUI.Open()).strWarning);
			// Registered before the press that confirms, which is what sends the buy.
			server.Reply(E_PROTOCOL.E_PROTOCOL_BUY_BILLING, "{\"errorCode\":0,\"result\":0,\"pack_id\":101,\"buy_count\":1,\"GiftCount\":4,\"gd\":{" + Replies.Self("\"st\":40") + "}}");
			TestUI.Press();
			Assert.Equal("Pack 1を購入しました。\nギフトを確認してください。", TestUI.Press());
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_BUY_BILLING)[0];
			// A pack is bought by its list id 1, with its pack id 101 as the value.
			Assert.Equal(new[] { 1, 101 }, new[] { (int)sent["id"], (int)sent["value"] });
			// Buy count 1, gift count 4 and 40 stones (50 - 10), all taken from the answer.
			Assert.Equal(new[] { 1, 4, 40 }, new[] { pack.nBuyCount, ShopMain.g_nMyGiftCount, GameData.Instance.selfData.nStone });

			// Then its price; out of the sale period the server refuses it.
			shop.Buy(pack);
			// The second buy asks the full price, 30, against the 40 stones now held.
			Assert.Equal("貴石30個で購入しますか？\n(現在の貴石所持数：40)", ((ShopItemPackYesNo)TestUI.Open()).strWarning);
			// The answer's result is the item pack date error, and its stones stay at 40.
			server.Reply(E_PROTOCOL.E_PROTOCOL_BUY_BILLING, "{\"errorCode\":0,\"result\":" + (int)E_ERROR.ITEMPACK_DATE_ERR + ",\"gd\":{" + Replies.Self("\"st\":40") + "}}");
			TestUI.Press();
			Assert.Equal("販売期間外です。", TestUI.Press());
			// The refused buy leaves the buy count at 1.
			Assert.Equal(1, pack.nBuyCount);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PremiumServiceIsBoughtForTheSaleOnNow()
	{
		// A premium pack with value 1 and price 10, bought with 30 stones.
		ConstShopItemData premium = Replies.Row(new ConstShopItemData { id = 9, name = "Premium", nKind = (int)ConstShopItemData.E_KIND.PAYMENT_PACK, nValue = 1, nPrice = 10 });
		// Replies.Time takes seconds from now; sale 22's start, 86400, matches the date expected
		// below. Sale 21 was noted two days ago, started a day ago and runs 30 days more, so it is
		// the sale on now.
		string sale21 = "{\"ID\":21,\"PremiumType\":1,\"NoteDate\":" + Replies.Time(-172800) + ",\"StartDate\":" + Replies.Time(-86400) + ",\"EndDate\":" + Replies.Time(2592000) + "}";
		string sale22 = "{\"ID\":22,\"PremiumType\":1,\"NoteDate\":" + Replies.Time(-3600) + ",\"StartDate\":" + Replies.Time(86400) + ",\"EndDate\":" + Replies.Time(2592000) + "}";
		using (ReplyServer server = Replies.Start("{" + Replies.Self("\"st\":30") + ",\"psd\":{\"pss\":[" + sale21 + "]}}", new Dictionary<string, ConstBaseData[]> { { "ShopItem", new ConstBaseData[] { premium } } }))
		{
			new GameObject("ShopEventListener").AddComponent<ShopEventListener>();
			KTUIRoot.Instance.premiumserviceYesNoObject = TestUI.Dialog<ShopPremiumServiceYesNo>("PremiumYesNo");
			ShopStoneMain shop = StoneShop();
			ConstShopItemData row = ConstData.Instance.shopItem[9];

			shop.Buy(row);
			Assert.StartsWith("購入すると30日間、以下の効果が得られます。\n\n戦闘、訓練の経験値20%上昇\n", ((ShopPremiumServiceYesNo)TestUI.Open()).strExplain);
			server.Reply(E_PROTOCOL.E_PROTOCOL_BUY_BILLING, "{\"errorCode\":0,\"result\":0,\"gd\":{" + Replies.Self("\"st\":20") + "}}");
			TestUI.Press();
			Assert.Equal("Premiumを購入しました。\n\n購入特典をギフトにお届けしました。ログイン特典は、次回のログインボーナス取得時にギフトにお届けします。", TestUI.Press());
			JsonData sent = server.Requests(E_PROTOCOL.E_PROTOCOL_BUY_BILLING)[0];
			// param carries 21, the id of the sale running now; value is the row's value, 1.
			Assert.Equal(new[] { 9, 1, 21 }, new[] { (int)sent["id"], (int)sent["value"], (int)sent["param"] });

			// Sale 22, announced an hour ago, starts tomorrow: the buyer is asked first, and a "no" sends nothing.
			GameData.Instance.RecieveData(JsonMapper.ToObject<GameData.NetworkData>("{\"psd\":{\"pss\":[" + sale21 + "," + sale22 + "]}}"));
			// The expected warning date is worked out here as now plus a day, to the minute, like
			// sale 22's start.
			DateTime start = DateTime.Now.AddSeconds(86400);
			shop.Buy(row);
			TestUI.Press();
			// Pressing Cancel declines the warning and returns its text.
			Assert.Equal(string.Format("{0:D4}年{1:D2}月{2:D2}日 {3:D2}:{4:D2}より\n特典内容に変更があります。\n本当に購入してよろしいですか？", start.Year, start.Month, start.Day, start.Hour, start.Minute), TestUI.Press("Cancel"));
			// Still only the first purchase's request.
			Assert.Single(server.Requests(E_PROTOCOL.E_PROTOCOL_BUY_BILLING));
		}
		Assert.Empty(EngineHost.Exceptions);
	}
}
